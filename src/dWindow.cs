using UnityEngine;

public class dWindow : MonoBehaviour {

	public void Show () {
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void Hide () {
	}
}
