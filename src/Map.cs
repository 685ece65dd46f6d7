/*
 * Runs the level-select map. Initialize creates one MapItem per level and lays them out by season.
 * Enter loads the current profile's progress and shows the items of the selected season. MyUpdate
 * sends each frame's update to the map controls, the history player or the yes/no dialog,
 * whichever state says is active. Clicking an item sets the static curLevel and refreshes the info
 * panel, while the prev/next buttons change only curSeason. Play either loads the level or first
 * runs a history, whose completion callback loads the level or the last scene. Initialize must run
 * before Enter, since it creates items.
 */
using UnityEngine;
using System;
public class Map : MonoBehaviour
{
	public const int maxLevel = 56;
	public const int maxSeason = 7;
	/// <summary>
	/// Both tables are indexed by (int)curSeason, so each needs maxSeason entries in season order.
	/// </summary>
	static readonly int[] siSeasonImg	= { 22, 23, 24, 25, 26, 27, 28 };
	static readonly int[] seasonTxtId 	= { 31, 32, 33, 34, 35, 36, 37 };
	/// <summary>
	/// MyUpdate drives only the part named by state, so map buttons and items get no updates while
	/// a history or the dialog is active.
	/// </summary>
	enum MapStates { map, history, ynMess }
	
	/// <summary>
	/// curSeason is the season on screen, and after prev/next it can differ from the season of
	/// curLevel; the selection marker is hidden then.
	/// </summary>
	public static int curLevel;
	public static LevelInfo.seasonType curSeason;
	
	public History history;
	
	public CurveMove bottomPart;
	public CurveMove prevMove;
	public CurveMove nextMove;
	public dGuiSimpleButton prevLoc;
	public dGuiSimpleButton nextLoc;
	public dGuiSimpleButton play;
	public dGuiSimpleButton cancel;
	
	public dCheckBox expertMode;
	public MeshRenderer expertModeBg;
	public tk2dSprite seasonImage;
	public tk2dSprite levelImage;
	public TextMesh seasonTxt;
	public TextMesh levelTxt;
	public TextMesh levelNameTxt;
	
	public tk2dTextMesh expertTitleTxt;
	public tk2dTextMesh allStarsTxt;
	public tk2dTextMesh allStarsCountTxt;
	public tk2dTextMesh bestTimeTxt;
	
	public Action 			ChangePlayMode;
	
	public tk2dSprite 		allStarsBg;
	public tk2dSprite 		selectedLvl;
	
	public MapItem 			itemPrefab;
	public MapItem[] 		items;
	
	public Vector2 			startPos;
	public Vector2 			offset;
	public Vector2 			rowOffset;
	public int				itmsInRow;
	
	MapStates state;
	
	/// <summary>
	/// History 7 is the one after the last level; OnHistoryComplete sends CurHistory 7 to the last
	/// scene instead of loading a level.
	/// </summary>
	public void EnterAfterLastLevel()
	{
		state = MapStates.history;
		
		bottomPart.Play();
		
		history.Run(7);
		
		Visible = false;
	}
	public void Enter()
	{
		state = MapStates.map;
		Visible = true;
		
		expertMode.Checked = G.curProfile.Mode == ProfileItem.ProgrMode.expert;
	
		// Reload must come before SetButtonEnable, which reads the curSeason that Reload sets.
		Reload();
		prevLoc.Enter();
		nextLoc.Enter();
		play.Enter();
		cancel.Enter();
		
		SetButtonEnable();
		
		for(int i=0; i<items.Length; i++)
			items[i].Enter();
		
		bottomPart.Play();
	}
	public void Leave()
	{
		Visible = false;
		
		for(int i=0; i<items.Length; i++)
			items[i].Leave();
		
		// Play is only called while Up is 1, so a bottom panel already in its other position is
		// left alone.
		if(bottomPart.Up == 1)
		bottomPart.Play();
	}
	
	
	public void HideBottom()
	{
		prevLoc.Visible = false;
		nextLoc.Visible = false;
		play.Visible = false;
	}
	
	public void MyUpdate()
	{
		if(state == MapStates.map)
		{
			expertMode.MyUpdate();
		
			for(int i=0; i<items.Length; i++)
				items[i].MyUpdate();
	
			prevLoc.MyUpdate();
			nextLoc.MyUpdate();
			play.MyUpdate();
			cancel.MyUpdate();
		}
		else if(state == MapStates.history)
		{
			history.MyUpdate();
		}
		else if(state == MapStates.ynMess)
		{
			G.YNMess.MyUpdate();
		}
	}
	public void Initialize()
	{
		// There are exactly maxLevel items, and item i has level i, which OnItemClick gets back as
		// curLevel and uses to index items.
		items = new MapItem[maxLevel];
		
		for(int i=0; i<maxLevel; i++)
		{
			items[i] = (MapItem)Instantiate(itemPrefab);
			
			items[i].OnClick = OnItemClick;
			
			items[i].level = i;
			items[i].season = LevelList.GetSeasonByLevel(i);
			// lvlInSeason is 1-based. For example, if the season's first level is 7, level 9 gets
			// 3.
			items[i].lvlInSeason = i - LevelList.minLvlInSeason[(int)items[i].season] + 1;
			
			
			items[i].transform.parent = transform;
			
			// This is a vertical nudge for each position. Positions 1, 2 and 3 get -8, -16 and -8,
			// and later positions depend on how many levels the season has.
			float addUpOffset = 0;
			
			if(items[i].lvlInSeason == 1 || items[i].lvlInSeason == 3)
				addUpOffset =-8;
			else if(items[i].lvlInSeason == 2)
				addUpOffset =-16;
			
			if(LevelList.lvlsInSeason[(int)items[i].season] == 7)
			{
				if(items[i].lvlInSeason == 5 || items[i].lvlInSeason == 6)
					addUpOffset =-12;
			}
			else if(LevelList.lvlsInSeason[(int)items[i].season] == 8)
			{
				if(items[i].lvlInSeason == 5 || items[i].lvlInSeason == 7)
					addUpOffset =-8;
				else if(items[i].lvlInSeason == 6)
					addUpOffset =-16;
			}
			else if(LevelList.lvlsInSeason[(int)items[i].season] == 9)
			{
				if(items[i].lvlInSeason == 5 || items[i].lvlInSeason == 8)
					addUpOffset =-4;
				else if(items[i].lvlInSeason == 6 || items[i].lvlInSeason == 7)
					addUpOffset =-12;
			}
			else if(LevelList.lvlsInSeason[(int)items[i].season] == 10)
			{
				if(items[i].lvlInSeason == 6 || items[i].lvlInSeason == 8)
					addUpOffset =-8;
				else if(items[i].lvlInSeason == 7)
					addUpOffset =-16;
			}
			
			float dif = 0;
			
			// lvlInSeason % itmsInRow puts positions 1..itmsInRow-1 on the first row, and the rest
			// wrap to a second row starting at column 0. dif centres that row. With itmsInRow 5
			// and 8 levels, levels 5-8 fill columns 0-3, and dif = 5*offset.x/2 - 3*offset.x/2 =
			// offset.x.
			if(items[i].lvlInSeason >= itmsInRow)
			{
				int diffInSeason = LevelList.lvlsInSeason[(int)items[i].season] - itmsInRow;
				float widthInSeason = itmsInRow*offset.x;
				float widthAddInSeason = diffInSeason*offset.x;
				dif = widthInSeason/2-widthAddInSeason/2;
				
			}
			
			Vector2 addUp = new Vector2(dif, addUpOffset);
			items[i].transform.position = startPos + addUp + ((items[i].lvlInSeason%itmsInRow)*offset) + (items[i].lvlInSeason/itmsInRow)*rowOffset;
		}
		
		play.OnMouseUp = OnPlay;
		
		prevLoc.OnMouseUp = OnPrevLoc;
		nextLoc.OnMouseUp = OnNextLoc;
	
		expertMode.OnChangeCheck = OnExpertClick;
	
		history.Initialize();
		history.OnComplete = OnHistoryComplete;
		
		allStarsTxt.text = Lang.GetText(40);
		expertTitleTxt.text = Lang.GetText(42);
		// Everything stays hidden until Enter or EnterAfterLastLevel.
		Visible = false;
	}
	
	void Reload()
	{
		curLevel = -1;
		curSeason = LevelInfo.seasonType.startLoc;
		
		// This overwrites the -1 above, so the -1 case below comes only from a lastLvl of -1.
		curLevel = G.curProfile.CurProgress.lastLvl;
		
		// When the survey flag is set, selection is capped at level index 11.
		if(dMain.Instance.survey)
		if(curLevel>11)
			curLevel = 11;
		
		for(int i=0; i<maxLevel; i++)
		{
			items[i].stars 			= G.curProfile.CurProgress.items[i].stars;
			items[i].bestTime 		= G.curProfile.CurProgress.items[i].bestTime;
			// Only levels with a best time, plus the last level, can be chosen. When lastLvl is -1
			// no item matches, so the random level picked below stays disabled.
			items[i].Enable = (items[i].bestTime > 0 || curLevel == i);
		}
		
		allStarsCountTxt.text = G.curProfile.CurProgress.allStars.ToString() + "/168";
		
		if(curLevel == -1)
			curLevel = UnityEngine.Random.Range(0, maxLevel);
		
		curSeason = LevelList.GetSeasonByLevel(curLevel);
		
		ReloadLevelInfo();
		ReloadSeasonInfo();
	}
	
	
	void ReloadLevelInfo()
	{
		selectedLvl.transform.position = items[curLevel].transform.position;
		// The marker is shown only when the displayed season holds curLevel.
		selectedLvl.renderer.enabled = curSeason == LevelList.GetSeasonByLevel(curLevel);
	
		
		// A best time above zero counts as a finished level.
		if(items[curLevel].bestTime > 0)
		{
			bestTimeTxt.text = Lang.GetText(41) + " " + GameTimer.GetMinSecStrByTime(items[curLevel].bestTime);
			bestTimeTxt.renderer.enabled = true;
		}
		else
		{
			bestTimeTxt.renderer.enabled = false;
		}
		
		levelTxt.text = Lang.GetTextWithNum(26, (curLevel+1));
		// Level names use consecutive text ids, 1501 plus the level index.
		levelNameTxt.text = Lang.GetText(1501 + curLevel);
		
		string spName = (curLevel+1).ToString();
		// Levels at indices 40 to 46 have two sprite variants. "_b" is used when lastLvl is -1 or
		// past this level, and "_a" otherwise.
		if(curLevel >= 40 && curLevel <= 46)
		{
			if(G.curProfile.CurProgress.lastLvl == -1 || G.curProfile.CurProgress.lastLvl > curLevel)
				spName += "_b";
			else
				spName += "_a";
		}
		
		
		levelImage.spriteId = levelImage.GetSpriteIdByName(spName);
	}
	
	
	void ReloadSeasonInfo()
	{
		seasonImage.spriteId = siSeasonImg[(int)curSeason];
		seasonTxt.text = Lang.GetText(seasonTxtId[(int)curSeason]);
		
		for(int i=0; i<items.Length; i++)
			items[i].Visible = items[i].season == curSeason;
	
		selectedLvl.renderer.enabled = curSeason == LevelList.GetSeasonByLevel(curLevel);
	}
	
	void SetButtonEnable()
	{
		
		// The season bounds 0 and 6 match the seven entries of the season tables.
		prevLoc.Enable = (int)curSeason > 0;
		nextLoc.Enable = (int)curSeason < 6;
		
		// This moves each arrow's slide animation to the side that matches its new Enable value.
		if(prevMove.Up==1 && !prevLoc.Enable)
			prevMove.Play();
		else if(prevMove.Up==-1 && prevLoc.Enable)
			prevMove.Play();
		
		if(nextMove.Up==1 && !nextLoc.Enable)
			nextMove.Play();
		else if(nextMove.Up==-1 && nextLoc.Enable)
			nextMove.Play();
	}
	
	/// <summary>
	/// Hiding also hides every item, but showing does not reveal items. ReloadSeasonInfo reveals
	/// those of the current season.
	/// </summary>
	bool Visible
	{
		set
		{
			expertModeBg.enabled = value;
			
			expertMode.Visible = value;
			cancel.Visible = value;
			selectedLvl.renderer.enabled = value;
			seasonImage.renderer.enabled = value;
			levelImage.renderer.enabled = value;
			
			
			allStarsBg.renderer.enabled = value;
			expertTitleTxt.renderer.enabled = value;
			seasonTxt.renderer.enabled = value;
			levelTxt.renderer.enabled = value;
			levelNameTxt.renderer.enabled = value;
			allStarsTxt.renderer.enabled = value;
			allStarsCountTxt.renderer.enabled = value;
			bestTimeTxt.renderer.enabled = value;
			
			if(value == false)
			for(int i=0; i<items.Length; i++)
				items[i].Visible = value;
		}
	}
	
	/// <summary>
	/// curSeason is left as is, since only items of the visible season are shown for clicking.
	/// </summary>
	void OnItemClick(int iItem)
	{
		curLevel = iItem;
		ReloadLevelInfo();
	}
	
	void OnPlay()
	{
		int hst = -1;
		
		// These levels are the first of a season and play history 0 to 6 before loading.
		if(curLevel == 0)
			hst = 0;
		else if(curLevel == 7)
			hst = 1;
		else if(curLevel == 12)
			hst = 2;
		else if(curLevel == 20)
			hst = 3;
		else if(curLevel == 30)
			hst = 4;
		else if(curLevel == 40)
			hst = 5;
		else if(curLevel == 47)
			hst = 6;
		
		if(hst == -1)
		{
			dMain.Instance.LoadLevel();
		}
		else
		{
			state = MapStates.history;
			history.Run(hst);
			
			Visible = false;
		
			bottomPart.Play();
		}
	}
	
	void OnExpertClick()
	{
		// A newly checked box is set back to unchecked until the dialog confirms it. Unchecking
		// calls ChangePlayMode at once.
		if(expertMode.Checked)
		{
			expertMode.Checked = false;
			
			G.YNMess.Show(YNMessage.ynMessType.changeExpertMode, false);
			// YNMess is shared, so its button handlers are assigned again each time it is shown.
			G.YNMess.okBtn.OnMouseUp = ChangeExpertMode;
			G.YNMess.cancelBtn.OnMouseUp = DontChangeExpertMode;
			
			state = MapStates.ynMess;
		}
		else
		{
			ChangePlayMode();
		}
	}
	void ChangeExpertMode()
	{
		expertMode.Checked = true;
		state = MapStates.map;
		G.YNMess.Visible = false;
		
		ChangePlayMode();
	}
	
	void DontChangeExpertMode()
	{
		state = MapStates.map;
		G.YNMess.Visible = false;
	}
	
	void OnHistoryComplete()
	{
		// Histories 0 to 6 come from OnPlay and lead into a level, and 7 is the closing history.
		if(history.CurHistory < 7)
			dMain.Instance.LoadLevel();
		else
			dMain.Instance.GoToLastScene();
	}
	
	void OnPrevLoc()
	{
		// There is no bounds check here; this relies on SetButtonEnable disabling prevLoc at
		// season 0, as nextLoc is disabled at 6.
		curSeason = (LevelInfo.seasonType)((int)curSeason-1);
		ReloadSeasonInfo();
		SetButtonEnable();
	}
	
	void OnNextLoc()
	{
		curSeason = (LevelInfo.seasonType)((int)curSeason+1);
		ReloadSeasonInfo();
		SetButtonEnable();
	}
}
