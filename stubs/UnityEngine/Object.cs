// Stand-in for Unity's Object: names, Unity's null rules for destroyed objects, and the static
// find / instantiate / destroy calls, all served by Engine.
using System;
using System.Linq;

namespace UnityEngine
{
  public class Object
  {
    internal bool destroyed;
    [SerializeField] string objName = "";

    public virtual string name { get { return objName; } set { objName = value; } }

    public static bool operator ==(Object x, Object y)
    {
      bool xNull = (object)x == null || x.destroyed;
      bool yNull = (object)y == null || y.destroyed;
      if (xNull || yNull) return xNull && yNull;
      return ReferenceEquals(x, y);
    }
    public static bool operator !=(Object x, Object y) { return !(x == y); }
    public static implicit operator bool(Object o) { return o != null; }
    /// <summary>
    /// Unlike Unity, whose Equals follows the null rules of ==, a destroyed object here does not
    /// Equal null.
    /// </summary>
    public override bool Equals(object o) { return ReferenceEquals(this, o); }
    public override int GetHashCode() { return base.GetHashCode(); }
    /// <summary>
    /// Gives the bare type name, where Unity adds the namespace, as in "UnityEngine.GameObject".
    /// </summary>
    public override string ToString() { return name + " (" + GetType().Name + ")"; }

    public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }

    public static void DontDestroyOnLoad(Object target)
    {
      GameObject go = target as GameObject ?? (target as Component)?.gameObject;
      if (go != null) go.transform.Root.gameObject.keepOnLoad = true;
    }

    public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

    // As in Unity, the array is of the type asked for, so "as T[]" works.
    public static Object[] FindObjectsOfType(Type type)
    {
      Object[] found = typeof(GameObject).IsAssignableFrom(type)
        ? Engine.LiveObjects().Where(g => g.activeInHierarchy).ToArray()
        : Engine.LiveComponents().Where(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).ToArray();
      var typed = (Object[])Array.CreateInstance(type, found.Length);
      Array.Copy(found, typed, found.Length);
      return typed;
    }

    public static T Instantiate<T>(T original) where T : Object
    {
      return (T)Engine.Clone(original, null, null);
    }

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
      return Engine.Clone(original, position, rotation);
    }
  }
}
