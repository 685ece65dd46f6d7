// Stand-in for Unity's Transform: local position, rotation and scale under a parent; world values
// are derived through the hierarchy, and setting parent keeps the world position, as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
  public sealed class Transform : Component
  {
    internal readonly List<Transform> children = new List<Transform>();
    Transform parentTransf;

    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = new Vector3(1, 1, 1);

    public Transform parent
    {
      get { return parentTransf; }
      set
      {
        // Keeps world position and rotation but not scale: localScale stays as it is, so the world
        // scale changes under a scaled parent, while Unity keeps it.
        Vector3 pos = position;
        Quaternion rot = rotation;
        if (parentTransf != null) parentTransf.children.Remove(this);
        parentTransf = value;
        if (value != null) value.children.Add(this);
        position = pos;
        rotation = rot;
      }
    }

    internal Transform Root { get { return parentTransf == null ? this : parentTransf.Root; } }
    internal Vector3 LossyScale
    {
      get { return parentTransf == null ? localScale : Vector3.Scale(parentTransf.LossyScale, localScale); }
    }

    public Vector3 position
    {
      get { return parentTransf == null ? localPosition : parentTransf.TransformPoint(localPosition); }
      set { localPosition = parentTransf == null ? value : parentTransf.InverseTransformPoint(value); }
    }

    public Quaternion rotation
    {
      get { return parentTransf == null ? localRotation : parentTransf.rotation * localRotation; }
      set { localRotation = parentTransf == null ? value : Quaternion.Inverse(parentTransf.rotation) * value; }
    }

    public Vector3 eulerAngles
    {
      get { return rotation.eulerAngles; }
      set { rotation = Quaternion.Euler(value); }
    }

    public int childCount { get { return children.Count; } }
    public Transform GetChild(int index) { return children[index]; }

    /// <summary>
    /// Matches Unity's matrix only while no rotated child sits under a parent with non-uniform
    /// scale.
    /// </summary>
    public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(LossyScale, p); }

    public Vector3 InverseTransformPoint(Vector3 p)
    {
      Vector3 local = Quaternion.Inverse(rotation) * (p - position);
      Vector3 s = LossyScale;
      return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
    }

    public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }

    public Transform Find(string name)
    {
      Transform t = this;
      foreach (string part in name.Split('/'))
      {
        t = t.children.Find(c => !c.destroyed && c.name == part);
        if (t == null) return null;
      }
      return t;
    }
    public Transform FindChild(string name) { return Find(name); }
  }
}
