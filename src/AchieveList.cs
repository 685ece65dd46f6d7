/*
 * Tracks a fixed table of achievements, each earned when a progress counter from the current
 * profile (G.curProfile) reaches that entry's threshold. Start publishes the component as the
 * static Instance. After a level, CheckAchievementsAfterLevelComplete pushes a chosen set of
 * counters through CheckForNewAchievement, which marks each newly reached entry once and tells the
 * Achievements screen. Entry 39 is earned by holding all the others. Reload instead copies every
 * counter into curNumber and rebuilds both the earned flags and the allPoints total from scratch,
 * without any notification.
 */
using UnityEngine;

public class AchieveList : MonoBehaviour 
{
	/// <summary>
	/// Set in Start, so it stays null until this component has started.
	/// </summary>
	public static AchieveList Instance;

	/// <summary>
	/// The methods below use fixed positions up to index 53, so the array needs at least 54
	/// entries. Entry 39 is kept for the all-achievements entry.
	/// </summary>
	public Achievement[] items;
	public int allPoints = 0;



	/// <summary>
	/// Earns entry i at most once, and an entry that is already earned is ignored even if val is
	/// higher. Earning needs val at or above the entry's number: with number 30, val 30 earns it
	/// and val 29 does not. The Achievements screen is told only if its Instance exists, but the
	/// flag is set either way.
	/// </summary>
	public void CheckForNewAchievement(int i, int val)
	{
		if (!items[i].isEarned)
		{
			if (val >= items[i].number)
			{
				items[i].isEarned = true;
				Debug.Log("New Achievement ["+i+"] "+items[i].name);

				if (Achievements.Instance != null)
					Achievements.Instance.GetNewAchieve(i);
			}
		}
	}



	/// <summary>
	/// Entries 0 to 7 take the CurProgress star counts here, while Reload fills those entries from
	/// progrNormal. Only the listed entries are checked.
	/// </summary>
	public void CheckAchievementsAfterLevelComplete()
	{
		CheckForNewAchievement(0, G.curProfile.CurProgress.seasonStars[0]);
		CheckForNewAchievement(1, G.curProfile.CurProgress.seasonStars[1]);
		CheckForNewAchievement(2, G.curProfile.CurProgress.seasonStars[2]);
		CheckForNewAchievement(3, G.curProfile.CurProgress.seasonStars[3]);
		CheckForNewAchievement(4, G.curProfile.CurProgress.seasonStars[4]);
		CheckForNewAchievement(5, G.curProfile.CurProgress.seasonStars[5]);
		CheckForNewAchievement(6, G.curProfile.CurProgress.seasonStars[6]);
		CheckForNewAchievement(7, G.curProfile.CurProgress.allStars);
		CheckForNewAchievement(38, G.curProfile.achieve.gold);
		CheckForNewAchievement(20, G.curProfile.achieve.noHireWorker);
		CheckForNewAchievement(22, G.curProfile.achieve.noMarket);
		CheckForNewAchievement(21, G.curProfile.achieve.noSawmill);
		CheckForNewAchievement(29, G.curProfile.achieve.wood);
		CheckForNewAchievement(30, G.curProfile.achieve.food);
		CheckForNewAchievement(40, G.curProfile.achieve.complete_1_1);
		CheckForNewAchievement(47, G.curProfile.achieve.completeAllMiss);
		CheckForNewAchievement(50, G.curProfile.achieve.completeAnyMissMidnight);
		CheckForNewAchievement(48, G.curProfile.achieve.completeMissWith10Workers);
		CheckForNewAchievement(49, G.curProfile.achieve.completeMissWith3Lab);
		CheckForNewAchievement(51, G.curProfile.achieve.completeMissWithAllBuildings);



		// Entry 39 is skipped in this scan because it is the one being decided. Any other unearned
		// entry stops the scan.
		bool allEarned = true;
		for (int i = 0; i < items.Length; i++) 
		{
			if (i != 39 && !items[i].isEarned)
			{
				allEarned = false;
				break;
			}
		}

		// Passes 100 as the value, so entry 39 is earned only if its configured number is at most
		// 100.
		if (allEarned)
			CheckForNewAchievement(39, 100);
	}

	/// <summary>
	/// Unlike CheckForNewAchievement, this can also clear isEarned, because every flag is
	/// recomputed from the current counters. Entry 39 gets no curNumber here.
	/// </summary>
	public void Reload()
	{
		items[0].curNumber = G.curProfile.progrNormal.seasonStars[0];
		items[1].curNumber = G.curProfile.progrNormal.seasonStars[1];
		items[2].curNumber = G.curProfile.progrNormal.seasonStars[2];
		items[3].curNumber = G.curProfile.progrNormal.seasonStars[3];
		items[4].curNumber = G.curProfile.progrNormal.seasonStars[4];
		items[5].curNumber = G.curProfile.progrNormal.seasonStars[5];
		items[6].curNumber = G.curProfile.progrNormal.seasonStars[6];
		items[7].curNumber = G.curProfile.progrNormal.allStars;
		items[8].curNumber = G.curProfile.progrExpert.seasonStars[0];
		items[9].curNumber = G.curProfile.progrExpert.seasonStars[1];
		items[10].curNumber = G.curProfile.progrExpert.seasonStars[2];
		items[11].curNumber = G.curProfile.progrExpert.seasonStars[3];
		items[12].curNumber = G.curProfile.progrExpert.seasonStars[4];
		items[13].curNumber = G.curProfile.progrExpert.seasonStars[5];
		items[14].curNumber = G.curProfile.progrExpert.seasonStars[6];
		items[15].curNumber = G.curProfile.progrExpert.allStars;
		items[16].curNumber = G.curProfile.achieve.maxGold;
		items[17].curNumber = G.curProfile.achieve.maxGold;
		items[18].curNumber = G.curProfile.achieve.maxWood;
		items[19].curNumber = G.curProfile.achieve.maxFood;
		items[20].curNumber = G.curProfile.achieve.noHireWorker;
		items[21].curNumber = G.curProfile.achieve.noSawmill;
		items[22].curNumber = G.curProfile.achieve.noMarket;
		items[23].curNumber = G.curProfile.achieve.repairBridge;
		items[24].curNumber = G.curProfile.achieve.trees;
		items[25].curNumber = G.curProfile.achieve.worker;
		items[26].curNumber = G.curProfile.achieve.worker;
		items[27].curNumber = G.curProfile.achieve.sawmill;
		items[28].curNumber = G.curProfile.achieve.market;
		items[29].curNumber = G.curProfile.achieve.wood;
		items[30].curNumber = G.curProfile.achieve.food;
		items[31].curNumber = G.curProfile.achieve.feedPlant;
		items[32].curNumber = G.curProfile.achieve.feedRobot;
		items[33].curNumber = G.curProfile.achieve.feedYeti;
		items[34].curNumber = G.curProfile.achieve.feedMermaid;
		items[35].curNumber = G.curProfile.achieve.houses;
		items[36].curNumber = G.curProfile.achieve.buildings;
		items[37].curNumber = G.curProfile.achieve.spendGold;
		items[38].curNumber = G.curProfile.achieve.gold;
		items[40].curNumber = G.curProfile.achieve.complete_1_1;
		items[41].curNumber = G.curProfile.achieve.buildTrain;
		items[42].curNumber = G.curProfile.achieve.repairLift;
		items[43].curNumber = G.curProfile.achieve.explodeBlockage;
		items[44].curNumber = G.curProfile.achieve.buildTitan;
		items[45].curNumber = G.curProfile.achieve.buildAirship;
		items[46].curNumber = G.curProfile.achieve.extinguishFire;
		items[47].curNumber = G.curProfile.achieve.completeAllMiss;
		items[48].curNumber = G.curProfile.achieve.completeMissWith10Workers;
		items[49].curNumber = G.curProfile.achieve.completeMissWith3Lab;
		items[50].curNumber = G.curProfile.achieve.completeAnyMissMidnight;
		items[51].curNumber = G.curProfile.achieve.completeMissWithAllBuildings;
		items[52].curNumber = G.curProfile.achieve.emptyGoldMine;
		items[53].curNumber = G.curProfile.achieve.findAirship;

		// Reset before summing so that repeated calls do not pile up; for example, earned entries
		// worth 10 and 25 points give 35.
		allPoints = 0;

		bool allEarned = true;

		for (int i = 0; i < items.Length; i++) 
		{
			if (i == 39)
				continue;

			if (items[i].curNumber >= items[i].number)
			{
				items[i].isEarned = true;
				allPoints += items[i].points;
			}
			else
			{
				items[i].isEarned = false;
				allEarned = false;
			}
		}

		// Entry 39 is earned exactly when no other entry failed, and its points are added only
		// then.
		items[39].isEarned = allEarned;
		if (items[39].isEarned)
			allPoints += items[39].points;
	}

	void Start () 
	{
		Instance = this;
	}
}



[System.Serializable]
public class Achievement
{
	public string name;
	public int guiId;
	public Achieve.Types type;
	public int number;
	public int titleId;
	public int descriptionId;
	public int points;


	/// <summary>
	/// Filled by Reload from the profile at runtime, so it is hidden from the inspector.
	/// </summary>
	[HideInInspector]
	public int curNumber;

	[HideInInspector]
	public bool isEarned;
}
