/*
 * A base MonoBehaviour for clickable map objects. Start caches components, snaps the position to
 * whole units, wires the DPlace callbacks to virtual hooks, takes a running id and then calls
 * MyStart. Each frame, Update feeds place.MouseHover into the mouse tracker. Only while clickable
 * does it run MyUpdate and raise the enter, leave, hover and click hooks. It then always calls
 * MyUpdateNoDepentClickable. Subclasses override the My* hooks rather than Start or Update.
 */
using UnityEngine;

public class Base : MonoBehaviour {
	public enum MessTypes {none, workerCame, someAction, animComplete, actionComplete}
	
	[HideInInspector]
	public bool focus = false;
	
	protected TE.GameObjType objType;
	protected TE.GameObjState objState;
	protected bool waitForWorker = false;
	protected int objId;
	protected float timer = 0;
	protected int audioSourceId = -1;
	
	
	static int maxId = 0;
	public TE.GameObjType ObjType{get{return objType;}}
	public TE.GameObjState ObjState{get{return objState;}}
	public bool IsWayClear{
		get{return place.obstacleOnTheWay == TE.ObstacleTypes.none;}
	}
	
	protected bool clickable = true;  //true - означает что можно щелкать
	public bool Clickable{set{clickable = value;}}
	
	
	protected Transform transf;
	protected tk2dSprite sprite;
	
	protected DPlace place;  
	protected ActionIcon actionIcon;
	
	protected CustomUtil.MouseTrack mT;
	
	bool isInit = false;
	
	void Start(){
		// The isInit guard makes initialisation run once, so a second Start call cannot reset
		// state or take a new id.
		if(isInit)
			return;
		
		transf = GetComponent<Transform>();
		// Sets z equal to the rounded y, so depth follows vertical position.
		transf.position = new Vector3(Mathf.Round(transf.position.x), Mathf.Round(transf.position.y), transf.position.y);
		sprite = GetComponent<tk2dSprite>();
		place = GetComponent<DPlace>();
		if(place != null){
			place.SendMess = MyProcessMess;
			place.WayIsClear = MyWayIsClear;
		}
		
		actionIcon = GetComponentInChildren<ActionIcon>();
		if(actionIcon != null){
			actionIcon.transform.position = new Vector3(Mathf.Round(actionIcon.transform.position.x), 
				Mathf.Round(actionIcon.transform.position.y), 40);
		}
		
		mT = new CustomUtil.MouseTrack();
		
		objType = TE.GameObjType.none;
		objState = TE.GameObjState.none;
		waitForWorker = false;
		focus = false;
		timer = 0;
		audioSourceId = -1;
		
		// Ids come from a static counter shared by every Base instance and count up from 0 in
		// initialisation order.
		objId = maxId;
		maxId++;
		
		isInit = true;
		
		MyStart();
	}
	
	// Update is called once per frame
	void Update () {
		if(clickable){
			
			mT.MyUpdate(place.MouseHover);
			MyUpdate();
			
			if(mT.IsEnter)
				MyMouseEnter();
			else if(mT.IsLeave)
				MyMouseLeave();
			// Click hooks fire only while hovered, and a click-down in the same frame takes
			// priority over a click-up.
			if(mT.IsHover){
				MyMouseHover();
				if(dMain.isMouseClickDown)
					MyMouseClickDown();
				else if(dMain.isMouseClickUp)
					MyMouseClickUp();
			}
		}
		
		MyUpdateNoDepentClickable();
	}
	
	protected void UnPauseGame(){
		dMain.Instance.StartLevel();
	}
	
	protected virtual void MyStart(){}
	protected virtual void MyUpdate(){}
	protected virtual void MyMouseEnter(){}
	protected virtual void MyMouseLeave(){}
	protected virtual void MyMouseHover(){}
	protected virtual void MyMouseClickDown(){}
	protected virtual void MyMouseClickUp(){}
	protected virtual void MyWayIsClear(){}
	protected virtual void MyProcessMess(DMove worker, Base.MessTypes mess){}
	protected virtual void MyUpdateNoDepentClickable(){}
}
