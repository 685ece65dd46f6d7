/*
 * Steers a point along a route of node indices into the position array given to SetData, which
 * must be set before MoveOnPath. beg and end hold the current segment's nodes; each update turns
 * the heading gradually toward end and moves by speed times dt. Within comeDist of an intermediate
 * node it moves on to the next one, and the final segment uses dMoveToPoint for a straight run
 * that snaps onto the last node. PathComplete stops movement, sets beg to end and calls the stored
 * callback.
 */
using System;
using UnityEngine;


public class dWorkerMoveI
{
	const float rotSpeed = 9;
	const float normRot = 35;
    const float resetAngle = 3;
	const float normSpeed = 110;
	const float comeDist = 10;
	
	int[] path;
	Vector2[] data;
	int ip;
	int pathLength;
	float ks = 1;
	int beg;
	int end;
	Vector2 cur = Vector2.zero;
	Vector2 dir = Vector2.zero;
	dMoveToPoint straightMove;
	bool moveToTarget;
	bool move = false;
    float speed;
    public enum pathError_t { none, nullPath, emptyPath };

    public delegate void OnPathCompleteDelegate(pathError_t error);
    OnPathCompleteDelegate OnPathComplete;


	public dWorkerMoveI() {		
        beg = end = 0;
        cur = Vector2.zero;
        dir = Vector2.zero;
        ks = 1;
        move = false;
		straightMove = new dMoveToPoint();
		moveToTarget = false;
        speed = normSpeed;
	}

    public void SetData(Vector2[] data) {
        this.data = data;
    }
	

    /// <summary>
    /// A null or empty path completes at once with an error, and the callback runs before this
    /// method returns.
    /// </summary>
    public void MoveOnPath(int[] path, OnPathCompleteDelegate OnPathComplete) {
        this.OnPathComplete = OnPathComplete;
        if (path == null) {
            PathComplete(pathError_t.nullPath);
            return;
        }
		pathLength = path.Length;
        if (pathLength==0) {
            PathComplete(pathError_t.emptyPath);
            return;
		}
        this.path = path;

        bool reset = false;
        // A standing mover is snapped onto its node and faced toward the first route node.
        if (beg == end) {
            reset = true;
        }

		// A route starting at the node just left turns the mover around by reversing dir.
		if(path[0] == beg) {
			dir = -dir;
			beg = end;
		}

        ip = 0;
        end = path[ip];

		if (reset) {
			cur = data[beg];
			dir = data[end] - data[beg];
			dir.Normalize();
		}
		
		// A one-node route goes straight into the final run.
		if (pathLength > 1) {
			moveToTarget = false;
		} else {
			MoveToTarget();
		}

        move = true;
    }

    public void SetSpeed(float newSpeed) {
        speed = newSpeed;
        // ks is the speed relative to normSpeed: 220 gives 2, which also speeds up turning.
        ks = speed / normSpeed;
    }

    public void UpdateMove(float dt) {
        if (!move) {
            return;
        }

        if (moveToTarget) {
            UpdatePos(dt);

            if (straightMove.IsCome(cur)) {
				cur = data[end];
                PathComplete(pathError_t.none);
            }
            return;
        }

        Vector2 targetDir = data[end] - cur;
        float distToPoint = targetDir.magnitude;
        targetDir.Normalize();

        // Inside comeDist the mover switches to the next node, and reaching the last index
        // switches to the straight final run.
        if (distToPoint < comeDist) {
            ip++;
            beg = end;
            end = path[ip];
            if (ip == pathLength-1) {
                MoveToTarget();
                return;
            }
        }

        float prop = 1;
        float angle = Vector2.Angle(dir, targetDir);

        if (angle <= resetAngle) {
            dir = targetDir;
        }
        else {
            // Angles are in degrees. Turns sharper than normRot get a larger weight: at 70 degrees
            // with ks 1 and dt 0.02, prop is 2 and targetDir is added with weight 9 * 2 * 0.02 =
            // 0.36. Within resetAngle the heading snaps to the target direction.
            if (angle > normRot) {
                prop = angle / normRot;
            }

            dir += targetDir * (rotSpeed * ks * prop * dt);
            dir.Normalize();
        }

        UpdatePos(dt);
    }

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

    public int IBeg {
        get{
            return beg;
        }
    }

    public int IEnd {
        get {
            return end;
        }
    }

	public Vector2 CurPos {
		get {
			return cur;
		}
	}
	
	public float CurAngleRad {
		get {
            // Atan2(x, y) gives 0 when facing +y.
            return Mathf.Atan2(dir.x, dir.y);
		}
	}

    public float KSpeed {
        get {
            return ks;
        }
    }
	
	void MoveToTarget () {
        moveToTarget = true;
        straightMove.Start(cur, data[end]);
		dir = data[end] - cur;
		dir.Normalize();
	}
	
	void UpdatePos(float dt){
		cur += dir * speed * dt;
	}

	int CheckArrive(){
		Vector2 v1 = data[beg];
		Vector2 v2 = data[end];
		float res = ( cur.x - v1.x ) / ( v2.x - v1.x ) + (cur.y - v1.y) / (v2.y - v1.y);
		
		if (res > 0.0f)	{
			return 1;
		}
		return -1;
	}

	/// <summary>
	/// Setting beg to end makes Staying true, so the next MoveOnPath snaps the mover to this node.
	/// </summary>
	void PathComplete(pathError_t error) {
        move = false;
        beg = end;

        if (OnPathComplete != null) {
            OnPathComplete(error);
        }
	}
}

public class dMoveToPoint
{
	Vector2 beg;
	Vector2 end;
	float distance;

	public dMoveToPoint() {
		
	}
	
	public void Start(Vector2 _beg, Vector2 _end) {
		beg = _beg;
		end = _end;
		distance = (end - beg).magnitude;
	}
	
	/// <summary>
	/// Arrival is judged by distance travelled from the start, so overshooting the end still counts
	/// as arriving.
	/// </summary>
	public bool IsCome(Vector2 cur) {
		if ((cur - beg).magnitude >= distance) {
			return true;
		}
		return false;
	}
}
