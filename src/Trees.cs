/*
 * Treats a group of TreeForCut objects as one clickable object. Each frame it checks whether the
 * cursor is over any standing tree, shows the axe or a blocked icon, and pulses the tint of all
 * trees. A click sends a worker to the first standing tree that still has wood. The tree's
 * callbacks then clear the waiting and cutting flags.
 */
using UnityEngine;

public class Trees : MonoBehaviour 
{
	public TreeForCut[] TreeArray;
	
	public ActionIcon actionIcon;
	
	bool inProcess;//идет процесс срубки дерева
	bool waitForWorker;
	
	bool haveWorker;
	
	CustomUtil.ChangeValueF changeAlpha;//изменение с белого с альфой точек
	CustomUtil.ChangeValueF changeMultCol;

	CustomUtil.MouseTrack mT;

	void callBackComeToPlace()
	{
		waitForWorker = false;
		inProcess = true;
		WaitWorker = false;
		changeMultCol.Change(1f);
	}
	
	void callBackFinishCut()
	{
		inProcess = false;
		mT.Reset();
	}

	bool IsMouseHover()
	{
		bool isCheckHover = false;
		for(int i=0; i<TreeArray.Length; ++i)
		{
			if(TreeArray[i].MouseHover && TreeArray[i].State == TreeForCut.TreeState_t.stay)
			{
				isCheckHover = true;
				break;
			}
		}
		return isCheckHover;
	}
	
	bool IsWayClear
	{
		get {
			// The whole group uses the path of the first tree, so TreeArray must not be empty.
			return TreeArray[0].Place.obstacleOnTheWay == TE.ObstacleTypes.none;
		}
	}

	bool WaitWorker
	{
		set {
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

	void Start () 
	{
		inProcess = false;
		waitForWorker = false;

		changeAlpha = new CustomUtil.ChangeValueF(1f, SetSprAlpha);
		changeMultCol = new CustomUtil.ChangeValueF(GameConst.speedCol, SetMultCol);
		mT = new CustomUtil.MouseTrack();
	}
	
	void Update()
	{
		haveWorker = GameRes.Instance.HaveRes(new dRes(dRes.ResType.Worker, 1));

		// Only standing trees count as hover targets, so stumps and trees being cut do not light
		// up the group.
		mT.MyUpdate(IsMouseHover());
		
		if(mT.IsEnter)
		{
			MouseEnter();
		}
		else if(mT.IsLeave)
		{
			MouseLeave();
		}
		
		if(mT.IsHover)
		{
			MouseHover();
			if(dMain.isMouseClickDown)
			{
				MouseClick();
			}
		}
		
		changeAlpha.UpdateVal(dMain.dt);
		changeMultCol.UpdateVal(dMain.dt);
	}
	
	void MouseHover()
	{
		dMain.ResetMousePos();
		if(!waitForWorker && !inProcess)
		{
			SetActionIcon();
		}
		
		if(!waitForWorker && !inProcess && IsWayClear)
		{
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
	
	void MouseEnter()
	{
		if(!waitForWorker && !inProcess)
		{
			actionIcon.ShowIcon();
			SetActionIcon();
			
			if(IsWayClear)
			{
				changeMultCol.Change(GameConst.maxMultCol);
			}
		}
	}

	void MouseLeave()
	{
		actionIcon.HideIcon(false);
		changeMultCol.Change(1f);
	}
	
	void MouseClick()
	{
		// Only one tree is cut at a time, so clicks are ignored until callBackFinishCut runs.
		if(inProcess || waitForWorker)
			return;
		
		bool haveSendedWorker = false;

		if(IsWayClear && haveWorker)
		{
			int i;

			for(i=0; i<TreeArray.Length; ++i)
			{
				// The first standing tree with wood left is chosen, and the loop stops after it
				// whether or not the worker could be sent.
				if(TreeArray[i].State == TreeForCut.TreeState_t.stay && TreeArray[i].AddWood > 0)
				{
					if(TreeArray[i].GoToCut(callBackFinishCut, callBackComeToPlace))
					{
						dMain.Instance.StartLevel();
						Message.Add(Message.MessTypes.sendWorkerToCutTree);
						haveSendedWorker = true;
						waitForWorker = true;
						actionIcon.HideIcon(true);
						WaitWorker = true;
						dMain.isMouseClickDown = false;
					}
					else
					{
						Debug.LogError("Can't send worker to tree");
					}
					break;
				}
			}
		}
		else if(!haveWorker)
		{
			// With a clear way but no worker, this message is added. With no clear way, only the
			// disabled feedback below plays.
			Message.Add(Message.MessTypes.treeNoWorker);
		}

		if(haveSendedWorker)
		{
			Effect.Instance.Play(Effect.sn.objectClickActive);
		}
		else 
		{
			actionIcon.PlayScaledAnim();
			Effect.Instance.Play(Effect.sn.objectClickDisable);
		}
	}
	
	void SetActionIcon()
	{
		if(IsWayClear)
		{
			if(haveWorker)
			{
				actionIcon.SetActionIcon(ActionIcon.actionIcon_t.axe);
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


	void SetSprAlpha(float val)
	{
		// Every tree is set, but TreeForCut applies the color only while a tree is still standing.
		for(int i=0; i<TreeArray.Length; ++i)
			TreeArray[i].Col = new Color(1f, 1f, 1f, val);
	}

	void SetMultCol(float val)
	{
		for(int i=0; i<TreeArray.Length; ++i)
			TreeArray[i].MultColor = val;
	}
}
