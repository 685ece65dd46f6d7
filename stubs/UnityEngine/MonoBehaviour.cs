// Stand-in for Unity's MonoBehaviour: the base of the game's scripts. Engine calls their messages
// (Awake, Start, Update, OnApplicationQuit) by reflection; coroutines resume once a frame.
using System.Collections;

namespace UnityEngine
{
  public class MonoBehaviour : Behaviour
  {
    internal bool started;
    internal System.Action update;

    public Coroutine StartCoroutine(string methodName)
    {
      var routine = (IEnumerator)Engine.FindMessage(GetType(), methodName).Invoke(this, null);
      var co = new Coroutine(this, routine);
      co.Step();
      if (!co.done) Engine.coroutines.Add(co);
      return co;
    }
  }

  public sealed class Coroutine
  {
    readonly MonoBehaviour owner;
    readonly IEnumerator routine;
    internal bool done;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

    // Resumes the routine unless it waits on an unfinished download; a dead owner ends it.
    internal void Step()
    {
      if (owner == null || !owner.gameObject.activeInHierarchy) { done = true; return; }
      var www = routine.Current as WWW;
      if (www != null && !www.isDone) return;
      done = !routine.MoveNext();
    }
  }
}
