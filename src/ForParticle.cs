using UnityEngine;


public class ForParticle : MonoBehaviour {

    public float playBackSpeed;

    ParticleSystem ps;

	// Use this for initialization
	void Start () {
        ps = GetComponent<ParticleSystem>();
        ps.playbackSpeed = playBackSpeed;
	}
	
	// Update is called once per frame
	void Update () {
	
	}


}
