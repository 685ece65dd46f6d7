/*
 * Scene editing data: objects to place and path options, found through Instance.
 */
using UnityEngine;

[System.Serializable]
public class ObjToScene{
	public string name;
	public Texture tex;
	public GameObject go;
}

public class SceneHelper : MonoBehaviour {
	[HideInInspector]
	public int selectedObj;
	static SceneHelper sceneHelper;	
	/// <summary>
	/// Searches once with FindObjectOfType and caches the result; if none is found, it searches
	/// again on the next access.
	/// </summary>
	static public SceneHelper Instance{
		get{
			if(sceneHelper==null){
				sceneHelper = (SceneHelper)FindObjectOfType(typeof(SceneHelper));
			}
			return sceneHelper;
		}
	} 
	
	public bool autoCreatePoints;
	public bool connectPoinToNearest;
	public bool showPath;
	public ObjToScene[] gameObjects;
}
