/*
 * Runs a scripted tutorial plus a set of independent hint triggers, all drawn in one fading
 * TutorMessage panel with arrows. Each frame, ProcessEvent launches the current TutorItem when
 * Message.Is reports its actionToStart. Once the item has fully faded in, its actionToComplete
 * completes it. Complete advances nMsg and starts a fade-out. The fade-out callback Hided posts
 * tutorItemComplete, which can launch the next item. Each TriggerItem subclass is a small state
 * machine: state 0 is idle, and higher states point arrows at the next control to press.
 * HideTrigger returns a trigger to idle with a cooldown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour
{
	/// <summary>
	/// Item index at which CheckShowGUI calls G.GI.ShowGUI. A skip before that index shows the GUI
	/// in Hided instead.
	/// </summary>
	public int showGui = 0;
	public bool showOnStart = false;
	
	public List<TutorItem> items;
	
	public TutorMessage tutorMsg;
	public TutorialArrow[] arrows;
	
	const float showedTime = 0.65f;
	
	/// <summary>
	/// While ynMess is set, Update only drives the yes/no dialog, so messages, fades and triggers
	/// are all frozen.
	/// </summary>
	public ttStates state = ttStates.tutor;
	public enum ttStates {tutor, ynMess}
	
	//служебные переменные для цикла
	public bool isRun = false; //выполняется ли сейчас одно из сообщ
	public int nMsg = 0;  //номер текущего сообщения
	public bool toHide = false; //мессага находится в фазе исчезания
	
	public bool skipped = false;
	public bool itmComplete = false;  //условие для complete достигнуто
	public float showTimer = 0; //врем показа после того как условие выполнено
	/// <summary>
	/// Set in Complete when the next item starts on tutorItemComplete. It stops Hided from
	/// releasing the mouse between chained items.
	/// </summary>
	public bool isRunNext = false;  //после выполнения текущего будет запущено следующее ТОЛЬКО от одного tutorMsg - 
	//оно нужно для того чтобы не сбросить мышь внутри цикла и не запускать следую. message
	
	
	public bool showed = false;
	
	public ti_HireWorker t_TreeNoWorker;
	public ti_RepairHouse t_RepairHouse;
	public ti_BuildHouse t_BuildHouse;
	public ti_RepairBridge t_RepairBridge;
	public ti_BuildSawmill t_BuildSawmill;
	public ti_UpgradeHouse t_UpgradeHouse;
	public ti_DestroyHouse t_DestroyHouse;
	
	/// <summary>
	/// Does nothing after a skip. It arms the item, shows its arrows and message, and applies the
	/// item's mouse lock.
	/// </summary>
	void Launch(){
		if(!skipped){
			
			showTimer = showedTime;
			isRun = true;
			
			int i;
			// Shows the first arrowInfo.Length arrows and hides the rest. With 2 infos and 4
			// arrows, arrows 0 and 1 show and 2 and 3 hide. arrowInfo must not be longer than
			// arrows.
			for(i = 0; i < items[nMsg].arrowInfo.Length; i++)
				arrows[i].Show(items[nMsg].arrowInfo[i]);
			for(; i < arrows.Length; i++)
				arrows[i].Hide();
			
			tutorMsg.Show(items[nMsg].msg);
			
			//mouseClickAvaliable
			dMain.Instance.IgnoreMouse = items[nMsg].lockMouse;
			// The click-to-continue label appears only for items completed by a mouse click.
			if(items[nMsg].actionToComplete == Message.MessTypes.mouseClick)
				tutorMsg.ClickToContVisible = true;
			else
				tutorMsg.ClickToContVisible = false;
			
			CheckShowGUI();
			// ti_DestroyHouse waits in state 0 for exactly this tutorDestroy message.
			if(items[nMsg].actionToComplete == Message.MessTypes.destroyHouse)
				Message.Add(Message.MessTypes.tutorDestroy);
		}
	}
	
	/// <summary>
	/// Clearing showed means the next item cannot complete until its own fade-in reaches full
	/// alpha.
	/// </summary>
	void Complete(){
		
		showed = false;
		itmComplete = false;
		nMsg++;
		CheckShowGUI();
		
		isRunNext = false;
		// A chained item with the same person as the previous one calls Hide(true), so only the
		// text fades and the panel stays. A chained item with a different person, or an unchained
		// item, fades the whole panel.
		bool norec = false;
		if(nMsg < items.Count){
			if(items[nMsg].actionToStart == Message.MessTypes.tutorItemComplete){
				isRunNext = true;
				if(items[nMsg].msg.person != items[nMsg-1].msg.person)
					norec = true;
			}
		}
		// After the last item the mouse lock is always released.
		if(nMsg == items.Count)
			dMain.Instance.IgnoreMouse = false;
		
		for(int i = 0; i < arrows.Length; i++)
			arrows[i].Hide();
		
		tutorMsg.Hide(isRunNext && !norec);
	}
	
	void CheckShowGUI(){
		if(nMsg == showGui)
			G.GI.ShowGUI();
	}
	
	/// <summary>
	/// Fade-out completion callback. Triggers share tutorMsg, so their fade-outs also arrive here
	/// and also post tutorItemComplete.
	/// </summary>
	void Hided(){
		toHide = false;
		isRun = false;
		//mouseClickAvaliable
		if(!isRunNext)
			dMain.Instance.IgnoreMouse = false;
		Message.Add(Message.MessTypes.tutorItemComplete);
		
		// Skip cleanup runs once the panel has faded: arrows are hidden, the mouse is freed, the
		// GUI is shown if its item was not reached, and every trigger is reset.
		if(skipped){
			for(int i = 0; i < arrows.Length; i++)
				arrows[i].Hide();
			dMain.Instance.IgnoreMouse = false;
			if(nMsg < showGui)
				G.GI.ShowGUI();
			t_TreeNoWorker.HideTrigger();
			t_RepairHouse.HideTrigger();
			t_BuildHouse.HideTrigger();
			t_RepairBridge.HideTrigger();
			t_BuildSawmill.HideTrigger();
			t_UpgradeHouse.HideTrigger();
			t_DestroyHouse.HideTrigger();
		}
	}
	
	/// <summary>
	/// Fade-in completion callback. ProcessEvent requires it before an item may complete, so an
	/// item cannot finish mid fade-in.
	/// </summary>
	void Showed(){
		showed = true;
	}
	
	/// <summary>
	/// Stops after the last item or a skip. Otherwise it tests the start condition when idle and
	/// the completion condition when running.
	/// </summary>
	void ProcessEvent(){
		if(nMsg >= items.Count || skipped)
			return;
		
		if(!isRun){  //не выполняется
			if(Message.Is(items[nMsg].actionToStart))
				Launch();
		}
		else{  //выполняется
			if(Message.Is(items[nMsg].actionToComplete) && showed)
				Complete();
		}
	}
	
	
	//SKIP
	void OnSkipClick(){
		// Clicks are ignored unless the panel is nearly opaque (alpha above 0.95). Pending
		// messages are cleared and the game is paused while the dialog is open.
		if(tutorMsg.Alpha > 0.95f){
			G.YNMess.Show(YNMessage.ynMessType.skipTutor, false);
			G.YNMess.okBtn.OnMouseUp = Skip;
			G.YNMess.cancelBtn.OnMouseUp = DontSkip;
			state = ttStates.ynMess;
			
			Message.messages.Clear();
			dMain.Instance.Pause = true;
		}
	}
	/// <summary>
	/// Clearing isMouseClickUp keeps the click that closed the dialog from reaching Base objects as
	/// a click-up.
	/// </summary>
	void DontSkip(){
		G.YNMess.Visible = false;
		dMain.Instance.Pause = false;
		state = ttStates.tutor;
		dMain.isMouseClickUp = false;
		Debug.Log("dont skip");
	}
	/// <summary>
	/// Hide(false) fades the whole panel, and Hided then performs the skip cleanup.
	/// </summary>
	void Skip(){
		G.YNMess.Visible = false;
		skipped = true;
		tutorMsg.Hide(false);
		dMain.Instance.Pause = false;
		state = ttStates.tutor;
	}
	
	/// <summary>
	/// Init runs before the callbacks are wired. The static TriggerItem.tutorMsg is set here, so
	/// every trigger shares this panel.
	/// </summary>
	void Awake () {
		G.Tutor = this;
		state = ttStates.tutor;
		
		tutorMsg.Init();
		tutorMsg.OnHided = Hided;
		tutorMsg.OnShowed = Showed;
		
		nMsg = 0;
		isRun = false;
		skipped = false;
		itmComplete = false;
		isRunNext = false;
		showTimer = 0;
		
		tutorMsg.skip.OnMouseUp = OnSkipClick;
		
		TriggerItem.tutorMsg = tutorMsg;
	}

	void Start () {
		if(showOnStart)
			Launch();
	}
	
	void Update () {
		if(state == ttStates.ynMess)
			G.YNMess.MyUpdate();
		else{
			// The message fade uses dMain.dt, while the triggers are advanced with dMain.npDt.
			tutorMsg.Update(dMain.dt);
			ProcessEvent();
			
			// Triggers stop updating after a skip, having been reset in Hided.
			if(!skipped){
				t_TreeNoWorker.Update(dMain.npDt);
				t_RepairHouse.Update(dMain.npDt);
				t_BuildHouse.Update(dMain.npDt);
				t_RepairBridge.Update(dMain.npDt);
				t_BuildSawmill.Update(dMain.npDt);
				t_UpgradeHouse.Update(dMain.npDt);
				t_DestroyHouse.Update(dMain.npDt);
			}
		}
	}
}

/// <summary>
/// One tutorial step: the message, arrow targets, mouse lock, and the message types that start and
/// complete it.
/// </summary>
[System.Serializable]
public class TutorItem{
	public TutorMsgInfo msg;
	public ArrowInfo[] arrowInfo;
	public bool lockMouse = false;
	public Message.MessTypes actionToStart;
	public Message.MessTypes actionToComplete;
}


[System.Serializable]
public class TutorMsgInfo{
	/// <summary>
	/// Values double as sprite ids in TutorMessage.Show. Members after Boil continue from 162, so
	/// Torn is 167.
	/// </summary>
	public enum PersonType {Niliam = 16, Bob = 80, Boil = 161, Dil, Elder, Emmet, Jina, Morgana, Torn};
	public int textId;
	public PersonType person;
}

[System.Serializable]
public class TutorMessage{
	/// <summary>
	/// Alpha change per unit of dt. With dt 0.1 per frame, a fade-in goes 0.3, 0.6, 0.9, then
	/// clamps to 1 on the fourth frame.
	/// </summary>
	const float alphaSpeed = 3;
	
	public tk2dSprite bg;
	public tk2dSprite person;
	public tk2dTextMesh personName;
	public tk2dTextMesh text;
	public tk2dTextMesh clickToContinueTxt;
	public dGuiSimpleButton skip;
	[HideInInspector]
	public TutorMsgInfo msgToShow;
	
	public Action OnHided;
	public Action OnShowed;
	
	int up = 0;  //0 - нет, 1 - вверх (показывается), -1 - вниз (скрывается);
	float alpha = 0;
	public bool Showed{get{return showed;}}
	public float Alpha{get{return alpha;}}
	
	public bool ClickToContVisible{
		set{
			clickToContinueTxt.renderer.enabled = value;
		}
	}
	
	
	bool showed = false;
	/// <summary>
	/// When true, SetAlpha changes only the text. Show does not reset it, so it persists until the
	/// next Hide or Init.
	/// </summary>
	bool onlyTextAlpha = false;
	
	
	/// <summary>
	/// Sets showed immediately, so Showed is true during the fade-in. Each person maps to its own
	/// Lang name text, and any other value leaves the previous name.
	/// </summary>
	public void Show(TutorMsgInfo msg){
		up = 1; //показывать
		showed = true;
		msgToShow = msg;
		text.text = Lang.GetText(msgToShow.textId);
		person.spriteId = (int)msg.person;
		bg.renderer.enabled = true;
		person.renderer.enabled = true;
		text.renderer.enabled = true;
		personName.renderer.enabled = true;
		skip.Visible = true;
		if(msg.person == TutorMsgInfo.PersonType.Niliam)
			personName.text = Lang.GetText(70);
		else if(msg.person == TutorMsgInfo.PersonType.Bob)
			personName.text = Lang.GetText(71);
		else if(msg.person == TutorMsgInfo.PersonType.Boil)
			personName.text = Lang.GetText(72);
		else if(msg.person == TutorMsgInfo.PersonType.Dil)
			personName.text = Lang.GetText(73);
		else if(msg.person == TutorMsgInfo.PersonType.Elder)
			personName.text = Lang.GetText(74);
		else if(msg.person == TutorMsgInfo.PersonType.Emmet)
			personName.text = Lang.GetText(75);
		else if(msg.person == TutorMsgInfo.PersonType.Jina)
			personName.text = Lang.GetText(76);
		else if(msg.person == TutorMsgInfo.PersonType.Morgana)
			personName.text = Lang.GetText(77);
		else if(msg.person == TutorMsgInfo.PersonType.Torn)
			personName.text = Lang.GetText(78);
		
	}
	
	/// <summary>
	/// Only starts the fade. Renderers stay enabled and showed stays true until alpha reaches 0 in
	/// Update.
	/// </summary>
	public void Hide(bool onlyText){
		up = -1; //скрывать
		onlyTextAlpha = onlyText;
	}
	
	/// <summary>
	/// Leaves the panel fully hidden at alpha 0 with no message.
	/// </summary>
	public void Init(){
		up = 0;
		alpha = 0;
		showed = false;
		
		msgToShow = null;
		onlyTextAlpha = false;
		
		bg.renderer.enabled = false;
		person.renderer.enabled = false;
		text.renderer.enabled = false;
		ClickToContVisible = false;
		personName.renderer.enabled = false;
		clickToContinueTxt.text = Lang.GetText(28);
		SetAlpha();
	}
	
	/// <summary>
	/// OnShowed and OnHided are invoked without a null check, so both must be assigned before a
	/// fade finishes, as Tutorial.Awake does.
	/// </summary>
	public void Update (float dt) {
		skip.MyUpdate();
		if(up == 1){
			alpha += alphaSpeed * dt;
			// Clamps at 1, stops the fade and reports fully shown.
			if(alpha >= 1){
				alpha = 1;
				up = 0; //ничего не происходит
				OnShowed();
			}
			SetAlpha();
		}
		else if(up == -1){
			alpha -= alphaSpeed * dt;
			// At 0 it turns every part off and clears showed before OnHided, so the callback sees
			// a free panel.
			if(alpha <= 0){
				alpha = 0;
				up = 0;
				bg.renderer.enabled = false;
				text.renderer.enabled = false;
				person.renderer.enabled = false;
				ClickToContVisible = false;
				personName.renderer.enabled = false;
				skip.Visible = false;
				showed = false;
				
				OnHided();
			}
			SetAlpha();
		}
	}
	
	/// <summary>
	/// Text alpha always follows the fade. Background and portrait are forced to white and, like
	/// the other parts, change only when the whole panel fades.
	/// </summary>
	void SetAlpha(){
		text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
		if(!onlyTextAlpha){
			bg.color = new Color(1, 1, 1,  alpha);
			person.color = new Color(1, 1, 1,  alpha);
		    skip.Alpha = alpha;	
			personName.color = new Color(personName.color.r,personName.color.g, 
				personName.color.b,  alpha);
			clickToContinueTxt.color = new Color(clickToContinueTxt.color.r,clickToContinueTxt.color.g, 
				clickToContinueTxt.color.b,  alpha);
		}
	}
}


//------------------------------------------------------------------------
//------------------------------------------------------------------------
//------------------------------------------------------------------------
//------------------------------------------------------------------------
//------------------------------ Custom Triggers -------------------------
//------------------------------------------------------------------------
//------------------------------------------------------------------------
//------------------------------------------------------------------------


[System.Serializable]
public abstract class TriggerItem{
	
	/// <summary>
	/// Shared by every trigger and by the main sequence, and assigned in Tutorial.Awake. Triggers
	/// therefore compete for a single panel.
	/// </summary>
	[HideInInspector]
	public static TutorMessage tutorMsg;
	
	/// <summary>
	/// When false, Update and HideTrigger do nothing.
	/// </summary>
	public bool active;  //показывать ли сообщ. и стрелки.
	
	public TutorMsgInfo msg;
	public TutorialArrow arrow;
	public ArrowInfo[] arrowInfo;
	/// <summary>
	/// Used by ti_HireWorker as the number of treeNoWorker messages needed before it fires.
	/// </summary>
	public int msgReceiveToStart;
	/// <summary>
	/// Cooldown copied into cdTimer on every reset. Idle states fire only once cdTimer is at or
	/// below 0.
	/// </summary>
	public float delay;
	/// <summary>
	/// After each ShowMsg, the trigger resets itself when this time runs out.
	/// </summary>
	public float showMsgTime;
	/// <summary>
	/// Set once in ShowMsg and never cleared here, so each trigger shows its message at most once
	/// even though its arrows can reappear.
	/// </summary>
	public bool msgShowed;
	/// <summary>
	/// Counts ShowMsg calls. Several triggers give up on deselection once it exceeds 1 instead of
	/// stepping back.
	/// </summary>
	public int showCnt;
	
	/// <summary>
	/// 0 means idle. Higher values are steps specific to each subclass.
	/// </summary>
	public int state; //-1 - waiting msg
	public int msgReceive;
	public float cdTimer;
	public float showTimer;
	
	
	/// <summary>
	/// Returns the trigger to idle with a fresh cooldown and a cleared message count. It hides the
	/// message only if this trigger's message is the one on screen.
	/// </summary>
	public void HideTrigger(){
		if(active){
			arrow.Hide();
			state = 0;
			cdTimer = delay;
			HideMsg();
			msgReceive = 0;
		}
	}
	
	/// <summary>
	/// The timer restarts on every call, but the message is shown only if the panel is free and
	/// this trigger has not shown it before.
	/// </summary>
	protected void ShowMsg(){
		showCnt++;
		showTimer = showMsgTime;
		if(!tutorMsg.Showed && !msgShowed){
			msgShowed = true;
			tutorMsg.Show(msg);
		}
	}
	/// <summary>
	/// Reference comparison, so a main tutorial message or another trigger's message is left alone.
	/// </summary>
	protected void HideMsg(){
		if(tutorMsg.msgToShow == msg)
			tutorMsg.Hide(false);  // second parametr - only text
	}
	
	/// <summary>
	/// The cooldown ticks in every state, while the show timer ticks only outside idle. With
	/// showMsgTime 5 and dt 1, the fifth update resets the trigger.
	/// </summary>
	protected void UpdateTrigger(float dt){
		if(cdTimer >0)
			cdTimer -= dt;
		
		if(state == 0)
			return;
		
		if(showTimer > 0){
			showTimer -= dt;
			if(showTimer <= 0)
				HideTrigger();
		}
	}
	
	public abstract void Update(float dt);
}


[System.Serializable]
public class ti_HireWorker : TriggerItem{

	
	public MainHouse mainHouse;
	
	public override void Update(float dt){
		if(active){
			
			UpdateTrigger(dt);
			
			if(state == 0){   //не активен
				// While the main house is in process, treeNoWorker messages are not counted.
				if(mainHouse.ObjState == TE.GameObjState.process)
					return;
				
				if(Message.Is(Message.MessTypes.treeNoWorker)){
					msgReceive++;
					// Fires once enough messages have accumulated and the cooldown has ended. A
					// focused house skips straight to the hire-button arrow.
					if(cdTimer <= 0 && msgReceive >= msgReceiveToStart && mainHouse.ObjState != TE.GameObjState.process){
						
						ShowMsg();
						if(mainHouse.focus){
							state = 2;
							arrow.Show(arrowInfo[1]);  //меняем стрелку сразу на вторую
						}
						else{
							arrow.Show(arrowInfo[0]);
							state = 1;
						}
					}
				}
			}
			else if(state == 1){  //ждем выделения дома
				if(Message.Is(Message.MessTypes.mainHouseSelect)){
					arrow.Show(arrowInfo[1]);
					state++;
				}
			}
			else if(state == 2){  //ждем нажатия на кнопку hire
				if(Message.Is(Message.MessTypes.hireWorker))
					HideTrigger();
				else if(Message.Is(Message.MessTypes.mainHouseUnSelect)){
					// After its second showing, deselecting ends the trigger instead of returning
					// to the house arrow.
					if(showCnt > 1){
						HideTrigger();
					}
					else{
						state--;
						arrow.Show(arrowInfo[0]);
					}
				}
			}
		}
	}
}

//[2] - FreePlace;
[System.Serializable]
public class ti_RepairHouse : TriggerItem{
	public FreePlace place1;
	public FreePlace place2;
	
	public override void Update(float dt){
		if(active){
			
			UpdateTrigger(dt);
			
			// A place counts only if it is broken and holds a house. Place1's house repair cost is
			// used for both places.
			bool broken1 = place1.Broken && place1.IsHouse();
			bool broken2 = place2.Broken && place2.IsHouse();
			
			// Resets as soon as the resource in Repair[1] runs out.
			if(state > 0 && !GameRes.Instance.HaveRes(place1.house.BuildInfo[1].Repair[1]))
				HideTrigger();
			
			bool haveRes = GameRes.Instance.HaveResources(place1.house.BuildInfo[1].Repair);
			
			if(state == 0){   //не активен
				if(haveRes){
					if(broken1 || broken2){
						if(cdTimer <= 0){
							if((broken1 && place1.focus) || (place2.focus &&broken2)){
								ShowMsg();
								arrow.Show(arrowInfo[2]);
								state = 2;
							}
							else if((broken1 || broken2)){
								state = 1;
								if(broken1){
									arrow.Show(arrowInfo[0]);
									ShowMsg();
								}
								else if(broken2){
									arrow.Show(arrowInfo[1]);
								}
							}
						}
					}
				}
			}
			else if(state == 1){  //ждем выделения поломанного дома
				if(Message.Is(Message.MessTypes.freePlaceSelect)){
					if((broken1 && place1.focus) || (broken2 && place2.focus)){
						arrow.Show(arrowInfo[2]);
						state = 2;
					}
				}
			}
			else if(state == 2){  //ждем нажатия кнопки 'Repair house'
				// Destroying the house also satisfies this trigger.
				if(Message.Is(Message.MessTypes.repairHouse) || Message.Is(Message.MessTypes.destroyHouse)){
					HideTrigger();
				}
				else if(Message.Is(Message.MessTypes.freePlaceUnselect) && !place1.focus && !place2.focus){
					if(showCnt > 1)
						HideTrigger();
					else{
						state--;
						if(broken1)
							arrow.Show(arrowInfo[0]);
						else if(broken2)
							arrow.Show(arrowInfo[1]);
					}
				}
			}
		}
	}
}




//[7]-FreePlace
//0,1 - place2x2
//2 - place2x1
//3 - place2x1
//4,5 - place1x1 >>> мела вероятность что одно из них занято(строящимся - уже) зданием
[System.Serializable]
public class ti_BuildHouse : TriggerItem{
	/// <summary>
	/// Button arrow indices. The lower arrowInfo entries are per-place arrows indexed by place
	/// number.
	/// </summary>
	const int housesBtn = 4;
	const int house1Btn = 5;
	const int backBtn = 6;

	public FreePlace[] places;
	
	//[0] - place2x2, [1] - place2x1
	
	public override void Update(float dt){
		if(active){
			
			UpdateTrigger(dt);
		
			//если хоть 1 ломаный место - то return
			int j;
			// Any broken place suspends the trigger for this frame without changing its state.
			for(j = 0; j < places.Length; j++){
				if(places[j].Broken)
					break;
			}
			if(j != places.Length)
				return;
			
			
			if(state > 0){
				if(!GameRes.Instance.HaveRes(places[0].house.BuildInfo[1].Build[1]) ||
					!GameRes.Instance.HaveRes(places[0].house.BuildInfo[1].Build[2]))
						HideTrigger();
			}
			
			
			bool place = false;  //можно ли строить (есть ли хоть 1 свободное место)
			int p = -1;  //номер первого свободного места
			int f = -1;  //место в фокусе (выделенно)
			// p is the first buildable place and f the last focused one. If places 1 and 3 are
			// free and 3 is focused, p is 1 and f is 3.
			for(int i = 0; i < places.Length; i++){
				if(places[i].IsPlace && places[i].state == FreePlace.eState.normal){
					place = true;
					if(p == -1)
						p = i;
					if(places[i].focus)
						f = i;
				}
			}
			
			//act==========================================================
			bool haveRes = GameRes.Instance.HaveResources(places[0].house.BuildInfo[1].Build);
			// Resets once no buildable place remains.
			if(state > 0 && !place)  //не осталось свободного места
				HideTrigger();
			if(state == 0){      // не активен  (действия при переходе)
				if(haveRes && place && cdTimer <= 0){
					if(f == -1){   //выводим на первый свободный
						
						arrow.Show(arrowInfo[p]);
						ShowMsg();
						
						state = 1;
					}
					else{  //выводим стрелку избранного
						
						ShowMsg();
						// A wrong category already open gets the back arrow, state 4. The category
						// list gets the houses button, and the house list gets the house button.
						if(places[f].PlaceGuiState == FreePlace.ePlaceGuiState.HouseBuilding){
							state = 2;
							arrow.Show(arrowInfo[housesBtn]);
						}
						else if(places[f].PlaceGuiState == FreePlace.ePlaceGuiState.House){
							state = 3;
							arrow.Show(arrowInfo[house1Btn]);
						}
						else if(places[f].PlaceGuiState == FreePlace.ePlaceGuiState.Building){
							state = 4;
							arrow.Show(arrowInfo[backBtn]);
						}
						 
					}
				}
			}
			else if(state == 1){  //ждем выделения свободного (для trigger._if)
				if(Message.Is(Message.MessTypes.freePlaceSelect)){
					if(f > -1){
						arrow.Show(arrowInfo[housesBtn]);
						state = 2;
					}
				}
			}
			else if(state == 2){  //ждем перехода в режим Housies/Farms
				if(Message.Is(Message.MessTypes.guiStateForPlaceSetHouse)){
					state = 3;
					arrow.Show(arrowInfo[house1Btn]);
				}
				else if(Message.Is(Message.MessTypes.guiStateForPlaceSetBuilding)){
					state = 4;
					arrow.Show(arrowInfo[backBtn]);
				}
				else if(Message.Is(Message.MessTypes.freePlaceUnselect) && f == -1){
					state = 1;
					arrow.Show(arrowInfo[p]);
				}
			}
			else if(state == 3){  //ждем перехода в h-0
				if(Message.Is(Message.MessTypes.buildHouse))
					HideTrigger();
				else if(Message.Is(Message.MessTypes.guiStateForPlaceSetHouseBuilding)){
					state = 2;
					arrow.Show(arrowInfo[housesBtn]);
				}
				else if(Message.Is(Message.MessTypes.freePlaceUnselect)){
					if(f == -1){
						if(showCnt > 1)
							HideTrigger();
						else{
							state = 1;
							arrow.Show(arrowInfo[p]);
						}
					}
					else{
						state = 2;
						arrow.Show(arrowInfo[housesBtn]);
					}
				}
			}
			else if(state == 4){   //ждем перехода в b-0
				if(Message.Is(Message.MessTypes.guiStateForPlaceSetHouseBuilding)){
					state = 2;
					arrow.Show(arrowInfo[housesBtn]);
				}
				else if(Message.Is(Message.MessTypes.freePlaceUnselect)){
					if(f == -1){
						state = 1;
						arrow.Show(arrowInfo[p]);
					}
					else{
						state = 2;
						arrow.Show(arrowInfo[housesBtn]);
					}
				}
			}
		}
	}
}



[System.Serializable]
public class ti_RepairBridge : TriggerItem{
	public Bridge bridge;
	
	public override void Update(float dt){
		if(active){
			UpdateTrigger(dt);
			
			if(state > 0 && !GameRes.Instance.HaveRes(bridge.Repair[1]))
				HideTrigger();
			
			
			if(state == 0){   //не активен
				if(bridge.ObjState == TE.GameObjState.none && GameRes.Instance.HaveResources(bridge.Repair) && cdTimer <= 0){
					ShowMsg();
					if(bridge.focus){
						state = 2;
						arrow.Show(arrowInfo[1]);  //меняем стрелку сразу на вторую
					}
					else{
						state = 1;
						arrow.Show(arrowInfo[0]);
					}
				}
			}
			else if(state == 1){  //ждем выделения моста
				if(Message.Is(Message.MessTypes.bridgeSelect) && bridge.focus){
					arrow.Show(arrowInfo[1]);
					state = 2;
				}
			}
			else if(state == 2){  //ждем нажатия на кнопку MakeRepair
				if(Message.Is(Message.MessTypes.repairBridge))
					HideTrigger();
				else if(Message.Is(Message.MessTypes.bridgeUnSelect)){
					state = 1;
					arrow.Show(arrowInfo[0]);
				}
			}
			
		}
	}
}



//[7]-FreePlace (or watohter = mast have FreePlaceComponent)
//0,1 - place2x2
//2 - place2x1
//3 - place2x1
//4,5 - place1x1 >>> мела вероятность что одно из них занято(строящимся - уже) зданием
[System.Serializable]
public class ti_BuildSawmill : TriggerItem{
	const int buildingsBtn = 4;
	const int sawmillBtn = 5;
	const int backBtn = 6;

	public FreePlace[] places;
	
	//[0] - place2x2, [1] - place2x1
	
	public override void Update(float dt){
		if(active){
			
			UpdateTrigger(dt);
			
			// Stops once any sawmill is recorded in the task counts.
			if(TaskMan.Instance.info[(int)TaskMan.TaskType.sawmill] > 0)  //наша цель - 1 лесопилка - ттрогать не нужно
				return;
			
			
			bool place = false;  //можно ли строить (есть ли хоть 1 свободное место)
			int p = -1;  //номер первого свободного места
			int f = -1;  //место в фокусе (выделенно)
			for(int i = 0; i < places.Length; i++){
				// Unlike ti_BuildHouse, a place also needs a clear way.
				if(places[i].IsPlace && places[i].state == FreePlace.eState.normal && places[i].IsWayClear){
					place = true;
					if(p == -1)
						p = i;
					if(places[i].focus)
						f = i;
				}
			}
			
			//act==========================================================
			bool haveRes = GameRes.Instance.HaveResources(places[0].sawmill.BuildInfo.Build);
			if(state == 0){      // не активен  (действия при переходе)
				if(haveRes && place && cdTimer <= 0){
					if(f == -1){   //выводим на первый свободный
						
						arrow.Show(arrowInfo[p]);
						// The message appears only when the first free place is one of indices 0
						// to 2.
						if(p < 3)
							ShowMsg();
						
						state = 1;
					}
					else{  //выводим стрелку избранного
						
						ShowMsg();
						if(places[f].PlaceGuiState == FreePlace.ePlaceGuiState.HouseBuilding){
							state = 2;
							arrow.Show(arrowInfo[buildingsBtn]);
						}
						else if(places[f].PlaceGuiState == FreePlace.ePlaceGuiState.Building){
							state = 3;
							arrow.Show(arrowInfo[sawmillBtn]);
						}
						else if(places[f].PlaceGuiState == FreePlace.ePlaceGuiState.House){
							state = 4;
							arrow.Show(arrowInfo[backBtn]);
						}
						 
					}
				}
			}
			else if(state == 1){  //ждем выделения свободного (для trigger._if)
				if(Message.Is(Message.MessTypes.freePlaceSelect)){
					if(f > -1){
						arrow.Show(arrowInfo[buildingsBtn]);
						state = 2;
					}
				}
			}
			else if(state == 2){  //ждем перехода в режим Housies/Farms
				if(Message.Is(Message.MessTypes.guiStateForPlaceSetBuilding)){
					state = 3;
					arrow.Show(arrowInfo[sawmillBtn]);
				}
				else if(Message.Is(Message.MessTypes.guiStateForPlaceSetHouse)){
					state = 4;
					arrow.Show(arrowInfo[backBtn]);
				}
				else if(Message.Is(Message.MessTypes.freePlaceUnselect) && f == -1){
					state = 1;
					arrow.Show(arrowInfo[p]);
				}
			}
			else if(state == 3){  //ждем перехода в buildings
				if(Message.Is(Message.MessTypes.buildSawmill))
					HideTrigger();
				else if(Message.Is(Message.MessTypes.guiStateForPlaceSetHouseBuilding)){
					state = 2;
					arrow.Show(arrowInfo[buildingsBtn]);
				}
				else if(Message.Is(Message.MessTypes.freePlaceUnselect)){
					if(f == -1){
							state = 1;
							arrow.Show(arrowInfo[p]);
					}
					else{
						state = 2;
						arrow.Show(arrowInfo[buildingsBtn]);
					}
				}
			}
			else if(state == 4){   //ждем перехода в houses
				if(Message.Is(Message.MessTypes.guiStateForPlaceSetHouseBuilding)){
					state = 2;
					arrow.Show(arrowInfo[buildingsBtn]);
				}
				else if(Message.Is(Message.MessTypes.freePlaceUnselect)){
					if(f == -1){
						state = 1;
						arrow.Show(arrowInfo[p]);
					}
					else{
						state = 2;
						arrow.Show(arrowInfo[buildingsBtn]);
					}
				}
				else if(Message.Is(Message.MessTypes.buildHouse))
					HideTrigger();
			}
		}
	}
}



[System.Serializable]
public class ti_UpgradeHouse : TriggerItem{
	public FreePlace[] places;
	
	public override void Update(float dt){
		if(active){
			
			UpdateTrigger(dt);
			
			// Place 0's house upgrade cost decides resources for every place.
			if(state > 0 && !GameRes.Instance.HaveRes(places[0].house.Upgrades[1].Upgrade[1]))
				HideTrigger();
			
			// Once the house1up count reaches 5, the trigger resets if active and stays idle.
			if(TaskMan.Instance.info[(int)TaskMan.TaskType.house1up] >= 5){
				if(state > 0)
					HideTrigger();
				return;
			}
			
			bool place = false;  //можно ли строить (есть ли хоть 1 свободное место)
			int p = -1;  //номер первого свободного места
			int f = -1;  //место в фокусе (выделенно)
			for(int i = 0; i < places.Length; i++){
				// Upgradable means a house in normal state, not upgraded yet and with a clear way.
				if(places[i].IsHouse() && places[i].state == FreePlace.eState.normal && !places[i].hasUpgrade && places[i].IsWayClear){
					place = true;
					if(p == -1)
						p = i;
					if(places[i].focus)
						f = i;
				}
			}
			
			//act==========================================================
			bool haveRes = GameRes.Instance.HaveResources(places[0].house.Upgrades[1].Upgrade);
			if(state == 0){      // не активен  (действия при переходе)
				// Also waits for the panel to be free, so it never displaces another message.
				if(haveRes && place && cdTimer <= 0 && !tutorMsg.Showed){
					if(f == -1){   //выводим на первый свободный
						
						state = 1;
						arrow.Show(arrowInfo[p]);
						ShowMsg();
					}
					else{  //выводим стрелку избранного
						
						state = 2;
						arrow.Show(arrowInfo[6]);
						ShowMsg();
					}
				}
			}
			else if(state == 1){  //ждем выделения свободного (для trigger._if)
				// With an upgradable place focused, a select or a finished repair or build moves
				// on to the upgrade button.
				if(f > -1){
					if(Message.Is(Message.MessTypes.freePlaceSelect)){
						arrow.Show(arrowInfo[6]);
						state = 2;
					}
					else if(Message.Is(Message.MessTypes.repairHouseComplete) ||
						Message.Is(Message.MessTypes.buildHouseComplete))
					{
						Debug.Log("norm");
						arrow.Show(arrowInfo[6]);
						state = 2;
					}
				}
			}
			else if(state == 2){  //ждем нажатия на 'Upgrade'
				if(Message.Is(Message.MessTypes.houseUpgrade))
					HideTrigger();
				else if(Message.Is(Message.MessTypes.freePlaceUnselect)){
					if(f == -1){
						state = 1;
						arrow.Show(arrowInfo[p]);
					}
					//else - ниче не делать, осталась на 2
				}
				else if(Message.Is(Message.MessTypes.destroyHouse))  //хз вдруг юзер удаляет ?!?!
					HideTrigger();
			}
		}
	}
}



[System.Serializable]
public class ti_DestroyHouse : TriggerItem{
	public FreePlace[] places;
	
	public override void Update(float dt){
		if(active){
			
			UpdateTrigger(dt);
			
			// Needs at least two places, and stays inactive while either of the first two is still
			// an empty place.
			if(places[0].ObjType == TE.GameObjType.place || places[1].ObjType == TE.GameObjType.place)
				return;
			
			int p = -1;  //номер первого свободного места
			int f = -1;  //место в фокусе (выделенно)
			for(int i = 0; i < places.Length; i++){
				if(places[i].IsHouse() && places[i].state == FreePlace.eState.normal && places[i].IsWayClear){
					if(p == -1)
						p = i;
					if(places[i].focus)
						f = i;
				}
			}
			
			//act==========================================================
			if(state == 0){      // не активен  (действия при переходе)
				// There is no cooldown or resource check. Only Tutorial.Launch's tutorDestroy
				// message starts it.
				if(Message.Is(Message.MessTypes.tutorDestroy)){
					if(f == -1){   //выводим на первый свободный
						
						arrow.Show(arrowInfo[0]);
						ShowMsg();
						
						state = 1;
					}
					else{  //выводим стрелку избранного
						
						arrow.Show(arrowInfo[1]);
						ShowMsg();
						state = 2;
					}
				}
			}
			else if(state == 1){  //ждем выделения свободного (для trigger._if)
				if(Message.Is(Message.MessTypes.freePlaceSelect) && f > -1){
					arrow.Show(arrowInfo[1]);
					state = 2;
				}
			}
			else if(state == 2){  //ждем 'Destroy'
				// Deselecting steps back only when no candidate is focused.
				if(Message.Is(Message.MessTypes.freePlaceUnselect)){
					if(f == -1){
						state = 1;
						arrow.Show(arrowInfo[0]);
					}
				}
				else if(Message.Is(Message.MessTypes.destroyHouse))
					HideTrigger();
			}
		}
	}
}
