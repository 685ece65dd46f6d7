/*
 * Picks the next dance clip name from a four-state table, for callers that only want a
 * name-returning delegate. The constructor wraps each given name in an AnimItm, fills fixed chance
 * rows for states 0 to 3, and picks a random start state. NextState hands the current row and
 * index to ProbabilityState.GetNewState, stores the result, and returns that state's name.
 */
using UnityEngine;
using CustomUtil;

[System.Serializable]
public class DanceStatesCtrl
{
    public delegate string GetString();

    int curState;
    string[] anim;
    AnimItm[] items;

    /// <summary>
    /// Needs at least four names, since chance rows are assigned to items 0 to 3. Any items past
    /// index 3 keep a null chance array.
    /// </summary>
    public DanceStatesCtrl(string[] animNames)
    {
        anim = animNames;
        items = new AnimItm[anim.Length];
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = new AnimItm(animNames[i]);
        }
        items[0].chance = new float[] { 99f, 15f, 10f, 0f };
        items[1].chance = new float[] { 20f, 90f, 20f, 0f };
        items[2].chance = new float[] { 0f, 0f, 0f, 99f };
        items[3].chance = new float[] { 20f, 20f, 0f, 90f };
        curState = Random.Range(0, 3);
    }

    public GetString GetNextStateFunc()
    {
        // The delegate is bound to this instance, so every call moves this object's curState
        // forward.
        return new GetString(NextState);
    }

    string NextState()
    {
        // The returned index must lie within items, because it is used right away to pick the
        // name.
        curState = ProbabilityState.GetNewState(items[curState].chance, curState);
        return items[curState].name;
    }
}

[System.Serializable]
public class AnimItm
{
    /// <summary>
    /// Left null by the constructor until DanceStatesCtrl assigns a row.
    /// </summary>
    public float[] chance;
    public string name;
    public AnimItm(string name)
    {
        chance = null;
        this.name = name;
    }
}
