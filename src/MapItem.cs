/*
 * One clickable level marker on the map. On mouse release it reports its level index through
 * OnClick. It shows up to three stars, based on stars, while visible. It swaps its sprite for
 * enabled or disabled, and shows a hover highlight only while visible. Map fills its fields and
 * callback.
 */
using UnityEngine;
using System;

public class MapItem : dGuiItem
{
	public LevelInfo.seasonType season;
	public int level;
	public int lvlInSeason;
	public float bestTime;
	public int stars;
	
	public tk2dSprite star1;
	public tk2dSprite star2;
	public tk2dSprite star3;
	
	public tk2dSprite bgHl;
	
	public Action<int> OnClick;
	
    public void Enter() 
	{
		Reset();
	}
	
	public void Leave()
	{
	}
	
	
	public override bool Visible
	{
		set 
		{
			base.Visible = value;
			
			SetStarsVisible();
			
			// The highlight is cleared on hide so it does not stay after the item disappears.
			if(visible == false)
				bgHl.renderer.enabled = false;
		}
	}

	public override bool Enable
	{
		set 
		{
			base.Enable = value;
			
			// Two sprite ids mark the enabled and disabled states.
			if(enable == true)
				sprite.spriteId = 17;
			else
				sprite.spriteId = 16;
		}
	}
	
	protected override void InnerUpdate()
	{
	}
	
	protected override void MyMouseEnter()
	{
		Effect.Instance.Play(Effect.sn.buttonActivate);
		
		if(visible == true)
			bgHl.renderer.enabled = true;
	}
	protected override void MyMouseLeave()
	{
		bgHl.renderer.enabled = false;
	}
	protected override void MyMouseHover()
	{
	}
	
	protected override void MyMouseClickDown()
	{
	}
	protected override void MyMouseClickUp()
	{
		Effect.Instance.Play(Effect.sn.buttonClick);
		
		// OnClick must be assigned before any click, which Map.Initialize does.
		OnClick(level);
	}
	
	
	void SetStarsVisible()
	{
		// Each star needs one more point than the last. For example, stars 2 shows star1 and
		// star2.
		star1.renderer.enabled = visible && stars>0;
		star2.renderer.enabled = visible && stars>1;
		star3.renderer.enabled = visible && stars>2;
	}
		
	void Awake() 
	{ 
        Init();
    }
}
