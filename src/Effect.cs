/*
 * Plays sound effects through a fixed pool of audio sources. Play picks the first source that is
 * not playing, loads the clip that the sn value indexes and returns that source's number, which
 * Stop and SetSourceVolume take later. A source's volume is its own factor times the shared
 * volume, so setting Volume rescales all sources at once. Awake sizes the factor array before
 * Volume uses it.
 */
using UnityEngine;

//Звуковые эффекты. Каждый звук играет в свободном источнике; Play возвращает номер источника (-1 - не играет).
public class Effect : MonoBehaviour {

  /// <summary>
  /// The order of these values indexes clips, so inserting one shifts every later clip.
  /// </summary>
  public enum sn {
    axeHit, barrelWork, beach, bigAxeHit, bridgeFinish, buildingFinish, buttonActivate, buttonClick,
    cave, chestOpen, cutScene1, dance, desertWind, destroyHit, dropProduct, eForest, endLevel,
    explosion, forest, forestryEnd, forestryWork, fruitFarmWork, gather, gendalfHit, goldMineWork,
    hammerHit, labWork, lvl1, marketWork, mushrooms, noTime, objectClickActive, objectClickDisable,
    pickHitCry, pickHitGold, pickupBonusRentaRate, pickupFood, pickupGold, pickupStone, pickupWood,
    rain, rainHeavy, rumWork, sawmillWork, swarm, talk, talkGendalf, talkMermaid, talkPlant,
    talkRobot, talkYeti, taskDone, thunder1, thunder2, titanicBuild, titanicWeld, trainMove, winter1,
    winter2
  }

  public static Effect Instance;

  public AudioClip[] clips; //по номеру sn
  public AudioSource[] sources;

  private float[] srcVolume;
  private float volume = 1f;
  private bool mute;

  public float Volume {
    set {
      volume = value;
      for (int i = 0; i < sources.Length; i++) sources[i].volume = srcVolume[i] * volume;
    }
  }
  public bool Mute {
    set {
      mute = value;
      for (int i = 0; i < sources.Length; i++) sources[i].mute = mute;
    }
  }

  public int Play(sn s, bool loop = false) {
    // A missing or unassigned clip returns -1 without taking a source.
    if ((int)s >= clips.Length || clips[(int)s] == null) return -1;
    for (int i = 0; i < sources.Length; i++) {
      if (!sources[i].isPlaying) {
        // The factor goes back to 1, so an earlier SetSourceVolume on this source does not carry
        // over to the new sound.
        srcVolume[i] = 1f;
        sources[i].clip = clips[(int)s];
        sources[i].loop = loop;
        sources[i].volume = volume;
        sources[i].mute = mute;
        sources[i].Play();
        return i;
      }
    }
    // With every source busy, the sound is dropped.
    return -1;
  }
  public void Stop(int audioSourceId) {
    if (audioSourceId >= 0 && audioSourceId < sources.Length) sources[audioSourceId].Stop();
  }
  public void StopAll() {
    for (int i = 0; i < sources.Length; i++) sources[i].Stop();
  }
  public void SetSourceVolume(int audioSourceId, float vol) {
    if (audioSourceId < 0 || audioSourceId >= sources.Length) return;
    srcVolume[audioSourceId] = vol;
    sources[audioSourceId].volume = vol * volume;
  }

  void Awake() {
    Instance = this;
    srcVolume = new float[sources.Length];
    Volume = dProfile.defEffectVolume;
  }
}
