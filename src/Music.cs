/*
 * Plays one looping clip, for the menu or the game, on a single source; Play leaves a clip that is
 * already playing alone, so calling it again does not restart the tune.
 */
using UnityEngine;

//Музыка: одна мелодия в меню, другая на уровне.
public class Music : MonoBehaviour {

  public static Music Instance;

  public AudioSource source;
  public AudioClip menuClip;
  public AudioClip gameClip;

  public float Volume { set { source.volume = value; } }
  public bool Mute { set { source.mute = value; } }

  public void Play(bool menuMusic) {
    AudioClip clip = menuMusic ? menuClip : gameClip;
    if (source.isPlaying && source.clip == clip) return;
    source.clip = clip;
    source.loop = true;
    source.Play();
  }
  public void Stop() {
    source.Stop();
  }
  public void Pause() {
    source.Pause();
  }
  public void Resume() {
    source.UnPause();
  }

  void Awake() {
    Instance = this;
    Volume = dProfile.defMusicVolume;
  }
}
