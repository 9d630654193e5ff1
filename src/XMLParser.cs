using System.Xml;

/// <summary>
/// Turns XML text into the XMLNode tree that XMLNode.GetValue reads: each element name maps to an
/// XMLNodeList of its elements in order, and an element's text is stored under "_text".
/// </summary>
public class XMLParser {

   public XMLNode Parse(string content) {
      XMLNode rootNode = new XMLNode();
      // No answer (an unreachable server) gives an empty tree, whose values read as null.
      if (string.IsNullOrEmpty(content)) {
         return rootNode;
      }
      XmlDocument doc = new XmlDocument();
      doc.LoadXml(content);
      AddChildren(rootNode, doc);
      return rootNode;
   }   // Parse()

   private void AddChildren(XMLNode node, XmlNode element) {
      string text = string.Empty;
      foreach (XmlNode child in element.ChildNodes) {
         if (child.NodeType == XmlNodeType.Element) {
            XMLNodeList list = node[child.Name] as XMLNodeList;
            if (list == null) {
               list = new XMLNodeList();
               node[child.Name] = list;
            }
            XMLNode childNode = new XMLNode();
            AddChildren(childNode, child);
            list.Push(childNode);
         }
         else if (child.NodeType == XmlNodeType.Text || child.NodeType == XmlNodeType.CDATA) {
            text += child.Value;
         }
      }
      if (text != string.Empty) {
         node["_text"] = text;
      }
   }   // AddChildren()

}   // class XMLParser
