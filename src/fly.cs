using UnityEngine;


public class fly : MonoBehaviour
{
	public Vector3 dir;
	public Vector3 transfDir;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		Matrix4x4 mt=new Matrix4x4();
		mt.SetTRS(Vector3.zero,this.transform.rotation,new Vector3(1,1,1));
		transfDir=mt.MultiplyVector(dir);
		
		this.transform.position+=transfDir*10*Time.deltaTime;
	}
}
