/*
 * Runs a resource building that starts broken or working, is repaired by a worker over repairTime,
 * and then mines while hired workers are inside. Panel buttons reach CallBackGI. In the broken
 * state, button 0 spends Repair and sends builders, which moves the building to process. In
 * process, the builder's workerCame message releases the repair timer, which cross-fades
 * spriteOver over sprite. In the normal state, button 0 hires one worker and button 1 recalls one,
 * while MyUpdate drops a batch every miningTime seconds until amountRes reaches zero and then
 * recalls everyone.
 */
using System;
using UnityEngine;

public class Mine : Base
{
	/// <summary>
	/// MineType picks objType in MyStart, and also the per-type sprites, sounds, animations and
	/// achievement counters.
	/// </summary>
	public enum eMineType {GoldMine, FruitFarm, ForesterHouse}
	public eMineType MineType;
	public bool broken;
	public dRes.ResType typeRes;
	public int amountRes;
	/// <summary>
	/// Units each worker inside adds per mining cycle; a cycle yields this times workersIn, capped
	/// at what is left.
	/// </summary>
	public int miningCountPerWorker;

	public float miningTime;
	public float repairTime;

	//спрайты для 3 состояний: поломанная сломанная, нормальная, нет ресурсов
	public int siBroken, siNormal, siNoRes;
	/// <summary>
	/// Sprite ids for the fruit farm's fill levels, indexed by the remaining share of fullAmountRes
	/// in SetSprIdByProgress.
	/// </summary>
	public int[] sprIdState;	
	/// <summary>
	/// Repair cost; Repair[0].count also sets how many workers the repair asks place for.
	/// </summary>
	public dRes[] Repair;

	/// <summary>
	/// Overlay that carries the repaired look and fades in over the broken sprite while repair
	/// runs.
	/// </summary>
	public tk2dSprite spriteOver;
	public SelectedObj selected;
	public arcProgress progress;
	public dProgress produceProgress;	
	public ParticleSystem particle;
	public tk2dSpriteAnimator lampAnim, bodyAnim;

	public MeshRenderer snowRend;
	
	//Прогресс для арки
	private float progr;

	//добывают ли
	private bool isMining;
	
    //кол-во занятых говорящих добываю
	private int workersIn;
	//Кол-во приславших сообщение,  что выполнили задание по кол-ву ресурсов
	private int acceptedWorkers; 
	
	//кол-во ресурса при состоянии когда говорящий ещё не строит
	private int fullAmountRes;

	private tk2dSpriteAnimator anim;

	/// <summary>
	/// Puts the whole remaining amountRes into the field that matches typeRes; any other resource
	/// type leaves the returned object as constructed.
	/// </summary>
	public dAllRes GetProfit()
	{
		dAllRes AR = new dAllRes();
		if (typeRes == dRes.ResType.Gold) AR.gold = amountRes;
		else if (typeRes == dRes.ResType.Food) AR.food = amountRes;
		else if (typeRes == dRes.ResType.Wood) AR.wood = amountRes;
		else if (typeRes == dRes.ResType.Stone) AR.stone = amountRes;
		return AR;
	}

	protected override void MyStart()
	{
		if (broken)	objState = TE.GameObjState.broken;
		else objState = TE.GameObjState.normal;

		if (MineType == eMineType.GoldMine)
		{
			objType = TE.GameObjType.goldMine;
		}
		else if (MineType == eMineType.FruitFarm) 
		{
			objType = TE.GameObjType.fruitfarm;
		}
		else if (MineType == eMineType.ForesterHouse)
		{
			objType = TE.GameObjType.foresterHouse;
			// The forester house sends its lamp clip ends to AnimComplete, so lamp_start can hand
			// over to lamp_loop.
			lampAnim.AnimationCompleted = AnimComplete;
		}

		// The overlay is offset 0.5 along z from the main sprite so the two layers never share one
		// depth.
		spriteOver.transform.position = new Vector3(transf.position.x, transf.position.y, transf.position.z - 0.5f);
		spriteOver.renderer.enabled = false;
		spriteOver.spriteId = siNormal;
		SetObjState(objState);

		anim = this.GetComponent<tk2dSpriteAnimator>();
		if (anim != null) anim.AnimationCompleted = AnimComplete;

		// Baseline for the fruit farm's fill-level sprites; later amounts are measured as a share
		// of it.
		fullAmountRes = amountRes;

		timer = 0;
		acceptedWorkers = 0;
		workersIn = 0;
		isMining = false;

		selected.Hide();
		progress.Hide();
		produceProgress.Visible = true;
		produceProgress.Alpha = 0;

		snowRend.enabled = LevelInfo.Instance.IsSnowLevel;

		// A blocked path shows the action icon until MyWayIsClear hides it.
		if (!IsWayClear) actionIcon.ShowIcon();
	}

	protected override void MyUpdate()
	{
		if (objState == TE.GameObjState.normal)
		{
			if (isMining)
			{
				timer += dMain.dt;

				// The forester body animation starts 3 seconds before the cycle ends; the Playing
				// check keeps it from restarting each frame.
				if (MineType == eMineType.ForesterHouse && !bodyAnim.Playing && timer >= (miningTime - 3f)) 
				{
					bodyAnim.Play();
					Effect.Instance.Play(Effect.sn.forestryEnd);
				}

				produceProgress.Progress = timer / miningTime;
				if (timer >= miningTime)
				{
					timer = 0;

					int curAmountRes;
					// Example: 5 per worker with 3 workers gives 15; with amountRes 10, hasMore is
					// false, the batch shrinks to 10, amountRes becomes 0 and the else branch
					// recalls all workers.
					curAmountRes = miningCountPerWorker * workersIn;
					bool hasMore = amountRes - curAmountRes > 0;
					if (!hasMore) curAmountRes = amountRes;

					G.Drop.Drop(typeRes, curAmountRes, new Vector3(transf.position.x, transf.position.y - 50, 0), 0, false);
					amountRes -= curAmountRes;

					if (MineType == eMineType.GoldMine) Achieve.AddInfo(Achieve.Types.mineGold, curAmountRes);
					else if (MineType == eMineType.FruitFarm) Achieve.AddInfo(Achieve.Types.mineFood, curAmountRes);
					else if (MineType == eMineType.ForesterHouse) Achieve.AddInfo(Achieve.Types.mineWood, curAmountRes);

					if (hasMore)
					{
						if (MineType == eMineType.FruitFarm) SetSprIdByProgress();
						SetMineBalance();
					}
					else
					{
						LeaveWorker(true);
						
						// The gold mine keeps its sprite here; it switches to siNoRes only when
						// its "end" clip finishes in AnimComplete.
						if (MineType != eMineType.GoldMine) sprite.spriteId = siNoRes;
						if (MineType == eMineType.ForesterHouse)
						{
							lampAnim.renderer.enabled = false;
							bodyAnim.renderer.enabled = false;
						}
						SetGIMode();
						if (MineType == eMineType.GoldMine) Achieve.AddInfo(Achieve.Types.emptyGoldMine, 1);
					}
				}
			}
		}
		else if (objState == TE.GameObjState.process)
		{
			// The repair timer holds until the builder's arrival clears waitForWorker.
			if (waitForWorker) return;
			if (timer < repairTime)
			{
				timer += dMain.dt;
				progr = timer / repairTime;
				if (progr > 1f) progr = 1f;
				SetProgress();
				// The overlay's alpha rises with progr while, when hideOld is set, the base sprite
				// fades out by the same amount.
				if (GameConst.hideOld) sprite.color = new Color(1, 1, 1, 1 - progr);
				spriteOver.color = new Color(1, 1, 1, progr);

				if (timer >= repairTime)
				{
					// Finishing restores full base opacity, hides overlay, arc and particles, and
					// refreshes the panel for the normal state.
					place.LeaveWorker(true);
					progress.Hide();
					sprite.color = new Color(1, 1, 1, 1);
					SetObjState(TE.GameObjState.normal);
					spriteOver.renderer.enabled = false;
					particle.Stop();
					SetGIMode();
					Effect.Instance.Play(Effect.sn.buildingFinish);
					timer = 0;
				}
			}
		}

		//показывать полоску добычи только если горы еще не сломана, мышка над ней, и в ней есть ресурс
		if ((mT.IsHover || focus) && objState == TE.GameObjState.normal && isMining) produceProgress.Show();
		else produceProgress.Hide();

		// Button enablement is recomputed every frame while focused, so it follows the player's
		// current resources.
		if (focus)
		{
			if (objState == TE.GameObjState.broken)
			{
				G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources(Repair);
			}
			else if (objState == TE.GameObjState.normal)
			{
				bool hireOK = false, leaveOK = false;
				// Hiring is allowed only below place.maxWorkers and only when dRes.Invite can be
				// paid; leaving needs at least one hired worker.
				if (acceptedWorkers < place.maxWorkers) 
					hireOK = GameRes.Instance.HaveResources(dRes.Invite);
				if (acceptedWorkers > 0) leaveOK = true;
				G.GI.Buttons[0].Enable = hireOK;
				G.GI.Buttons[1].Enable = leaveOK;
			}
		}
	}

	protected override void MyMouseEnter() { }
	protected override void MyMouseLeave() { }
	protected override void MyMouseHover() { }

	/// <summary>
	/// The first click selects the building and fills the panel; isMouseClickDown is cleared so the
	/// click is consumed here.
	/// </summary>
	protected override void MyMouseClickDown()
	{
		if (!focus)
		{
			selected.Show();
			focus = true;
			SetGIMode();
		}
		dMain.isMouseClickDown = false;
	}

	protected override void MyWayIsClear()
	{
		SetGIMode();
		actionIcon.HideIcon(false);
	}

	protected override void MyProcessMess(DMove worker, Base.MessTypes mess)
	{
		if (mess == Base.MessTypes.workerCame)
		{
			// During repair, arrival makes the overlay visible at zero alpha, hides the cancel
			// button and starts the particles.
			if (objState == TE.GameObjState.process)
			{
				waitForWorker = false;
				spriteOver.renderer.enabled = true;
				spriteOver.color = new Color(1, 1, 1, 0);
				if (focus) 
				{
					G.GI.Buttons[0].Visible = false;
					G.GI.SetHintTextToEmpty();
				}
				particle.Play();
			}
			else if (objState == TE.GameObjState.normal)
			{
				// Each arrival adds to the mining batch. The first arrival starts the per-type
				// animation and looping sound, and keeps its source id so LeaveWorker can stop it.
				workersIn++;
				if (!isMining)
				{
					isMining = true;
					if (MineType == eMineType.GoldMine)
					{
						anim.Play("intro");
						audioSourceId = Effect.Instance.Play(Effect.sn.goldMineWork, true);
					}
					else if (MineType == eMineType.ForesterHouse) 
					{
						lampAnim.Play("lamp_start");
						audioSourceId = Effect.Instance.Play(Effect.sn.forestryWork, true);
					}
					else if (MineType == eMineType.FruitFarm) 
					{
						audioSourceId = Effect.Instance.Play(Effect.sn.fruitFarmWork, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Only the focused building drives the shared panel G.GI; text ids are offset by MineType so
	/// each mine type gets its own line.
	/// </summary>
	private void SetGIMode()
	{
		if (!focus) return;

		G.GI.SetCallBack(CallBackGI);
		G.GI.mineNoRes = amountRes <= 0;
		G.GI.noResInMineTxt.text = Lang.GetText(501 + (int)MineType);
		G.GI.SetObstacle(place.obstacleOnTheWay);
		G.GI.SetMode(objType, objState);
		if (objState == TE.GameObjState.process)
		{
			G.GI.IconSpriteId = 134;
			// While the builder is still walking, button 0 stays visible and enabled as a cancel;
			// once the builder arrives it is hidden.
			G.GI.Buttons[0].Visible = waitForWorker;
			if (waitForWorker) G.GI.Buttons[0].Enable = true;
		}
		if (objState == TE.GameObjState.normal)
		{
			// An empty mine shows zero workers of zero.
			if (G.GI.mineNoRes) G.GI.SetWorkersInBuild(0, 0);
				else G.GI.SetWorkersInBuild(place.WorkersIn, place.maxWorkers);
			SetMineBalance();
		}
	}

	private void SetProgress()
	{
		progress.SetProgress(progr); 
		if (focus) G.GI.SetProgress(progr);
	}

	private void SetObjState(TE.GameObjState newState)
	{
		objState = newState;

		if (objState == TE.GameObjState.broken)
		{
			sprite.spriteId = siBroken;
			if (MineType == eMineType.ForesterHouse)
			{
				lampAnim.renderer.enabled = false;
				bodyAnim.renderer.enabled = false;
			}
		}
		else if (objState == TE.GameObjState.normal)
		{
			sprite.spriteId = siNormal;
			if (MineType == eMineType.ForesterHouse)
			{
				lampAnim.renderer.enabled = true;
				bodyAnim.renderer.enabled = true;
			}
		}
	}

	/// <summary>
	/// Example: 4 sprites, fullAmountRes 100 and amountRes 60 give prog 0.6, pp 0.25 and spNum 2,
	/// so sprIdState[2] is shown; less remaining picks lower indexes.
	/// </summary>
	void SetSprIdByProgress()
	{
		
		int spCnt = sprIdState.Length;
		float prog = (float)amountRes / (float) fullAmountRes;
		float pp = 1f / spCnt;
		int spNum = (int)(prog / pp );
		sprite.spriteId = sprIdState[spNum];
	}

	#region Анимация

	/// <summary>
	/// Chains clips: the gold intro runs into loop and the forester lamp_start into lamp_loop.
	/// After the gold mine's end clip, the empty sprite is shown if nothing is left.
	/// </summary>
	private void AnimComplete(tk2dSpriteAnimator sprAnim, tk2dSpriteAnimationClip clip)
	{
		if (MineType == eMineType.GoldMine)
		{
			if (clip.name == "intro") anim.Play("loop");
			else if (clip.name == "end")
			{
				if (amountRes <= 0) 
				{
					sprite.spriteId = siNoRes;
				}
			}
		}
		else if (MineType == eMineType.ForesterHouse)
		{
			if (clip.name == "lamp_start") lampAnim.Play("lamp_loop");
		}
	}

	/// <summary>
	/// acceptedWorkers counts successful hires and workersIn counts arrivals. With all, both drop
	/// to zero. For one worker, workersIn drops only when every hired worker has arrived; otherwise
	/// only acceptedWorkers drops. When workersIn reaches zero, the stop animation plays, the
	/// looping sound stops and mining ends.
	/// </summary>
	private void LeaveWorker(bool all)
	{
		if (acceptedWorkers > 0)
		{
			place.GoBackWorker(all, 1f);
			if (all || acceptedWorkers == workersIn)
			{
				workersIn--;
				if (all) workersIn = 0;

				if (workersIn == 0)
				{
					if (MineType == eMineType.GoldMine) anim.Play("end");
					else if (MineType == eMineType.ForesterHouse) lampAnim.Play("lamp_end");
					if (audioSourceId != -1) 
					{
						Effect.Instance.Stop(audioSourceId);
						audioSourceId = -1;
					}
					isMining = false;
				}
			}
			acceptedWorkers--;
			if (all) acceptedWorkers = 0;
		}
	}

	#endregion
	
	private void SetMineBalance()
	{
		if (focus) G.GI.mineBalanceTxt.text = Lang.GetTextWithNum(511 + (int) MineType, amountRes);
	}

	private void SetGIHintText(int btn)
	{
		if (objState == TE.GameObjState.broken)
		{
			if (btn == 0) G.GI.SetHintText(btn);
		}
		else if (objState == TE.GameObjState.normal)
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
		else if (objState == TE.GameObjState.process)
		{
			if (btn == 0  && waitForWorker) G.GI.SetHintText(btn);
		}
	}

	/// <summary>
	/// Hovering over button 0 shows the cost scroll (Repair or Invite), every action refreshes the
	/// hint text, and only clickDown changes state.
	/// </summary>
	private void CallBackGI(int btn, MiddleGI.btnMouseAction_t mouseAction, Vector3 pos)
	{
		if (mouseAction == MiddleGI.btnMouseAction_t.enter)
		{
			if (objState == TE.GameObjState.broken)
			{
				if (btn == 0) G.GI.scroll.ShowScroll(pos, Repair);
			}
			else if (objState == TE.GameObjState.normal)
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
			G.GI.mineNoRes = false;
		}
		else if (objState == TE.GameObjState.process)
		{
			if (btn == 0 && cd)
			{
				// Cancelling a running repair refunds Repair, calls GoBackWorker for all and
				// returns to broken.
				waitForWorker = false;
				objState = TE.GameObjState.broken;
				//сброс ресурсов, возвращение говорящего
				GameRes.Instance.AddResources(Repair);
				place.GoBackWorker(true);
				SetGIMode();
				progress.Hide();
			}
		}
		else if (objState == TE.GameObjState.broken)
		{
			if (btn == 0 && cd)
			{
				place.NeedWorkers = Repair[0].count;
				// State and resources change only when SendWorker accepts, so a refused send
				// leaves everything as it was.
				if (place.SendWorker(TE.anim_t.build, -1))
				{ 
					UnPauseGame();
					objState = TE.GameObjState.process;
					waitForWorker = true;
					GameRes.Instance.UseResources(Repair);
					timer = 0;
					progr = 0;
					progress.Show(134);
					SetGIMode();
					SetProgress();
				}
			}
		}
		else if (objState == TE.GameObjState.normal && cd)
		{
			if (btn == 0)
			{
				// Hiring is refused on an empty mine.
				if (amountRes > 0)
				{
					place.NeedWorkers = 1;
					if (place.SendWorker(TE.anim_t.none, -1))
					{
						UnPauseGame();
						acceptedWorkers++;
						G.GI.SetWorkersInBuild(place.WorkersIn, place.maxWorkers);
						if (acceptedWorkers >= place.maxWorkers) G.GI.scroll.Hide();
					}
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
