/*
 * Holds shared game constants and looks up the large or small product sprite id for a resource
 * type.
 */
using UnityEngine;

public class GameConst {
	public const float scaleY = 1f;
	public const float SelectedZ = 950f;
	public const float arcProgrZ = 5f;
    public const float aiZ = 40f;
    public const float dropDelay = 0.1f;
    public const float minMultCol = 1.2f;
	public const float maxMultCol = 1.5f;
	public const float speedCol = 1f;
	
	//ARE OLDS
	public const int MaxWorkers = 10;
	public const float guiY1 = 140f;
	public const float guiY2 = 700f;
	public const int siNoWay = 21;
	public const int siNoWay_sm = 4;
	public const int siSelected = 26;
	public const int siBroken = 4;
	public const int siPolivBtn = 29;
    public static bool hideOld = true;
	
	/// <summary>
	/// Both tables are indexed by ResType ordinal, so each needs one entry per ResType value, nine
	/// in all.
	/// </summary>
	static readonly int[] sprId = new int[]{24, 18, 30, 25, 0, 15, 16, 22, 22};
	static readonly int[] sprIdSmall = new int[]{56, 34, 58, 57, 59, 0, 0, 35, 35};
	
	/// <summary>
	/// SpecRes1 and SpecRes2 take level-specific ids from GameRes.Instance, so GameRes must be
	/// awake before the call; other types read sprId at their ordinal, e.g. Stone reads index 3.
	/// </summary>
	static public int GetProdSi(dRes.ResType type){
		int siVal = 0;
		if(type == dRes.ResType.SpecRes1){ 
			siVal = GameRes.Instance.siSpecRes1;  
		}else
	    if(type == dRes.ResType.SpecRes2){ 
			siVal = GameRes.Instance.siSpecRes2; 
		}else{
			siVal = sprId[(int)type];
		}
		return siVal;
	} 

	static public int GetSmallProdSi(dRes.ResType type){ 
		int siVal = 0;
		if(type == dRes.ResType.SpecRes1){ 
			siVal = GameRes.Instance.siSpecRes1_sm;  
		}else
	    if(type == dRes.ResType.SpecRes2){ 
			siVal = GameRes.Instance.siSpecRes2_sm;  
		}else{
			siVal = sprIdSmall[(int)type];
		}
		return siVal;
	}
}
