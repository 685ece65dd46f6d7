// Stand-in for Unity's AudioSource and AudioClip: no sound is made. A blank clip has a length, and a
// source plays it on real time (as Unity's audio goes on in pause) until that length has passed,
// unless it loops.
namespace UnityEngine
{
  public class AudioClip : Object
  {
    public float length = 1f;

    public AudioClip(string name, float length) { this.name = name; this.length = length; }
  }

  public class AudioSource : Behaviour
  {
    public AudioClip clip;
    public float volume = 1f;
    public bool loop;
    public bool mute;
    bool playing, paused;

    public float time { get; set; }
    public bool isPlaying { get { return playing && !paused; } }

    public void Play() { playing = true; paused = false; time = 0; }
    public void Stop() { playing = false; paused = false; time = 0; }
    public void Pause() { paused = true; }
    public void UnPause() { paused = false; }

    internal override void Tick()
    {
      if (!isPlaying || !enabled) return;
      time += Time.unscaledDeltaTime;
      float length = clip != null ? clip.length : 0;
      if (time < length) return;
      if (loop && length > 0) time -= length;
      else Stop();
    }
  }
}
