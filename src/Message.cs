/*
 * Keeps a per-frame message list: any script posts a type with Add and queries it with Is, and
 * this component's Update empties the list each frame before posting mouseClick when the mouse was
 * released outside pause.
 */
using UnityEngine;

using System.Collections.Generic;

public class Message : MonoBehaviour {
	public enum MessTypes{
		first,
		mouseClick,
		t_cutScene1,
		tutorItemComplete,
		sendWorkerToCutTree,
		treeNoWorker,
		mainHouseSelect,
		mainHouseUnSelect,
		hireWorker,
		freePlaceSelect,
		freePlaceUnselect,
		repairHouse,
		buildHouse,
		destroyHouse,
		guiStateForPlaceSetHouseBuilding,
		guiStateForPlaceSetHouse,
		guiStateForPlaceSetBuilding,
		bridgeSelect,
		bridgeUnSelect,
		repairBridge,
		bridgeRepairComplete,
		buildSawmill,
		buildSawmillComplete,
		berryWayClear,
		sendWorkerGatherBerry,
		houseUpgrade,
		tutorDestroy,
		repairHouseComplete,
		buildHouseComplete,
		waterTowerRepairComplete
	}
	static public List<MessTypes> messages; 
	
	/// <summary>
	/// Duplicates are kept; calling Add or Is before Awake has created the list throws.
	/// </summary>
	static public void Add(MessTypes type){
		messages.Add(type);
	}
	
	static public bool Is(MessTypes type){
		for(int i=0; i<messages.Count; i++){
			if(messages[i]==type) return true;
		}
		return false;
	}
	
	void Awake(){
		messages = new List<MessTypes>();
	}
	
	void Update () {
		messages.Clear();
        if (dMain.isMouseClickUp && !dMain.Instance.Pause)
        {
				Add(MessTypes.mouseClick);	
		}
	}
}
