using System.Collections.Generic;

public class XMLNodeList
   : System.Collections.ArrayList {

   // return the up-most node of XML node list
   public XMLNode Pop() {
      // Throws on an empty list. Remove drops the first equal entry, so a node pushed twice loses
      // its earlier slot.
      XMLNode ret = null;
      ret = (XMLNode)this[this.Count - 1];
      this.Remove(ret);
      return ret;
   }   // Pop()


   // Add node to the list buttom as last
   public int Push(XMLNode item) {
      this.Add(item);
      return this.Count;
   }   // Push()

}   // class XMLNodeList
