// Stand-in for Unity's Component and Behaviour: a part of a GameObject, with the Unity 4
// shortcuts to its neighbours.
namespace UnityEngine
{
  public class Component : Object
  {
    GameObject go;
    internal bool awoken;

    internal virtual void Attach(GameObject owner) { go = owner; }
    // Called by Engine once a frame for parts that advance on their own (animations, sounds).
    internal virtual void Tick() { }

    public GameObject gameObject { get { return go; } }
    public Transform transform { get { return go.transform; } }
    public override string name { get { return go.name; } set { go.name = value; } }
    public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
    public Animation animation { get { return go.GetComponent<Animation>(); } }

    public T GetComponent<T>() where T : class { return go.GetComponent<T>(); }
    public T GetComponentInChildren<T>() where T : class { return go.GetComponentInChildren<T>(); }
  }

  public class Behaviour : Component
  {
    [SerializeField] bool isEnabled = true;
    public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
  }
}
