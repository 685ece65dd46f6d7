/*
 * Models a totem that starts either built or broken and can be rebuilt by spending Repair and
 * sending workers. In the broken state, button 0 spends the resources and enters process. The
 * first workerCame message clears waitForWorker, so MyUpdate runs the repair timer and steps the
 * sprite through si while an overlay sprite fades in the next frame. On completion the totem is
 * marked built and every entry in connections is told it has a totem. Button 0 during process
 * refunds Repair, recalls the workers and shows the broken sprite again.
 */
using UnityEngine;

public class Totem : Base
{
	/// <summary>
	/// Number of sprite steps the repair is split into; buildTimePerState is repairTime divided by
	/// this.
	/// </summary>
	private const int buildStates = 2;
	private static readonly int[] si = {0,1,2,3};
	public FreePlace[] connections;
	public bool built;
	public dRes[] Repair;
	public float repairTime;
	public SelectedObj selected;
	public arcProgress progress;
	public tk2dSprite spriteOver;
	private float progr;
	private int state;
	private float buildStateTimer;
	private float buildTimePerState;

	/// <summary>
	/// A built totem shows the last entry of si and an unbuilt one shows the first.
	/// </summary>
	public int GetSprId()
	{
		if (built)
			return si[si.Length-1];
		return si[0];
	}

	protected override void MyStart ()
	{
		objType = TE.GameObjType.totem;
		if (built)
			objState = TE.GameObjState.normal;
		else
			objState = TE.GameObjState.broken;
		// With repairTime 10 each of the two stages lasts 5 seconds.
		buildTimePerState = repairTime / buildStates;
		sprite.spriteId = GetSprId();
		// Puts the overlay at the same x and y, offset 0.5 along z so the two sprites do not share
		// a depth.
		spriteOver.transform.position = new Vector3(transf.position.x, transf.position.y, transf.position.z - 0.5f);
		spriteOver.renderer.enabled = false;
		selected.Hide ();
		progress.Hide ();
		SetTotemInfo (true);
	}
	
	protected override void MyUpdate ()
	{
		if (objState == TE.GameObjState.process && !waitForWorker && timer < repairTime)
		{		
			timer += dMain.dt;
			
			progr = timer / repairTime;
			if (progr > 1f)
				progr = 1f;
			SetProgress ();

			// Stage timer, separate from timer. Subtracting buildTimePerState instead of zeroing
			// keeps the overshoot, so stage lengths do not drift.
			buildStateTimer += dMain.dt;
			if(buildStateTimer >= buildTimePerState)
			{
				buildStateTimer -= buildTimePerState;
				state++;
				// Starting from state 1, the first stage moves the base to si[2] and the overlay
				// to si[3]; a later increment to 3 fails this test, so the sprites stay until
				// completion sets them.
				if(state < si.Length-1)
				{
					sprite.spriteId = si[state];
					spriteOver.spriteId = si[state+1];
				}
			}

			// Overlay opacity follows the fraction of the current stage: 2.5 seconds into a
			// 5-second stage gives 0.5.
			float overAlpha = buildStateTimer/buildTimePerState;
			if(overAlpha > 1f)
				overAlpha = 1f;
			else if(overAlpha < 0f)
				overAlpha = 0f;
			// When hideOld is set, the base sprite fades out as the overlay fades in.
			if(GameConst.hideOld)
			    sprite.color = new Color(1f,1f,1f, 1f - overAlpha);
			spriteOver.color = new Color(1f,1f,1f, overAlpha);

			if (timer >= repairTime) {
				place.LeaveWorker(true);
				objState = TE.GameObjState.normal;
				progress.Hide ();
				selected.Hide ();
				built = true;
				sprite.color = new Color(1f,1f,1f, 1f);
				sprite.spriteId = GetSprId();
				spriteOver.renderer.enabled = false;
				// Passes false so connections are updated through HaveTotem rather than the
				// haveTotem member used at start.
				SetTotemInfo (false);
				if (focus) {
					G.GI.SetCallBack(null);
					G.GI.SetMode(TE.GameObjType.none, TE.GameObjState.none);
					focus = false;
				}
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
	}

	protected override void MyProcessMess (DMove worker, MessTypes mess)
	{
		if (mess == MessTypes.workerCame) {
			// Any single workerCame message starts the repair; arrivals are not counted here.
			waitForWorker = false;
			spriteOver.renderer.enabled = true;
			// Overlay starts fully transparent on si[2], the next step after the si[1] set when
			// the repair began.
			spriteOver.spriteId = si[2];
			spriteOver.color = new Color(1f,1f,1f, 0f);
			if( focus ) {
				G.GI.Buttons[0].Visible = false;
				G.GI.SetHintTextToEmpty();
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
	
	/// <summary>
	/// At start it writes the haveTotem member directly; after a finished repair it writes through
	/// the HaveTotem property.
	/// </summary>
	private void SetTotemInfo(bool onStart)
	{
		for (int i = 0; i < connections.Length; ++i) {
			if(onStart)
				connections[i].haveTotem = built;
			else
				connections[i].HaveTotem = built;
		}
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
		if ((mouseAction == MiddleGI.btnMouseAction_t.enter) && objState == TE.GameObjState.broken && btn == 0) {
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
				waitForWorker = false;
				objState = TE.GameObjState.broken;
				GameRes.Instance.AddResources (Repair);
				place.GoBackWorker (true);
				SetGIMode ();
				progress.Hide ();
				sprite.spriteId = si[0];
			}
		} else if (objState == TE.GameObjState.broken && btn == 0 && isBtnMouseClickDown) {
			// The worker count comes from the first Repair entry, so Repair needs at least one
			// element.
			place.NeedWorkers = Repair[0].count;
			if (place.SendWorker(TE.anim_t.build, -1, null)) {
					UnPauseGame();
					objState = TE.GameObjState.process;
					waitForWorker = true;
					GameRes.Instance.UseResources (Repair);
					
					timer = 0;
					progr = 0;
					progress.Show (134);
					
					SetGIMode();
					SetProgress();

					// Shows the first build step at once and restarts the stage timer for
					// MyUpdate's cross-fade.
					state = 1;
					buildStateTimer = 0f;
					sprite.spriteId = si[state];
			}
		}
	}
}
