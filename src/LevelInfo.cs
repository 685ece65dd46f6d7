/*
 * Keeps one shared LevelInfo holding the level number and season, found in the scene on first
 * lookup or set in Awake.
 */
using UnityEngine;

public class LevelInfo : MonoBehaviour {
	
	public enum seasonType {startLoc, underGround, desert, winter, floatingIslands, mistyIslands, techno};
	
	private static LevelInfo instance = null;

	public static LevelInfo Instance {
		get {
			if(instance == null)
			{
				instance =  (LevelInfo) FindObjectOfType(typeof(LevelInfo));
				Debug.Log("season = " + instance.season);
			}
			return instance;			
		}
	}
	#region public
	[HideInInspector]
	public int level = 0;
	[HideInInspector]
	public seasonType season;
	public bool IsSnowLevel{
		get {return season == seasonType.winter;}
	}
	#endregion
	
	void Awake()
	{
		// The first LevelInfo set, here or by Instance, stays; later ones are ignored.
		if(instance == null)
		{
			instance = this;
		}
	}

	
}
