/*
 * On Awake, instantiates the matching prefab for each of seven manager types that has no instance
 * in the scene.
 */
using UnityEngine;

public class CheckNeededObjects : MonoBehaviour 
{
	public GameObject main;
	public GameObject effect;
	public GameObject endLevel;
	public GameObject gameMenu;
	public GameObject music;
    public GameObject ynMess;
    public GameObject options;

	void Awake()
	{
		if (FindObjectOfType(typeof(dMain)) == null)
			Instantiate(main);

		if (FindObjectOfType(typeof(Effect)) == null)
			Instantiate(effect);

		if (FindObjectOfType(typeof(EndLevel)) == null)
			Instantiate(endLevel);

		if (FindObjectOfType(typeof(GameMenu)) == null)
			Instantiate(gameMenu);

		if (FindObjectOfType(typeof(Music)) == null)
		{
			Instantiate(music);
			// Needs Music.Instance to be set by the time Instantiate returns. Music is started
			// here only when this code created it.
			Music.Instance.Play(false);
		}

		if (FindObjectOfType(typeof(YNMessage)) == null)
			Instantiate(ynMess);

		if (FindObjectOfType(typeof(Options)) == null)
			Instantiate(options);
	}
}
