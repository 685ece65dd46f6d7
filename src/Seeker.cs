/*
 * On each left click, asks PathFind for a route from the unit's position to the mouse position and
 * hands it to Steer. Every frame it advances Steer and draws the route.
 */
using UnityEngine;
using System.Collections.Generic;

public class Seeker : MonoBehaviour {
	
	public Steer steer;
	private Transform transf;
	public List<Vector2> curPath;	// debug it
	public PathFind pathFind;
	
	
	void Start () {
		transf = transform;
		steer = new Steer(transf);
		steer.CurPos = transf.position;
	}
	
	void Update () {
		if(Input.GetMouseButtonDown(0))
		{
			Vector2 targetPos = Input.mousePosition;
			curPath = pathFind.Find(steer.CurPos, targetPos);
			if(curPath == null) {	Debug.Log ("null path"); }
			else {
				steer.MoveOnPath(
					curPath,	
					new Steer.OnPathCompleteDelegate (MoveComplete)
					);
			}
		}
		steer.UpdateMove(Time.deltaTime);
		
		// Segments alternate between white and black so that consecutive legs can be told apart in
		// the scene view.
		if(curPath != null && curPath.Count > 1) {
			for(int i = 0; i < curPath.Count - 1; i++) {
				if(i % 2 == 0)
					Debug.DrawLine(curPath[i], curPath[i+1], Color.white);
				else
					Debug.DrawLine(curPath[i], curPath[i+1], Color.black);
			}
		}
	}
	
	private void MoveComplete (Steer.pathError_t error) {
		Debug.Log("arrive");
	}
}
