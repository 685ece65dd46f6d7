/*
 * Runs a paged achievements screen and a popup for newly earned achievements. Initialize must run
 * first: it sets the static Instance, creates the popup queue and places one AchieveItem per
 * achievement on a page and grid cell taken from its guiId. Enter reloads the texts and earned
 * flags from AchieveList and shows page 0. GetNewAchieve queues indexes, and Update shows them one
 * at a time through achItm.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchieveItem : MonoBehaviour 
{
	public MeshRenderer bg;
	public tk2dSprite star;
	public tk2dTextMesh title;
	public tk2dTextMesh description;
	public tk2dTextMesh number;
	
	public int page;
	
	/// <summary>
	/// The setter only chooses between two star sprite ids, so the star is the only part that shows
	/// whether the achievement is earned.
	/// </summary>
	public bool Completed
	{
		set {
			if(value)
				star.spriteId = 36;
			else
				star.spriteId = 38;
		}
	}

	public bool Visible
	{
		set {
			bg.enabled = value;
			star.renderer.enabled = value;
			title.renderer.enabled = value;
			description.renderer.enabled = value;
			number.renderer.enabled = value;
		}
	}

	public void Hide()
	{
		Visible = false;
	}

	void Start () 
	{
	
	}

	void Update () 
	{
	
	}
}


public class Achievements : MonoBehaviour 
{
	/// <summary>
	/// Every item loop runs to this count, so AchieveList.Instance.items must hold at least this
	/// many entries.
	/// </summary>
	public const int maxItems = 54;
	const int itemsInCol = 8;
	const int itemsOnPage = 16;
	
	public static Achievements Instance;

	public MeshRenderer totalPointBg;
	public tk2dTextMesh pointsCountTxt;
	public tk2dTextMesh pointsTitleTxt;
	
	public dGuiSimpleButton backBtn;
	public dGuiSimpleButton nextBtn;
	public dGuiSimpleButton prevBtn;
	
	public CurveMove bottomPart;
	public CurveMove nextMove;
	public CurveMove prevMove;
	
	public AchieveItem itemPrefab;
	public AchieveItem[] items;
	
	public Vector2 startPos;
	public Vector2 rowOffset;
	public Vector2 columnOffset;
	
	public AchieveItem achItm;
	public Animation achAnim;
	
	List<int> newAchievements;
	
	int curPage;
	int maxPage;

	public void GetNewAchieve(int i)
	{
		newAchievements.Add(i);
	}
	
	/// <summary>
	/// A queued entry is shown only once achAnim has stopped playing, so achievements earned
	/// together appear one after another.
	/// </summary>
	void Update()
	{
		if(newAchievements.Count > 0 && !achAnim.isPlaying)
		{
			if(newAchievements.Count > 0)
				ShowAchieve(newAchievements[0]);
		}
	}
	
	void ShowAchieve(int i)
	{
		// The head is removed before i is read, so the caller must pass the first queued value, as
		// Update does.
		newAchievements.RemoveAt(0);
		
		achItm.title.text = Lang.GetText(AchieveList.Instance.items[i].titleId);
		achItm.description.text = Lang.GetTextWithNum(AchieveList.Instance.items[i].descriptionId, 
		                                              AchieveList.Instance.items[i].number);
		achItm.number.text = AchieveList.Instance.items[i].points.ToString();
		achItm.Completed = true;
		achItm.Visible = true;
		achAnim.Play();
	}

	public bool Visible
	{
		set {
			totalPointBg.enabled = value;
			pointsCountTxt.renderer.enabled = value;
			pointsTitleTxt.renderer.enabled = value;
			backBtn.Visible = value;
			// Hiding also hides every item, but showing leaves the items alone so SetPage can
			// choose which page appears.
			if(!value)
			{
				for(int i = 0; i<maxItems; ++i)
				{
					items[i].Visible = value;
				}
			}
		}
	}

	public void Enter()
	{
		Visible = true;
		curPage = 0;
		SetPage();
		SetButtonEnable();
		Reload();
		
		bottomPart.Play();
		backBtn.Enter();
		nextBtn.Enter();
		prevBtn.Enter();
	}

	public void Leave()
	{
		Visible = false;
		bottomPart.Play();
	}
	
	public void MyUpdate()
	{
		backBtn.MyUpdate();
		nextBtn.MyUpdate();
		prevBtn.MyUpdate();
	}
	
	public void Initialize()
	{
		Instance = this;
		newAchievements = new List<int>();
		achItm.Visible = false;

		// Pages run from 0 to maxPage. If guiId values run from 1 to 54, 16 items per page fill
		// pages 0 to 3.
		maxPage = 3;
		items = new AchieveItem[maxItems];
		for(int i=0; i < maxItems; ++i)
		{
			InitItem(i);
		}
		nextBtn.OnMouseUp = OnNext;
		prevBtn.OnMouseUp = OnPrev;
		
		pointsTitleTxt.text = Lang.GetText(529);
		
		Visible = false;
		
	}

	void InitItem(int i)
	{
		items[i] = (AchieveItem)Instantiate(itemPrefab);
		
		// guiId is 1-based. Example: guiId 28 gives guiIndex 27, page 27/16 = 1, 27%8 = 3 steps of
		// rowOffset and (27%16)/8 = 1 step of columnOffset.
		int guiIndex = AchieveList.Instance.items[i].guiId - 1;
		items[i].page = guiIndex / itemsOnPage;
		items[i].transform.parent = transform;
		items[i].transform.position = startPos + (guiIndex%itemsInCol)*rowOffset + ((guiIndex%itemsOnPage)/itemsInCol)*columnOffset;
	}

	void Reload()
	{
		// AchieveList is reloaded before its items are read, so the earned flags and allPoints are
		// current.
		AchieveList.Instance.Reload();
		Achievement[] achieveItems = AchieveList.Instance.items;
		for(int i=0; i<maxItems; ++i)
		{
			items[i].Completed = AchieveList.Instance.items[i].isEarned;
			items[i].number.text = achieveItems[i].points.ToString();
			items[i].title.text = Lang.GetText(achieveItems[i].titleId);
			items[i].description.text = Lang.GetTextWithNum(achieveItems[i].descriptionId, 
			                                                AchieveList.Instance.items[i].number);
		}
		pointsCountTxt.text = AchieveList.Instance.allPoints.ToString();
	}

	void SetPage()
	{
		for(int i=0; i<maxItems; ++i)
		{
			items[i].Visible = items[i].page == curPage;
		}
	}

	void SetButtonEnable()
	{
		prevBtn.Enable = (curPage > 0);
		nextBtn.Enable = (curPage < maxPage);
		
		// Each arrow's CurveMove plays only when its Up value disagrees with the button's enabled
		// state: Up 1 with the button disabled, or Up -1 with it enabled.
		if(prevMove.Up == 1 && !prevBtn.Enable)
		{
			prevMove.Play();
		}
		else if(prevMove.Up == -1 && prevBtn.Enable)
		{
			prevMove.Play();
		}
		
		if(nextMove.Up == 1 && !nextBtn.Enable)
		{
			nextMove.Play();
		}
		else if(nextMove.Up == -1 && nextBtn.Enable)
		{
			nextMove.Play();
		}
	}

	void OnNext()
	{
		// curPage stays within 0..maxPage only because SetButtonEnable disables next at maxPage
		// and prev at 0.
		curPage++;
		SetPage();
		SetButtonEnable();
	}

	void OnPrev()
	{
		curPage--;
		SetPage();
		SetButtonEnable();
	}
}
