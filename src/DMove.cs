/*
 * Moves one worker through the scene along a route of node ids and reports its arrival through a
 * callback. Init must run first: it creates the dWorkerMoveI mover, caches the transform and
 * renderer, builds the mesh and hooks the gnome's animation events. Go snapshots tmpWay into Way,
 * picks the speed from the move animation, and either sends the worker toward node 0 or to a
 * target with a callback. MyUpdate counts down any start delay, advances the mover and copies its
 * position and angle onto the transform and gnome. When the mover finishes, StopMove advances
 * State and either plays the arrival animation or hides the worker.
 */
using UnityEngine;
using System.Collections.Generic;

public class DMove : MonoBehaviour
{
	/// <summary>
	/// Passed as the delay to Go, -1 asks a standing worker heading to node 0 to stay idle where it
	/// is instead of walking off; FinishWork passes it when its idle flag is set.
	/// </summary>
	public const float idleState = -1;

    public Gnome3D gnome;
    public float runSpeed;
    public float walkSpeed;
    public float walkBoxSpeed;
    public float wheelBarrowSpeed;
    public List<int> tmpWay;
    public dWorkerMoveI move;

    /// <summary>
    /// Private copy of tmpWay taken in Go, so later path searches that refill tmpWay do not change
    /// the route being walked; its last entry decides between the target branch and the node 0
    /// branch.
    /// </summary>
    private int[] Way;
    private DWorkManager.SendMessDelegate SendMess;
    public enum WorkerState { atBase, inProcess, toBase, toTarget, hand, idle };
    public WorkerState State = new WorkerState();
    private float moveSpeed = new float();
	private float Delay;
    private TE.anim_t comeAnim;
    private TE.anim_t moveAnim;

    private Transform transf;
    private Renderer rend;

	/// <summary>
	/// A worker still walking to node 0 counts as free, so the manager can reassign it in the
	/// middle of its walk.
	/// </summary>
	public bool IsFree{
		get {
			return (State == WorkerState.atBase 
                        || State == WorkerState.toBase
                        || State == WorkerState.idle);	
		}
	}

    public static float kSpeed = 1.0f;

    /// <summary>
    /// Prefers the facing stored for the end node and otherwise keeps the mover's heading; Atan2(x,
    /// y) measures from +y, so a dir of (1, 0) gives pi/2.
    /// </summary>
    public void SetFaceDir() {
        if (G.Work.path.NodeInfo[move.IEnd].dir != Vector2.zero) {
			Vector2 v = G.Work.path.NodeInfo[move.IEnd].dir;
			v.Normalize();
            gnome.SetYRot( Mathf.Atan2(v.x, v.y ));
        }
        else {
            gnome.SetYRot(move.CurAngleRad);
        }
	}

    public void Go(TE.anim_t _comeAnim,float withDelay, DWorkManager.SendMessDelegate SendMessDeleg) {
        Go(_comeAnim, TE.anim_t.run, withDelay, SendMessDeleg);
    }

    /// <summary>
    /// tmpWay must already hold the route before this call. withDelay follows the rule in MyUpdate:
    /// 0 starts at once, a positive value counts down first, and idleState is honoured only when
    /// the route ends at node 0 and the worker is standing.
    /// </summary>
    public void Go(TE.anim_t _comeAnim, TE.anim_t _moveAnim, float withDelay, DWorkManager.SendMessDelegate SendMessDeleg) {
        Delay = withDelay;
        
        comeAnim = _comeAnim;
        moveAnim = _moveAnim;

        Way = new int[tmpWay.Count];
        tmpWay.CopyTo(Way,0);

        // Any other move animation leaves moveSpeed at its previous value.
        if (moveAnim == TE.anim_t.run) {
            moveSpeed = runSpeed;
        } else if (moveAnim == TE.anim_t.walk) {
            moveSpeed = walkSpeed;
        } else if (moveAnim == TE.anim_t.boxRun) {
            moveSpeed = walkBoxSpeed;
        } else if (moveAnim == TE.anim_t.wheelBarrowRun || moveAnim == TE.anim_t.wheelBarrowRunEmpty) {
            moveSpeed = wheelBarrowSpeed;
        }

        // A route ending at node 0 is a return trip, so no callback is kept and nothing is
        // reported on arrival.
        if (TargetNodeId == 0) {
            SendMess = null;

            if (move.Staying) {
                if (Delay == idleState) {
                    SetState(WorkerState.idle);
                }
                else if (Visible || Delay == 0.0f) {
                    Delay = 0.0f;
                    SetState(WorkerState.toBase);
                }
                else {
                    State = WorkerState.toBase;
                    comeAnim = TE.anim_t.none;
                    gnome.PlayAnim(TE.anim_t.walk);
                }
            }
            else {
                SetState(WorkerState.toBase);
            }
        }
        else {
            // An empty Way gives TargetNodeId -1 and also lands here; the mover then reports an
            // empty path at once and StopMove moves the state to inProcess.
            SendMess = SendMessDeleg;
            State = WorkerState.toTarget;
            gnome.PlayAnim(moveAnim);
            if (Delay == 0) {
                MoveOnWay();
            }
        }
    }


    /// <summary>
    /// Must run before Go or MyUpdate, since both use move, transf and rend. The worker starts
    /// hidden at base with an empty route.
    /// </summary>
    public void Init() {
        transf = GetComponent<Transform>();

        rend = GetComponent<Renderer>();
        MeshFilter meshFilt = GetComponent<MeshFilter>();
        meshFilt.mesh = CustomUtil.MeshUtil.CreateMesh(128, 128, 64, 81);

        gnome.AnimEvent = new Gnome3D.CallBackAnimEvent(AnimEvent);

        State = WorkerState.atBase;
        Delay = 0;

        move = new dWorkerMoveI();
        move.SetData(dPath.data);
        Visible = false;
        Way = new int[] {};
    }

    

    /// <summary>
    /// The delay only counts down while the worker is not moving, and MoveOnWay runs on the frame
    /// it reaches zero or below.
    /// </summary>
    public void MyUpdate(float dt) {
        gnome.MyUpdate();

        if (move.IsMoving) {
            move.UpdateMove(dt);
        }
        else if (Delay > 0.0f) {
            Delay -= dt;

            if (Delay <= 0) {
                MoveOnWay();
            }
        }

        if (move.IsMoving) {
            SetPositionAndFrame();
        }

        // For these arrival animations the callback receives actionComplete on each update in
        // which the gnome's animation is no longer playing.
        if (comeAnim == TE.anim_t.gather || comeAnim == TE.anim_t.openchest || comeAnim == TE.anim_t.poliv) {
            if (!gnome.anim.isPlaying) {
                SendMess.Invoke(this, Base.MessTypes.actionComplete);
            }
        }
    }

    /// <summary>
    /// Last node of Way, or -1 for an empty route; 0 marks a return trip.
    /// </summary>
    int TargetNodeId {
        get {
            if (Way.Length == 0) return -1;
            return Way[Way.Length - 1];
        }
    }

    bool Visible {
        get {
            return rend.enabled;
        }
        set {
            rend.enabled = value;
            gnome.Visible = value;
        }
    }

    /// <summary>
    /// Faces the worker first, then StopMove updates the state, and only after that is the
    /// workerCame message sent.
    /// </summary>
    void OnPathComplete(dWorkerMoveI.pathError_t error) {
        SetFaceDir();
        StopMove();
        if (SendMess != null) {
            SendMess(this, Base.MessTypes.workerCame);
        }
    }

    /// <summary>
    /// The end of the idle animation sends the worker home; any other animation event is passed on
    /// as someAction.
    /// </summary>
    void AnimEvent(Gnome3D.animEvents_t animEvent) {
        if (animEvent == Gnome3D.animEvents_t.idleComplete) {
            SetState(WorkerState.toBase);
        }
        else {
            if (SendMess != null) {
                SendMess(this, Base.MessTypes.someAction);
            }
        }
    }

    void MoveOnWay() {
        Visible = true;
        move.MoveOnPath(Way, OnPathComplete);

        if (move.IsMoving) {
            SetPositionAndFrame();
        }
    }

    /// <summary>
    /// Only idle and toBase have side effects here; any other state is just stored.
    /// </summary>
    void SetState(WorkerState newState) {
        switch (newState) {
            case WorkerState.idle:
                comeAnim = TE.anim_t.idle;
                gnome.PlayAnim(TE.anim_t.idle);
                Visible = true;
                break;
            case WorkerState.toBase:
                comeAnim = TE.anim_t.none;
                gnome.PlayAnim(TE.anim_t.walk);
                Delay = 0;
                MoveOnWay();
                break;            
        }
        State = newState;
    }

    /// <summary>
    /// A finished trip to a target becomes inProcess and a finished trip home becomes atBase. With
    /// no arrival animation the worker is hidden, which keeps a worker back at base out of sight.
    /// </summary>
    void StopMove() {
        if (State == WorkerState.toTarget){
            State = WorkerState.inProcess;
        }
        else if (State == WorkerState.toBase) {
            State = WorkerState.atBase;
        }

        if (comeAnim == TE.anim_t.none) {
            Visible = false;
            gnome.StopAnim();
        }
        else {
            gnome.PlayAnim(comeAnim);
        }
    }

    void SetPositionAndFrame() {
        Vector2 v = move.CurPos;
		// z copies y, so depth follows vertical screen position.
		transf.position = new Vector3(v.x, v.y, v.y * 1.0f);
        gnome.SetYRot(move.CurAngleRad);

        // Speed is pushed into the mover each frame, so changes to kSpeed apply right away; with
        // runSpeed 220 and kSpeed 1 the mover's KSpeed becomes 2, and the run animation plays at
        // that rate.
        float speed = moveSpeed * kSpeed;
        move.SetSpeed(speed);
        if (moveAnim == TE.anim_t.run) {
            gnome.SetRunSpeed(move.KSpeed);
        }
	}
}
