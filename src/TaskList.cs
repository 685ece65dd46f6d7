/*
 * Holds per-level mission lists, loaded lazily from the TaskList resource; TaskMan reads items at
 * the zero-based level index.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Tasks{	
	public string name;
	public TaskItem[] tasks;
}

[System.Serializable]
public class TaskItem{
	public TaskMan.TaskType type;
	public int need;
	public int specTxtId;
}

public class TaskList : ScriptableObject{
	static TaskList instance;
	static public TaskList Instance{
		get{
			if(instance == null){
				instance = Resources.Load("TaskList") as TaskList;
			}
			return instance;
		}
	}
	
	public List<Tasks> items;
}
