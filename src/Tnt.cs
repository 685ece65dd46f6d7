/*
 * Runs a one-shot production object. Paying neededRes and sending workers starts a timed run that
 * drops five SpecRes1 items at even steps, then leaves the object broken. A click gives the object
 * focus and hands CallBackGI to G.GI. In the normal state, button 0 spends the resources, sends
 * place.NeedWorkers workers and enters process with waitForWorker set. MyProcessMess counts
 * arrivals and clears waitForWorker when the count matches, which lets MyUpdate advance the timer
 * and progress display. Button 0 during process refunds the resources and recalls the workers.
 */
using UnityEngine;

public class Tnt : Base
{
	/// <summary>
	/// Number of items dropped over one run; the drop check in MyUpdate splits the run into this
	/// many equal slices.
	/// </summary>
	private const int produceItems = 5;
	public dRes[] neededRes;
	public float produceTime;
	public SelectedObj selected;
	public arcProgress progress;
	public ParticleSystem psSmoke;
	/// <summary>
	/// Arrivals counted in MyProcessMess and compared with place.NeedWorkers; reset to zero when
	/// the run ends or is cancelled.
	/// </summary>
	private int workersCome;
	/// <summary>
	/// Items already dropped; it is reset only in MyStart.
	/// </summary>
	private int itmsDropped;
	private float progr;

	protected override void MyStart ()
	{
		objType = TE.GameObjType.tnt;
		objState = TE.GameObjState.normal;
		selected.Hide ();
		progress.Hide ();
		workersCome = 0;
		if(!IsWayClear)
		 actionIcon.ShowIcon();

		itmsDropped=0;
	}
	
	protected override void MyUpdate ()
	{
		// The timer only moves once waitForWorker is cleared by the last arrival, and the timer <
		// produceTime guard stops further ticks after the run completes.
		if (objState == TE.GameObjState.process && !waitForWorker && timer < produceTime) {			
			timer += dMain.dt;
			
			progr = timer / produceTime;
			if (progr > 1f)
				progr = 1f;
			SetProgress ();

			// With produceTime 10 and timer 4.5, progr is 0.45 and (int)(2.25) is 2; if
			// itmsDropped is 1 one item drops. At most one item drops per frame.
			if((int)(progr*produceItems) > itmsDropped)
			{
				itmsDropped++;
				G.Drop.Drop (dRes.ResType.SpecRes1, 1, new Vector3(transf.position.x + 15f, transf.position.y - 50f, transf.position.z), 0, false);
			}

			// Completion releases the workers, switches to broken and, if focused, clears the GI
			// so the panel no longer calls back into this object.
			if (timer >= produceTime) {
				waitForWorker = false;
				place.LeaveWorker (true, false);
				workersCome = 0;
				objState = TE.GameObjState.broken;
				psSmoke.Stop ();
				progress.Hide ();
				selected.Hide ();
				if (focus) {
					G.GI.SetCallBack(null);
					G.GI.SetMode(TE.GameObjType.none, TE.GameObjState.none);
					focus = false;
				}
				SetGIMode();
				Effect.Instance.Stop(audioSourceId);
			}
		}
		
		// While focused and idle, button 0 follows the current resource stock every frame.
		if (focus && objState == TE.GameObjState.normal) {
			G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources (neededRes);
		}
	}

	protected override void MyMouseEnter () { }
	protected override void MyMouseLeave () { }
	protected override void MyMouseHover () { }

	protected override void MyMouseClickDown ()
	{
		if (objState == TE.GameObjState.normal || objState == TE.GameObjState.process)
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
			// Work starts only when the arrival count equals NeedWorkers, which CallBackGI set
			// from neededRes[0].count.
			if (place.NeedWorkers == workersCome) {
				waitForWorker = false;
				psSmoke.Play ();
				if (focus) {
					G.GI.Buttons[0].Visible = false;
					G.GI.SetHintTextToEmpty();
				}

				audioSourceId = Effect.Instance.Play(Effect.sn.titanicBuild, true);
			}
		}
	}

	private void SetGIMode()
	{
		if (focus) {
			G.GI.SetCallBack(CallBackGI);
			G.GI.SetObstacle (place.obstacleOnTheWay);
			G.GI.SetMode (objType, objState);			
			if (objState == TE.GameObjState.process)
			{
				G.GI.IconSpriteId = 173;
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
	
	/// <summary>
	/// Undoes the start made in CallBackGI: refunds neededRes, recalls the workers and returns to
	/// normal.
	/// </summary>
	private void CancelAction()
	{
		workersCome = 0;
		waitForWorker = false;
		objState = TE.GameObjState.normal;
		GameRes.Instance.AddResources (neededRes);
		place.GoBackWorker (true);
		SetGIMode ();
		progress.Hide ();
	}
	
	private void SetGIHintText(int btn)
	{
		if (objState == TE.GameObjState.normal) {			
			if (btn == 0) {
				G.GI.SetHintText(btn);
			}
		} else if (objState == TE.GameObjState.process && btn == 0 && waitForWorker) {			
			G.GI.SetHintText(btn);
		}
	}
	
	private void CallBackGI(int btn, MiddleGI.btnMouseAction_t mouseAction, Vector3 pos)
	{
		if ((mouseAction == MiddleGI.btnMouseAction_t.enter) && objState == TE.GameObjState.normal && btn == 0) {
			G.GI.scroll.ShowScroll(pos, neededRes);
		}
		SetGIHintText (btn);
		
		bool isBtnMouseClickDown = (mouseAction == MiddleGI.btnMouseAction_t.clickDown);
		// Button 99 only drops focus and the selection marker; it does not change the object's
		// state.
		if (btn == 99) {			
			focus = false;			
			selected.Hide();
		} else if (objState == TE.GameObjState.process) {
			if (btn == 0 && isBtnMouseClickDown) {
				CancelAction();
			}
		} else if (objState == TE.GameObjState.normal && isBtnMouseClickDown) {
			if (btn == 0) {
				// The worker count comes from the first resource entry, so neededRes needs at
				// least one element.
				place.NeedWorkers = neededRes[0].count;
				// State, resources and the timer change only if SendWorker reports success;
				// otherwise nothing is spent.
				if (place.SendWorker(TE.anim_t.none, -1, null)) {
					UnPauseGame();
					objState = TE.GameObjState.process;
					GameRes.Instance.UseResources(neededRes);
					
					waitForWorker = true;
					
					timer = 0;
					progr = 0;
					progress.Show (173);
					
					SetGIMode();
					SetProgress();							
				}
			}
		}
	}
}
