// Stand-in for Unity's GameObject: a named holder of components with an active flag; the
// hierarchy lives in its Transform. A root object marked as a prefab (Engine.Prefab) is in no
// scene: it never wakes or updates and Find does not see it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
  public sealed class GameObject : Object
  {
    internal readonly List<Component> components = new List<Component>();
    internal bool keepOnLoad;
    internal bool isPrefab;
    internal readonly int seq;
    bool active = true;
    Transform transf;

    /// <summary>
    /// A plain field with no range check, unlike Unity, where layer is a property that accepts only
    /// layers 0 to 31.
    /// </summary>
    public int layer;

    public GameObject(string name)
    {
      this.name = name;
      seq = Engine.Register(this);
      transf = (Transform)AddComponent(typeof(Transform));
    }

    public Transform transform { get { return transf; } }
    public bool activeSelf { get { return active; } }
    public bool activeInHierarchy
    {
      get { return active && (transf.parent == null || transf.parent.gameObject.activeInHierarchy); }
    }
    internal bool InScene { get { return !destroyed && !transf.Root.gameObject.isPrefab; } }

    public void SetActive(bool value)
    {
      active = value;
      if (value) Engine.WakePending();
    }

    public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

    public Component AddComponent(Type type)
    {
      foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
        if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
      Component c = (Component)Activator.CreateInstance(type, true);
      c.Attach(this);
      components.Add(c);
      Engine.Added(c);
      return c;
    }

    public Component GetComponent(Type type)
    {
      return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
    }
    public T GetComponent<T>() where T : class { return components.FirstOrDefault(c => !c.destroyed && c is T) as T; }

    public T GetComponentInChildren<T>() where T : class
    {
      if (!activeInHierarchy) return null;
      T own = GetComponent<T>();
      if (own != null) return own;
      foreach (Transform child in transf.children)
      {
        T found = child.gameObject.GetComponentInChildren<T>();
        if (found != null) return found;
      }
      return null;
    }

    public T[] GetComponentsInChildren<T>() where T : class
    {
      var all = new List<T>();
      Collect(all);
      return all.ToArray();
    }
    void Collect<T>(List<T> all) where T : class
    {
      if (!activeInHierarchy) return;
      all.AddRange(components.Where(c => !c.destroyed).OfType<T>());
      foreach (Transform child in transf.children) child.gameObject.Collect(all);
    }

    public static GameObject Find(string name)
    {
      if (name.Contains("/"))
      {
        string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
        foreach (GameObject root in Engine.LiveObjects().Where(g => g.transform.parent == null && g.name == parts[0]))
        {
          Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
          if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
        }
        return null;
      }
      return Engine.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }
  }
}
