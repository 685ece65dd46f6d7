/*
 * Builds the current level's mission lines and decides when they are all met. Awake allocates
 * info, a counter array indexed by TaskType values, and spawns one task object per TaskItem.
 * SetTaskInfo and AddInfoTask change a counter and rerun CheckMission, which recomputes derived
 * house counters, redraws and ticks each line and ends the level once all are met. Callers must
 * wait until Awake has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class TaskMan : MonoBehaviour {

    //!!! IF UPDATE GameSystem and LoadSaveProfile after add new mission type
    public enum TaskType
    {
        gold = 100,
        food = 101,
        wood = 102,
        stone = 103,
        workers = 104,
        specRes1 = 105,
        specRes2 = 106,

        house1 = 110,
        house2 = 111,
        house3 = 112,
        house4 = 113,

        house1up = 115,
        house2up = 116,
        house3up = 117,
        house4up = 118,

        house1def = 120,
        house2def = 121,
        house3def = 122,
        house4def = 123,

        house1updef = 125,
        house2updef = 126,
        house3updef = 127,
        house4updef = 128,


        sawmill = 130,
        market = 131,
        bank = 132,
        lab = 133,
        allHouseTypeUpDef = 134,

        //100 + 35 = 135
        buildAllPlaces= 135,
        reviveGrapes = 136,
        buildTrain = 137,
        restoreRailway = 138,
        repairPowerStation = 139,
        restoreLift = 140,
        deliverBoxes = 141,
        buildTitanic = 142,
        buildAirship = 143,
        buildAllLamp = 144,
        restoreTemple = 145,
        findAirship = 146,
        feedPlant = 147,
        feedYeti = 148,
        feedGendalf = 149,
        feedRobot = 150,
        restoreBridge = 151,
        restoreStairs = 152,
        lightFire = 153,
        restoreRefrigerator=154,
        fillHole = 155,
        extinguishFire=156,
        feedMermaid=157,
        clearBlockage=158,
        clearWay = 159
        //последний info[159]
    }
	
	public const float offsetY = -17f;
	public const float begX = 705f;
	public const float begY = 728f;
	
	public static TaskMan Instance;	
	
	public task taskPrefab;
	public int taskCount;
	public bool complete;
	/// <summary>
	/// Has 200 slots indexed directly by TaskType value, so enum values must stay below 200; the
	/// highest used is 159.
	/// </summary>
	public int[] info;
	public List<task> taskList;

    public bool HaveBank
    {
        get
        {
            if (info[(int)TaskType.bank] > 0) { return true; }
            return false;
        }
    }
	
	/// <summary>
	/// Overwrites the counter, for absolute values such as resource totals; AddInfoTask accumulates
	/// instead.
	/// </summary>
	public void SetTaskInfo(TaskType type, int val){
		int idInInfo = (int)type;
		info[idInInfo] = val;
		CheckMission();
	}

	public void AddInfoTask(TaskType type, int val){
		int idInInfo = (int)type;
		info[idInInfo] += val;
		CheckMission();
	}
	
	void CheckMission(){
		bool complete = true;
		CheckHouseUpDef();
		for(int i=0; i<taskList.Count; i++){
			// This is the amount still missing, e.g. need 5 with 2 counted leaves 3; zero or less
			// means met.
			int needAccount = taskList[i].taskItm.need-info[(int)taskList[i].taskItm.type];
			string text = taskList[i].text;
			// The remaining-amount suffix appears only for non-resource tasks that are partly
			// done, not when untouched or met.
			if(taskList[i].taskItm.type!=TaskType.gold && taskList[i].taskItm.type!=TaskType.wood 
				&& taskList[i].taskItm.type!=TaskType.food && taskList[i].taskItm.type!=TaskType.stone
				&& needAccount!=taskList[i].taskItm.need && needAccount>0){
				text+= Lang.GetTextWithNum(199, needAccount);
			}
			taskList[i].txtMesh.text = text;

			if(needAccount<=0){
                // Particles, animation and sound fire only when a task turns complete, not on
                // every recheck.
                if (!taskList[i].complete)
                {
                    taskList[i].ps.Play();
                    taskList[i].anim.Play();
                    Effect.Instance.Play(Effect.sn.taskDone);
                }
                taskList[i].complete = true;
				taskList[i].checkSpr.renderer.enabled = true;
			}else{
				taskList[i].complete = false;
				complete = false;
				taskList[i].checkSpr.renderer.enabled = false;
			}
		}	
		
		// The field still holds the previous result, so LevelComplete runs only on the change to
		// all met; a level with no tasks never completes here.
		if(complete && !(this.complete) && taskList.Count>0){
            if (info[(int)TaskType.lab] >= 3)
            {
                Achieve.SetInfo(Achieve.Types.completeMissWith3Lab, G.curProfile.achieve.completeMissWith3Lab+1);
            }

            // Workers holds the maximum passed by SetWorkersInfo, so this counts missions finished
            // with a maximum of exactly ten.
            if (info[(int)TaskType.workers] == 10)
            {
                Achieve.SetInfo(Achieve.Types.completeMissWith10Workers, G.curProfile.achieve.completeMissWith10Workers + 1);
            }

            if (info[(int)TaskType.sawmill] > 0 && info[(int)TaskType.market] > 0 && info[(int)TaskType.bank] > 0 && info[(int)TaskType.lab] > 0)
            {
                Achieve.SetInfo(Achieve.Types.completeMissWithAllBuildings, G.curProfile.achieve.completeMissWithAllBuildings+1);
            }

			dMain.Instance.LevelComplete();
		}
		this.complete = complete;
	}
	
	void Awake(){
		Instance = this;
		info = new int[200];
		// Level numbers are one-based, while TaskList items are indexed from zero.
		int level = LevelInfo.Instance.level-1;
		TaskItem[] listMission = TaskList.Instance.items[level].tasks;
		taskList = new List<task>();
		Transform up = transform.Find("Up");
		for(int i=0; i<listMission.Length; i++){
			task tsk = (task)Instantiate(taskPrefab);
			tsk.transform.parent = up;
		    // Lines stack downward 17 units apart, e.g. the third task (i = 2) sits at y 694.
		    tsk.transform.localPosition=new Vector2(begX, begY+i*offsetY);
            tsk.name = "task" + (i + 1);
			tsk.idInList = i;
			tsk.taskItm = listMission[i];
			tsk.txtMesh = tsk.GetComponent<tk2dTextMesh>();
			// A specTxtId below 0 makes the TaskType value itself the text id, e.g. 100 for gold.
			if(tsk.taskItm.specTxtId>-1){
				tsk.text = Lang.GetTextWithNum(tsk.taskItm.specTxtId, tsk.taskItm.need);
			}else{
				tsk.text = Lang.GetTextWithNum((int)tsk.taskItm.type, tsk.taskItm.need);
			}
			
			taskList.Add(tsk);
		}
	}
	
	void Start () {
		G.GI.SetTaskBgPos(taskList.Count);
	}
	
	/// <summary>
	/// Each updef slot gets the smaller of its up and def counters, e.g. 2 and 1 give 1, and
	/// allHouseTypeUpDef is 1 only when all four are above zero; these slots are rewritten on every
	/// check, so values set on them directly don't last.
	/// </summary>
	void CheckHouseUpDef(){
		for(int i=0; i<4; i++){
			if(info[(int)TaskType.house1up+i]<info[(int)TaskType.house1def+i]){
				info[(int)TaskType.house1updef+i] = info[(int)TaskType.house1up+i];
			}else{
				info[(int)TaskType.house1updef+i] = info[(int)TaskType.house1def+i];
			}
		}
		bool complete = true;
		for(int i=0; i<4; i++){
		    if(info[(int)TaskType.house1updef+i]==0){ complete = false; }
		}
		if(complete){
			info[(int)TaskType.allHouseTypeUpDef] = 1;
		}else{
			info[(int)TaskType.allHouseTypeUpDef] = 0;
		}		
	}
}
