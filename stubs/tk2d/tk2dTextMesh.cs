// Stand-in for 2D Toolkit's text mesh: it holds its text, colour and scale; nothing is drawn. A
// character is estimated at one unit times the scale.
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
  [SerializeField] string txt = "";
  [SerializeField] Color tint = Color.white;
  [SerializeField] Vector3 textScale = new Vector3(1, 1, 1);
  [SerializeField] int sortingOrder;

  public string text { get { return txt; } set { txt = value ?? ""; } }
  public Color color { get { return tint; } set { tint = value; } }
  public Vector3 scale { get { return textScale; } set { textScale = value; } }
  public int SortingOrder { get { return sortingOrder; } set { sortingOrder = value; } }

  public void Commit() { }

  public Bounds GetEstimatedMeshBoundsForString(string str)
  {
    float w = str.Length * textScale.x;
    return new Bounds(new Vector3(w / 2, 0, 0), new Vector3(w, textScale.y, 0));
  }
}
