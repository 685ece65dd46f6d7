/*
 * Groups the shared enums for object state, object type, obstacle, animation, search mode and mine
 * state under one class.
 */
using UnityEngine;

public class TE {
	/// <summary>
	/// Explicit values put none at -1, below the broken, normal and process states.
	/// </summary>
	public enum GameObjState{none=-1, broken=0, normal=1, process=2}
	/// <summary>
	/// first and last sit just before and after the listed types, with none at 0 and mainHouse at
	/// 1.
	/// </summary>
	public enum GameObjType{first=-1, none=0,
		mainHouse,
		place, house1, house2, house3, house4, sawmill, market, bank, lab, 
		goldMine, fruitfarm, foresterHouse, trainBuild, waterTower, bridge, rails, stairs,
		powerStation, lift, pit, gendalf, troll, plant, yeti, robot, barrel, rum,
		trolley, stonePit, titanic, airship, temple, refrigerator, totem, lamp, fire, festival, mermaid,
		hydrant, tree, tnt, blockage
		, last};
	public enum ObstacleTypes{none, bridge, lumber} 

	public enum anim_t{none, idle, run, walk, wait, cut, hardcut, build, dismantling, gather, getwater,
		poliv, bucketRun, bucketRunEmpty, pickCry, pickGold, openchest, talk, dancing, boxRun, wheelBarrowRun, wheelBarrowRunEmpty
		, wheelBarrowDown, pickupBox, firepost
	}

	public enum eFindMode{none, specific, deleteLast}

	public enum eMine{broken, normal, inRepair}
}
