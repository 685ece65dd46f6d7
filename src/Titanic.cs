/*
 * Builds a large structure in curState stages, each spending one share of a resource while workers
 * stand at dedicated spots. Total stages are statesPerRes times resStates; the first statesPerRes
 * stages spend resPerState1 and the rest spend resPerState2. Hiring sends a worker to the slot at
 * index acceptedWorkers, and the arrival message reaches WorkerComeToHisSpot through that slot's
 * workTitanicState. MyUpdate advances a stage timer scaled by workersIn. ChangeSprite then either
 * starts a sprite cross-fade, whose end in SetAlpha calls ChangeState, or calls ChangeState at
 * once; ChangeState spends the resource and advances the stage until the build completes.
 */
using System;
using UnityEngine;

/// <summary>
/// Per-slot record; ProcessMess passes a workerCame message to callBackInt with the slot's own
/// myId, so the building learns which spot was reached.
/// </summary>
[Serializable]
public class workTitanicState
{
	public enum wStates { empty, goToSpot, working, stayAtSpot }

	public Action<int> callBackInt;
	public wStates state;
	public int workerId, nodeId, myId;

	public void ProcessMess(DMove worker, Base.MessTypes mess)
	{
		switch (mess)
		{
			case Base.MessTypes.workerCame:
				callBackInt(myId);
				break;
		}
	}
}

public class Titanic : Base
{
	public enum titanicType { titanic, airship, temple, refrigerator }
	public titanicType titType;

	public dRes[] res1, res2; 
	/// <summary>
	/// Stages per resource kind; each stage spends count divided by this.
	/// </summary>
	public int statesPerRes;
	/// <summary>
	/// Seconds per stage when maxWorkers are present; fewer workers stretch it in proportion.
	/// </summary>
	public float timePerStateForMaxWorkersIn;

	public SelectedObj selected;
	public arcProgress progress;
	public PopupProduct popupProd;
	public tk2dSprite sprOver;
	public NeedProduct needProd;
	public ParticleSystem ps1;
	public ParticleSystem[] psWeld;
	
	//состояние литанника-куда идти и какой спрайт ставить. Изменяется когда на ресурсы на этом состоянии разворовали
	private int curState; 

	//кол-во занятых говорящих добываю
	private int workersIn;
	//Кол-во приславших сообщение,  что выполнили задание по кол-ву ресурсов
	private int acceptedWorkers;
	//идет ли добыча ресурсов. Да когда есть рабочие и ресурсы
	private bool inProcess; 

	private int resStates; //сколько видов ресурсав на постройку титаника. 1 или 2.
	private float kTimePerWorker;
	private dRes resPerState1, resPerState2;

	private workTitanicState[] workInfo;
	private int[] curSi; //для какого здания используем спрайты
	private int sprState; //для сприта
	private float statesPerSwap;
	private int swapCnt;
	private CustomUtil.ChangeValueF changeAlpha;
	private float weldTimer;
	private int curWeld;

	/// <summary>
	/// Sprite id order per building type, stepped through by sprState; the first two seed sprite
	/// and sprOver.
	/// </summary>
	private static readonly int[] siTitanic = new int[11] { 0, 3, 4, 5, 6, 7, 8, 9, 10, 1, 2 };
	private static readonly int[] siAirship = new int[12] { 11, 10, 2, 0, 6, 9, 4, 8, 3, 1, 7, 5 };
	private static readonly int[] siTemple = new int[2] { 1, 0 };
	private static readonly int[] siRefrigerator = new int[2] { 1, 0 };

	protected override void MyStart()
	{
		if (titType == titanicType.titanic) 
		{
			objType = TE.GameObjType.titanic;
			curSi = siTitanic;
		}
		else if (titType == titanicType.airship)
		{
			objType = TE.GameObjType.airship;
			curSi = siAirship;
		}
		else if (titType == titanicType.temple)
		{
			objType = TE.GameObjType.temple;
			curSi = siTemple;
		}
		else if (titType == titanicType.refrigerator)
		{
			objType = TE.GameObjType.refrigerator;
			curSi = siRefrigerator;
		}
		sprState = 0; 
		sprite.spriteId = curSi[sprState];
		// sprState then points at the next sprite to bring in under sprOver.
		sprOver.spriteId = curSi[sprState + 1];
		sprState++;
		
		objState = TE.GameObjState.normal;
		workersIn = 0;
		acceptedWorkers = 0;
		inProcess = false;

		weldTimer = 1;
		curWeld = 0;

		changeAlpha = new CustomUtil.ChangeValueF(2f, SetAlpha);
		changeAlpha.Value = 1;

		// Integer division: a count of 105 with statesPerRes 10 gives 10 per stage.
		resPerState1 = new dRes(res1[0].type, res1[0].count / statesPerRes);

		if (res2.Length == 0)
		{
			resStates = 1;
			resPerState2 = null;
		}
		else
		{
			resStates = 2;
			resPerState2 = new dRes(res2[0].type, res2[0].count / statesPerRes);
		}

		// Example: maxWorkers 4 gives 0.25, so two workers advance the timer at half speed and a
		// stage takes twice timePerStateForMaxWorkersIn.
		kTimePerWorker = (1f / place.maxWorkers);
		swapCnt = curSi.Length - 1; //на 1 меняется вместе с прозначностью
		// Example: 11 sprites give swapCnt 10; 10 stages per resource with two resources give 20
		// stages and statesPerSwap 2, so one swap every two stages.
		statesPerSwap = (float)(resStates * statesPerRes) / (float)swapCnt;

		curState = 0; 

		// One slot per possible worker, each tied to its own ExtraPoints node; slots fill in
		// order, so indexes below acceptedWorkers are taken.
		workInfo = new workTitanicState[place.maxWorkers];
		for (int i = 0; i < place.maxWorkers; i++)
		{
			workInfo[i] = new workTitanicState();
			workInfo[i].myId = i;
			workInfo[i].nodeId = place.ExtraPoints[i].idPoint;
			workInfo[i].state = workTitanicState.wStates.empty;
			workInfo[i].workerId = -1;
			workInfo[i].callBackInt = WorkerComeToHisSpot;
		}
		
		if (!IsWayClear) actionIcon.ShowIcon();

		SetProgress();
	}

	protected override void MyUpdate()
	{
		changeAlpha.UpdateVal(dMain.dt);

		// Nothing advances without arrived workers or after the last stage.
		if ((workersIn > 0) && (curState < statesPerRes * resStates))
		{
			// Work pauses and resumes as the current stage's resource runs out or comes back.
			if (inProcess) { if (!HaveRes) StopWork(); }
			else if (HaveRes) StartWork();

			if (inProcess)
			{
				// Once the timer reaches the limit it stops growing, so ChangeSprite fires once
				// per stage; ChangeState resets the timer.
				if (timer < timePerStateForMaxWorkersIn)
				{
					timer += dMain.dt * workersIn * kTimePerWorker;
					if (timer >= timePerStateForMaxWorkersIn) ChangeSprite();
				}
				//искры при сварке титаника
				if (objType == TE.GameObjType.titanic)
				{
					weldTimer -= dMain.dt;
					if (weldTimer < 0)
					{
						// Welding sparks fire at random 0.5 to 3 second intervals, cycling through
						// psWeld in turn.
						weldTimer = UnityEngine.Random.Range(.5f, 3f);

						psWeld[curWeld].Play();
						curWeld++;
						if (curWeld >= psWeld.Length) curWeld = 0;
					
						Effect.Instance.Play(Effect.sn.titanicWeld);
					}
				}
			}
		}

		if (focus)
		{
			if (objState == TE.GameObjState.normal) //построен
			{
				bool hireOK = false, leaveOK = false;
				if (acceptedWorkers < place.maxWorkers) 
					hireOK = GameRes.Instance.HaveResources(dRes.Invite);
				if (acceptedWorkers > 0) leaveOK = true;
				G.GI.Buttons[0].Enable = hireOK;
				G.GI.Buttons[1].Enable = leaveOK;
			}
		}
	}

	//--------------------------------

	protected override void MyMouseEnter() { }
	protected override void MyMouseLeave() { }
	protected override void MyMouseHover() { }

	protected override void MyMouseClickDown()
	{
		// A finished building can no longer be selected.
		if (curState < statesPerRes * resStates)
		{
			if (!focus)
			{
				selected.Show();
				focus = true;
				SetGIMode();
			}
			dMain.isMouseClickDown = false;
		}
	}

	protected override void MyWayIsClear()
	{
		SetGIMode();
		actionIcon.HideIcon(false);
	}

	protected override void MyProcessMess(DMove worker, Base.MessTypes mess) { }

	//--------------------------------

	private void SetGIMode()
	{
		if (focus)
		{
			G.GI.SetCallBack(CallBackGI);
			G.GI.SetObstacle(place.obstacleOnTheWay);
			G.GI.SetMode(objType, objState);
			if (objState == TE.GameObjState.normal)
				G.GI.SetWorkersInBuild(place.WorkersIn, place.maxWorkers);
		}
	}

	private void SetProgress()
	{
		// Example: 5 of 20 stages gives 0.25.
		progress.SetProgress((float)curState / (statesPerRes * resStates));
	}

	#region Методы меняющие спрайт

	/// <summary>
	/// Checks the current stage's resource: resPerState1 during the first statesPerRes stages,
	/// otherwise resPerState2.
	/// </summary>
	private bool HaveRes
	{
		get
		{
			bool have = false;
			if (curState < statesPerRes)
				have = GameRes.Instance.HaveRes(resPerState1);
			else
				have = GameRes.Instance.HaveRes(resPerState2);
			return have;
		}
	}

	void ChangeSprite()
	{
		// Example with statesPerSwap 2 and sprState 1: stage 0 gives 1 < 2 and just advances;
		// stage 1 gives 2 >= 2 and starts the fade instead, leaving ChangeState to SetAlpha.
		if (curState + 1 >= sprState * statesPerSwap)
		{
			sprOver.renderer.enabled = true;
			changeAlpha.Change(0);
		}
		else ChangeState();
	}

	void ChangeState()
	{
		timer = 0;

		if (curState < statesPerRes)
		{
			GameRes.Instance.UseRes(resPerState1);
			popupProd.Show(resPerState1.type, -resPerState1.count);
		}
		else
		{
			GameRes.Instance.UseRes(resPerState2);
			popupProd.Show(resPerState2.type, -resPerState2.count);
		}
		curState++;
		SetProgress();

		// On completion this reports the task, and for titanic and airship also the achievement.
		// It then recalls all workers, drops focus through the same path as button 99 and clears
		// the panel.
		if (curState >= statesPerRes * resStates) //построен
		{
			if (objType == TE.GameObjType.titanic)
			{
				TaskMan.Instance.AddInfoTask(TaskMan.TaskType.buildTitanic, 1);
				Achieve.AddInfo(Achieve.Types.buildTitan, 1);
			}
			else if (objType == TE.GameObjType.airship)
			{
				TaskMan.Instance.AddInfoTask(TaskMan.TaskType.buildAirship, 1);
				Achieve.AddInfo(Achieve.Types.buildAirship, 1);
			}
			else if (objType == TE.GameObjType.temple) TaskMan.Instance.AddInfoTask(TaskMan.TaskType.restoreTemple, 1);
			else if (objType == TE.GameObjType.refrigerator) TaskMan.Instance.AddInfoTask(TaskMan.TaskType.restoreRefrigerator, 1);

			LeaveWorker(true);
			progress.Hide();
			CallBackGI(99, MiddleGI.btnMouseAction_t.none, Vector3.zero);
			G.GI.SetCallBack(null);
			G.GI.SetMode(TE.GameObjType.none, TE.GameObjState.none);
		}
	}
	#endregion

	/// <summary>
	/// Called by changeAlpha as its value moves; the base alpha follows val only at 0 or 1 unless
	/// hideOld is set, and the overlay alpha is its complement.
	/// </summary>
	private void SetAlpha(float val)
	{
		if (val == 0 || val == 1 || GameConst.hideOld) sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, val);
		sprOver.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f - val);
		// At the end of the fade the overlay sprite becomes the base, the next overlay is queued
		// while ids remain, and the deferred stage change runs.
		if (changeAlpha.Complete == -1)
		{
			sprOver.renderer.enabled = false;
			sprite.spriteId = curSi[sprState];
			changeAlpha.Value = 1;

			if (sprState < swapCnt)
				sprOver.spriteId = curSi[sprState + 1];
			sprState++;
			ChangeState();
		}
	}

	/// <summary>
	/// Workers waiting at their spots switch to building, the missing-resource icon is hidden and
	/// the effects start.
	/// </summary>
	private void StartWork()
	{
		Debug.Log("start work");
		inProcess = true;
		place.SetFaceDirFromNodeInfo();
		for (int i = 0; i < workInfo.Length; i++)
			if (workInfo[i].state == workTitanicState.wStates.stayAtSpot)
			{
				G.Work.Workers[workInfo[i].workerId].gnome.PlayAnim(TE.anim_t.build);
				workInfo[i].state = workTitanicState.wStates.working;
			}
		needProd.Hide();
		StartStuff();
	}

	private void StopWork()
	{
		inProcess = false;

		for (int i = 0; i < workInfo.Length; i++)
			if (workInfo[i].state == workTitanicState.wStates.working)
			{
				G.Work.Workers[workInfo[i].workerId].gnome.PlayAnim(TE.anim_t.wait);
				workInfo[i].state = workTitanicState.wStates.stayAtSpot;
			}
		// The icon shows the current stage's resource when it is short; otherwise DontUse is
		// passed.
		dRes.ResType resType = dRes.ResType.DontUse;
		if (curState < statesPerRes) { if (!GameRes.Instance.HaveRes(resPerState1)) resType = resPerState1.type; }
		else { if (!GameRes.Instance.HaveRes(resPerState2)) resType = resPerState2.type; }
		needProd.Show(GameConst.GetSmallProdSi(resType));
		Debug.Log("stop work");
		StopStuff();
	}

	private void StartStuff()
	{
		if (objType == TE.GameObjType.titanic || objType == TE.GameObjType.temple || objType == TE.GameObjType.airship) ps1.Play();
		if (objType == TE.GameObjType.titanic) audioSourceId = Effect.Instance.Play(Effect.sn.titanicBuild, true);
	}

	private void StopStuff()
	{
		Debug.Log("stop stuff");
		if (audioSourceId > -1) 
		{
			Effect.Instance.Stop(audioSourceId);
			audioSourceId = -1;
		}
		
		if (objType == TE.GameObjType.titanic || objType == TE.GameObjType.temple || objType == TE.GameObjType.airship) ps1.Stop();
		if (objType == TE.GameObjType.titanic) for (int i = 0; i < psWeld.Length; i++) psWeld[i].Stop();
	}

	/// <summary>
	/// Unlike StartWork, this touches no other worker; MyUpdate then calls StopWork if the resource
	/// is missing.
	/// </summary>
	private void BeginWork()
	{
		if (!inProcess)
		{
			inProcess = true;
			StartStuff();
		}
	}

	private void WorkerComeToHisSpot(int wii)
	{
		// Only a slot still walking is counted, so a repeated arrival for the same slot does not
		// raise workersIn twice.
		if (workInfo[wii].state != workTitanicState.wStates.goToSpot) return;
		workersIn++;
		BeginWork();
		if (HaveRes)
		{
			G.Work.Workers[workInfo[wii].workerId].gnome.PlayAnim(TE.anim_t.build);
			G.Work.Workers[workInfo[wii].workerId].SetFaceDir();
			workInfo[wii].state = workTitanicState.wStates.working;
		}
		else workInfo[wii].state = workTitanicState.wStates.stayAtSpot;
	}

	//убирает ожидающего и рабочего если был
	private void LeaveWorker(bool all)
	{
		// Counts follow the mine's rule, where workersIn drops only when all hired workers have
		// arrived. A single recall frees the last hired slot, which is index acceptedWorkers after
		// the decrement, so slots stay filled in order.
		if (acceptedWorkers > 0)
		{
			place.GoBackWorker(all);
			if (all || acceptedWorkers == workersIn)
			{
				workersIn--;
				if (all) workersIn = 0;

				if (workersIn == 0)
				{
					needProd.Hide();
					inProcess = false;
					progress.Hide();
					StopStuff();
				}
			}
			acceptedWorkers--;
			if (all) acceptedWorkers = 0;
			else
			{
				workInfo[acceptedWorkers].workerId = -1;
				workInfo[acceptedWorkers].state = workTitanicState.wStates.empty;
			}
		}
	}

	private void SetGIHintText(int btn)
	{
		if (objState == TE.GameObjState.normal)
		{
			if (btn == 0)
			{
				if (acceptedWorkers < place.maxWorkers)
					G.GI.SetHintText(btn);
				else
					G.GI.SetHintText(Lang.GetText(450));
			}
			else if (btn == 1) G.GI.SetHintText(btn);
		}
	}

	private void CallBackGI(int btn, MiddleGI.btnMouseAction_t mouseAction, Vector3 pos)
	{
		if (mouseAction == MiddleGI.btnMouseAction_t.enter)
		{
			if (objState == TE.GameObjState.normal)
			{
				if (acceptedWorkers < place.maxWorkers && btn == 0)
					G.GI.scroll.ShowScroll(pos, dRes.Invite);
			}
		}
		SetGIHintText(btn);
		bool cd = mouseAction == MiddleGI.btnMouseAction_t.clickDown;

		if (btn == 99)
		{
			focus = false;
			selected.Hide();
			G.GI.SetWorkersInBuild(0, 0);
		}
		else if (objState == TE.GameObjState.normal && cd)
		{
			if (btn == 0)
			{
				place.NeedWorkers = 1;

				// The worker is sent to the slot's node with the slot's ProcessMess as its arrival
				// callback; its id is read from place.idList at the same index.
				place.pointsID = new int[1];
				place.pointsID[0] = acceptedWorkers;
				if (place.SendWorker(TE.anim_t.wait, workInfo[acceptedWorkers].nodeId, workInfo[acceptedWorkers].ProcessMess))
				{
					UnPauseGame();
					workInfo[acceptedWorkers].workerId = place.idList[acceptedWorkers];
					workInfo[acceptedWorkers].state = workTitanicState.wStates.goToSpot;
					acceptedWorkers++;
					G.GI.SetWorkersInBuild(place.WorkersIn, place.maxWorkers);
					if (acceptedWorkers >= place.maxWorkers) G.GI.scroll.Hide();
					// The progress arc appears with the first hire.
					if (acceptedWorkers == 1) progress.Show(134);
				}
			}
			else if (btn == 1)
			{
				LeaveWorker(false);
				G.GI.SetWorkersInBuild(place.WorkersIn, place.maxWorkers);
			}
		}
	}
}
