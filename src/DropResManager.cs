/*
 * Owns a fixed pool of DropProduct pickups created in Start and registers itself as G.Drop. Drop
 * finds the first free pool slot and launches a pickup there. When a pickup is clicked, it calls
 * DestroyFromList with its slot, which credits the resource or bonus to GameRes or Bonus and plays
 * a pickup sound.
 */
using UnityEngine;

public class DropResManager : MonoBehaviour 
{
	public DropProduct      DropProductPrefab;
	public int              maxSize;
	public DropProduct[]    ProductList;



    public delegate void ClickOnProductDelegate(int index);



	void Start()
	{
        G.Drop = this;
		// Offsets of each resource icon from its parent, indexed like ResType. Entries with no
		// transform stay at zero, and one array is shared by all pickups.
		Vector2[] pos = new Vector2[GameRes.Instance.resTransf.Length];
		
		for (int i = 0; i < GameRes.Instance.resTransf.Length; i++)
		{
			if (GameRes.Instance.resTransf[i] != null)
			{
				pos[i] = GameRes.Instance.resTransf[i].position - GameRes.Instance.resTransf[i].parent.position;
			}
		}

		ProductList = new DropProduct[maxSize];

		for (int i = 0; i < maxSize; i++)
		{
			ProductList[i]						= (DropProduct)Instantiate(DropProductPrefab);
			ProductList[i].transform.parent		= this.transform;
            ProductList[i].ClickOnProduct       = DestroyFromList;
            ProductList[i].posProd              = pos;
		}
	}

	void Update() 
    {
	}

	public void Drop(dRes.ResType type, int count, Vector3 pos, int delay, bool half)
	{
		// A count of zero or less, or a worker type, produces no pickup.
		if (count <= 0 || type == dRes.ResType.Worker)
			return;

		int cnt = count;
		// With half set, the count is halved and rounded up to a multiple of five: 37 becomes 18
		// then 20, and 10 becomes 5.
		if (half)
		{
			cnt = MultiplyOfFive(cnt / 2);
		}

		int id	= GetId();

		if (id > -1)
		{
			ProductList[id].SetTypeCount(type, cnt);
			ProductList[id].Drop(pos, delay);
			ProductList[id].SetId(id);
		}
		else
		{
			// When the pool has no free slot, the drop is only logged; nothing is shown or
			// credited.
			Debug.Log("Drop id = -1!");
		}
	}

	public void Drop(dRes res, Vector3 pos, int delay, bool half)
	{
		Drop(res.type, res.count, pos, delay, half);
	}

	public void Drop(dRes[] res, Vector3 pos, bool half)
	{
		for (int i = 0; i < res.Length; i++)
		{
			// The array index doubles as the delay, so items in a batch appear 0.1 s apart.
			Drop(res[i].type, res[i].count, pos, i, half);
		}
	}

	/// <summary>
	/// Called at click time through ClickOnProduct. SpecRes1 and SpecRes2 are credited without a
	/// sound, and types not listed do nothing.
	/// </summary>
	public void DestroyFromList(int id)
	{
        dRes.ResType resType = ProductList[id].Type;
        int count   = ProductList[id].Count;

        switch (resType)
        {
            case dRes.ResType.Gold:
            {
                GameRes.Instance.AddGold(count);
                Effect.Instance.Play(Effect.sn.pickupGold);
            }
            break;
            case dRes.ResType.Wood:
            {
                GameRes.Instance.AddWood(count);
                Effect.Instance.Play(Effect.sn.pickupWood);
            }
            break;
            case dRes.ResType.Food:
            {
                GameRes.Instance.AddFood(count);
                Effect.Instance.Play(Effect.sn.pickupFood);
            }
            break;
            case dRes.ResType.Stone:
            {
                GameRes.Instance.AddStone(count);
                Effect.Instance.Play(Effect.sn.pickupStone);
            }
            break;
            case dRes.ResType.BonusRenta:
            {
                Bonus.Instance.ActivateRentaRate();
                Effect.Instance.Play(Effect.sn.pickupBonusRentaRate);
            }
            break;
            case dRes.ResType.SpecRes1:
            {
                GameRes.Instance.AddSpecRes1(count);
            }
            break;
            case dRes.ResType.SpecRes2:
            {
                GameRes.Instance.AddSpecRes2(count);
            }
            break;
        }
	}

	/// <summary>
	/// Returns the first slot whose pickup reports canUse, or -1 when none does.
	/// </summary>
	private int GetId()
	{
		int size = ProductList.Length;

		for (int i = 0; i < size; i++)
		{
            if (ProductList[i] != null && ProductList[i].canUse)
			{
				return i;
			}
		}
		
		return -1;
	}



	/// <summary>
	/// Counts upward until the value divides by five; 0 stays 0.
	/// </summary>
	private int MultiplyOfFive(int val)
	{
		for (; val % 5 != 0; val++)
		{
		}

		return val;
	}
}
