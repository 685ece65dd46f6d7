/*
 * Keeps per-session counters for game events in one static int array indexed by Types, and turns
 * some of those counters into achievement checks. Callers either add to a counter with AddInfo,
 * overwrite it with SetInfo, or raise a peak value with UpdateMaxValue. AddInfo and UpdateMaxValue
 * pass the new total, or the new peak, to AchieveList.Instance.CheckForNewAchievement under a
 * fixed achievement id. ClearInfo resets the whole array to zero and then sets the three "no ..."
 * flags back to 1. Start points the inspector field at the same static array.
 */
using UnityEngine;

public class Achieve : MonoBehaviour
{
    /// <summary>
    /// Start assigns info to this field; arrays are reference types, so the inspector shows the
    /// live shared counters, not a copy.
    /// </summary>
    public int[] infoShow;   //доступно из инспектора в редакторе
    /// <summary>
    /// Each value is an index into info. The value of last (71) is the array length, so last itself
    /// is never a valid slot.
    /// </summary>
    public enum Types
    {
        gold = 0,
        wood = 1,
        food = 2,
        stone = 3,

        worker = 4,

        spendGold = 5,
        spendWood = 6,
        spendFood = 7,
        spendStone = 8,

        maxGold = 9,
        maxWood = 10,
        maxFood = 11,
        maxStone = 12,

        buildings = 13,
        sawmill = 14,
        market = 15,

        houses = 16,
        upgradedHouses = 17,

        house1 = 18,
        house2 = 19,
        house3 = 20,
        house4 = 21,

        house1Up = 22,
        house2Up = 23,
        house3Up = 24,
        house4Up = 25,


        destroyer = 26,
        feedPlant = 27,
        feedYeti=28,
        feedRobot=29,
        feedMermaid=30,

        repairBridge = 31,

        mineGold=32,
        mineWood=33,
        mineFood=34,

        noSawmill=35,
        noMarket=36,
        noHireWorker=37,

        renta=38,   //количество аренд участков
        trees=39,   //вырубленные деревья

        loc1=40,
        loc2=41,
        loc3=42,
        loc4=43,
        loc5=44,
        loc6=45,
        loc7=46,
        allLoc = 47,

        locExpert1 = 48,
        locExpert2 = 49,
        locExpert3 = 50,
        locExpert4 = 51,
        locExpert5 = 52,
        locExpert6 = 53,
        locExpert7 = 54,
        allLocExpert = 55,

        getAllAchieve=56,
        complete_1_1=57,
        buildTrain=58,
        repairLift=59,
        explodeBlockage=60,
        buildTitan=61,
        buildAirship = 62,
        extinguishFire=63,
        completeAllMiss = 64,
        completeMissWith10Workers = 65,
        completeMissWith3Lab = 66,
        completeAnyMissMidnight = 67,
        completeMissWithAllBuildings = 68,
        emptyGoldMine = 69,
        findAirship = 70,
        last = 71
    }

    /// <summary>
    /// A static array is shared by every Achieve instance. Its 71 slots hold indices 0 to 70.
    /// </summary>
    public static int[] info = new int[(int)Types.last];

    //добавление информации
    public static void AddInfo(Types type, int val)
    {
		// Adds val to the slot's running total. A negative val lowers the counter. Types with no
		// case below only accumulate and start no check.
		info[(int)type]+=val;
        // Each case passes a fixed achievement id plus this session's total combined with the
        // matching field of G.curProfile.achieve. For example, with info[worker]=3,
        // AddInfo(worker, 2) and a profile worker value of 10, ids 25 and 26 are both checked with
        // 15.
        switch (type)
        {

            case Types.repairBridge:
                AchieveList.Instance.CheckForNewAchievement(23, info[(int)type] + G.curProfile.achieve.repairBridge);
                break;

            case Types.worker:
                AchieveList.Instance.CheckForNewAchievement(25, info[(int)type] + G.curProfile.achieve.worker);
                AchieveList.Instance.CheckForNewAchievement(26, info[(int)type] + G.curProfile.achieve.worker);
                break;
            case Types.sawmill:
                AchieveList.Instance.CheckForNewAchievement(27, info[(int)type] + G.curProfile.achieve.sawmill);
                break;
            case Types.market:
                AchieveList.Instance.CheckForNewAchievement(28, info[(int)type] + G.curProfile.achieve.market);
                break;

            case Types.feedPlant:
                AchieveList.Instance.CheckForNewAchievement(31, info[(int)type] + G.curProfile.achieve.feedPlant);
                break;

            case Types.feedRobot:
                AchieveList.Instance.CheckForNewAchievement(32, info[(int)type] + G.curProfile.achieve.feedRobot);
                break;

            case Types.feedYeti:
                AchieveList.Instance.CheckForNewAchievement(33, info[(int)type] + G.curProfile.achieve.feedYeti);
                break;
            case Types.feedMermaid:
                AchieveList.Instance.CheckForNewAchievement(34, info[(int)type] + G.curProfile.achieve.feedMermaid);
                break;

            case Types.houses:
                AchieveList.Instance.CheckForNewAchievement(35, info[(int)type] + G.curProfile.achieve.houses);
                break;

            case Types.buildings:
                AchieveList.Instance.CheckForNewAchievement(36, info[(int)type] + G.curProfile.achieve.buildings);
                break;

            case Types.spendGold:
                AchieveList.Instance.CheckForNewAchievement(37, info[(int)type] + G.curProfile.achieve.spendGold);
                break;

            case Types.trees:
                AchieveList.Instance.CheckForNewAchievement(24, info[(int)type] + G.curProfile.achieve.trees);
                break;

            case Types.emptyGoldMine:
                AchieveList.Instance.CheckForNewAchievement(52, info[(int)type] + G.curProfile.achieve.emptyGoldMine);
                break;
            case Types.findAirship:
                AchieveList.Instance.CheckForNewAchievement(53, info[(int)type] + G.curProfile.achieve.findAirship);
                break;

            case Types.buildTrain:
                AchieveList.Instance.CheckForNewAchievement(41, info[(int)type] + G.curProfile.achieve.buildTrain);
                break;
            case Types.repairLift:
                AchieveList.Instance.CheckForNewAchievement(42, info[(int)type] + G.curProfile.achieve.repairLift);
                break;
            case Types.explodeBlockage:
                AchieveList.Instance.CheckForNewAchievement(43, info[(int)type] + G.curProfile.achieve.explodeBlockage);
                break;
            case Types.buildTitan:
                AchieveList.Instance.CheckForNewAchievement(44, info[(int)type] + G.curProfile.achieve.buildTitan);
                break;
            case Types.buildAirship:
                AchieveList.Instance.CheckForNewAchievement(45, info[(int)type] + G.curProfile.achieve.buildAirship);
                break;
            case Types.extinguishFire:
                AchieveList.Instance.CheckForNewAchievement(46, info[(int)type] + G.curProfile.achieve.extinguishFire);
                break;
                
        }
    }

    //Установление информации
    public static void SetInfo(Types type, int val)
    {
        // Overwrites the slot directly. No achievement check runs, so the change is only seen by a
        // later AddInfo or UpdateMaxValue on the same type.
        info[(int)type] = val;
    }

    //обновляет максимальное кол-во ресурсов когда повышается
    public static void UpdateMaxValue(Types type, int val)
    {
        // The slot only ever grows here. A val equal to or below the stored peak is ignored and
        // starts no check. For example, peaks 50, then 40, then 60 leave 60, with checks run for
        // 50 and 60.
        if (val > info[(int)type])
        {
            info[(int)type] = val;
            switch (type)
            {
                case Types.maxGold:
                    // Unlike AddInfo, the value checked is the session peak alone, with no profile
                    // value added. maxGold feeds two achievement ids.
                    AchieveList.Instance.CheckForNewAchievement(16, val);
                    AchieveList.Instance.CheckForNewAchievement(17, val);
                    break;
                case Types.maxWood:
                    AchieveList.Instance.CheckForNewAchievement(18, val);
                    break;
                case Types.maxFood:
                    AchieveList.Instance.CheckForNewAchievement(19, val);
                    break;
                
            }
        }
    }

    //очищает всю информацию (флаги "без лесопилки", "без рынка", "без найма" выставляются в 1)
    public static void ClearInfo()
    {
        // Zeroes every slot, including the three flags that are set again just below.
        for (int i = 0; i < info.Length; i++)
        {
            info[i] = 0;
        }
        // These three slots start each session at 1 and are never raised by UpdateMaxValue. Any
        // other change to them has to come through SetInfo or AddInfo.
        info[(int)Types.noSawmill] = 1;
        info[(int)Types.noMarket] = 1;
        info[(int)Types.noHireWorker] = 1;
    }

	void Start () {
        // Makes infoShow share the array, so later writes to info appear in the inspector without
        // copying.
        infoShow = info;
	}

    void Update()
    {
    }
}
