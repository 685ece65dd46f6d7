/*
 * Runs a rock blockage that the player pays to clear. The action button sends as many workers as
 * neededRes[0].count, and once they have all arrived a timed charge fills the progress arc. When
 * the charge completes, the workers run home, the way opens, the blockage turns broken and hidden,
 * and an explosion plays; the task and achievement counters are credited later. While workers are still
 * walking in, the same button cancels the job and refunds the cost. SetGIMode keeps the shared
 * middle panel and its callback in step and must run again whenever the state or focus changes.
 */
using UnityEngine;

public class Blockage : Base {

	public dRes[] neededRes;
	public float produceTime;
	// graphic
	public SelectedObj selected;
	public arcProgress progress;
	public tk2dSprite sprOver;
	public ParticleSystem psExplosion;
		
	/// <summary>
	/// Counts down after the explosion and hides the overlay sprite when it reaches zero; a
	/// negative value means idle.
	/// </summary>
	float bamTimer;
	/// <summary>
	/// Delays the task and achievement credit until after the explosion; it fires once because it
	/// is only decremented while positive.
	/// </summary>
	float taskTimer;

	/// <summary>
	/// Number of workers that have arrived so far; the charge starts when this equals
	/// place.NeedWorkers.
	/// </summary>
	int workersCome;
	float progr;
	CustomUtil.ChangeValueF alpha;
	
	protected override void MyStart () {
		
		objType = TE.GameObjType.blockage;
		objState = TE.GameObjState.normal;
		
		selected.Hide();
		progress.Hide();
		workersCome = 0;
		// graph
		alpha = new CustomUtil.ChangeValueF(0.33f, SetAlpha);
		// The overlay starts invisible and fades in only after every worker has arrived.
		alpha.Value = 0f;
		
		bamTimer = -1f;
		taskTimer = -1f;
		if (!IsWayClear) {
			actionIcon.ShowIcon();
		}
	}
	
	// Update is called once per frame
	protected override void MyUpdate() {
		if (taskTimer > 0f) {
			taskTimer -= dMain.dt;
			if (taskTimer <= 0f) {
				TaskMan.Instance.AddInfoTask(TaskMan.TaskType.clearBlockage, 1);
				Achieve.AddInfo(Achieve.Types.explodeBlockage, 1);
			}
		}
		if (bamTimer > 0f) {
			bamTimer -= dMain.dt;
			if (bamTimer <= 0f) {
				sprOver.renderer.enabled = false;
			}
		}
		alpha.UpdateVal(dMain.dt);
		
		// The charge only advances once all workers are present. Reaching produceTime switches the
		// state to broken, so the block below runs exactly once.
		if ((objState == TE.GameObjState.process) && !(waitForWorker) && timer < produceTime) {
			timer += dMain.dt;
			progr = timer/produceTime;
			if (progr>1f) {progr = 1f;}
			
			SetProgress();
			
			if (timer >= produceTime) {
				waitForWorker = false;
				for (int i = 0; i < place.idList.Length; i++) {
					if (place.idList[i] == -1) continue;
					G.Work.SendWorker(G.Work.Workers[place.idList[i]], 0, TE.anim_t.none, TE.anim_t.run, null);
					G.Work.Workers[place.idList[i]].State = DMove.WorkerState.toBase;
					G.Work.Workers[place.idList[i]].gnome.PlayAnim(TE.anim_t.run);
					place.idList[i] = -1;
				}
				G.Work.UpdateWorkersInfo();
				place.CleanObstacle();
				
				workersCome = 0;
				objState = TE.GameObjState.broken;
				sprite.renderer.enabled = false;
				// The overlay stays visible for 5.8 s after the main sprite hides, and the task
				// credit follows at 7 s.
				bamTimer = 5.8f;
				taskTimer = 7f;
				Effect.Instance.Play(Effect.sn.explosion);
				progress.Hide();
				selected.Hide();
				if (focus) {
					G.GI.SetCallBack(null);
					G.GI.SetMode(TE.GameObjType.none, TE.GameObjState.none);
					focus = false;
				}
				
				
				SetGIMode ();
				psExplosion.Play();
			}
		}
		if (focus && objState == TE.GameObjState.normal) {
			// Enables the blow-up button only while neededRes is affordable.
			G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources(neededRes);
		}
	} // void Update
	
	protected override void MyMouseEnter() {}
	protected override void MyMouseLeave() {}
	protected override void MyMouseHover() {}
	
	protected override void MyMouseClickDown() {
		if (objState == TE.GameObjState.normal || objState == TE.GameObjState.process) {
			if (!focus) {
				selected.Show();
				focus = true;
				SetGIMode();
			}
			// Clears the shared click flag; a broken blockage leaves it set.
			dMain.isMouseClickDown = false;
		}
	}

	protected override void MyWayIsClear () {
		SetGIMode ();
		actionIcon.HideIcon(false);
	}
		
	protected override void MyProcessMess(DMove worker, MessTypes mess) {
		if (mess == MessTypes.workerCame) {
			workersCome++;
			// This is an exact-equality check: with neededRes[0].count of 3, the third workerCame
			// starts the charge and fades the overlay in.
			if (place.NeedWorkers == workersCome) {
				waitForWorker = false;
				if (focus) {
					G.GI.Buttons[0].Visible = false;
					G.GI.SetHintTextToEmpty();
				}
				alpha.Change(1f);
			}
		}
		else if (mess == MessTypes.actionComplete) {}
	}

	
	void SetGIMode() {
		if (focus) {
			G.GI.SetCallBack(CallBackGI);
			G.GI.SetObstacle(place.obstacleOnTheWay);
			G.GI.SetMode(objType, objState);
			
			if (objState == TE.GameObjState.process) {
				G.GI.IconSpriteId = 171;
				// Button 0 serves as cancel and is shown only while workers are still on their
				// way.
				G.GI.Buttons[0].Visible = waitForWorker;
				if (waitForWorker) {
					G.GI.Buttons[0].Enable = true;	
				}
			}
		}
	}
	
	void SetProgress() {
		progress.SetProgress(progr);
		if (focus) {
			G.GI.SetProgress(progr);
		}
	}

	// graph
	void SetAlpha(float val) {
		sprOver.color = new Color(1f, 1f, 1f, val);
	}
	
	/// <summary>
	/// Refunds neededRes in full, recalls every worker and returns the blockage to the normal
	/// state.
	/// </summary>
	void CancelAction() {
		// отменить работу - вернуть ресурсы
		workersCome = 0;
		waitForWorker = false;
		objState = TE.GameObjState.normal;
		GameRes.Instance.AddResources(neededRes);
		place.GoBackWorker(true);
		SetGIMode();
		progress.Hide();
	}
	
	void SetGIHintText(int btn) {
		if (objState == TE.GameObjState.normal) {
			if (btn == 0) {G.GI.SetHintText(btn);}
		} else if (objState == TE.GameObjState.process) {
			if (btn == 0 && waitForWorker) {G.GI.SetHintText(btn);}
		}
	}

	#region гуй

	void CallBackGI(int btn, MiddleGI.btnMouseAction_t mouseAction, Vector3 pos) {

		// Hovering the action button in the normal state previews its cost.
		if (mouseAction == MiddleGI.btnMouseAction_t.enter && objState == TE.GameObjState.normal && btn == 0) {
			G.GI.scroll.ShowScroll(pos, neededRes);
		}
		SetGIHintText(btn);

		bool leftClick = (mouseAction == MiddleGI.btnMouseAction_t.clickDown);

		if (btn == 99) { // закрыть окошко
			focus = false;
			selected.Hide();
			return;
		}
		if (objState == TE.GameObjState.process) {
			if (btn == 0 && leftClick) { // отменить Actions
				CancelAction();
			}
			return;
		}
		if (objState == TE.GameObjState.normal && leftClick) {
			if (btn == 0) { // взорвать блок
				// The number of workers sent equals the count in the first resource entry.
				place.NeedWorkers = neededRes[0].count;
				// Resources are spent and the state changes only if the workers could actually be
				// dispatched.
				if (place.SendWorker(TE.anim_t.openchest, -1)) {
					UnPauseGame();
					objState = TE.GameObjState.process;
					GameRes.Instance.UseResources(neededRes);	
					waitForWorker = true;
					timer = 0f;
					progr = 0f;
					progress.Show(171);
					SetGIMode();
					SetProgress();
				}
			}
		}
	}
	#endregion
}
