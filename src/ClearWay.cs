/*
 * Gives the sibling DPlace a WayIsClear callback that adds one clearWay info task.
 */
using UnityEngine;

public class ClearWay : MonoBehaviour {
	DPlace place;

	// Use this for initialization
	void Start () {
		place = GetComponent<DPlace>();
		place.WayIsClear = WayIsClear;
	}

	void WayIsClear() {
		TaskMan.Instance.AddInfoTask(TaskMan.TaskType.clearWay, 1);
	}
}
