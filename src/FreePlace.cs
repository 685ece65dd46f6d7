/*
 * Runs one build spot on the map. The spot can be an empty place, a house of level 1 to 4, or a
 * sawmill, market, bank or lab, and it moves through timed actions: build, repair, upgrade,
 * defense, exchange, fill-up, break and destroy. Clicks from the shared interface arrive in
 * CallBackGI, which picks the action and its cost and passes them to Do. Do records prevState,
 * sets the new state and sends workers. MyProcessMess counts the workers who arrive and calls
 * StartAction once all are there, after which MyUpdate runs the timer and the sprite fades until
 * StopAction pays out results and ChangeState sets the resting state. While idle, houses earn gold
 * in UpdateRenta, and TaskMan and Achieve counters are kept in step with matching +1 and -1 calls.
 */
using UnityEngine;
using System;

public class FreePlace : Base
{
	/// <summary>
	/// Number of build stages. GetSpriteId uses it as the column of the finished sprite, and one
	/// more than it as the column of the broken sprite.
	/// </summary>
	const int maxBuildState = 4;
	/// <summary>
	/// Width of one siBuild row: five stage sprites plus one broken sprite per object type.
	/// </summary>
	const int nSI = 6;
	const int siPlace = 48;
	/// <summary>
	/// Seconds per build stage. A build lasts 4 × 1.5 = 6 s, and 7.5 s on snow levels, which add
	/// one more stage of time for the snow fade.
	/// </summary>
	const float buildTimePerState = 1.5f;
	/// <summary>
	/// Duration of every action that is not a build, assigned in SetSpriteAndTimer.
	/// </summary>
	const float repairTime = 4.86f;
	
	/// <summary>
	/// Which button page the interface shows for an empty place: the first choice between houses
	/// and buildings, the house list, or the building list. Any object that is not a place uses
	/// none.
	/// </summary>
	public enum ePlaceGuiState
	{
		none,
		HouseBuilding,
		House,
		Building,
	}
	
	/// <summary>
	/// Current build stage, from 0 to maxBuildState. StartAction resets it and MyUpdate advances
	/// it.
	/// </summary>
	int buildState;
	/// <summary>
	/// Start of the siBuild row for nextObjType, set by SetSpriteAndTimer before each action.
	/// </summary>
	int indFromSiBuild;
	/// <summary>
	/// Time spent in the current build stage. The remainder carries over when a stage advances.
	/// </summary>
	float buildStateTimer;
	/// <summary>
	/// Resource dropped when a fill-up finishes. CallBackGI sets it before each fill-up.
	/// </summary>
	dRes.ResType curBonus;
	
	/// <summary>
	/// Inspector setting that MyStart turns into objType.
	/// </summary>
	public FPHelper.ePlace ePlaceType;
	/// <summary>
	/// Starting flag read only in MyStart. It is forced to false for empty places.
	/// </summary>
	public bool broken;	
	[HideInInspector]
	public eState state;
	[HideInInspector]
	public int Level;
	
	/// <summary>
	/// Seconds between gold payouts, unless the bonus rent rate is active.
	/// </summary>
	public float produceTime;
	/// <summary>
	/// Time counted toward the next payout. MyStart also uses it to set the first fill of the
	/// payout bar.
	/// </summary>
	public float houseTimer;
	
	/// <summary>
	/// Both flags are cleared for objects that are not houses. They add extra gold to each payout
	/// and disable their own buttons.
	/// </summary>
	public bool hasUpgrade;
	public bool hasDefense;
	
	// bonuses and exchenges objects
	public house_t house;
	public buildExchange_t market;
	public buildExchange_t sawmill;
	public bank_t bank;
	public bonus_t lab;
	
	// upgrade, defense objects
	public HouseUpgrade upgrade;
	public HouseDefense defense;
	
	/// <summary>
	/// Overlay sprite that fades in over the base sprite during build, repair and break. It holds
	/// the look the object is moving toward.
	/// </summary>
	public tk2dSprite sprOver;
	/// <summary>
	/// Snow layer shown on snow levels. Its sprite comes from siSnow.
	/// </summary>
	public tk2dSprite snowSpr;
	
	public SelectedObj selected;
	/// <summary>
	/// Arc shown over the object while an action runs. produceProgress is the payout bar shown on
	/// houses.
	/// </summary>
	public arcProgress progress;
	public dProgress produceProgress;
	
	/// <summary>
	/// Lab decoration animators. Their sprites are kept in sprite1 and sprite2 and are shown only
	/// for a lab.
	/// </summary>
	public tk2dSpriteAnimator anim1;
	public tk2dSpriteAnimator anim2;
	public tk2dSpriteAnimator trader;
	
	/// <summary>
	/// particle plays during build-type actions and stops one second before they end. psBuild plays
	/// when a build finishes and psUpgrade when an upgrade finishes.
	/// </summary>
	public ParticleSystem particle;
	public ParticleSystem psBuild;
	public ParticleSystem psUpgrade;
	
	/// <summary>
	/// The order matters: SetGIMode treats every value from inBuild onward as a running process, so
	/// any new resting state must stay before inBuild.
	/// </summary>
	public enum eState
	{
		broken,
		normal,		
		inBuild,
		inDestroy,
		inRepair,
		inUpgrade,
		inDefense,
		inExchange,
		inFillup,
		inBreak,
	}
	
	/// <summary>
	/// Eight rows of nSI sprite ids. GetIndFromSiBuild picks a row by (type - house1) × 6; columns
	/// 0 to 4 are the build stages, with 4 the finished look, and column 5 is the broken look.
	/// </summary>
	readonly static int[] siBuild = new int[]
	{
		1, 2, 3, 4,  5, 0,
        7, 8, 9, 10, 11, 6,
        13, 14, 15, 16, 17, 12,
        19, 20, 21, 22, 23, 18,
        28, 26, 29, 25, 27, 24,
        31, 32, 33, 34, 35, 30,
        36, 37, 39, 41, 40, 38,
        46, 42, 45, 47, 43, 44,
	};
	
	/// <summary>
	/// Indexed by house level 1 to 4 through type - house1 + 1. GetSpriteId never reads index 0.
	/// </summary>
	readonly static int[] siFrozenHouse = new int[]
	{
		0, 49, 50, 51, 52,
	};
	
		
	/// <summary>
	/// Indexed by objT - place, which needs place and the types after it to be consecutive enum
	/// values.
	/// </summary>
	readonly static int[] siSnow = new int[]
	{
		53, 58, 59, 60, 61, 54, 55, 57, 56,
	};
	
	
	[HideInInspector]
	public bool haveTotem;
	
	public bool HaveTotem
	{
		// Refreshes the interface only when the totem is present and this object has focus. The
		// action icon is recomputed only when the flag turns true, so losing the totem does not
		// update the icon here.
		set
		{
			bool totemChanged = (haveTotem != value);
			haveTotem = value;
			if(haveTotem &&focus)
			{
				SetGIMode();
			}
			if(totemChanged && haveTotem)
			{
				SetActionIcon();
			}
		}
	}
	
	
	public bool Broken
	{
		get {return state == eState.broken;}
	}
	
	/// <summary>
	/// True only for houses that are neither broken nor being destroyed.
	/// </summary>
	public bool CanAttack
	{
		get {return (IsHouse() && state != eState.inDestroy && state != eState.broken);}
	}
	
	/// <summary>
	/// Starts a break with no workers. It applies only to a house without defense that is in the
	/// normal state. Setting isAction here lets MyUpdate run the repairTime timer and fade the
	/// overlay in, and StopAction then leaves the house broken.
	/// </summary>
	public void TryToBreakHouse(bool withProgress)
	{
		if(IsHouse() && hasDefense==false)
		{
			if(state == eState.normal)
			{
				state = eState.inBreak;
				// SetSpriteAndTimer reads the state field, not its argument, so state has to be
				// assigned first.
				SetSpriteAndTimer(state);
				sprOver.renderer.enabled = true;
				sprOver.color = new Color(1f,1f,1f,0);	
				isAction = true;
				
				// The arc icon is shown only for desert and winter; in other seasons the timer
				// still runs but no arc is shown.
				if(withProgress)
				{
					if(LevelInfo.Instance.season == LevelInfo.seasonType.desert)
					{
						progress.Show(159);
					}
					else if(LevelInfo.Instance.season == LevelInfo.seasonType.winter)
					{
						progress.Show(160);
					}
				}
				
				SetActionIcon();
				
				// inProgress keeps UpdateGameInterfaceInfo from changing the buttons while the
				// break runs.
				inProgress = true;
				progr = 0;
				SetProgress();
				SetGIMode();
			}
		}
	}
	
	
	/// <summary>
	/// An empty place always gets siPlace. Any other type reads column 5 of its siBuild row when
	/// broken and column 4 otherwise, except that broken houses in winter use siFrozenHouse.
	/// Example: a broken house2 outside winter reads row (1 × 6) + 5, which is siBuild[11].
	/// </summary>
	public int GetSpriteId(bool brok, TE.GameObjType type)
	{
		int spId = siPlace;
		if(type != TE.GameObjType.place)
		{
			int n = 0;
			if(brok)
			{
				n = maxBuildState + 1;
			}
			else
			{
				n = maxBuildState;
			}
			if(brok && LevelInfo.Instance.season == LevelInfo.seasonType.winter && type >= TE.GameObjType.house1 && type <= TE.GameObjType.house4)
			{
				spId = siFrozenHouse[type-TE.GameObjType.house1+1];
			}
            else
            {
                spId = siBuild[GetIndFromSiBuild(type) + n];		    
            }
		}
		return spId;
	}
	
	
	public bool IsHouse()
	{
		if(objType == TE.GameObjType.house1 || objType == TE.GameObjType.house2 ||
		objType == TE.GameObjType.house3 || objType == TE.GameObjType.house4)
		{
			return true;
		}
		return false;
	}
	
	public bool IsPlace
	{
		get {return (objType == TE.GameObjType.place);}	
	}
	
	public ePlaceGuiState PlaceGuiState
	{
		get {return guiStateForPlace;}	
	}
	
	#region Private Fields
	/// <summary>
	/// Type being built. It equals objType outside builds and becomes objType when a build
	/// completes.
	/// </summary>
	TE.GameObjType nextObjType;
	/// <summary>
	/// State before the current action. CancelAction restores it, and MyUpdate uses it to keep rent
	/// running during actions started from normal.
	/// </summary>
	eState prevState;
	/// <summary>
	/// Cost of the current action, given back in full if the action is cancelled.
	/// </summary>
	dRes[] needed;
	float actionTime;
	float curProduceTime; // current produce time
	
	/// <summary>
	/// True from StartAction or TryToBreakHouse until the action stops or is cancelled. It gates
	/// the timer branch of MyUpdate.
	/// </summary>
	bool isAction;
	/// <summary>
	/// Number of workers who have arrived. It is compared with place.NeedWorkers and reset when the
	/// action ends.
	/// </summary>
	int workersCome;
	
	/// <summary>
	/// HaveBank value seen on the last check, used to detect when it changes.
	/// </summary>
	bool prevHaveBank;
		
	/// <summary>
	/// Worker animation chosen in Do and played once all workers have arrived.
	/// </summary>
	TE.anim_t animType;
	ePlaceGuiState guiStateForPlace;
	
	buildInfo CurBuildInfo;
	exchange_t curExchange;
	
	/// <summary>
	/// Makes sure particle.Stop runs only once per action.
	/// </summary>
	bool buildParticlesStopped;
	/// <summary>
	/// Set from a successful Do until the action ends. While it is set, UpdateGameInterfaceInfo
	/// leaves the buttons alone.
	/// </summary>
	bool inProgress;
	/// <summary>
	/// Action progress from 0 to 1.
	/// </summary>
	float progr;
	float produceProgr;
	/// <summary>
	/// Icon id used for the progress arc and for the interface while a process runs, chosen in Do.
	/// </summary>
	int siIcon;
	#endregion
	
	
	/// <summary>
	/// Sets up animators and callbacks, then derives objType, state, Level and the counters from
	/// the inspector fields. SetCurInfo has to run before anything reads CurBuildInfo, and
	/// CreateBankExchange needs the exchange data already in place.
	/// </summary>
	protected override void MyStart()
	{
		anim = GetComponent<tk2dSpriteAnimator>();
		// All three animators report to AnimComplete, which reacts only to the main animator.
		anim.AnimationCompleted = AnimComplete;
		anim1.AnimationCompleted = AnimComplete;
		anim2.AnimationCompleted = AnimComplete;
		
		sprite1 = anim1.GetComponent<tk2dSprite>();
		sprite2 = anim2.GetComponent<tk2dSprite>();

		animTimer1 = 3f;
		animTimer2 = 1f;
		
		objType = FPHelper.GetGOTypeByEPlaceType(ePlaceType);
		
		// The lab decorations are visible only on a lab.
		sprite1.renderer.enabled = objType == TE.GameObjType.lab;
		sprite2.renderer.enabled = objType == TE.GameObjType.lab;
		
		nextObjType = objType;
		if(objType == TE.GameObjType.place)
		{
			broken = false;
		}
		if(broken){state = eState.broken;}
		else {state = eState.normal;}
		// The trader is visible only on a working market.
		if(objType == TE.GameObjType.market && state == eState.normal)
		{
			trader.Play("trader_idle");
			trader.renderer.enabled = true;
		}
		else
		{
			trader.renderer.enabled = false;
		}
		
		upgrade.Init();
		defense.Init();
		
		if(!IsHouse())
		{
			hasUpgrade = false;
			hasDefense = false;
			Level = 0;
		}
		else
		{
			// House types are consecutive, so house3 gives (house3 - house1) + 1 = 3.
			Level = (int)objType - (int)TE.GameObjType.house1 + 1;
		}
		upgrade.Visible = hasUpgrade;
		defense.Visible = hasDefense;
		
		SetHouseUpgradeDefensePos();
		
		guiStateForPlace = ePlaceGuiState.none;

		isAction = false;
		actionTime = 0;
		workersCome = 0;
		
		buildState = 0;
		buildStateTimer = 0;
		
		produceProgr = 0f;
		
		inProgress = false;
		buildParticlesStopped = false;
		
		SetCurInfo(objType);
		
		sprite.spriteId = GetSpriteId(state == eState.broken, objType);
		sprOver.renderer.enabled = false;
		
		// Every built object counts toward buildAllPlaces at start. The per-type, upgrade and
		// defense counters are added only if the object is reachable and working; otherwise
		// MyWayIsClear adds them later.
		if(objType != TE.GameObjType.place)
		{
			TaskMan.Instance.AddInfoTask(TaskMan.TaskType.buildAllPlaces,1);
			if(IsWayClear && state == eState.normal)
			{
				if(IsHouse())
				{
					// Resumes the payout bar from the saved time, for example houseTimer 5 with
					// produceTime 20 gives 0.25.
					produceProgress.Progress = houseTimer/produceTime;
					if(hasUpgrade)
					{
						AddTaskInfoAboutUpgradedHouse(1);
					}
					if(hasDefense)
					{
						AddTaskInfoAboutDefenseHouse(1);
					}
				}
				UpdateTaskInfo(1);
			}		
		}
		
		if(objType == TE.GameObjType.sawmill)
		{
			Achieve.SetInfo(Achieve.Types.noSawmill,0);
		}			
		if(objType == TE.GameObjType.market)
		{
			Achieve.SetInfo(Achieve.Types.noMarket,0);
		}
		
		selected.Hide();
		progress.Hide();
		produceProgress.Visible = IsHouse();
		produceProgress.Alpha = 0f;
		
		// The lab calls CanUseBonus so that a hovered button refreshes its cost display.
		lab.CanUseBonus = CanUseBonus;
		sawmill.CalculateReceaveCnt();
		market.CalculateReceaveCnt();
		CreateBankExchange();
		
		SetActionIcon();
		
		snow = LevelInfo.Instance.IsSnowLevel;
		
		snowSpr.renderer.enabled = snow;
		// On snow levels an empty place shows only the snow layer, so its base sprite is hidden.
		if(snow)
		{
			SetSnowSi(objType);
			if(objType == TE.GameObjType.place)
			{
				sprite.renderer.enabled = false;
			}
			else
			{
				sprite.renderer.enabled = true;				
			}
		}
	}
	
	float animTimer1;
	float animTimer2;
	tk2dSprite sprite1;
	tk2dSprite sprite2;
	tk2dSpriteAnimator anim;
	
	
	bool snow;
	/// <summary>
	/// 0 means no snow fade. 1 means the snow layer has just turned on at the last build stage. 2
	/// means the base and overlay fades have stopped and only the snow layer keeps fading in.
	/// </summary>
	int snowBuildFlag;
	
	/// <summary>
	/// With an action running, it advances the timer, progress and fades. Otherwise it runs house
	/// rent or the lab idle animations. After either branch it updates the payout bar, the lab
	/// timers and the interface.
	/// </summary>
	protected override void MyUpdate()
	{
		if(isAction)
		{
			timer += dMain.dt;
			if(timer >= actionTime)
			{
                // Clamping makes progress end at exactly 1. StopAction runs inside this frame, so
                // every later check in the frame sees the new resting state.
                timer = actionTime;
				StopAction();
			}
			
			progr = timer/actionTime;
			if(progr > 1f)
			{
				progr = 1f;	
			}
			SetProgress();
			
			// Stops the particles one second early; a 6 s build stops them at 5 s.
			if(IsBuildAction && !buildParticlesStopped && timer >= actionTime - 1f)
			{
				buildParticlesStopped = true;
				particle.Stop();
			}
			
			if(state == eState.inRepair || state == eState.inBreak)
			{
				// With hideOld set, the base sprite fades out as the overlay fades in.
				if(GameConst.hideOld)
				{
					sprite.color = new Color(1f,1f,1f, 1f - progr);
				}
				sprOver.color = new Color(1f,1f,1f, progr);				
			}
			else if(state == eState.inBuild)
			{
				buildStateTimer += dMain.dt;
				// Every 1.5 s the stage advances: the base sprite takes that stage and the overlay
				// shows the next stage, which then fades in. At 1.5 s, for example, the base shows
				// siBuild[row + 1] and the overlay shows siBuild[row + 2].
				if(buildStateTimer >= buildTimePerState)
				{
					buildStateTimer -= buildTimePerState;
					if(buildState < maxBuildState)
					{
						buildState++;
						sprite.spriteId = siBuild[indFromSiBuild + buildState];
						sprOver.spriteId = siBuild[indFromSiBuild + buildState + 1];	
						
						if(snow && buildState == maxBuildState)
						{
							snowSpr.renderer.enabled = true;
							SetSnowSi(nextObjType);
							snowBuildFlag = 1;
						}
					}
				}
				// Fraction of the current stage, clamped to the range 0 to 1, used as the alpha
				// for the fades.
				float val = (buildStateTimer/buildTimePerState);
				if(val > 1)
				{
					val = 1f;
				}
				else if(val < 0)
				{
					val = 0f;
				}
				if(snowBuildFlag < 2)
				{
					if(GameConst.hideOld)
					{
						sprite.color = new Color(1f,1f,1f, 1f-val);
					}
					
					sprOver.color = new Color(1f,1f,1f, val);
					// The lab decorations fade in during the step from stage 3 to stage 4.
					if(nextObjType == TE.GameObjType.lab && buildState == 3)
					{
						sprite1.color = new Color(1f,1f,1f,val);
						sprite2.color = new Color(1f,1f,1f,val);
					}
					
					if(snowBuildFlag == 1)
					{
						snowBuildFlag = 2;
					}
				}
				
				if(snowBuildFlag > 0)
				{
					snowSpr.color = new Color(1f,1f,1f, val);
				}
			}
		}
		else
		{
			if(IsHouse())
			{
				// A house earns rent when it is normal, and also during upgrade, defense or
				// destroy if those started from normal. Broken houses and houses in other actions
				// earn nothing.
				if(state == eState.normal || (prevState == eState.normal && 
				(state == eState.inUpgrade || state == eState.inDefense || state == eState.inDestroy)) )
				{
					UpdateRenta();
				}
			}
			else if(objType == TE.GameObjType.lab)
			{
				if(state == eState.normal && IsWayClear)
				{
					// Each countdown runs only while its clip is not playing. It then restarts
					// with a random delay, and the spyglass alternates between its two clips.
					if(animTimer1 > 0 && !anim1.Playing)
					{
						animTimer1 -= Time.deltaTime;
						if(animTimer1 <= 0)
						{
							animTimer1 = UnityEngine.Random.Range(3f,10f);
							anim1.Play("lab_clock");
						}
					}
					if(animTimer2 > 0 && !anim2.Playing)
					{
						animTimer2 -= Time.deltaTime;
						if(animTimer2 <= 0)
						{
							animTimer2 = UnityEngine.Random.Range(0f,10f);
							if(anim2.CurrentClip != null)
							{
								if(anim2.CurrentClip.name == "lab_spyglass1")
								{
									anim2.Play("lab_spyglass2");
								}
								else
								{
									anim2.Play("lab_spyglass1");
								}
							}
							else
							{
								anim2.Play("lab_spyglass1");
							}
						}
					}
				}
			}
		}
		
		// The payout bar is shown only for a house that is idle, reachable, and hovered or
		// focused.
		if(IsHouse()&& (mT.IsHover || focus) && state == eState.normal && IsWayClear)
		{
			produceProgress.Show();
		}
		else
		{
			produceProgress.Hide();
		}
		
		lab.UpdateTimers();
		UpdateGameInterfaceInfo();
	}
	
	protected override void MyMouseEnter()
	{
		// An unreachable object pulses its icon on hover. A working bank plays its opening
		// animation.
		if(!IsWayClear)
		{
			actionIcon.PlayScaledAnim();
		}
		if(!anim.Playing && objType == TE.GameObjType.bank && state == eState.normal && IsWayClear)
		{
			anim.Play("bank_open");
		}
	}
	
	protected override void MyMouseLeave()
	{
		if(!anim.Playing && objType == TE.GameObjType.bank && state == eState.normal && IsWayClear)
		{
			anim.Play("bank_close");
		}
	}
	
	protected override void MyMouseHover()
	{
		
	}
	
	/// <summary>
	/// The first click gives this object focus and binds the interface to it through SetGIMode. The
	/// shared click flag is cleared on every click.
	/// </summary>
	protected override void MyMouseClickDown()
	{
		if(!focus)
		{
			selected.Show();	
			focus = true;
			SetGIMode();
			Message.Add(Message.MessTypes.freePlaceSelect);
		}
		dMain.isMouseClickDown = false;
	}
	
	/// <summary>
	/// Once the path clears, this refreshes the interface and icon and registers the counters that
	/// MyStart skipped. It replays the hover-enter logic if the pointer is already over the object.
	/// </summary>
	protected override void MyWayIsClear()
	{
		SetGIMode();
		SetActionIcon();
		if(objType != TE.GameObjType.place && state == eState.normal)
		{
			UpdateTaskInfo(1);
			if(IsHouse())
			{
				if(hasUpgrade)
				{
					AddTaskInfoAboutUpgradedHouse(1);
				}
					
				if(hasDefense)
				{
					AddTaskInfoAboutDefenseHouse(1);
				}
			}
		}
		if(mT.IsHover)
		{
			MyMouseEnter();
		}
	}
	
	/// <summary>
	/// Workers who arrive early play the wait animation. When the count reaches NeedWorkers, every
	/// worker in idList (skipping -1 slots) plays the action animation and turns to face the
	/// object, and the action starts. With two workers needed, the first waits and the second
	/// starts the action.
	/// </summary>
	protected override void MyProcessMess (DMove worker, Base.MessTypes mess)
	{
		if(mess == Base.MessTypes.workerCame)
		{
			workersCome ++;
			if(place.NeedWorkers == workersCome)
			{
				for(int i=0; i< place.idList.Length; i++)
				{
					if(place.idList[i] != -1)
					{
						G.Work.Workers[place.idList[i]].gnome.PlayAnim(animType);
						G.Work.Workers[place.idList[i]].SetFaceDir();
					}
				}
				StartAction();
			}
			else
			{
				worker.gnome.PlayAnim(TE.anim_t.wait);
			}
		}
	}
	
	/// <summary>
	/// Runs every frame while focused and sets each button's Enable from whether the cost can be
	/// afforded for the current type and state. It returns early while inProgress so the process
	/// buttons set by SetGIMode stay as they are.
	/// </summary>
	void UpdateGameInterfaceInfo()
	{
		if(focus)
		{
			if(inProgress)
			{
				return;
			}
			if(objType == TE.GameObjType.place)
			{
				switch(guiStateForPlace)
				{
				case ePlaceGuiState.HouseBuilding:
					G.GI.Buttons[0].Enable = true;
					G.GI.Buttons[1].Enable = true;
					break;
				case ePlaceGuiState.House:
					// Button i builds level i + 1, so it checks BuildInfo[i + 1]. Locked buttons
					// are left untouched, and button 4 (back) is always enabled.
					if(!G.GI.lockHouse1)
					{
						G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources(house.BuildInfo[1].Build);
					}
					if(!G.GI.lockHouse2)
					{
						G.GI.Buttons[1].Enable = GameRes.Instance.HaveResources(house.BuildInfo[2].Build);
					}
					
					if(!G.GI.lockHouse3)
					{
						G.GI.Buttons[2].Enable = GameRes.Instance.HaveResources(house.BuildInfo[3].Build);
					}
					if(!G.GI.lockHouse4)
					{
						G.GI.Buttons[3].Enable = GameRes.Instance.HaveResources(house.BuildInfo[4].Build);
					}
					G.GI.Buttons[4].Enable = true;
					break;
				case ePlaceGuiState.Building:
					if(!G.GI.lockSawmill)
					{
						G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources(sawmill.BuildInfo.Build);
					}
					if(!G.GI.lockMarket)
					{
						G.GI.Buttons[1].Enable = GameRes.Instance.HaveResources(market.BuildInfo.Build);
					}
					if(!G.GI.lockBank)
					{
						G.GI.Buttons[2].Enable = GameRes.Instance.HaveResources(bank.BuildInfo.Build);
					}
					if(!G.GI.lockLab)
					{
						G.GI.Buttons[3].Enable = GameRes.Instance.HaveResources(lab.BuildInfo.Build);
					}
					
					
					G.GI.Buttons[4].Enable = true;
					break;
				}
			}
			else if(IsHouse())
			{
				if(state == eState.broken)
				{				
					// Broken houses in winter cost the UnFreeze remedy instead of Repair.
					if(LevelInfo.Instance.season == LevelInfo.seasonType.winter)
					{						
						G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources(house.Remedy[Level].UnFreeze);
					}
					else
					{
						G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources(house.BuildInfo[Level].Repair);
					}
					G.GI.Buttons[1].Enable = GameRes.Instance.HaveResources(house.BuildInfo[Level].Destroy);
				}
				else if( state == eState.normal)
				{
					if(hasUpgrade)
					{
						G.GI.Buttons[0].Enable = false;
					}
					else
					{
						G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources(house.Upgrades[Level].Upgrade);
					}
						
					if(hasDefense)
					{
						G.GI.Buttons[1].Enable = false;
					}
					else
					{
						G.GI.Buttons[1].Enable = GameRes.Instance.HaveResources(house.Upgrades[Level].Defense);
					}
						
					G.GI.Buttons[2].Enable = GameRes.Instance.HaveResources(house.BuildInfo[Level].Destroy);
				}
			}
			else if(objType == TE.GameObjType.sawmill)
			{
				if(state == eState.broken)
				{
					G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources(sawmill.BuildInfo.Repair);
					G.GI.Buttons[1].Enable = GameRes.Instance.HaveResources(sawmill.BuildInfo.Destroy);
				}
				else if(state == eState.normal)
				{
					// The three exchange buttons check the bank-discounted costs whenever a bank
					// exists.
					for(int i=0; i<3; i++)
					{
						if(TaskMan.Instance.HaveBank)
						{
							G.GI.Buttons[i].Enable = GameRes.Instance.HaveResources(sawmill.BankExchangeInfo[i].Need);
						}
						else
						{
							G.GI.Buttons[i].Enable = GameRes.Instance.HaveResources(sawmill.ExchangeInfo[i].Need);
						}
					}
					G.GI.Buttons[3].Enable = GameRes.Instance.HaveResources(sawmill.BuildInfo.Destroy);
				}
			}
			else if(objType == TE.GameObjType.market)
			{
				if(state == eState.broken)
				{
					G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources(market.BuildInfo.Repair);
					G.GI.Buttons[1].Enable = GameRes.Instance.HaveResources(market.BuildInfo.Destroy);
				}
				else if(state == eState.normal)
				{
					for(int i=0; i<3; i++)
					{
						if(TaskMan.Instance.HaveBank)
						{
							G.GI.Buttons[i].Enable = GameRes.Instance.HaveResources(market.BankExchangeInfo[i].Need);
						}
						else
						{
							G.GI.Buttons[i].Enable = GameRes.Instance.HaveResources(market.ExchangeInfo[i].Need);
						}
					}
					
					G.GI.Buttons[3].Enable = GameRes.Instance.HaveResources(market.BuildInfo.Destroy);
				}
			}
			else if(objType == TE.GameObjType.bank)
			{
				if(state == eState.broken)
				{
					G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources(bank.BuildInfo.Repair);
					G.GI.Buttons[1].Enable = GameRes.Instance.HaveResources(bank.BuildInfo.Destroy);
				}
				else if(state == eState.normal)
				{
					G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources(bank.BuildInfo.Destroy);
				}
			}
			else if(objType == TE.GameObjType.lab)
			{
				if(state == eState.broken)
				{
					G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources(lab.BuildInfo.Repair);
					G.GI.Buttons[1].Enable = GameRes.Instance.HaveResources(lab.BuildInfo.Destroy);
				}
				else if( state == eState.normal)
				{
					// Fill-up needs both the resources and a finished rent cooldown. While the
					// cooldown runs, its timer is shown.
					G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources(lab.FillUpSpeed) && lab.CanUseRenta();
					G.GI.Buttons[1].Enable = GameRes.Instance.HaveResources(lab.BuildInfo.Destroy);
					
					if(!lab.CanUseRenta())
					{
						G.GI.RentaTimer = lab.timerRenta;
					}
					else
					{
						G.GI.timerRentaTxt.renderer.enabled = false;
					}
				}
			}
			CheckChangingHaveBank();
		}
	}
	
	/// <summary>
	/// If HaveBank flips while one of the three exchange buttons on a sawmill or market is
	/// selected, the cost scroll is shown again with the price that now applies. It runs only from
	/// the focused interface update, so a flip that happens while unfocused is noticed on the next
	/// focused frame.
	/// </summary>
	void CheckChangingHaveBank()
	{
		bool haveBankNow = TaskMan.Instance.HaveBank;
		if(prevHaveBank != haveBankNow)
		{
			int btn = G.GI.SelectedButton;
						
			if(btn >= 0)
			{
				if(objType == TE.GameObjType.sawmill || objType == TE.GameObjType.market)
				{
					if(btn >= 0 && btn < 3)
					{
						if(objType == TE.GameObjType.sawmill)
						{
							if(haveBankNow)
							{
								Debug.Log("Update bank changing" + btn);
								G.GI.scroll.ShowScroll(Vector3.zero, sawmill.BankExchangeInfo[btn].Need);
							}
							else
							{
								Debug.Log("Update bank changing" + btn);
								G.GI.scroll.ShowScroll(Vector3.zero, sawmill.ExchangeInfo[btn].Need);
							}
						}
						else if(objType == TE.GameObjType.market)
						{
							if(haveBankNow)
							{
								Debug.Log("Update bank changing" + btn);
								G.GI.scroll.ShowScroll(Vector3.zero, market.BankExchangeInfo[btn].Need);
							}
							else
							{
								Debug.Log("Update bank changing" + btn);
								G.GI.scroll.ShowScroll(Vector3.zero, market.ExchangeInfo[btn].Need);
							}
						}
					}
				}
			}
		}
		prevHaveBank = haveBankNow;
	}
	
	void UpdateRenta()
	{
		// Rent runs only while the object is reachable and the level has started.
		if(IsWayClear && dMain.Instance.IsLevelStarted)
		{
			// The bonus rent rate replaces the house's own period while it is active.
			if(Bonus.Instance.isRentaRate)
			{
				curProduceTime = Bonus.Instance.rentaTime;
			}
			else
			{
				curProduceTime = produceTime;
			}
			houseTimer += dMain.dt;
			produceProgr = (houseTimer/curProduceTime);
			if(mT.IsHover || focus)
			{
				produceProgress.Progress = produceProgr;
			}
			if(houseTimer >= curProduceTime)
			{
				// add achieves
				Achieve.AddInfo(Achieve.Types.renta, house.produceGold[Level]);
				
				G.Drop.Drop(dRes.ResType.Gold, house.produceGold[Level], new Vector3(transf.position.x,transf.position.y-30,0),0,false);
				// Upgrade and defense gold goes out as a second drop. For example, produceGold 10,
				// bonusGold 5 and defenseGold 3 with both flags give 10, then 8.
				if(hasUpgrade || hasDefense)
				{
					int addVal = 0;
					if(hasUpgrade)
					{
						addVal += house.bonusGold[Level];
					}
					if(hasDefense)
					{
						addVal += house.defenseGold[Level];
					}
					// add achieves
					Achieve.AddInfo(Achieve.Types.renta, addVal);
					G.Drop.Drop(dRes.ResType.Gold, addVal, new Vector3(transf.position.x,transf.position.y-30,0),1,false);
				}
				// Resetting to 0 drops any time over the period rather than carrying it into the
				// next payout.
				houseTimer = 0;
			}
		}
	}
	
	/// <summary>
	/// Priority is no path first, then broken (frozen for houses in winter), then a missing totem
	/// on floating islands. In any other case the icon is hidden.
	/// </summary>
	void SetActionIcon()
	{
		bool showIcon = false;
		if(!IsWayClear)
		{
			showIcon = true;
			actionIcon.SetActionIcon(ActionIcon.actionIcon_t.stateNoWay);
		}
		else if(state == eState.broken)
		{
			showIcon = true;
			if(IsHouse() && LevelInfo.Instance.season == LevelInfo.seasonType.winter)
			{
				actionIcon.SetActionIcon(ActionIcon.actionIcon_t.stateFreeze);
			}
			else
			{
				actionIcon.SetActionIcon(ActionIcon.actionIcon_t.stateBroken);		
			}
		}
		else if(LevelInfo.Instance.season == LevelInfo.seasonType.floatingIslands && !haveTotem)
		{
			showIcon = true;
			actionIcon.SetActionIcon(ActionIcon.actionIcon_t.stateNoTotem);	
		}
		
		if(showIcon)
		{
			actionIcon.ShowIcon();
		}
		else
		{
			actionIcon.HideIcon(false);
		}
	}
	
	void SetSnowSi(TE.GameObjType objT)
	{
		snowSpr.spriteId = siSnow[objT - TE.GameObjType.place];
	}
	
	bool IsNextHouse()
	{
		if(nextObjType == TE.GameObjType.house1 || nextObjType == TE.GameObjType.house2 ||
		nextObjType == TE.GameObjType.house3 || nextObjType == TE.GameObjType.house4)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The actions that use build particles. Exchange, fill-up and break are not included.
	/// </summary>
	bool IsBuildAction
	{
		get
		{
			return (state == eState.inBuild || state == eState.inDestroy || state == eState.inRepair ||
			state == eState.inUpgrade || state == eState.inDefense);
		}
	}
	
	/// <summary>
	/// Sets Locked to false on the upgrade and defense buttons of a house that already has them.
	/// </summary>
	void HideHouseGIInfo()
	{
		if(IsHouse())
		{
			if(hasUpgrade)
			{
				G.GI.Buttons[0].Locked = false;
			}
			if(hasDefense)
			{
				G.GI.Buttons[1].Locked = false;
			}
		}
	}
	
	/// <summary>
	/// Places the attachments at per-level offsets from the object. The defense offset depends on
	/// its attachment type, and any other type leaves its position unchanged.
	/// </summary>
	void SetHouseUpgradeDefensePos()
	{
		upgrade.Position = transf.position + house.upgradePos.pos[Level];
		
		if(defense.type == HouseDefense.housAttach_t.furnace)
		{
			defense.Position = transf.position + house.furnacePos.pos[Level];
		}
		else if(defense.type == HouseDefense.housAttach_t.garden)
		{
			defense.Position = transf.position + house.gardenPos.pos[Level];
		}
	}
	
	int GetIndFromSiBuild(TE.GameObjType type)
	{
		// Example: house3 gives (2) × 6 = 12, the start of the third row.
		return ((int)type - (int)TE.GameObjType.house1)*nSI;
	}
	
	/// <summary>
	/// Called from StopAction to turn the running state into a resting state and keep the task
	/// counters balanced. The counter changes follow one rule: breaking subtracts the type counter
	/// and repairing adds it back.
	/// </summary>
	void ChangeState()
	{
		if(state == eState.inDestroy)
		{
			// Dropping refunds before clearing hasUpgrade and hasDefense means their costs are
			// included in the refund.
			DropProductAfterDestroy(objType);
			houseTimer = 0;
			
			// A broken object was already subtracted when it broke, so it is not subtracted a
			// second time.
			if(prevState != eState.broken)
			{
				UpdateTaskInfo(-1);
			}
			
			if(IsHouse())
			{
				if(hasUpgrade)
				{
					hasUpgrade = false;
					AddTaskInfoAboutUpgradedHouse(-1);
				}
				
				if(hasDefense)
				{
					hasDefense = false;
					AddTaskInfoAboutDefenseHouse(-1);
				}
				
				produceProgress.Visible = false;
			}				
			
			state = eState.normal;
			objType = TE.GameObjType.place;
			if(snow)
			{
				SetSnowSi(objType);
				sprite.renderer.enabled = false;
			}
			
			upgrade.Visible = false;
			defense.Visible = false;
			
			TaskMan.Instance.AddInfoTask(TaskMan.TaskType.buildAllPlaces,-1);
		}
		else if(state == eState.inBuild)
		{
			TaskMan.Instance.AddInfoTask(TaskMan.TaskType.buildAllPlaces,1);
			state = eState.normal;
			// objType changes before UpdateTaskInfo so the +1 goes to the new type. For houses,
			// Level was already set in CallBackGI.
			objType = nextObjType;
			
			UpdateTaskInfo(1);
			if(IsHouse())
			{
				SetHouseUpgradeDefensePos();
				produceProgress.Visible = true;
			}
			
			Effect.Instance.Play(Effect.sn.buildingFinish);
		}
		else if(state == eState.inExchange) 
		{
			state = eState.normal;
		}
		else if(state == eState.inFillup)
		{
			state = eState.normal;
		}
		else if(state == eState.inRepair)
		{
			state = eState.normal;
			UpdateTaskInfo(1);
			Effect.Instance.Play(Effect.sn.buildingFinish);
		}
		else if(state == eState.inUpgrade)
		{
			state = eState.normal;
			hasUpgrade = true;
			upgrade.Visible = true;
			AddTaskInfoAboutUpgradedHouse(1);
		}
		else if(state == eState.inDefense)
		{
			state = eState.normal;
			hasDefense = true;
			defense.Visible = true;
			AddTaskInfoAboutDefenseHouse(1);
		}
		else if(state == eState.inBreak)
		{
			state = eState.broken;
			UpdateTaskInfo(-1);
		}
		
		// Recomputes the sprite for the new type and state.
		sprite.spriteId = GetSpriteId(state == eState.broken, objType);
		
		SetActionIcon();
	}
	
	void UpdateTaskInfo(int val)
	{
		if(IsHouse())
		{	
			// House counters are found from house1 + Level - 1, which needs the four house task
			// types to be consecutive.
			TaskMan.Instance.AddInfoTask((TaskMan.TaskType.house1 + Level -1), val);
		}
		else if(objType == TE.GameObjType.sawmill)
		{
			TaskMan.Instance.AddInfoTask(TaskMan.TaskType.sawmill,val);
		}
		else if(objType == TE.GameObjType.market)
		{
			TaskMan.Instance.AddInfoTask(TaskMan.TaskType.market,val);
		}
		else if(objType == TE.GameObjType.bank)
		{
			TaskMan.Instance.AddInfoTask(TaskMan.TaskType.bank,val);
		}
		else if(objType == TE.GameObjType.lab)
		{
			TaskMan.Instance.AddInfoTask(TaskMan.TaskType.lab,val);
		}
	}
	
	void AddTaskInfoAboutUpgradedHouse(int val)
	{
		TaskMan.Instance.AddInfoTask((TaskMan.TaskType.house1up + Level -1), val);
	}
	
	void AddTaskInfoAboutDefenseHouse(int val)
	{
		TaskMan.Instance.AddInfoTask((TaskMan.TaskType.house1def + Level -1), val);
	}
	
	/// <summary>
	/// Returns the build cost as drops, plus the upgrade and defense costs of a house that has
	/// them.
	/// </summary>
	void DropProductAfterDestroy(TE.GameObjType type)
	{
		G.Drop.Drop(CurBuildInfo.Build,new Vector3(transf.position.x,transf.position.y-30,0), true);
		if(type >= TE.GameObjType.house1 && type <= TE.GameObjType.house4)
		{
			if(hasUpgrade)
			{
				G.Drop.Drop(house.Upgrades[Level].Upgrade,new Vector3(transf.position.x,transf.position.y-30,0), true);
			}
			if(hasDefense)
			{
				G.Drop.Drop(house.Upgrades[Level].Defense,new Vector3(transf.position.x,transf.position.y-30,0), true);
			}
		}
	}
	
	/// <summary>
	/// Keeps the bank door in step with the hover state: an opening that ends after the pointer has
	/// left closes again, and a closing that ends while the pointer is over it opens again.
	/// </summary>
	void AnimComplete(tk2dSpriteAnimator sprAnim, tk2dSpriteAnimationClip clip)
	{
		if(sprAnim == anim)
		{
			if(objType == TE.GameObjType.bank && state == eState.normal)
			{
				if(clip.name == "bank_open")
				{
					if(!mT.IsHover)
					{
						anim.Play("bank_close");
					}
				}
				else if(clip.name == "bank_close")
				{
					if(mT.IsHover)
					{
						anim.Play("bank_open");
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Called once all workers are present. It hides button 0, which SetGIMode shows only while
	/// waiting for workers, and starts the particles, overlay and sounds for the action.
	/// </summary>
	void StartAction()
	{		
		waitForWorker = false;		
		if(focus)
		{
			G.GI.Buttons[0].Visible = false;
			G.GI.SetHintTextToEmpty();
		}
		isAction = true;
		if(IsBuildAction)
		{
			particle.Play();
		}
		buildParticlesStopped = false;
		if(state == eState.inBuild || state == eState.inRepair)
		{
			if(state == eState.inBuild)
			{
				// The stage counters reset here, so the fade starts only once the workers arrive.
				buildState = 0;
				buildStateTimer = 0;
				snowBuildFlag = 0;
				if(nextObjType == TE.GameObjType.lab)
				{
					sprite1.renderer.enabled = true;
					sprite2.renderer.enabled = true;
					sprite1.color = new Color(1f,1f,1f,0);
					sprite2.color = new Color(1f,1f,1f,0);
				}
			}
			
			sprOver.renderer.enabled = true;
			sprOver.color = new Color(1f,1f,1f,0);
		}
		if(state == eState.inExchange) 
		{
			if(objType == TE.GameObjType.market)
			{	
				// The looping sound's id is kept so that StopAction can stop it.
				audioSourceId = Effect.Instance.Play(Effect.sn.marketWork,true);
                trader.Play("trader_talk");
			}
			else if(objType == TE.GameObjType.sawmill)
			{
				anim.Play("sawmill_run");
				audioSourceId = Effect.Instance.Play(Effect.sn.sawmillWork,true);
			}
		}
		else if(state == eState.inFillup)
		{
			audioSourceId = Effect.Instance.Play(Effect.sn.labWork,true);
		}
		else if(state == eState.inDestroy && IsHouse() && hasDefense)
		{
			defense.StopParticles();
		}
	}
	
	/// <summary>
	/// Pays out each action's result, then releases the workers and calls ChangeState. ChangeState
	/// must come after the result handling, because that handling still reads the running state.
	/// </summary>
	void StopAction()
	{
		workersCome = 0;
        if(state == eState.inExchange)
        {
            // The exchange result is whatever was stored in curExchange when the button was
            // clicked.
            G.Drop.Drop(curExchange.Receave, new Vector3(transf.position.x, transf.position.y - 30, 0), false);
            if(objType == TE.GameObjType.sawmill)
            {
                anim.Stop();
            }
            else if(objType == TE.GameObjType.market)
            {
				Effect.Instance.Play(Effect.sn.bridgeFinish);
                trader.Play("trader_idle");
            }
        }
		else if(state == eState.inFillup)
        {
            G.Drop.Drop(curBonus, 1, new Vector3(transf.position.x, transf.position.y - 30, 0), 0,false);
			if(curBonus == dRes.ResType.BonusRenta)
			{
				// A rent fill-up starts the lab cooldown.
				lab.timerRenta = lab.delayRenta;
			}
		}
		else if(state == eState.inBuild || state == eState.inRepair)
		{			
			sprOver.renderer.enabled = false;
			sprite.color = new Color(1f,1f,1f,1f);
			if(IsNextHouse())
			{
				if(state == eState.inBuild)
				{
					Message.Add(Message.MessTypes.buildHouseComplete);
				}
				else if(state == eState.inRepair)
				{
					Message.Add(Message.MessTypes.repairHouseComplete);
				}
			}
			if(state == eState.inBuild)
			{
				psBuild.Play();
				if(nextObjType == TE.GameObjType.market || nextObjType == TE.GameObjType.sawmill ||
				nextObjType == TE.GameObjType.bank || nextObjType == TE.GameObjType.lab)
				{
					Achieve.AddInfo(Achieve.Types.buildings, 1);
				}
				
				if(nextObjType == TE.GameObjType.sawmill)
				{
					Achieve.SetInfo(Achieve.Types.noSawmill, 0);
					Achieve.AddInfo(Achieve.Types.sawmill, 1);
				}			
				else if(nextObjType == TE.GameObjType.market)
				{
					Achieve.SetInfo(Achieve.Types.noMarket, 0);
					Achieve.AddInfo(Achieve.Types.market, 1);
				}
				
				if(IsNextHouse())
				{
					Achieve.AddInfo(Achieve.Types.houses, 1);
					if(nextObjType == TE.GameObjType.house1)
					{
						Achieve.AddInfo(Achieve.Types.house1, 1);
					}
					else if(nextObjType == TE.GameObjType.house2)
					{
						Achieve.AddInfo(Achieve.Types.house2, 1);
					}
					else if(nextObjType == TE.GameObjType.house3)
					{
						Achieve.AddInfo(Achieve.Types.house3, 1);
					}
					else if(nextObjType == TE.GameObjType.house4)
					{
						Achieve.AddInfo(Achieve.Types.house4, 1);
					}
				}
				
				if(nextObjType == TE.GameObjType.lab)
				{
					sprite1.color = new Color(1f,1f,1f,1f);
					sprite2.color = new Color(1f,1f,1f,1f);
				}
				if(snow)
				{
					snowSpr.color = new Color(1f,1f,1f,1f);
				}
				if(nextObjType == TE.GameObjType.sawmill)
				{
					Message.Add(Message.MessTypes.buildSawmillComplete);
				}
			}
			else if(state == eState.inRepair)
			{
				if(nextObjType == TE.GameObjType.sawmill)
				{
					Achieve.SetInfo(Achieve.Types.noSawmill, 0);
				}			
				else if(nextObjType == TE.GameObjType.market)
				{
					Achieve.SetInfo(Achieve.Types.noMarket, 0);
				}
			}
			
			// Checking nextObjType as well covers a market that has just been built, whose objType
			// changes only in ChangeState.
			if(objType == TE.GameObjType.market || nextObjType == TE.GameObjType.market)
			{
				trader.renderer.enabled = true;
				trader.Play("trader_idle");
			}
		}
		else if(state == eState.inUpgrade)
		{
			psUpgrade.Play();
			// add achieves
			Achieve.AddInfo(Achieve.Types.upgradedHouses, 1);
			if(objType == TE.GameObjType.house1)
			{
				Achieve.AddInfo(Achieve.Types.house1Up, 1);
			}
			else if(objType == TE.GameObjType.house2)
			{
				Achieve.AddInfo(Achieve.Types.house2Up, 1);
			}
			else if(objType == TE.GameObjType.house3)
			{
				Achieve.AddInfo(Achieve.Types.house3Up, 1);
			}
			else if(objType == TE.GameObjType.house4)
			{
				Achieve.AddInfo(Achieve.Types.house4Up, 1);
			}
		}
		else if(state == eState.inBreak)
		{
			sprOver.renderer.enabled = false;
			// The base sprite takes the broken id that SetSpriteAndTimer put on the overlay.
			sprite.spriteId = sprOver.spriteId;
			sprite.color = new Color(1f,1f,1f,1f);
		}
		else if(state == eState.inDestroy)
		{
			if(objType == TE.GameObjType.lab)
			{
				sprite1.renderer.enabled = false;
				sprite2.renderer.enabled = false;	
			}
			else if(objType == TE.GameObjType.market)
			{
				trader.renderer.enabled = false;
				trader.Stop();
			}
			
			// add achieves
			Achieve.AddInfo(Achieve.Types.destroyer, 1);
		}
		
		// A break has no workers to release.
		if(state != eState.inBreak)
		{
			place.LeaveWorker(true);
		}
		isAction = false;
		inProgress = false;
		ChangeState();	
		SetGIMode();
		progress.Hide();
		
		SetActionIcon();
		if(audioSourceId != -1)
		{
			Effect.Instance.Stop(audioSourceId);
			audioSourceId = -1;
		}
	}

	/// <summary>
	/// Returns to prevState and refunds the full cost whether or not the workers had arrived. The
	/// workers are sent back and the sprite is recomputed for the restored state.
	/// </summary>
	void CancelAction()
	{
		waitForWorker = false;
		workersCome = 0;
		isAction = false;
		inProgress = false;
		// A cancelled build on snow brings the snow layer back in place of the base sprite.
		if(snow && state == eState.inBuild)
		{
			snowSpr.renderer.enabled = true;
			sprite.renderer.enabled = false;	
		}
		
		state = prevState;
		GameRes.Instance.AddResources(needed);
		sprite.spriteId = GetSpriteId(state == eState.broken, objType);
		place.GoBackWorker(true);
		SetGIMode();
		progress.Hide();
		
		SetActionIcon();
	}
	
	/// <summary>
	/// Chooses the hint for the hovered button from objState and the object type. Exchange buttons
	/// show the amount received, or a fixed text when the exchange cannot be afforded.
	/// </summary>
	void SetGIHintText(int btn)
	{
		if(objState == TE.GameObjState.broken)
		{
			if(btn == 0 || btn == 1)
			{
				G.GI.SetHintText(btn);
			}
		}
		else if(objState == TE.GameObjState.process)
		{
			if(btn == 0)
			{
				if(waitForWorker)
				{
					G.GI.SetHintText(btn);
				}
			}
		}
		else if(objState == TE.GameObjState.normal)
		{
			if(objType == TE.GameObjType.place)
			{
				if(guiStateForPlace == ePlaceGuiState.HouseBuilding)
				{
					if(btn == 0 || btn == 1)
					{
						G.GI.SetHintText(btn);
					}
				}
				else
				{
					if(btn >= 0 && btn <= 4)
					{
						G.GI.SetHintText(btn);
					}
				}
			}
			else if(IsHouse())
			{
				if(btn == 0 || btn == 1 || btn == 2)
				{
					G.GI.SetHintText(btn);
				}
			}
			else if(objType == TE.GameObjType.sawmill || objType == TE.GameObjType.market)
			{
				if(btn >= 0 && btn <= 2)
				{
					if(objType == TE.GameObjType.sawmill)
					{
						if(G.GI.Buttons[btn].Enable)
						{
							G.GI.SetHintText(Lang.GetTextWithNum(319, sawmill.receaveCnt[btn]));
						}
						else
						{
							G.GI.SetHintText(Lang.GetText(400));
						}
					}
					else if(objType == TE.GameObjType.market)
					{
						if(G.GI.Buttons[btn].Enable)
						{
							G.GI.SetHintText(Lang.GetTextWithNum(320, market.receaveCnt[btn]));
						}
						else
						{
							G.GI.SetHintText(Lang.GetText(400));
						}
					}
				}
				else if(btn == 3)
				{
					G.GI.SetHintText(btn);
				}
			}
			else if(objType == TE.GameObjType.bank)
			{
				if(btn == 0)
				{
					G.GI.SetHintText(btn);
				}
			}
			else if(objType == TE.GameObjType.lab)
			{
				if(btn == 0)
				{
					if(lab.CanUseRenta())
					{
						G.GI.SetHintText(btn);
					}
					else
					{
						G.GI.SetHintText(Lang.GetText(416));
					}
				}
				else if(btn == 1)
				{
					G.GI.SetHintText(btn);
				}
			}
		}
	}
	
	/// <summary>
	/// Every mouse event first updates the hint text, then goes to the branch for the current state
	/// and type. The build lists act on every mouse action, not only on clicks, so hovering a house
	/// button already changes Level and nextObjType; Do commits only on click-down.
	/// </summary>
	void CallBackGI(int btn, MiddleGI.btnMouseAction_t mouseAction, Vector3 pos)
	{
		SetGIHintText(btn);
		bool isClickDown = (mouseAction == MiddleGI.btnMouseAction_t.clickDown);
		if(btn == 99) // handleClick win mouse
		{
			focus = false;
			Message.Add(Message.MessTypes.freePlaceUnselect);
			selected.Hide();
			if(IsHouse())
			{
				G.GI.HideHouseInfo();
			}
			if(objType == TE.GameObjType.lab)
			{
				G.GI.timerRentaTxt.renderer.enabled = false;
			}
			G.GI.haveTotemForPlace = false;
		}
		else if(state == eState.inBreak || state == eState.inExchange || state == eState.inFillup ||
			state == eState.inBuild || state == eState.inDestroy || state == eState.inRepair ||
			state == eState.inUpgrade || state == eState.inDefense)
		{
			if(btn == 0 && isClickDown)
			{
				CancelAction();
			}
		}
		else if(objType == TE.GameObjType.place)
		{
			if(guiStateForPlace == ePlaceGuiState.HouseBuilding)
			{
				if(isClickDown)
				{
					if(btn == 0)
					{
						guiStateForPlace = ePlaceGuiState.House;
						G.GI.SetSprMode(MiddleGI.SprModes.House1234);
						UpdateGameInterfaceInfo();
						Message.Add(Message.MessTypes.guiStateForPlaceSetHouse);
					}
					else if(btn == 1)
					{
						guiStateForPlace = ePlaceGuiState.Building;
						G.GI.SetSprMode(MiddleGI.SprModes.Building1234);
						UpdateGameInterfaceInfo();
						Message.Add(Message.MessTypes.guiStateForPlaceSetBuilding);
					}
				}
			}
			else if(guiStateForPlace == ePlaceGuiState.House )
			{
				if(btn == 4)
				{
					if(isClickDown)
					{
						guiStateForPlace = ePlaceGuiState.HouseBuilding;
						G.GI.SetSprMode(MiddleGI.SprModes.HouseBuilding);
						Message.Add(Message.MessTypes.guiStateForPlaceSetHouseBuilding);
					}
				}
				else
				{
					// Example: button 2 gives Level 3 and nextObjType house3.
					Level = btn + 1;
					nextObjType = (TE.GameObjType) ((int)TE.GameObjType.house1 + (Level -1)); 
					SetCurInfo(nextObjType);
					Do(FreePlace.eState.inBuild, CurBuildInfo.Build, mouseAction, btn, pos);
				}
			}
			else if(guiStateForPlace == ePlaceGuiState.Building)
			{
				if(btn == 4)
				{
					if(isClickDown)
					{
						guiStateForPlace = ePlaceGuiState.HouseBuilding;
						G.GI.SetSprMode(MiddleGI.SprModes.HouseBuilding);
						Message.Add(Message.MessTypes.guiStateForPlaceSetHouseBuilding);
					}
				}
				else
				{
					if(btn == 0)
					{
						nextObjType = TE.GameObjType.sawmill;
						SetCurInfo(nextObjType);
						Do(FreePlace.eState.inBuild, CurBuildInfo.Build, mouseAction, btn, pos);
					}
					else if(btn == 1)
					{
						nextObjType = TE.GameObjType.market;
						SetCurInfo(nextObjType);
						Do(FreePlace.eState.inBuild, CurBuildInfo.Build, mouseAction, btn, pos);
					}
					else if(btn == 2)
					{
						nextObjType = TE.GameObjType.bank;
						SetCurInfo(nextObjType);
						Do(FreePlace.eState.inBuild, CurBuildInfo.Build, mouseAction, btn, pos);
					}
					else if(btn == 3)
					{
						nextObjType = TE.GameObjType.lab;
						SetCurInfo(nextObjType);
						Do(FreePlace.eState.inBuild, CurBuildInfo.Build, mouseAction, btn, pos);
					}
				}
			}
		}
		else if (objType == TE.GameObjType.market || objType == TE.GameObjType.sawmill)
		{
			if(state == eState.normal)
			{
				if(objType == TE.GameObjType.sawmill)
				{
					// Buttons 0 to 2 start an exchange with the bank price when a bank exists, and
					// button 3 destroys.
					if(btn >= 0 && btn <= 2)
					{
						if(TaskMan.Instance.HaveBank)
						{
							curExchange = sawmill.BankExchangeInfo[btn];
						}
						else
						{
							curExchange = sawmill.ExchangeInfo[btn];
						}
						Do(FreePlace.eState.inExchange, curExchange.Need, mouseAction, btn, pos);	
					}
					else if(btn == 3)
					{
						Do(FreePlace.eState.inDestroy, CurBuildInfo.Destroy, mouseAction, btn, pos);
					}
				}
				else if(objType == TE.GameObjType.market)
				{
					if(btn >= 0 && btn <= 2)
					{
						if(TaskMan.Instance.HaveBank)
						{
							curExchange = market.BankExchangeInfo[btn];
						}
						else
						{
							curExchange = market.ExchangeInfo[btn];	
						}
						Do(FreePlace.eState.inExchange, curExchange.Need, mouseAction, btn, pos);		 
					}
					else if(btn == 3)
					{
						Do(FreePlace.eState.inDestroy, CurBuildInfo.Destroy, mouseAction, btn, pos);
					}
				}
			}
			else if(state == eState.broken)
			{
				if(btn == 0)
				{
					Do(FreePlace.eState.inRepair, CurBuildInfo.Repair, mouseAction, btn, pos);
				}
				else if(btn == 1)
				{
					Do(FreePlace.eState.inDestroy, CurBuildInfo.Destroy, mouseAction, btn, pos);
				}
			}
		}
		else
		{
			bool repair = (state == eState.broken && btn == 0);
			if(repair)
			{
				if(IsHouse() && LevelInfo.Instance.season == LevelInfo.seasonType.winter)
				{
					if(LevelInfo.Instance.season == LevelInfo.seasonType.winter)
					{
						Do(FreePlace.eState.inRepair, house.Remedy[Level].UnFreeze, mouseAction, btn, pos);
					}
				}
				else
				{
					Do(FreePlace.eState.inRepair, CurBuildInfo.Repair, mouseAction, btn, pos);
				}
			}
			else
			{
				// The destroy button is at a different index per type: on a bank it is 0 when
				// normal and 1 when broken, on a lab it is 1 in both, and on a house it is 2 when
				// normal and 1 when broken.
				bool destroy = 
				(objType == TE.GameObjType.bank && (state == eState.normal&& btn == 0 || state == eState.broken&& btn == 1)) ||
				(objType == TE.GameObjType.lab && (state == eState.normal&& btn == 1 || state == eState.broken&& btn == 1)) ||
				(IsHouse() && (state == eState.normal&& btn == 2 || state == eState.broken&& btn == 1));
				if(destroy)
				{
					Do(FreePlace.eState.inDestroy, CurBuildInfo.Destroy, mouseAction, btn, pos);
				}
				else
				{
					bool upgrade = (IsHouse() && state == eState.normal&& btn == 0);
					if(upgrade)
					{
						Do(FreePlace.eState.inUpgrade, house.Upgrades[Level].Upgrade, mouseAction, btn, pos);
					}
					else 
					{
						bool defense = (IsHouse() && state == eState.normal&& btn == 1);
						
						if(defense)
						{
							Do(FreePlace.eState.inDefense, house.Upgrades[Level].Defense, mouseAction, btn, pos);
						}
						else if(objType == TE.GameObjType.lab && state == eState.normal&& btn == 0)
						{
							curBonus = dRes.ResType.BonusRenta;
							Do(FreePlace.eState.inFillup, lab.FillUpSpeed, mouseAction, btn, pos);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// On enter it shows the cost scroll, unless the button is disabled or locked. On click-down it
	/// commits the action and sends workers; resources are taken only if SendWorker succeeds.
	/// </summary>
	void Do(eState st, dRes[] need, MiddleGI.btnMouseAction_t mouseAction, int btn, Vector3 pos)
	{
		
		if(mouseAction == MiddleGI.btnMouseAction_t.enter)
		{
			// The scroll is skipped for an upgrade or defense the house already has, and for lab
			// fill-up while the cooldown runs.
			bool buttonNotEnable = (IsHouse() && ((hasDefense && st== eState.inDefense) || (hasUpgrade && st== eState.inUpgrade)) ||
			 (objType == TE.GameObjType.lab && state == eState.normal && (btn == 0 && !lab.CanUseRenta())));
			if(!buttonNotEnable)
			{		
				if(!IsBuildLocked(btn))
				{
					G.GI.scroll.ShowScroll(pos, need);
				}
			}
		}
		
		if(mouseAction == MiddleGI.btnMouseAction_t.clickDown)
		{
			waitForWorker = true;
			needed = need;
			prevState = state;
			state = st;
			SetSpriteAndTimer(st);
	
			// The count of the first entry in the cost array sets how many workers are needed.
			place.NeedWorkers = need[0].count;
			SetUsedPointInfo();
			
			animType = TE.anim_t.build;
			if(state == eState.inExchange)
			{
				if(objType == TE.GameObjType.market)
				{
					animType = TE.anim_t.talk;
				}
				else
				{
					animType = TE.anim_t.none;
				}
			}
			else if(state == eState.inFillup)
			{
				animType = TE.anim_t.none;
			}
			else if(state == eState.inDestroy)
			{
				animType = TE.anim_t.dismantling;
				Message.Add(Message.MessTypes.destroyHouse);
			}
			else if(state == eState.inRepair)
			{
				Message.Add(Message.MessTypes.repairHouse);
			}
			else if(state == eState.inBuild)
			{
				if(nextObjType == TE.GameObjType.sawmill)
				{
					Message.Add(Message.MessTypes.buildSawmill);
				}
				else
				{
					Message.Add(Message.MessTypes.buildHouse);
				}
			}
			else if(state == eState.inUpgrade)
			{
				Message.Add(Message.MessTypes.houseUpgrade);
			}
			
			siIcon = 0;
			if(state == eState.inBuild || state == eState.inRepair)
			{
				siIcon = 134;
			}
			else if(state == eState.inDestroy)
			{
				siIcon = 140;
			}
			else if(state == eState.inDefense)
			{
				siIcon = 133;
			}
			else if(state == eState.inUpgrade)
			{
				siIcon = 138;
			}
			else if(state == eState.inExchange)
			{
				if(objType == TE.GameObjType.sawmill)
				{
					siIcon = 135;
				}
				else if(objType == TE.GameObjType.market)
				{
					siIcon = 136;
				}
			}
			else if(state == eState.inFillup)
			{
				siIcon = 168;
			}
			// On success, the resources are spent and the progress display starts at 0.
			if(place.SendWorker(animType, -1, null))
			{
				UnPauseGame();
				GameRes.Instance.UseResources(need);
				progress.Show(siIcon);
				actionIcon.HideIcon(false);
				SetGIMode();
				inProgress = true;			
				progr = 0f ;
				SetProgress();
				
				HideHouseGIInfo();
			}
			else
			{
				Debug.LogError("place.SendWorker() Fail!");
			}
			dMain.isMouseClickDown = false;
		}
	}
	
	/// <summary>
	/// Locks apply only to the build lists on an empty place; every other button returns false.
	/// </summary>
	bool IsBuildLocked(int btn)
	{
		bool ret = false;
		if(objType == TE.GameObjType.place)
		{
			if(guiStateForPlace == ePlaceGuiState.House)
			{
				if(btn == 0 && G.GI.lockHouse1)
				{
					ret = true;
				}
				else if(btn == 1 && G.GI.lockHouse2)
				{
					ret = true;
				}
				else if(btn == 2 && G.GI.lockHouse3)
				{
					ret = true;
				}
				else if(btn == 3 && G.GI.lockHouse4)
				{
					ret = true;
				}
			}
			else if(guiStateForPlace == ePlaceGuiState.Building)
			{
				if(btn == 0 && G.GI.lockSawmill)
				{
					ret = true;
				}
				else if(btn == 1 && G.GI.lockMarket)
				{
					ret = true;
				}
				else if(btn == 2 && G.GI.lockBank)
				{
					ret = true;
				}
				else if(btn == 3 && G.GI.lockLab)
				{
					ret = true;
				}
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Chooses the worker standing points by house level or by building type. It checks both
	/// nextObjType and objType so that it works both for new builds and for actions on existing
	/// objects.
	/// </summary>
	void SetUsedPointInfo()
	{
		if(IsNextHouse()||IsHouse())
		{
			if(Level == 1)
			{
				place.pointsID = house.points1;
			}
			else if(Level == 2)
			{
				place.pointsID = house.points2;
			}
			else if(Level == 3)
			{
				place.pointsID = house.points3;
			}
			else if(Level == 4)
			{
				place.pointsID = house.points4;
			}
		}
		else if(nextObjType == TE.GameObjType.sawmill || objType == TE.GameObjType.sawmill)
		{
			place.pointsID = sawmill.points; 
		}
		else if(nextObjType == TE.GameObjType.market || objType == TE.GameObjType.market)
		{
			place.pointsID = market.points; 
		}
		else if(nextObjType == TE.GameObjType.bank || objType == TE.GameObjType.bank)
		{
			place.pointsID = bank.points; 
		}
		else if(nextObjType == TE.GameObjType.lab || objType == TE.GameObjType.lab)
		{
			place.pointsID = lab.points; 
		}
		
	}
	
	/// <summary>
	/// Reads the state field rather than st. Repair fades in the finished sprite from column nSI -
	/// 2 = 4, and break fades in the broken sprite. On snow a build lasts 4 × 1.5 + 1.5 = 7.5 s.
	/// </summary>
	void SetSpriteAndTimer(eState st)
	{
		indFromSiBuild = GetIndFromSiBuild(nextObjType);
		if(state == eState.inBuild)
		{
			actionTime = maxBuildState * buildTimePerState;
			if(snow)
			{
				snowSpr.renderer.enabled = false;
				sprite.renderer.enabled = true;
				actionTime += buildTimePerState;
			}
			sprite.spriteId = siBuild[indFromSiBuild];
			sprOver.spriteId = siBuild[indFromSiBuild + 1];
		}
		else if(state == eState.inRepair)
		{
			actionTime = repairTime;
			sprOver.spriteId = siBuild[indFromSiBuild + nSI - 2];
		}
		else if(state == eState.inUpgrade || state == eState.inDestroy)
		{
			actionTime = repairTime;
		}
		else if(state == eState.inBreak)
		{
			actionTime = repairTime;
			sprOver.spriteId = GetSpriteId(true, objType);
		}
		else
		{
			actionTime = repairTime;	
		}
		timer = 0;
	}
	
	/// <summary>
	/// While focused, it binds the callback, works out objState from state and rebuilds the
	/// interface mode. Each call sets an empty place back to its first page and finishes with
	/// UpdateGameInterfaceInfo.
	/// </summary>
	void SetGIMode()
	{
		if(focus)
		{
			G.GI.SetCallBack(new MiddleGI.ButtonMouseAction(CallBackGI));
			if(state == eState.inBreak)
			{
				// During a break no obstacle is passed to the interface.
				G.GI.SetObstacle(TE.ObstacleTypes.none);
			}
			else
			{
				G.GI.SetObstacle(place.obstacleOnTheWay);
			}
			G.GI.haveTotemForPlace = haveTotem;
			objState = TE.GameObjState.normal;
			if(state >= eState.inBuild)
			{
				objState = TE.GameObjState.process;
			}
			else
			{
				if(state == eState.broken)
				{
					objState = TE.GameObjState.broken;		
				}
				if(state == eState.normal)
				{
					objState = TE.GameObjState.normal;
				}
			}
			
			G.GI.SetMode(objType, objState);
			
			if(objState == TE.GameObjState.process)
			{
				G.GI.IconSpriteId = siIcon;
				
				// While workers are still on their way, button 0 is shown and enabled so the
				// action can be cancelled.
				if(waitForWorker)
				{
					G.GI.Buttons[0].Visible = true;
				}
				else
				{
					G.GI.Buttons[0].Visible = false;
				}
				
				if(waitForWorker)
				{
					G.GI.Buttons[0].Enable = true;
				}
			}
			
			if(objType == TE.GameObjType.lab && objState == TE.GameObjState.normal)
			{
				G.GI.timerRentaTxt.renderer.enabled = !lab.CanUseRenta();
			}
			else
			{
				G.GI.timerRentaTxt.renderer.enabled = false;
			}
			
			if(IsHouse())
			{
				G.GI.ShowHouseInfo(
					house.produceGold[Level],
					house.bonusGold[Level],
					hasUpgrade,
					hasDefense);
			}
			else if(objType == TE.GameObjType.market)
			{
				G.GI.SetExchangeReceaveInfo(market.receaveCnt);
			}
			else if(objType == TE.GameObjType.sawmill)
			{
				G.GI.SetExchangeReceaveInfo(sawmill.receaveCnt);
			}
			
			if(objType == TE.GameObjType.place)
			{
				guiStateForPlace = ePlaceGuiState.HouseBuilding;
			}
			else
			{
				guiStateForPlace = ePlaceGuiState.none;
			}
			if(objState != TE.GameObjState.normal || place.obstacleOnTheWay != TE.ObstacleTypes.none)
			{
				HideHouseGIInfo();
			}
			if(objType == TE.GameObjType.place)
			{
				G.GI.HideHouseInfo();
			}			
			UpdateGameInterfaceInfo();
		}
	}
	
	void SetProgress()
	{
		progress.SetProgress(progr);
		if(focus)
		{
			G.GI.SetProgress(progr);
		}
	}
	
	/// <summary>
	/// House levels index BuildInfo 1 to 4. Any other type, including an empty place, gets null.
	/// </summary>
	void SetCurInfo(TE.GameObjType type)
	{
		switch(type)
		{
		case TE.GameObjType.house1:
			CurBuildInfo = house.BuildInfo[1];
			break;
		case TE.GameObjType.house2:
			CurBuildInfo = house.BuildInfo[2];
			break;
		case TE.GameObjType.house3:
			CurBuildInfo = house.BuildInfo[3];
			break;
		case TE.GameObjType.house4:
			CurBuildInfo = house.BuildInfo[4];
			break;
		case TE.GameObjType.market:
			CurBuildInfo = market.BuildInfo;
			break;
		case TE.GameObjType.sawmill:
			CurBuildInfo = sawmill.BuildInfo;
			break;
		case TE.GameObjType.bank:
			CurBuildInfo = bank.BuildInfo;
			break;
		case TE.GameObjType.lab:
			CurBuildInfo = lab.BuildInfo;
			break;
		default:
			CurBuildInfo = null;
			break;
		}
	}
	
	/// <summary>
	/// Called by the lab. It replays the enter event for the hovered lab button so the cost display
	/// refreshes.
	/// </summary>
	void CanUseBonus(int n)
	{
		if(focus && (objType == TE.GameObjType.lab && objState == TE.GameObjState.normal && G.GI.Buttons[n].Hover))
		{
			CallBackGI(n, MiddleGI.btnMouseAction_t.enter, G.GI.Buttons[n].Position); 
		}
	}
	
	/// <summary>
	/// Builds the bank-price copies of all three exchanges for the sawmill and the market. Each
	/// keeps the same received resources, halves every non-worker cost with integer division and
	/// leaves worker counts as they are. For example, 5 of a resource becomes 2 while 3 workers
	/// stay 3.
	/// </summary>
	void CreateBankExchange()
	{
		sawmill.BankExchangeInfo = new exchange_t[3];
		market.BankExchangeInfo = new exchange_t[3];
		for(int i=0; i<3; i++)
		{
			sawmill.BankExchangeInfo[i] = new exchange_t();
			sawmill.BankExchangeInfo[i].Receave = sawmill.ExchangeInfo[i].Receave;
			
			market.BankExchangeInfo[i] = new exchange_t();
			market.BankExchangeInfo[i].Receave = market.ExchangeInfo[i].Receave;			
			
			int cnt = sawmill.ExchangeInfo[i].Need.Length;
			sawmill.BankExchangeInfo[i].Need = new dRes[cnt];
			for(int j=0; j<cnt; j++)
			{
				dRes d = new dRes();
				d.type = sawmill.ExchangeInfo[i].Need[j].type;
				if(d.type == dRes.ResType.Worker)
				{
					d.count = sawmill.ExchangeInfo[i].Need[j].count;
				}
				else
				{
					d.count = sawmill.ExchangeInfo[i].Need[j].count/2;
				}
				sawmill.BankExchangeInfo[i].Need[j] = d;
			}
			
			cnt = market.ExchangeInfo[i].Need.Length;
			market.BankExchangeInfo[i].Need = new dRes[cnt];
			for(int j=0; j<cnt; j++)
			{
				dRes d = new dRes();
				d.type = market.ExchangeInfo[i].Need[j].type;
				if(d.type == dRes.ResType.Worker)
				{
					d.count = market.ExchangeInfo[i].Need[j].count;
				}
				else
				{
					d.count = market.ExchangeInfo[i].Need[j].count/2;
				}
				market.BankExchangeInfo[i].Need[j] = d;
			}			
		}
	}
}
