/*
 * Moves a transform along a list of points at a set speed, turning its heading gradually toward
 * each waypoint and handing the last point to dMoveToPoint for a straight approach. MoveOnPath
 * loads a path and a callback; UpdateMove must then be called every frame. PathComplete stops the
 * motion and reports an error code. beg and end are the endpoints of the current leg, and they are
 * equal while the unit is standing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Steer {

	private const float rotSpeed = 9f;
	private const float normRot = 35f;
	private const float resetAngle = 3f;
	private const float normSpeed = 110f;
	private const float comeDist = 10f;
	
	#region publics
	public enum pathError_t {
		none,
		nullPath,
		emptyPath
	}
	
	public delegate void OnPathCompleteDelegate(pathError_t error);
	#endregion
	
	#region privates
	private List<Vector2> path;
	private int ip;
	private int pathLength;
	/// <summary>
	/// Ratio of speed to normSpeed; it scales the turn rate, so faster units turn faster.
	/// </summary>
	private float ks;
	private Vector2 beg;
	private Vector2 end;
	private Vector2 cur;
	private Vector2 dir;

	private dMoveToPoint straightMove;
	private bool moveToTarget;
	
	private bool move;
	private float speed;
	
	private OnPathCompleteDelegate OnPathComplete = null;
	
	private Transform transf;
	#endregion
	
	public Steer(Transform transform) {
		transf = transform;
		beg = transf.position;
		end = transf.position;
		cur = transf.position;
		dir = Vector2.zero;
		ks = 1f;
		move = false;
		straightMove = new dMoveToPoint();
		moveToTarget = false;
		speed = normSpeed;
	}
	
	/// <summary>
	/// A null or empty path finishes at once with an error code to the new callback and leaves the
	/// old path in place. If the unit was standing, its heading is reset to point along the new
	/// first leg.
	/// </summary>
	public void MoveOnPath(List<Vector2> path, OnPathCompleteDelegate OnPathComplete) {
		this.OnPathComplete = OnPathComplete;
		if(path == null) {
			PathComplete(pathError_t.nullPath);
			return;
		}
		pathLength = path.Count;
		if(pathLength == 0) {
			PathComplete(pathError_t.emptyPath);
			return;
		}
		
		this.path = path;
		
		bool reset = false;
		if(beg == end)
			reset = true;
		
		if(path[0] == beg) {
			dir = -dir;
			beg = end;
		}

		ip = 0;
		// Find puts the exact start point first, so end usually equals cur, and the first
		// UpdateMove moves straight on to path[1].
		end = path[ip];
		
		if(reset == true) {
			cur = beg;
			dir = end - beg;
			dir.Normalize();
		}
		
		// A one-point path skips steering and goes straight to its point.
		if(pathLength > 1)
			moveToTarget = false;
		else
			MoveToTarget();
		
		move = true;
	}
	
	private void MoveToTarget () {
		moveToTarget = true;
		straightMove.Start(cur, end);
		dir = end - cur;
		dir.Normalize();
	}

	public void SetSpeed(float newSpeed) {
		speed = newSpeed;
		ks = speed / normSpeed;
	}
	
	public void UpdateMove(float dt) {
		if(move == false)
			return;
		
		if(moveToTarget == true) {
			UpdatePos(dt);
			if(straightMove.IsCome(cur) == true) {	// target get
				cur = end;
				PathComplete(pathError_t.none);
			}
			
			return;
		}
		
		Vector2 dirToTarget = end - cur;
		float distA = dirToTarget.magnitude;
		dirToTarget.Normalize();
		
		// Within comeDist (10 units) of a waypoint, the next waypoint becomes the target; the last
		// one is handed to the straight move.
		if(distA < comeDist) {											// next target point
			ip++;
			beg = end;
			end = path[ip];
			if(ip == pathLength - 1) {
				MoveToTarget();
				return;
			}
		}
		
		// The heading blends toward the target with weight rotSpeed*ks*kAngSpeed*dt. Above 35
		// degrees the weight grows with the angle: 70 degrees gives kAngSpeed 2, and at ks 1 and
		// dt 0.02 a weight of 0.36. Within 3 degrees the heading snaps to the target direction.
		float kAngSpeed = 1f;
		float angDir = Vector2.Angle(dir, dirToTarget);
		if(angDir > resetAngle) {
			if(angDir > normRot) {
				kAngSpeed = angDir/normRot;
			}	
			dir = dir + dirToTarget*(rotSpeed * ks * kAngSpeed * dt);
			dir.Normalize();
		}
		else {
			dir = dirToTarget;
		}
		
		UpdatePos(dt);
	}
	
	private int CheckArrive () {
		Vector2 b = beg, e = end;
		float x = (cur.x - b.x) / (e.x - b.x) + (cur.y - b.y) / (e.y - b.y);
		if(x>0)
			return 1;
		return -1;
	}
	
	private void UpdatePos (float dt) {
		cur += dir*speed*dt;
		transf.position = new Vector3(cur.x, cur.y, cur.y);
		// z mirrors y as in SetPlace; the rotation turns CurAngleRad into degrees and adds half a
		// turn.
		transf.eulerAngles = new Vector3(0f, 0f, CurAngleRad*Mathf.Rad2Deg+180f);
	}
	
	private void PathComplete(pathError_t error) {
		move = false;
		// Setting beg to end marks the unit as standing, both for Staying and for the next
		// MoveOnPath.
		beg = end;
		if(OnPathComplete != null)
			OnPathComplete(error);
	}
	
#region Get Properties
	public bool IsMoving {
		get {
			return move;
		}
	}
	
	public bool Staying {
		get {
			return beg == end;
		}
	}
	
	public Vector2 IBeg {
		get {
			return beg;
		}
	}
	
	public Vector2 IEnd {
		get {
			return end;
		}
	}
	
	public Vector2 CurPos {
		get{
			return cur; 
		}
		set { 
			cur = value;
		}
	}
	
	public float CurAngleRad {
		get {
			// Measured from the downward axis: dir (0,-1) gives 0 and dir (1,0) gives pi/2.
			return Mathf.Atan2(dir.x, -dir.y);
		}
	}
	
	public float KSpeed{
		get{
			return ks;
		}
	}
#endregion

}
