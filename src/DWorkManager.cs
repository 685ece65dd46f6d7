/*
 * Coordinates the workers, the places and the path graph. Awake stores the instance in G.Work,
 * initialises the path, every DPlace in the scene and Manager3D in that order, then spawns the
 * starting workers. Do picks the nearest free workers by path distance and dispatches them, while
 * FinishWork and GoBack route workers back to node 0. When several workers leave from the same
 * node, their starts are staggered by adding Delay to that node's timeOut. Update rechecks
 * obstacles when needToCheckObstacles is set, then ticks the path and every worker with a time
 * step capped at 0.05.
 */
using UnityEngine;
using System.Collections.Generic;

public class DWorkManager : MonoBehaviour
{
    public const float Delay = 0.35f;
    public DMove WorkerPrefab;
    public int StartNumberOfWorkers;
    public List<DMove> Workers;
    public DPlace[] Places;
    
    public dPath path;

    int curWorkersCnt;
    Manager3D manager3D;

    public void SetObstacle(int nod, bool b) {
        path.FindNodes[nod].Obstacle = b;
    }
    void Awake()
    {
        G.Work = this;

        path = GetComponent<dPath>();

        // Must come before the places are initialised, since DPlace.Init may write obstacle flags
        // into path.FindNodes.
        path.Init();
        
        Places = FindObjectsOfType(typeof(DPlace)) as DPlace[];
        for (int i = 0; i < Places.Length; i++)
        {
            Places[i].Init();
        }

        // Runs in a separate loop so that every place's obstacle is set before any route is
        // tested.
        for (int i = 0; i < Places.Length; i++) {
            Places[i].CheckForObstacleOnBegining();
        }

		manager3D = (Manager3D)FindObjectOfType(typeof(Manager3D));
	    // Must run before AddWorker, which takes its materials and gnomes by index.
	    manager3D.Init();

        GameRes.Instance.SetWorkersInfo(StartNumberOfWorkers, StartNumberOfWorkers);

        curWorkersCnt = 0;
		for (int i = 0; i < StartNumberOfWorkers; ++i) {
            AddWorker();
        }
    }

    public bool CanAddWorker() {
        // The number of workers is capped by the number of gnome objects available.
        if (curWorkersCnt < manager3D.gnome3d.Length) {
            return true;
        }
        return false;
    }

    public void AddWorker() {
        if (CanAddWorker()) {
		    DMove sd=(DMove)Instantiate(WorkerPrefab,Vector3.zero,Quaternion.identity);
			// The worker's id is its index in Workers, and the same index picks its material and
			// gnome.
			sd.GetComponent<MeshRenderer>().material = manager3D.mat[curWorkersCnt];
			sd.gnome = manager3D.gnome3d[curWorkersCnt];
			sd.transform.parent=transform;
			sd.Init();
            Workers.Add(sd);

            curWorkersCnt++;
        }
    }

    public void UpdateWorkersInfo() {
        GameRes.Instance.SetWorkersInfo(GetFreeWorkersCount(), curWorkersCnt);
    }

    // If "extraPoints" is null, worker'll find way to target
    public bool Do(int target,int needWorkers, TE.anim_t animType, dPointInfo[] extraPoints, int[] indFromExtraPts, TE.eFindMode findMode, List<int> outIdWorker, SendMessDelegate SendMess, System.Action<int> SetWorkerId) {
        // Needs at least needWorkers free workers. Each chosen worker keeps the route to target
        // that GetNearestFreeWorkersID left in its tmpWay, unless extraPoints rewrites it. Returns
        // false on a shortage or when too few workers can reach the target.
        int freeNum = GetFreeWorkersCount();
        if (freeNum >= needWorkers) {
            int[] indW = GetNearestFreeWorkersID(target,needWorkers);
            if (indW == null) {
                Debug.LogError("Can't find nearest workers id");
                return false;
            }
            
            for (int i = 0; i < needWorkers; i++) {
                int id = indW[i];
                outIdWorker.Add(id);

                DMove w = Workers[id];
                if (extraPoints != null) {

                    if (findMode == TE.eFindMode.specific) {
                        // In specific mode, worker i is routed to the extra point named by entry i
                        // of indFromExtraPts instead of the target.
                        path.FindPath(extraPoints[indFromExtraPts[i]].idPoint, w);
                    } else if (findMode == TE.eFindMode.deleteLast) {
                        // deleteLast drops the target, then trims the route back to the nearest
                        // extra point: for [3,7,9,12] with extra point 7 it removes 12, then 9,
                        // and stops at [3,7]. Trimming also stops once fewer than two nodes
                        // remain.
                        w.tmpWay.RemoveAt(w.tmpWay.Count - 1); 
                        bool found = false;
                        while (true) {
                            int curPoint = w.tmpWay[w.tmpWay.Count - 1];
                            for (int j = 0; j < extraPoints.Length; ++j) {
                                if (extraPoints[j].idPoint == curPoint) {
                                    found = true;
                                    break;
                                }
                            }
                            if (found || w.tmpWay.Count < 2) {
                                break;       
                            }
                            w.tmpWay.RemoveAt(w.tmpWay.Count - 1);
                        }
                    }
                }

                float del = 0;

                // A standing worker waits for its start node's current timeOut, then that timeOut
                // grows by Delay, so two workers on one node starting from timeOut 0 get delays of
                // 0 and 0.35.
                if (needWorkers > 1 &&  !w.move.IsMoving) {
                    del = path.FindNodes[w.move.IBeg].timeOut;
                    path.FindNodes[w.move.IBeg].timeOut += Delay;
                }

                // The place records the id before Go runs, so the slot is filled even if the
                // worker arrives at once.
                SetWorkerId(id);

                    w.Go(animType, TE.anim_t.run, del, SendMess);

                UpdateWorkersInfo();
                
            }
        } else {
            Debug.LogError("No free Workers!!!");
            return false;
        }
        return true;
    }

	public bool SendWorker(DMove worker, int target, TE.anim_t comeAnim, SendMessDelegate SendMess) {
		return SendWorker(worker, target, comeAnim, TE.anim_t.run, SendMess);
	}

    public bool SendWorker(DMove worker, int target, TE.anim_t comeAnim, TE.anim_t runAnim, SendMessDelegate SendMess) {
        if(path.FindPath(target, worker))
        {
            worker.Go(comeAnim, runAnim, 0.0f, SendMess);
		    return true;
        }
		return false;
    }

    

    public void FinishWork(int workerId, bool idle) {
        DMove w = Workers[workerId];
        float del = 0;

        // Goes home only if a route to node 0 exists; otherwise the worker keeps its state.
        if (path.FindPath(0, w)) {
            if (!w.move.IsMoving) {
                del = path.FindNodes[w.move.IBeg].timeOut;
                path.FindNodes[w.move.IBeg].timeOut += Delay;
            }
            // idle passes idleState as the delay, so a worker that is standing stays idle instead
            // of walking home; the node timeOut has already been raised either way.
            if (idle) {
                w.Go(TE.anim_t.none, TE.anim_t.walk, -1, null);
            }
            else {
                w.Go(TE.anim_t.none, TE.anim_t.walk, del, null);
            }

            UpdateWorkersInfo();
        }
        else {
            Debug.Log("No way!!!");
        }
    }

    /// <summary>
    /// Unlike FinishWork, the delay comes from the caller and node timeouts are left untouched.
    /// </summary>
    public void GoBack(int workerId, float del) {
        DMove w = Workers[workerId];
        if (path.FindPath(0, w)) {
            w.Go(TE.anim_t.none, TE.anim_t.walk, del, null);
            UpdateWorkersInfo();
        }
        else {
            Debug.Log("No way!!!");
        }
    }

    private int GetFreeWorkersCount() {
        int n = 0;
        for (int i = 0; i < curWorkersCnt; i++) {
            if (Workers[i].IsFree) {
                n++;
            }
        }
        return n;
    }

    /// <summary>
    /// Each free worker runs a path search to target, and the target node's Distance from that
    /// search becomes the worker's distance; -1 marks workers that are busy or have no route. Then
    /// needWorkers passes each take the smallest remaining distance, so results come nearest first.
    /// Returns null when a pass finds no candidate.
    /// </summary>
    int[] GetNearestFreeWorkersID(int target, int needWorkers) {
        float[] distW = new float[curWorkersCnt];

        for(int i = 0; i < distW.Length; i++) {
            distW[i] = -1;
        }

        for (int i = 0; i < curWorkersCnt; i++) {
            DMove w = Workers[i];
            if (w.IsFree) {
                path.FindPath(target, w); // check path for the worker
                
                if (w.tmpWay != null)
                {
                    distW[i] = path.FindNodes[target].Distance;
                }
            }
        }

        int[] outId = new int[needWorkers];

        for (int j = 0; j < needWorkers; j++) {
            // Starting bound for the minimum; a distance at or above it is never picked.
            float Dist = 5 * 1000 * 1000;
            int ind = -1;
            for (int i = 0; i < curWorkersCnt; i++) {
                if (distW[i] > -1 && distW[i] < Dist) {
                    Dist = distW[i];
                    ind = i;
                }
            }
            if (ind == -1) {
                Debug.Log("no worker, that can go to the target");
                return null;
            }
            
            // Clearing the picked entry keeps the same worker from being chosen twice.
            distW[ind] = -1;
            outId[j] = ind;
        }

        return outId;
    }

    public delegate void SendMessDelegate(DMove worker, Base.MessTypes mess);
    /// <summary>
    /// Set by DPlace.CleanObstacle and cleared after one recheck in Update.
    /// </summary>
    public static bool needToCheckObstacles = false;

	void Update ()
	{
        if (needToCheckObstacles) {
            for (int i = 0; i < Places.Length; i++) {
                Places[i].CheckForObstacle();
            }
            needToCheckObstacles = false;
        }
		path.MyUpdate();
        float dt = dMain.npDt;
        // A long frame is capped, so a 0.1 s hitch moves workers only 0.05 s worth and they cannot
        // jump far past nodes.
        if (dt > 0.05f) {
            dt = 0.05f;
        }

        for (int i = 0; i < Workers.Count; i++) {
            Workers[i].MyUpdate(dt);
        }

	}
}
