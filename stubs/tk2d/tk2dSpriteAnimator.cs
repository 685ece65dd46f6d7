// Stand-in for 2D Toolkit's sprite animator: clips of frames at a frame rate, played on game time.
// Entering a frame that carries an event fires AnimationEventTriggered; a clip that plays once
// stops on its last frame and fires AnimationCompleted.
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame
{
  public int spriteId;
  public bool triggerEvent;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
  public enum WrapMode { Loop, Once }
  public string name = "";
  public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
  public float fps = 30;
  public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
  public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

  public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;
  public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

  tk2dSpriteAnimationClip current;
  bool playing, paused;
  float clipTime;
  int frame = -1;

  public tk2dSpriteAnimationClip CurrentClip { get { return current; } }
  public bool Playing { get { return playing && !paused; } }
  public float ClipFps { get { return current != null ? current.fps : 0; } }

  public bool IsPlaying(string name) { return Playing && current.name == name; }

  public void Play()
  {
    if (current == null && clips.Length > 0) current = clips[0];
    Play(current);
  }

  public void Play(string name)
  {
    tk2dSpriteAnimationClip clip = clips.FirstOrDefault(c => c.name == name);
    if (clip == null) Debug.Log("tk2dSpriteAnimator: no clip " + name);
    else Play(clip);
  }

  void Play(tk2dSpriteAnimationClip clip)
  {
    if (clip == null) return;
    current = clip;
    playing = true;
    paused = false;
    clipTime = 0;
    frame = -1;
    Advance(0);
  }

  public void Stop() { playing = false; }
  public void Pause() { paused = true; }
  public void Resume() { paused = false; }

  internal override void Tick()
  {
    if (Playing && enabled) Advance(Time.deltaTime);
  }

  void Advance(float dt)
  {
    if (current.frames.Length == 0) { playing = false; return; }
    clipTime += dt * current.fps;
    int target = (int)clipTime;
    bool loop = current.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop;
    if (!loop && target >= current.frames.Length) target = current.frames.Length - 1;
    tk2dSpriteAnimationClip clip = current;
    while (frame < target && current == clip && playing)
    {
      frame++;
      int i = frame % clip.frames.Length;
      tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
      // Only the id changes here. In 2D Toolkit a frame also names its sprite collection, and the
      // animator sets the sprite to that collection and id.
      if (sprite != null) sprite.spriteId = clip.frames[i].spriteId;
      if (clip.frames[i].triggerEvent && AnimationEventTriggered != null) AnimationEventTriggered(this, clip, i);
    }
    if (!loop && current == clip && playing && clipTime >= clip.frames.Length)
    {
      playing = false;
      if (AnimationCompleted != null) AnimationCompleted(this, clip);
    }
  }
}
