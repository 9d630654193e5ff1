// Stand-in for 2D Toolkit's text mesh: keeps its text, colours, anchor and styling flag. Nothing is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
    public Color color = Color.white;
    public Color color2 = Color.white;
    public TextAnchor anchor = TextAnchor.LowerLeft;
    public bool inlineStyling;

    public void Commit() { }
}
