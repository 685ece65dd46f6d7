/*
 * Maps a zero-based level index to its themed season using parallel tables of first and last
 * one-based level numbers, and lazily loads the LevelList asset.
 */
using UnityEngine;

public class LevelList : ScriptableObject
{
    /// <summary>
    /// Each season spans minLvlInSeason to maxLvlInSeason inclusive, and lvlsInSeason equals max -
    /// min + 1, e.g. 12 - 8 + 1 = 5; editing one table means editing the others to match.
    /// </summary>
    static readonly public int[] lvlsInSeason = { 7, 5, 8, 10, 10, 7, 9 };
    static readonly public int[] minLvlInSeason = { 1, 8, 13, 21, 31, 41, 48 };
    static readonly public int[] maxLvlInSeason = { 7, 12, 20, 30, 40, 47, 56 };

    public LevelItem[] items;
    static LevelList instance;
    /// <summary>
    /// Loads the LevelList asset from Resources on first access and caches it; a failed load leaves
    /// null, so the next access tries again.
    /// </summary>
    static public LevelList Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load("LevelList") as LevelList;
                Debug.Log("Level list data load");
            }
            return instance;
        }
    }

    
    /// <summary>
    /// The increment turns the zero-based index into the one-based numbers in the tables, e.g. 7
    /// becomes 8, falls in 8..12 and gives underGround; anything outside 1..56 after the increment,
    /// such as an input of 56, falls back to startLoc.
    /// </summary>
    static public LevelInfo.seasonType GetSeasonByLevel(int lvl)
    {
        lvl++;
        if (lvl >= minLvlInSeason[0] && lvl <= maxLvlInSeason[0])
        {
            return LevelInfo.seasonType.startLoc;
        }
        else if (lvl >= minLvlInSeason[1] && lvl <= maxLvlInSeason[1])
        {
            return LevelInfo.seasonType.underGround;
        }
        else if (lvl >= minLvlInSeason[2] && lvl <= maxLvlInSeason[2])
        {
            return LevelInfo.seasonType.desert;
        }
        else if (lvl >= minLvlInSeason[3] && lvl <= maxLvlInSeason[3])
        {
            return LevelInfo.seasonType.winter;
        }
        else if (lvl >= minLvlInSeason[4] && lvl <= maxLvlInSeason[4])
        {
            return LevelInfo.seasonType.floatingIslands;
        }
        else if (lvl >= minLvlInSeason[5] && lvl <= maxLvlInSeason[5])
        {
            return LevelInfo.seasonType.mistyIslands;
        }
        else if (lvl >= minLvlInSeason[6] && lvl <= maxLvlInSeason[6])
        {
            return LevelInfo.seasonType.techno;
        }
        else
        {
            return LevelInfo.seasonType.startLoc;
        }
    }
}

[System.Serializable]
public class LevelItem
{
    public string name;
    public float timeGold;
    public float timeSilver;
    public float timeBronze;
    public float expertTimeGold;
    public float expertTimeSilver;
    public float expertTimeBronze;
}
