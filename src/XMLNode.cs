/*
 * Wraps parsed XML as nested hashtables and node lists, and resolves paths such as
 * Root>0>Server>0>Gateway>0>_text. In a path, names select hashtable keys and numbers index into
 * lists. GetNodeList, GetNode and GetValue cast the result and yield null when it is of another
 * type.
 */
using UnityEngine;
using System.Collections;

public class XMLNode : System.Collections.Hashtable {

    public XMLNodeList GetNodeList(string path){  

       return GetObject(path) as XMLNodeList;  
    }  

    public XMLNode GetNode(string path){  
       return GetObject(path) as XMLNode;  
    }  

    public string GetValue(string path){  
       return GetObject(path) as string;  
    } 

    private object GetObject(string path){
       // After a key that yields a list, the next segment must be an index read with int.Parse; a
       // non-numeric segment throws.
       string[] keys=path.Split('>');  
       XMLNode node=this;
       XMLNodeList NodeList=null;  
       bool list=false;  
       object obj=null;  
       for(int i=0;i<keys.Length;i++){  
          if(list){  
             node=(XMLNode)NodeList[int.Parse(keys[i])];  
             obj=node;  
             list=false;  
          }else{  
             obj=node[keys[i]];  

             // When a key maps to anything other than a list, the walk stops and returns that
             // value at once, even if keys remain. A missing key returns null.
             if(obj is System.Collections.ArrayList){  
                NodeList=(XMLNodeList)(obj as System.Collections.ArrayList);  
                list=true;  
             }else{  
                if(i!=keys.Length-1){
                   string name=string.Empty;  
                   for(int j=0;j<=i;j++){
                      name+=">"+keys[j];
                   }
                }

                return obj;  
             }  
          }  
       }
       // A path ending on a list key returns the list itself; otherwise it returns the node last
       // indexed.
       if(list){
          return NodeList;  
       }else{
          return node;
       }
    }  
}
