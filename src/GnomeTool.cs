/*
 * Holds one hand-held tool for a gnome: its prefab, its spawned instance and up to two renderers.
 * Init puts the instance on the gnome layer, parents it to a bone, takes the main renderer from
 * the first child and an optional second renderer from that child's first child, and hides both.
 * Gnome3D then turns these renderers on and off.
 */
using UnityEngine;

[System.Serializable]
public class GnomeTool
{
    public GameObject prefab;
    public GameObject go;
    public Transform transf;
    public MeshRenderer rend;
    public MeshRenderer rend2;

    public void Init(GameObject _go, Transform bone)
    {
        go = _go;
        go.layer = Gnome3D.gnomeLayer;
        transf = go.GetComponent<Transform>();
        transf.parent = bone;
        // The instance must have at least one child, because the main mesh is read from child 0.
        Transform child = transf.GetChild(0);
        rend = child.GetComponent<MeshRenderer>();
        rend.enabled = false;
        // If the first child has no children, rend2 is not assigned here and keeps its serialized
        // value.
        if (child.childCount > 0)
        {
            Transform child1 = child.GetChild(0);
            if (child1 != null)
            {
                rend2 = child1.GetComponent<MeshRenderer>();
                rend2.enabled = false;
            }
            else
            {
                rend2 = null;
            }
        }
    }
}
