// Stand-in for Unity's legacy Animation: named states over blank clips that really advance on
// game time (Time.deltaTime times the state's speed). A clip that does not loop stops when its
// length has passed (or time 0 when played backwards) and the next queued one starts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
  /// <summary>
  /// Only Once and Loop exist here. Unity also has Default, PingPong and ClampForever, and this
  /// stub runs any mode other than Loop like Once.
  /// </summary>
  public enum WrapMode { Once = 1, Loop = 2 }

  // A call by name, made on the animated object's scripts when the clip passes its time.
  public class AnimationEvent
  {
    public float time;
    public string functionName;
  }

  public class AnimationClip : Object
  {
    public float length = 1f;
    public float frameRate = 30f;
    public WrapMode wrapMode;
    internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

    public void AddEvent(AnimationEvent evt) { events.Add(evt); }

    public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Once)
    {
      this.name = name;
      this.length = length;
      this.wrapMode = wrapMode;
    }
  }

  public class AnimationState
  {
    internal bool playing;
    public string name { get; internal set; }
    public AnimationClip clip { get; internal set; }
    public float time { get; set; }
    public float speed { get; set; } = 1f;
    public WrapMode wrapMode { get; set; }
    public float length { get { return clip.length; } }
    public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
  }

  public class Animation : Behaviour
  {
    /// <summary>
    /// Nothing here plays the default clip by itself, whereas Unity's Animation starts it on its
    /// own when playAutomatically is on, as it is by default.
    /// </summary>
    [SerializeField] AnimationClip defaultClip;
    [SerializeField] List<AnimationClip> clips = new List<AnimationClip>();

    Dictionary<string, AnimationState> states;
    readonly List<string> queue = new List<string>();

    public AnimationClip clip { get { return defaultClip; } set { defaultClip = value; if (value != null && !clips.Contains(value)) clips.Add(value); } }

    Dictionary<string, AnimationState> States
    {
      get
      {
        if (states == null)
        {
          states = new Dictionary<string, AnimationState>();
          foreach (AnimationClip c in clips) AddState(c, c.name);
        }
        return states;
      }
    }

    AnimationState AddState(AnimationClip c, string stateName)
    {
      var s = new AnimationState { name = stateName, clip = c, wrapMode = c.wrapMode };
      States[stateName] = s;
      return s;
    }

    public AnimationState this[string name]
    {
      get { AnimationState s; return States.TryGetValue(name, out s) ? s : null; }
    }

    public bool isPlaying { get { return States.Values.Any(s => s.playing); } }

    public void AddClip(AnimationClip clip, string newName)
    {
      clips.Add(clip);
      AddState(clip, newName);
    }

    public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame)
    {
      var part = new AnimationClip(newName, (lastFrame - firstFrame) / clip.frameRate, clip.wrapMode) { frameRate = clip.frameRate };
      AddState(part, newName);
    }

    public bool Play() { return defaultClip != null && Play(defaultClip.name); }

    // As in Unity: the others stop, queued ones too; a state already playing goes on without rewinding.
    public bool Play(string animation)
    {
      AnimationState s = this[animation];
      if (s == null) { Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
      queue.Clear();
      foreach (AnimationState other in States.Values) if (other != s) Stop(other);
      s.playing = true;
      return true;
    }

    public AnimationState PlayQueued(string animation)
    {
      // This gives back the named state itself, whereas Unity's PlayQueued returns a new copy of
      // the state for the queued play.
      if (!isPlaying) Play(animation);
      else queue.Add(animation);
      return this[animation];
    }

    public void Stop()
    {
      queue.Clear();
      foreach (AnimationState s in States.Values) Stop(s);
    }

    static void Stop(AnimationState s) { s.playing = false; s.time = 0; }

    internal override void Tick()
    {
      if (!enabled || states == null) return;
      foreach (AnimationState s in states.Values.Where(s => s.playing).ToList())
      {
        float from = s.time;
        s.time += Time.deltaTime * s.speed;
        foreach (AnimationEvent e in s.clip.events)
          if (e.time > from && e.time <= s.time) Engine.SendToObject(gameObject, e.functionName);
        if (s.wrapMode == WrapMode.Loop) continue;
        if ((s.speed >= 0 && s.time >= s.length) || (s.speed < 0 && s.time <= 0)) Stop(s);
      }
      if (!isPlaying && queue.Count > 0)
      {
        string next = queue[0];
        queue.RemoveAt(0);
        Play(next);
      }
    }
  }
}
