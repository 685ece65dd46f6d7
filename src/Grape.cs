/*
 * Makes a grape plant that asks for water. After NeedWater's delay its button appears, and
 * clicking it asks tower to send watering for this id. The worker messages then mark the plant
 * started, and on completion they raise its growth state and sprite and hand the worker back to
 * the tower.
 */
using UnityEngine;

public class Grape : Base 
{
	public int state;
	public float WateringTime;//время,когда его надо будет полить
	public Button btn;
	public int towerBatchID;
	public int id;
	
	public bool Started;
	
	public bool needWater;
	public WaterTower tower;
	
	public float timeToShowNeedWater;
	
	public bool hasWorker;

	public DPlace Place
	{
		get { return place; }
	}

	protected override void MyStart()
	{
		place.SendMess = ProcessMess;
		sprite.spriteId = 0;
		Started = false;
		btn.Visible = false;
		hasWorker = false;
	}

	void Update () 
	{
		if(!Started && needWater)
		{
			// The countdown shows the button once. After that, clicks on it are checked each frame
			// until the tower accepts.
			if(timeToShowNeedWater > 0)
			{
				timeToShowNeedWater -= dMain.dt;
				if(timeToShowNeedWater <= 0)
				{
					btn.Visible = true;
					timeToShowNeedWater = 0;
				}
			}
			else
			{
				if(dMain.isMouseClickDown && btn.Hover)
				{
					if(tower.SendWateringGrape(id))
					{
						btn.Visible = false;
						needWater = false;
						dMain.isMouseClickDown = false;
					}
					else
					{
						Debug.Log("can't get water");
					}
				}
			}
		}
	}
	
	public void NeedWater(float _timeToShowNeedWater)
	{
		needWater = true;
		timeToShowNeedWater = _timeToShowNeedWater;
	}
	
	public void DontNeedWater()
	{
		btn.Visible = false;
		needWater = false;
		Started = false;
	}
	
	public void ProcessMess(DMove worker, Base.MessTypes mess)
	{
		switch(mess)
		{
		case Base.MessTypes.workerCame:
			Started = true;
			break;
		case Base.MessTypes.actionComplete:
			Started = false;
			// Growth is one sprite id per state, so the state and spriteId advance together.
			state++;
			sprite.spriteId++;
			tower.ReturnWorkerToSpot(id);
			hasWorker = false;
			break;
		}
	}
}
