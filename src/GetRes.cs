/*
 * Makes a clickable map resource (berry bush, mushrooms, lumber, crystal, gold or chest) that a
 * worker harvests. A click sends a worker through place. The workerCame message starts the work.
 * Lumber, crystal and gold finish on a timer, and the other types finish on actionComplete.
 * FinishWork drops addResPerVisit, lowers the remaining state and swaps the sprite from a per-type
 * table. The object draws itself each frame with Graphics.DrawMesh, and two ChangeValueF tweens
 * fade its alpha while a worker is coming and pulse its _MultColor on hover.
 */
using UnityEngine;

public class GetRes : Base
{
	public enum eGetResType {Berry, Lumber, Crystal, Mushrooms, Gold, Chest}
	/// <summary>
	/// Harvest counts per type. Each sprite table row holds maxState+1 ids for one kind, and entry
	/// 0 is the sprite of an untouched source.
	/// </summary>
	public const int maxCrystalStates = 4;
	public const int maxGoldStates = 4;
	public const int maxBerryStates = 3;
	[HideInInspector]
	public int kind;
	[HideInInspector]
	public eGetResType GetResType;
	
	public dRes[] addResPerVisit;
	[HideInInspector]
	public int amountRes;
	[HideInInspector]
	public float timeToGet;
	[HideInInspector]
	public float timeToGrow;
	
	ParticleSystem ps;//особый эффект для кристаллов, золота и мухоморов
	float psDelay;
	
	/// <summary>
	/// state is the number of harvests left, starting at maxState. At 0 or below the source is
	/// depleted. siCur stays null for types that have no sprite table.
	/// </summary>
	int state;
	int maxState;
	int[] siCur;
	
	TE.anim_t animType;
	float growTimer;
	
	bool inProcess;
	bool needRend;
	bool haveWorker;
	bool canShowIcon;

	/// <summary>
	/// changeAlpha feeds SetSprAlpha and changeMultCol feeds SetMultCol. Both advance in MyUpdate.
	/// </summary>
	CustomUtil.ChangeValueF changeAlpha;//изменение с белого с альфой точек
	CustomUtil.ChangeValueF changeMultCol;

	[HideInInspector]
	tk2dSpriteAnimator anim;
	Mesh mesh;
	Material mat;
	MaterialPropertyBlock matProperty;
	Renderer rend;
	
	// ===========================================================
	static readonly int[] siBerry = new int[] {3, 5, 4, 2};
	
	static readonly int[] siCrystal = new int[] {
		33, 32, 35, 42, 31,	//1
		41, 38, 36, 37, 44, //2
		43, 30, 39, 40, 34 //3
	};
	
	static readonly int[] siGold = new int[] {
		73, 74, 75, 76, 77,	//1
		124, 119, 128, 116, 107, //2
		121, 117, 114, 122, 118, //3
		109, 112, 125, 129, 120, //4
		108, 111, 126, 105, 113, //5
		106, 110, 115, 123, 127,//6
		157, 152, 166, 164, 155,//7
		161, 156, 159, 165, 153,//8
		162, 158, 154, 163, 160 //9
	};
	// ===========================================================

	public dAllRes GetProfit()
	{
		// Reports the yield without changing any state. Example: Berry with amountRes 2 gives 6
		// food, and Crystal with 2 gives 8 stone. Chest sums its addResPerVisit entries by type,
		// and types other than the four listed add nothing.
		dAllRes res=new dAllRes();
		if(GetResType==eGetResType.Berry)	//если берет с кустов,то прибавлять по 3 еды
		{
			res.food=amountRes*3;
		}
		else if(GetResType==eGetResType.Mushrooms)//если берет с мухоморов,то прибавлять по 1 еды
		{
			res.food=amountRes;
		}
		else if(GetResType==eGetResType.Crystal)//если берет из кристалов,то прибавлять по 4 камня
		{
			res.stone=amountRes*4;
		}
		else if(GetResType==eGetResType.Gold)//если берет из золота,то прибавлять по 4 золота
		{
			res.gold=amountRes*4;
		}
		else if(GetResType == eGetResType.Chest)
		{
			for(int i=0; i<addResPerVisit.Length; ++i)
			{
				if(addResPerVisit[i].type == dRes.ResType.Gold)
					res.gold += addResPerVisit[i].count;
				else if(addResPerVisit[i].type == dRes.ResType.Food)
					res.food += addResPerVisit[i].count;
				else if(addResPerVisit[i].type == dRes.ResType.Wood)
					res.wood += addResPerVisit[i].count;
				else if(addResPerVisit[i].type == dRes.ResType.Stone)
					res.stone += addResPerVisit[i].count;
			}
		}
		else if(GetResType==eGetResType.Lumber)//если берет со срубов,то прибавлять древесину
		{
			res.wood=amountRes;
		}
		return res;
	}


	public int GetSpriteId()
	{
		// Returns the first id of this kind's five-entry row for Crystal and Gold, and 0 for every
		// other type.
		int si = 0;
		
		if(GetResType == eGetResType.Crystal)
		{
			si = siCrystal[kind*5];
		}
		else if(GetResType == eGetResType.Gold)
		{
			si = siGold[kind*5];
		}
		
		return si;
	}

	protected override void MyStart ()
	{
		anim = GetComponent<tk2dSpriteAnimator>();
		if(anim != null)
		{
			anim.AnimationCompleted = AnimComplete;
			anim.AnimationEventTriggered = AnimationEventDelegate;
		}
		
		ps = GetComponentInChildren<ParticleSystem>();
		
		mesh = sprite.mesh;
		rend = GetComponent<Renderer>();
		mat = rend.material;
		matProperty = new MaterialPropertyBlock();
		// The renderer stays off because MyUpdateNoDepentClickable draws the mesh itself, with a
		// per-object property block.
		rend.enabled = false;
		needRend = true;
		haveWorker = false;
		canShowIcon = false;
		inProcess = false;
		growTimer = 0;
		
		changeAlpha = new CustomUtil.ChangeValueF(1f, SetSprAlpha);
		changeMultCol = new CustomUtil.ChangeValueF(GameConst.speedCol, SetMultCol);
		
		// One harvest is the default for Mushrooms, Lumber and Chest. Berry, Crystal and Gold
		// replace it in the switch below.
		maxState = state = 1;
		// Non-chest types replace any configured entries with a single dRes that the switch fills
		// in. Chest keeps its configured list.
		if(GetResType != eGetResType.Chest)
		{
			addResPerVisit = new dRes[1];
			addResPerVisit[0] = new dRes();
		}
		
		siCur = null;
		
		//если прет золото,делать определенную задержку в начале, чтобы они не светились одновременно
		if(GetResType == eGetResType.Gold)
		{
			// Gold and Mushrooms need a ParticleSystem child, because ps is used here without a
			// null check.
			psDelay = Random.Range(0f, 7f);
			ps.startDelay = psDelay;
			ps.Play();
		}
		else 
			psDelay = 0;
		if(GetResType == eGetResType.Mushrooms)
			ps.Play();
		
		switch(GetResType)
		{
		case eGetResType.Berry:
			addResPerVisit[0].count = amountRes;
			addResPerVisit[0].type = dRes.ResType.Food;
			animType = TE.anim_t.gather;
			maxState = state = maxBerryStates;
			// Berry forces kind 0 because siBerry holds a single row of four ids.
			kind = 0;
			siCur = siBerry;
			break;
		case eGetResType.Mushrooms:
			addResPerVisit[0].count = amountRes;
			addResPerVisit[0].type = dRes.ResType.Food;
			animType = TE.anim_t.gather;
			break;
		case eGetResType.Lumber:
			addResPerVisit[0].count = amountRes;
			addResPerVisit[0].type = dRes.ResType.Wood;
			animType = TE.anim_t.hardcut;
			// Lumber ignores the configured timeToGet and always takes 4.4 seconds.
			timeToGet = 4.4f;
			break;
		case eGetResType.Crystal:
			addResPerVisit[0].count = amountRes;
			addResPerVisit[0].type = dRes.ResType.Stone;
			animType = TE.anim_t.pickCry;
			maxState = state = maxCrystalStates;
			siCur = siCrystal;
			break;
		case eGetResType.Gold:
			addResPerVisit[0].count = amountRes;
			addResPerVisit[0].type = dRes.ResType.Gold;
			animType = TE.anim_t.pickGold;
			maxState = state = maxGoldStates;
			siCur = siGold;
			break;
		case eGetResType.Chest:
			animType = TE.anim_t.openchest;
			break;
		}
	}

	protected override void MyUpdate()
	{
		haveWorker = GameRes.Instance.HaveRes(new dRes(dRes.ResType.Worker, 1));
		
		// The icon is offered only while the object is still drawn, idle and not depleted.
		canShowIcon = needRend && !waitForWorker && !inProcess && state > 0;
		
		if(inProcess)
		{
			// Only Lumber, Crystal and Gold finish on this timer. Berry, Mushrooms and Chest
			// finish when MyProcessMess receives actionComplete.
			if(GetResType != eGetResType.Berry && GetResType != eGetResType.Mushrooms && GetResType != eGetResType.Chest)
			{
				timer += dMain.dt;
				if(timer >= timeToGet)
					FinishWork();
			}
		}
		else
		{
			// Depleted mushrooms regrow. Particles start one second before timeToGrow, and the
			// grow animation plays on the frame growTimer reaches it. After that growTimer stops
			// advancing until FinishWork resets it, and AnimComplete sets state back to 1.
			if(GetResType == eGetResType.Mushrooms && state <= 0)
			{
				if(growTimer < timeToGrow)
				{
					growTimer += dMain.dt;
					if(growTimer >= timeToGrow - 1f)
					{
						if(!ps.isPlaying)
							ps.Play();
					}
					if(growTimer >= timeToGrow)
					{
						anim.Play();
					}
				}
			}
		}
		
		changeAlpha.UpdateVal(dMain.dt);
		changeMultCol.UpdateVal(dMain.dt);
	}

	protected override void MyUpdateNoDepentClickable()
	{
		if(needRend)
		{
			// Once FinishWork clears needRend for cleared lumber, the object is no longer drawn.
			Graphics.DrawMesh(mesh, transf.position, transf.rotation, mat, 0, null, 0, matProperty);
		}
	}

	protected override void MyMouseEnter()
	{
		if(canShowIcon)
		{
			actionIcon.ShowIcon();
			SetActionIcon();
			
			if(IsWayClear)
			{
				changeMultCol.Change(GameConst.maxMultCol);
			}
		}
	}

	protected override void MyMouseLeave()
	{
		actionIcon.HideIcon(false);
		changeMultCol.Change(1f);
	}

	protected override void MyMouseHover()
	{
		if(!waitForWorker && !inProcess)
		{
			SetActionIcon();
		}
		
		if(canShowIcon && IsWayClear)
		{
			// While the object can be clicked, the target alternates between maxMultCol and
			// minMultCol to make a pulse. Otherwise the tint returns to 1.
			if(changeMultCol.Complete == 1)
			{	// идем вверх
				changeMultCol.Change(GameConst.minMultCol);
			}
			else if(changeMultCol.Complete == -1 || changeMultCol.Value < GameConst.minMultCol)
			{	// идем вниз
				changeMultCol.Change(GameConst.maxMultCol);
			}
		}
		else
		{
			changeMultCol.Change(1f);
		}
	}

	protected override void MyMouseClickDown()
	{
		// A click is ignored while a worker is on the way, while work is running, or once the
		// source is depleted.
		if(waitForWorker || inProcess || state <= 0)
			return;


		if(IsWayClear && haveWorker)
		{
			UnPauseGame();
			if(GetResType == eGetResType.Berry)
			{
				Message.Add(Message.MessTypes.sendWorkerGatherBerry);
			}
			
			actionIcon.HideIcon(true);
			
			WaitWorker = true;
			
			Effect.Instance.Play(Effect.sn.objectClickActive);
			// Clearing the shared click flag stops other objects from handling the same click.
			dMain.isMouseClickDown = false;
			if(!place.SendWorker(animType, -1, null))
			{
				Debug.LogError("Can't send worker to "+GetResType);
			}
		}
		else
		{
			actionIcon.PlayScaledAnim();
			Effect.Instance.Play(Effect.sn.objectClickDisable);
		}
	}

	protected override void MyWayIsClear()
	{
		if(GetResType == eGetResType.Berry)
		{
			Message.Add(Message.MessTypes.berryWayClear);
		}
	}

	bool WaitWorker
	{
		set
		{
			waitForWorker = value;
			if(value)
			{
				changeAlpha.Change(0.8f);
			}
			else
			{
				changeAlpha.Change(1f);
			}
		}
	}

	void SetActionIcon()
	{
		if(IsWayClear)
		{
			if(haveWorker)
			{
				if(GetResType == eGetResType.Berry || GetResType == eGetResType.Mushrooms)
				{
					actionIcon.SetActionIcon(ActionIcon.actionIcon_t.hand);
				}
				else if(GetResType == eGetResType.Crystal || GetResType == eGetResType.Gold)
				{
					actionIcon.SetActionIcon(ActionIcon.actionIcon_t.pick);
				}
				else if(GetResType == eGetResType.Chest)
				{
					actionIcon.SetActionIcon(ActionIcon.actionIcon_t.hand);
				}
				else if(GetResType == eGetResType.Lumber)
				{
					actionIcon.SetActionIcon(ActionIcon.actionIcon_t.axe);
				}
			}
			else
			{
				actionIcon.SetActionIcon(ActionIcon.actionIcon_t.noWorkers);
			}
		}
		else
		{
			actionIcon.SetActionIcon(ActionIcon.actionIcon_t.noWay);
		}
	}

	void AnimComplete(tk2dSpriteAnimator sprAnim, tk2dSpriteAnimationClip clip)
	{
		if(GetResType == eGetResType.Mushrooms)
		{
			state = 1;
			// If the cursor is already over the regrown mushrooms, the enter logic runs at once so
			// the icon appears without moving the mouse.
			if(mT.IsHover)
			{
				canShowIcon = true;
				MyMouseEnter();
			}
		}
	}
	
	void AnimationEventDelegate(tk2dSpriteAnimator sprAnim, tk2dSpriteAnimationClip clip, int frameNum)
	{
		if(GetResType == eGetResType.Chest)
		{
			// For chests the drop comes from a frame event of the opening animation that
			// FinishWork starts, not from FinishWork itself.
			G.Drop.Drop(addResPerVisit, new Vector3(transf.position.x, transf.position.y-20, 0), false);
			ps.Stop(true);
		}
	}
	
	void FinishWork()
	{
		// ChangeState runs first, so the depletion check for Crystal and Gold below sees the
		// lowered state.
		ChangeState();
		timer = 0;
		inProcess = false;
		mT.Reset();
		
		if(GetResType != eGetResType.Chest)
			G.Drop.Drop(addResPerVisit, new Vector3(transf.position.x, transf.position.y-20, 0), false);
		
		if(GetResType == eGetResType.Lumber)
		{
			place.CleanObstacle();
			needRend = false;
		}
		else if(GetResType == eGetResType.Mushrooms)
		{
			sprite.spriteId = 0;
			growTimer = 0;
			if(GetResType == eGetResType.Mushrooms)
			{
				ps.Stop(true);
			}
		}
		else if(GetResType == eGetResType.Chest)
		{
			anim.Play();
		}
		else if(GetResType == eGetResType.Crystal || GetResType == eGetResType.Gold)
		{
			if(state <= 0)
				ps.Stop(true);
		}
		
		place.LeaveWorker(true);
		if(audioSourceId > -1)
		{
			Effect.Instance.Stop(audioSourceId);
			audioSourceId = -1;
		}
	}
	
	void ChangeState()
	{
		state--;
		
		if(siCur != null)
		{
			// Example: Crystal of kind 1 with maxState 4. The first harvest leaves state 3 and
			// picks index 1*5+4-3 = 6, and the last leaves state 0 and picks index 9, the end of
			// that row.
			sprite.spriteId = siCur[kind*(maxState+1) + maxState-state];
		}
	}


	void SetSprAlpha(float val)
	{
		sprite.color = new Color(1f, 1f, 1f, val);
	}

	void SetMultCol(float val)
	{
		// The block is cleared before the float is added, so it carries only the latest _MultColor
		// for DrawMesh.
		matProperty.Clear();
		matProperty.AddFloat("_MultColor", val);
	}

	protected override void MyProcessMess(DMove worker, Base.MessTypes mess)
	{
		switch(mess)
		{
		case Base.MessTypes.workerCame:
			WaitWorker = false;
			inProcess = true;
			changeMultCol.Change(1f);
			
			if(GetResType == eGetResType.Berry)
			{
				// The returned id is kept so that FinishWork can stop this sound.
				audioSourceId = Effect.Instance.Play(Effect.sn.gather, true);
			}
			else if(GetResType == eGetResType.Mushrooms)
			{
				audioSourceId = Effect.Instance.Play(Effect.sn.mushrooms, true);
			}
			else if(GetResType == eGetResType.Chest)
			{
				audioSourceId = Effect.Instance.Play(Effect.sn.chestOpen, true);
			}
			break;
		case Base.MessTypes.actionComplete:
			// The timed types ignore this message, because MyUpdate finishes them.
			if(GetResType == eGetResType.Berry || GetResType == eGetResType.Mushrooms || GetResType == eGetResType.Chest)
				FinishWork();
			break;
		}
	}
}
