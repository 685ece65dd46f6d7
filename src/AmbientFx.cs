/*
 * Starts one ambient sound when the level begins, chosen by the current LevelInfo season, and sets
 * that sound's source volume to ambientVolume. The forest sound is used for the start location on
 * every level except level 1. Seasons that match no branch play nothing. Update does no work.
 */
using UnityEngine;

public class AmbientFx : MonoBehaviour {
	
	public float ambientVolume;
	
	/// <summary>
	/// Id returned by Effect.Play. It stays -1 when no season matched, and the volume call below is
	/// then skipped.
	/// </summary>
	int aSrcId = -1;

	// Use this for initialization
	void Start () {
		if (LevelInfo.Instance.season == LevelInfo.seasonType.startLoc && LevelInfo.Instance.level != 1) { // лес
			aSrcId = Effect.Instance.Play(Effect.sn.forest, true);
		} else if (LevelInfo.Instance.season == LevelInfo.seasonType.underGround) { //пещера
			aSrcId = Effect.Instance.Play(Effect.sn.cave, true);
		} else if (LevelInfo.Instance.season == LevelInfo.seasonType.desert) { // пустыня
			aSrcId = Effect.Instance.Play(Effect.sn.desertWind, true);
		} else if (LevelInfo.Instance.season == LevelInfo.seasonType.floatingIslands) {
			aSrcId = Effect.Instance.Play(Effect.sn.beach, true);
		} else if (LevelInfo.Instance.season == LevelInfo.seasonType.winter) {
			// Random.Range on ints excludes the upper bound, so the roll is 0 to 99. Rolls 51 to
			// 99 (49 of 100) give winter1 and the other 51 give winter2.
			if (UnityEngine.Random.Range(0, 100) > 50) {
					aSrcId = Effect.Instance.Play(Effect.sn.winter1, true);
			} else {
					aSrcId = Effect.Instance.Play(Effect.sn.winter2, true);
			}
		} else if (LevelInfo.Instance.season == LevelInfo.seasonType.mistyIslands) { // gumilka
			aSrcId = Effect.Instance.Play(Effect.sn.swarm, true);
		} else if (LevelInfo.Instance.season == LevelInfo.seasonType.techno) {
			aSrcId = Effect.Instance.Play(Effect.sn.eForest, true);
		}
		
		if (aSrcId > -1) {
			Effect.Instance.SetSourceVolume(aSrcId, ambientVolume);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
