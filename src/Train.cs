using UnityEngine;

public class Train : MonoBehaviour {

	public static Train Instance;

	public Vector3 speed;
	public ParticleSystem smoke;
	Transform transf;
	bool isMoving;

	public void Move () {
		isMoving = true;
		smoke.Play();
		
		Effect.Instance.Play(Effect.sn.trainMove);
	}

	// Use this for initialization
	void Start () {
		Instance = this;
		transf = GetComponent<Transform>();
		isMoving = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (isMoving) {
			transf.position += speed*dMain.npDt;
		}
	}
}
