/*
 * Marks a work spot on a path node that asks the work manager for workers, remembers their ids in
 * idList slots and later sends them away. idList has maxWorkers entries, with -1 for an empty
 * slot, and SetSendedWorkerId fills these slots through the callback given to the manager. Init
 * must run before anything else, because it sizes idList and pointsID and marks the node as an
 * obstacle when IsObstacle is set. obstacleOnTheWay records whether a path from the place's node
 * to node 0 exists, and CheckForObstacle fires WayIsClear once that path appears.
 */
using UnityEngine;
using System.Collections.Generic;


public class DPlace : MonoBehaviour
{
    public TE.eFindMode findMode;
	public dPointInfo Point;
    public dPointInfo[] ExtraPoints;

    [HideInInspector]
    public TE.ObstacleTypes obstacleOnTheWay;
    [HideInInspector]
    public bool IsObstacle;


    public int NeedWorkers;
    public int maxWorkers = 0;
    [HideInInspector]
    public bool LinkPoint = false;
    public bool isPointsCreated;
    [HideInInspector]
    public int[] pointsID;
    public int[] idList;
    public DWorkManager.SendMessDelegate SendMess;

    public System.Action WayIsClear;

    tk2dSprite sprite;
	d2DBaseCollider coll; // for mouse hover point
	
	/// <summary>
	/// Uses the attached collider when there is one, otherwise tests the sprite.
	/// </summary>
	public bool MouseHover {
		get {
			if (coll == null) {
				return dMain.TestMouseOn(sprite);
			}
			else {
				return coll.TestPoint(dMain.mousePos);
			}
		}
	}
	
    public int WorkersIn {
        get{
            int cnt = 0;
            for (int i = 0; i < maxWorkers; ++i) {
                if (idList[i] != -1) {
                    ++cnt;
                }
            }
            return cnt;
        }
    }
    
	/// <summary>
	/// A negative specificNodeId means the place's own node. A delegate passed here overrides the
	/// SendMess field for this request only. Returns false when the manager cannot supply
	/// NeedWorkers workers.
	/// </summary>
	public bool SendWorker(TE.anim_t animType, int specificNodeId = -1, DWorkManager.SendMessDelegate SendMessDelegate = null){
		List<int> outIdW = new List<int>();

        int needId = specificNodeId;
        if (needId < 0) {
            needId = Point.idPoint;
        }
        
		bool Ok = false;
        if (SendMessDelegate != null) {
            Ok = G.Work.Do(needId, NeedWorkers, animType, ExtraPoints, pointsID, findMode, outIdW, SendMessDelegate, SetSendedWorkerId);
        }
        else {
            Ok = G.Work.Do(needId, NeedWorkers, animType, ExtraPoints, pointsID, findMode, outIdW, SendMess, SetSendedWorkerId);
        }
        return Ok;

	}

    public void LeaveWorker(bool allWorkers) {
        LeaveWorker(allWorkers,true);
    }

    /// <summary>
    /// Walks the slots in order, so with allWorkers false only the first occupied slot is released;
    /// the slot is cleared even when the manager finds no way home.
    /// </summary>
    public void LeaveWorker(bool allWorkers, bool idle) {
        for (int i = 0; i < maxWorkers; i++) {
            if (idList[i] != -1) {
                G.Work.FinishWork(idList[i], idle);
                idList[i] = -1;
                if (!allWorkers) break;
            }
        }
    }

    public void GoBackWorker(bool allWorkers) {
        GoBackWorker(allWorkers, DWorkManager.Delay);
    }

    /// <summary>
    /// Slots are released from last to first and each one leaves later than the one before it: with
    /// leaveDelay 0.35 the delays are 0, 0.35, 0.7.
    /// </summary>
    public void GoBackWorker(bool allWorkers, float leaveDelay) {
        float del = 0;
        for (int i = maxWorkers-1; i >= 0; --i) {
            if (idList[i] != -1) {
                G.Work.GoBack(idList[i], del);
                idList[i] = -1;
                del += leaveDelay;
                if (!allWorkers) break;
            }
        }
    }

    public void SetFaceDirFromNodeInfo() {
		for (int i = 0; i < maxWorkers; i++) {
			if (idList[i] != -1) {
				G.Work.Workers[idList[i]].SetFaceDir();
			}
		}
	}


    /// <summary>
    /// Runs only while the place is marked as blocked, and WayIsClear fires on the call where the
    /// path first becomes available.
    /// </summary>
    public void CheckForObstacle() {
        if(obstacleOnTheWay != TE.ObstacleTypes.none) {
            CheckForObstacleOnBegining();

            if(obstacleOnTheWay == TE.ObstacleTypes.none) {
                if (WayIsClear != null) {
                    WayIsClear();
                    Debug.Log("Way is clear");
                }
            }
        }
    }

    /// <summary>
    /// A null result from path.FindPath between the place's node and node 0 marks the way as
    /// blocked by a bridge.
    /// </summary>
    public void CheckForObstacleOnBegining() {
        if (G.Work.path.FindPath(Point.idPoint, 0, 0, Vector2.zero) == null) {
            obstacleOnTheWay = TE.ObstacleTypes.bridge;
        }
        else {
            obstacleOnTheWay = TE.ObstacleTypes.none;
        }
    }

    /// <summary>
    /// Setting the static flag makes the manager's next Update recheck every place, which can fire
    /// WayIsClear elsewhere.
    /// </summary>
    public void CleanObstacle() {
        if (IsObstacle) {
            G.Work.SetObstacle(Point.idPoint, false);
            DWorkManager.needToCheckObstacles = true;
        }
    }

    /// <summary>
    /// ExtraPoints must not be null, as its Length is read below.
    /// </summary>
    public void Init() {
        sprite = GetComponent<tk2dSprite>();
        coll = GetComponent<d2DBaseCollider>();
        if (IsObstacle) {
            G.Work.SetObstacle(Point.idPoint, true);
        }
        
        idList = new int[maxWorkers];
        for (int i = 0; i < maxWorkers; i++) {
            idList[i] = -1;
        }

        // pointsID has one entry per extra point, but never fewer than one, so zero or one extra
        // point both give a single zeroed entry.
        if (ExtraPoints.Length > 1) {
            pointsID = new int[ExtraPoints.Length];
        }
        else {
            pointsID = new int[1];
        }

        for (int i = 0; i < pointsID.Length; i++) {
            pointsID[i] = 0;
        }
    }
    /// <summary>
    /// Takes the first empty slot; if every slot is already taken, the id is not recorded.
    /// </summary>
    private void SetSendedWorkerId(int id) {
        for (int i = 0; i < maxWorkers; i++) {
            if (idList[i] == -1) {
                idList[i] = id;
                break;
            }
        }
    }
}

/// <summary>
/// Node id of a place's point with a 2D offset; SendWorker and the obstacle checks use only
/// idPoint.
/// </summary>
[System.Serializable]
public class dPointInfo
{
	public int idPoint;
	public Vector2 offset;
}
