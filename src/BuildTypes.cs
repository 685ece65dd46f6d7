/*
 * Serializable records of resource costs (dRes arrays) and point lists used to build, repair and
 * destroy structures. Two types also carry behaviour: bonus_t runs a rental countdown that callers
 * advance each frame with UpdateTimers and query with CanUseRenta, and buildExchange_t derives how
 * much each exchange yields.
 */
using System;
using UnityEngine;

[System.Serializable]
public class buildInfo
{
    public dRes[] Build;
    public dRes[] Repair;
    public dRes[] Destroy;
}

[System.Serializable]
public class bank_t
{
    public buildInfo BuildInfo;
    public int[] points;
}

[System.Serializable]
public class bonus_t
{
    public buildInfo BuildInfo;
    public dRes[] FillUpSpeed;
    public dRes[] FillUpTimeStop;
    public float delayRenta;
    public float timerRenta;
    public int[] points;
    public Action<int> CanUseBonus;

    /// <summary>
    /// Counts timerRenta down by the frame time and invokes CanUseBonus(0) once, on the frame it
    /// first reaches zero or below. For example, 0.05 left with dt 0.1 gives -0.05 and fires, and
    /// later frames skip because the value is no longer positive.
    /// </summary>
    public void UpdateTimers()
    {
        if ( timerRenta > 0 ) {
            timerRenta -= dMain.dt;
            if ( timerRenta <= 0 ) {
                CanUseBonus( 0 );
            }
        }
    }

    public bool CanUseRenta()
    {
        if ( timerRenta <= 0 )
            return true;
        return false;
    }
}

[System.Serializable]
public class exchange_t
{
    public dRes[] Need;
    public dRes[] Receave;
}

[System.Serializable]
public class buildExchange_t
{
    public exchange_t[] ExchangeInfo;
    [HideInInspector]
    public exchange_t[] BankExchangeInfo;
    [HideInInspector]
    public int[] receaveCnt;
    public buildInfo BuildInfo;
    public int[] points;

    public void CalculateReceaveCnt()
    {
        // Sums the Receave counts of each exchange, so entries of 2 and 3 give 5. The array always
        // has three slots, so it covers at most three exchanges, and unused slots stay 0.
        receaveCnt = new int[3];
        for ( int i = 0; i < ExchangeInfo.Length; i++ ) {
            receaveCnt[i] = 0;
            for ( int j = 0; j < ExchangeInfo[i].Receave.Length; j++ ) {
                receaveCnt[i] += ExchangeInfo[i].Receave[j].count;
            }
        }
    }
}

[System.Serializable]
public class houseUp_t
{
    public dRes[] Upgrade;
    public dRes[] Defense;
}

[System.Serializable]
public class houseCure_t
{
    public dRes[] UnFreeze;
}

[System.Serializable]
public class defensePos_t
{
    public Vector3[] pos;
}

[System.Serializable]
public class house_t
{
    public int[] produceGold;
    public int[] bonusGold;
    public int[] defenseGold;

    public buildInfo[] BuildInfo;
    public houseUp_t[] Upgrades;
    public houseCure_t[] Remedy;
    public int[] points1;
    public int[] points2;
    public int[] points3;
    public int[] points4;
    public defensePos_t upgradePos;
    public defensePos_t gardenPos;
    public defensePos_t furnacePos;
}
