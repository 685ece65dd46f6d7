/*
 * Builds a train whose progress is shown by sprite animations. In the broken state, button 0
 * spends Repair, sends workers and loads the first build clips paused; the clip length sets
 * repairTime. When every needed worker has arrived, MyProcessMess resumes the clips, starts the
 * hand animation and particles, and lets MyUpdate run the timer. AnimCompleteBuildR chains clip
 * endings: after the first clips it plays the second pair, and after those it shows the wheels,
 * starts smoke and sets the train moving. When the timer ends the state becomes normal and the
 * build is reported to the task and achievement counters.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(DPlace))]
public class TrainBuild : Base
{
	public dRes[] Repair;
	/// <summary>
	/// Per-frame movement vector, scaled by dMain.npDt once isMoveTrain is set.
	/// </summary>
	public Vector3 speedV;
	public SelectedObj selected;
	public arcProgress progress;
	public tk2dSpriteAnimator animBuildL, animBuildR, animHand, animWheels;
	public ParticleSystem smoke, psBuild;
	private int workersCome;
	/// <summary>
	/// Not set in the inspector; CallBackGI derives it from the buildL1 clip each time a build
	/// starts.
	/// </summary>
	private float repairTime;
	private bool isMoveTrain;
	/// <summary>
	/// 0 until the first clips finish, then 1, then 2; completions after 2 are ignored.
	/// </summary>
	private int animState;
	private float progr;
	private Transform trainTransf, wheelsTransf;
	
	protected override void MyStart ()
	{
		objState = TE.GameObjState.broken;
		animState = 0;
		// The right build animator's transform is the one moved as the train body, together with
		// the wheels.
		trainTransf = animBuildR.GetComponent<Transform>();
		wheelsTransf = animWheels.GetComponent<Transform>();
		// Registers the chaining callback once at start; only animBuildR's completions drive the
		// sequence.
		animBuildR.AnimationCompleted = AnimCompleteBuildR;
		animWheels.renderer.enabled = false;
		isMoveTrain = false;
		selected.Hide ();
		progress.Hide ();
		workersCome = 0;
		if(!IsWayClear)
		 actionIcon.ShowIcon();
	}
	
	protected override void MyUpdate ()
	{
		// Once set, the train moves every frame whatever the state; nothing in this class clears
		// the flag.
		if (isMoveTrain) {
			trainTransf.position += speedV * dMain.npDt;
			wheelsTransf.position += speedV * dMain.npDt;
		}
		if (objState == TE.GameObjState.process && !waitForWorker && timer < repairTime) {
			timer += dMain.dt;
			
			progr = timer / repairTime;
			if (progr > 1f)
				progr = 1f;
			SetProgress ();
			
			// On completion, workers leave, focus is released and one buildTrain task and
			// achievement unit is added.
			if (timer >= repairTime) {
				waitForWorker = false;
				place.LeaveWorker (true);
				workersCome = 0;
				objState = TE.GameObjState.normal;
				animHand.Stop ();
				progress.Hide ();
				selected.Hide ();
				if (focus) {
					G.GI.SetCallBack(null);
					G.GI.SetMode(TE.GameObjType.none, TE.GameObjState.none);
					focus = false;
				}
				SetGIMode();

				TaskMan.Instance.AddInfoTask(TaskMan.TaskType.buildTrain, 1);
				Achieve.AddInfo (Achieve.Types.buildTrain, 1);
			}
		}
		
		// While focused and broken, button 0 follows the current stock of Repair every frame.
		if (focus && objState == TE.GameObjState.broken) {
			G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources (Repair);
		}
	}

	protected override void MyMouseEnter () { }
	protected override void MyMouseLeave () { }
	protected override void MyMouseHover () { }

	protected override void MyMouseClickDown ()
	{
		if (objState == TE.GameObjState.broken || objState == TE.GameObjState.process)
		{
			if (!focus) {
				selected.Show ();
				focus = true;
				SetGIMode();
			}
			dMain.isMouseClickDown = false;
		}
	}
	
	protected override void MyWayIsClear ()
	{
		SetGIMode();
		actionIcon.HideIcon (false);
	}

	protected override void MyProcessMess (DMove worker, MessTypes mess)
	{
		if (mess == MessTypes.workerCame) {
			workersCome++;
			// Clips and particles start only when the arrival count equals NeedWorkers, taken from
			// Repair[0].count.
			if (place.NeedWorkers == workersCome) {
				waitForWorker = false;
				if (focus) {
					G.GI.Buttons[0].Visible = false;
					G.GI.SetHintTextToEmpty();
				}

				//animation started
				animBuildL.Resume ();
				animBuildR.Resume ();
				animHand.Play ();
				psBuild.Play ();

				audioSourceId = Effect.Instance.Play(Effect.sn.titanicBuild, true);
			}
		}
	}
	
	private void SetGIMode()
	{
		if (focus) {
			G.GI.SetCallBack(CallBackGI);
			G.GI.SetObstacle (place.obstacleOnTheWay);
			G.GI.SetMode (TE.GameObjType.trainBuild, objState);			
			if (objState == TE.GameObjState.process)
			{
				G.GI.IconSpriteId = 134;
				G.GI.Buttons[0].Visible = (waitForWorker == true);
				if (waitForWorker) {
					G.GI.Buttons[0].Enable = true;
				}
			}
		}
	}
	
	private void SetProgress()
	{
		progress.SetProgress (progr);
		if (focus) {
			G.GI.SetProgress (progr);
		}
	}
	
	private void AnimCompleteBuildR(tk2dSpriteAnimator sprAnim, tk2dSpriteAnimationClip clip)
	{
		// First completion, the end of buildR1: starts the second clip pair. Second completion:
		// shows the wheels, swaps the build sound for the move sound and starts movement.
		if (animState == 0) {
			animBuildR.Play("buildR2");
			animBuildL.Play("buildL2");
			animState++;
		} else if (animState == 1) {
			animState++;
			animWheels.renderer.enabled = true;
			animWheels.Play("wheels");
			smoke.Play();
			psBuild.Stop();

			Effect.Instance.Stop(audioSourceId);
			Effect.Instance.Play(Effect.sn.trainMove);

			isMoveTrain = true;
		}
	}
	
	/// <summary>
	/// Reverses a started build: refunds Repair, recalls workers and returns to broken.
	/// </summary>
	private void CancelAction()
	{
		workersCome = 0;
		waitForWorker = false;
		objState = TE.GameObjState.broken;
		GameRes.Instance.AddResources (Repair);
		place.GoBackWorker (true);
		SetGIMode ();
		progress.Hide ();
	}
	
	private void SetGIHintText(int btn)
	{
		if (objState == TE.GameObjState.broken) {			
			if (btn == 0) {
				G.GI.SetHintText(btn);
			}
		} else if (objState == TE.GameObjState.process && btn == 0 && waitForWorker) {			
			G.GI.SetHintText(btn);
		}
	}
	
	private void CallBackGI(int btn, MiddleGI.btnMouseAction_t mouseAction, Vector3 pos)
	{
		if ((mouseAction == MiddleGI.btnMouseAction_t.enter) && objState == TE.GameObjState.broken
		 && btn == 0) {
			G.GI.scroll.ShowScroll(pos, Repair);
		}
		SetGIHintText (btn);
		
		bool isBtnMouseClickDown = (mouseAction == MiddleGI.btnMouseAction_t.clickDown);
		// Button 99 only drops focus and the selection marker.
		if (btn == 99) {			
			focus = false;			
			selected.Hide();
		} else if (objState == TE.GameObjState.process) {
			if (btn == 0 && isBtnMouseClickDown) {
				CancelAction();
			}
		} else if (objState == TE.GameObjState.broken && isBtnMouseClickDown) {
			if (btn == 0) {
				
				place.NeedWorkers = Repair[0].count;
				if (place.SendWorker(TE.anim_t.none, -1, null)) {

					UnPauseGame();

					objState = TE.GameObjState.process;
					GameRes.Instance.UseResources (Repair);
					
					waitForWorker = true;
					
					// The clips are started and paused at once so they stay on their first frame
					// until MyProcessMess resumes them.
					animBuildL.Play ("buildL1");
					animBuildL.Pause ();
					animBuildR.Play ("buildR1");
					animBuildR.Pause ();
					// The timer lasts as long as buildL1 plays: 30 frames at 15 fps give 2
					// seconds.
					repairTime = animBuildL.CurrentClip.frames.Length / animBuildL.ClipFps;

					timer = 0;
					progr = 0;
					progress.Show (134);
					
					SetGIMode();
					SetProgress();							
				}
			}
		}
	}
}
