// Stand-in for Unity's ParticleSystem: no particles, only the play state. A looping system plays
// until stopped; one that does not loop stops once its delay and duration have passed.
namespace UnityEngine
{
  public class ParticleSystem : Component
  {
    public bool loop = true;
    public float duration = 5f;
    public float emissionRate = 10f;
    public float playbackSpeed = 1f;
    public float startDelay;
    bool playing;
    float played;

    public bool isPlaying { get { return playing; } }

    public void Play() { playing = true; played = 0; }
    public void Stop() { playing = false; }
    public void Stop(bool withChildren)
    {
      Stop();
      if (withChildren)
        foreach (ParticleSystem p in gameObject.GetComponentsInChildren<ParticleSystem>()) p.playing = false;
    }

    internal override void Tick()
    {
      if (!playing || loop) return;
      played += Time.deltaTime * playbackSpeed;
      if (played >= startDelay + duration) playing = false;
    }
  }
}
