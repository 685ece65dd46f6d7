/*
 * Holds the player's resource counts and pushes every change to an on-screen label, to TaskMan's
 * mission counters and to Achieve. It also answers whether a list of costs can be paid. All
 * changes go through the private Set methods, reached from the public Add and Spend methods or
 * from the dRes-driven AddRes and UseRes dispatchers, so labels, missions and achievements stay in
 * step with the fields. Awake registers Instance and replays the inspector values through the
 * setters, which needs TaskMan.Instance and its info array to exist already.
 */
using UnityEngine;

[System.Serializable]
public class dAllRes
{
    public int gold;
    public int wood;
    public int food;
    public int stone;

    public dAllRes()
    {
        gold = 0;
        wood = 0;
        food = 0;
        stone = 0;
    }

    /// <summary>
    /// Adds field by field into a new object and leaves both operands unchanged; e.g. {gold 2, wood
    /// 1} + {gold 3, stone 4} gives gold 5, wood 1, stone 4, food 0.
    /// </summary>
    public static dAllRes operator +(dAllRes val1, dAllRes val2)
    {      
        return new dAllRes { gold = val1.gold + val2.gold, wood = val1.wood + val2.wood, food = val1.food + val2.food, stone = val1.stone + val2.stone };
    }
}

public class GameRes : MonoBehaviour {
    public static GameRes Instance;

    public int Gold;
    public int Wood;
    public int Stone;
    public int Food;
    public int SpecRes1;
    public int SpecRes2;
    public int needSpecRes1;
    public int needSpecRes2;
    [HideInInspector]
    public int MaxWorkers;
    [HideInInspector]
    public int AvailableWorkers;

    public tk2dTextMesh textMeshGold;
    public tk2dTextMesh textMeshWood;
    public tk2dTextMesh textMeshStone;
    public tk2dTextMesh textMeshFood;
    public tk2dTextMesh textMeshWorker;
    public tk2dTextMesh textMeshSpecRes1;
    public tk2dTextMesh textMeshSpecRes2;

    public Transform[] resTransf;
    public int siSpecRes1;
    public int siSpecRes2;    
    public int siSpecRes1_sm;
    public int siSpecRes2_sm;

    /// <summary>
    /// Shows available over maximum, e.g. 3 and 5 give "3/5", but reports only the maximum to the
    /// workers mission counter.
    /// </summary>
    public void SetWorkersInfo(int curWorker, int allWorker)
    {
        AvailableWorkers = curWorker;
        MaxWorkers = allWorker;
        textMeshWorker.text = AvailableWorkers.ToString() + "/" + MaxWorkers.ToString();
        TaskMan.Instance.SetTaskInfo(TaskMan.TaskType.workers, allWorker);
    }

    /// <summary>
    /// Passes the gained amount to Achieve before updating the count; the SpecRes adders skip this
    /// step.
    /// </summary>
    public void AddGold(int val)
    {
        Achieve.AddInfo(Achieve.Types.gold, val);
        SetGold(Gold + val);
    }

    public void AddWood(int val)
    {
        Achieve.AddInfo(Achieve.Types.wood, val);
        SetWood(Wood + val);
    }

    public void AddStone(int val)
    {
        Achieve.AddInfo(Achieve.Types.stone, val);
        SetStone(Stone + val);
    }

    public void AddFood(int val)
    {
        Achieve.AddInfo(Achieve.Types.food, val);
        SetFood(Food + val);
    }

    public void AddSpecRes1(int val)
    {
        SetSpecRes1(SpecRes1 + val);
    }

    public void AddSpecRes2(int val)
    {
        SetSpecRes2(SpecRes2 + val);
    }

    /// <summary>
    /// Spending only subtracts, so the count can go below zero; HaveResources is the check that
    /// tells whether a cost fits.
    /// </summary>
    public void SpendGold(int val)
    {
        Achieve.AddInfo(Achieve.Types.spendGold, val);
        SetGold(Gold - val);
    }
    public void SpendWood(int val)
    {
        Achieve.AddInfo(Achieve.Types.spendWood, val);
        SetWood(Wood - val);
    }
    public void SpendStone(int val)
    {
        Achieve.AddInfo(Achieve.Types.spendStone, val);
        SetStone(Stone - val);
    }
    public void SpendFood(int val)
    {
        Achieve.AddInfo(Achieve.Types.spendFood, val);
        SetFood(Food - val);
    }

    public void SpendSpecRes1(int val)
    {
        SetSpecRes1(SpecRes1 - val);
    }

    public void SpendSpecRes2(int val)
    {
        SetSpecRes2(SpecRes2 - val);
    }

    /// <summary>
    /// All-or-nothing check that stops at the first entry that can't be paid; an empty array
    /// returns true.
    /// </summary>
    public bool HaveResources(dRes[] res)
    {
        for (int i = 0; i < res.Length; i++)
        {
            if (false == HaveRes(res[i]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Worker costs compare against AvailableWorkers, not MaxWorkers; BonusRenta, DontUse and any
    /// type without a case return false.
    /// </summary>
    public bool HaveRes(dRes res)
    {
        switch (res.type)
        {
            case dRes.ResType.Gold:
                if (Gold >= res.count)
                {
                    return true;
                }
                break;
            case dRes.ResType.Wood:
                if (Wood >= res.count)
                {
                    return true;
                }
                break;
            case dRes.ResType.Food:
                if (Food >= res.count)
                {
                    return true;
                }
                break;
            case dRes.ResType.Stone:
                if (Stone >= res.count)
                {
                    return true;
                }
                break;
            case dRes.ResType.Worker:
                if (AvailableWorkers >= res.count)
                {
                    return true;
                }
                break;
            case dRes.ResType.SpecRes1:
                if (SpecRes1 >= res.count)
                {
                    return true;
                }
                break;
            case dRes.ResType.SpecRes2:
                if (SpecRes2 >= res.count)
                {
                    return true;
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Spends each entry in order without checking balances first.
    /// </summary>
    public void UseResources(dRes[] res)
    {
        for (int i = 0; i < res.Length; i++)
        {
            UseRes(res[i]);
        }
    }

    /// <summary>
    /// Worker, BonusRenta and DontUse entries have no case here and change nothing.
    /// </summary>
    public void UseRes(dRes res)
    {
        switch (res.type)
        {
            case dRes.ResType.Gold:
                SpendGold(res.count);
                break;
            case dRes.ResType.Wood:
                SpendWood(res.count);
                break;
            case dRes.ResType.Food:
                SpendFood(res.count);
                break;
            case dRes.ResType.Stone:
                SpendStone(res.count);
                break;
            case dRes.ResType.SpecRes1:
                SpendSpecRes1(res.count);
                break;
            case dRes.ResType.SpecRes2:
                SpendSpecRes2(res.count);
                break;
        }
    }

    public void AddResources(dRes[] res)
    {
        for (int i = 0; i < res.Length; i++)
        {
            AddRes(res[i]);
        }
    }

    /// <summary>
    /// Uses the same type mapping as UseRes; entries of unlisted types are ignored.
    /// </summary>
    public void AddRes(dRes res)
    {
        switch (res.type)
        {
            case dRes.ResType.Gold:
                AddGold(res.count);
                break;
            case dRes.ResType.Wood:
                AddWood(res.count);
                break;
            case dRes.ResType.Food:
                AddFood(res.count);
                break;
            case dRes.ResType.Stone:
                AddStone(res.count);
                break;
            case dRes.ResType.SpecRes1:
                AddSpecRes1(res.count);
                break;
            case dRes.ResType.SpecRes2:
                AddSpecRes2(res.count);
                break;
        }
    }

    /// <summary>
    /// Replays the inspector-set values through the setters so labels, mission counters and
    /// max-value achievements start out matching them; worker counts are set only through
    /// SetWorkersInfo.
    /// </summary>
    void Awake()
    {
        Instance = this;
        SetGold(Gold);
        SetWood(Wood);
        SetFood(Food);
        SetStone(Stone);
        SetSpecRes1(SpecRes1);
        SetSpecRes2(SpecRes2);
    }

    /// <summary>
    /// Each setter overwrites the field, redraws its label, stores the value as the mission counter
    /// (which reruns the mission check) and offers it to the max-value achievement.
    /// </summary>
    private void SetGold(int val)
    {
        Gold = val;
        textMeshGold.text = Gold.ToString();
        TaskMan.Instance.SetTaskInfo(TaskMan.TaskType.gold, val);
        Achieve.UpdateMaxValue(Achieve.Types.maxGold, val);
    }

    private void SetWood(int val)
    {
        Wood = val;
        textMeshWood.text = Wood.ToString();
        TaskMan.Instance.SetTaskInfo(TaskMan.TaskType.wood, val);
        Achieve.UpdateMaxValue(Achieve.Types.maxWood, val);
    }

    private void SetFood(int val)
    {
        Food = val;
        textMeshFood.text = Food.ToString();
        TaskMan.Instance.SetTaskInfo(TaskMan.TaskType.food, val);
        Achieve.UpdateMaxValue(Achieve.Types.maxFood, val);
    }

    private void SetStone(int val)
    {
        Stone = val;
        textMeshStone.text = Stone.ToString();
        TaskMan.Instance.SetTaskInfo(TaskMan.TaskType.stone, val);
        Achieve.UpdateMaxValue(Achieve.Types.maxStone, val);
    }

    /// <summary>
    /// With a target set, the label reads count over target, e.g. 3 and 10 give "3/10"; a target of
    /// 0 shows the bare count. Special resources report to missions but not to achievements.
    /// </summary>
    private void SetSpecRes1(int val)
    {
        SpecRes1 = val;
        if (needSpecRes1 == 0)
        {
            textMeshSpecRes1.text = SpecRes1.ToString();
        }
        else
        {
            textMeshSpecRes1.text = SpecRes1.ToString() + "/" + needSpecRes1.ToString();
        }
        TaskMan.Instance.SetTaskInfo(TaskMan.TaskType.specRes1, val);
    }

    private void SetSpecRes2(int val)
    {
        SpecRes2 = val;
        if (needSpecRes2 == 0)
        {
            textMeshSpecRes2.text = SpecRes2.ToString();
        }
        else
        {
            textMeshSpecRes2.text = SpecRes2.ToString() + "/" + needSpecRes2.ToString();
        }
        TaskMan.Instance.SetTaskInfo(TaskMan.TaskType.specRes2, val);
    }
}

[System.Serializable]
public class dRes
{
    /// <summary>
    /// ResType ordinals index GameConst's sprite tables, so reordering or inserting values shifts
    /// those lookups.
    /// </summary>
    public enum ResType { Gold, Food, Wood, Stone, Worker, BonusRenta, DontUse, SpecRes1, SpecRes2 }

    public ResType type;
    public int count;

    
    public dRes(ResType type, int count)
    {
        this.type = type;
        this.count = count;
    }

    public dRes()
    {
       count = 0;
    }

    /// <summary>
    /// Shared static cost of one worker.
    /// </summary>
    static public readonly dRes[] Invite = new dRes[]{new dRes(ResType.Worker, 1)};

    /// <summary>
    /// Operands of the same type sum into a new dRes; for different types the result is the val1
    /// object itself and val2 is dropped, e.g. (Gold,5)+(Wood,3) returns the (Gold,5) object.
    /// </summary>
    public static dRes operator +(dRes val1, dRes val2)
    {
        dRes resVal = null;
        if (val1.type == val2.type)
        {
            resVal=new dRes(val1.type, val1.count + val2.count);
        }
        else
        {
            resVal = val1;
        }        
        return resVal;
    }

    public static dRes operator +(dRes val1, int val2)
    {
        return new dRes(val1.type, val1.count + val2);
    }

    /// <summary>
    /// Keeps the type and scales the count into a new dRes, e.g. (Wood,4)*3 gives (Wood,12).
    /// </summary>
    public static dRes operator *(dRes val, int mult)
    {
        return new dRes(val.type, val.count * mult);
    }
}

[System.Serializable]
public class dHaveRes
{
    public dRes res;
    public bool have;
}
