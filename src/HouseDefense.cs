/*
 * Runs one house attachment that becomes a furnace on winter levels or a garden in the other
 * listed seasons, and sets its sprite frame to match. Init must run before Visible or Type is set,
 * because both setters use the sprite and animator that Assign fetches from the same object.
 * Showing it starts the furnace animation and particles, or the garden particles. Hiding it stops
 * only the animation, so particles keep running until StopParticles is called.
 */
using UnityEngine;

public class HouseDefense : MonoBehaviour
{
	public enum housAttach_t
	{
		none,
		garden,
		furnace
	}

	public HouseDefense.housAttach_t type;

	public ParticleSystem psGarden;

	public ParticleSystem psFurnace;

	private tk2dSprite sprite;

	private tk2dSpriteAnimator anim;

	public bool Visible
	{
		set
		{
			this.sprite.GetComponent<Renderer>().enabled = value;
			if (value)
			{
				// With type none, showing or hiding only toggles the renderer.
				if (this.type == HouseDefense.housAttach_t.furnace)
				{
					this.anim.Play("furnace");
					this.psFurnace.Play();
				}
				else if (this.type == HouseDefense.housAttach_t.garden)
				{
					this.psGarden.Play();
				}
			}
			else
			{
				this.anim.Stop();
			}
		}
	}

	public void StopParticles()
	{
		if (this.type == HouseDefense.housAttach_t.garden)
		{
			this.psGarden.Stop();
		}
		else if (this.type == HouseDefense.housAttach_t.furnace)
		{
			this.psFurnace.Stop();
		}
	}

	public Vector3 Position
	{
		set
		{
			base.transform.position = value;
		}
	}

	public HouseDefense.housAttach_t Type
	{
		get
		{
			return this.type;
		}
		set
		{
			this.type = value;
			// A type of none keeps whatever sprite frame was already set.
			if (this.type == HouseDefense.housAttach_t.garden)
			{
				this.sprite.spriteId = 333;
			}
			else if (this.type == HouseDefense.housAttach_t.furnace)
			{
				this.sprite.spriteId = 311;
			}
		}
	}

	public void SetType()
	{
		// Seasons not listed here leave the type unchanged.
		if (LevelInfo.Instance.season == LevelInfo.seasonType.startLoc)
		{
			this.Type = HouseDefense.housAttach_t.garden;
		}
		else if (LevelInfo.Instance.season == LevelInfo.seasonType.underGround)
		{
			this.Type = HouseDefense.housAttach_t.garden;
		}
		else if (LevelInfo.Instance.season == LevelInfo.seasonType.desert)
		{
			this.Type = HouseDefense.housAttach_t.garden;
		}
		else if (LevelInfo.Instance.season == LevelInfo.seasonType.winter)
		{
			this.Type = HouseDefense.housAttach_t.furnace;
		}
		else if (LevelInfo.Instance.season == LevelInfo.seasonType.mistyIslands)
		{
			this.Type = HouseDefense.housAttach_t.garden;
		}
		else if (LevelInfo.Instance.season == LevelInfo.seasonType.floatingIslands)
		{
			this.Type = HouseDefense.housAttach_t.garden;
		}
		else if (LevelInfo.Instance.season == LevelInfo.seasonType.techno)
		{
			this.Type = HouseDefense.housAttach_t.garden;
		}
	}

	public void Assign()
	{
		this.sprite = base.GetComponent<tk2dSprite>();
		this.anim = base.GetComponent<tk2dSpriteAnimator>();
	}

	public void Init()
	{
		this.Assign();
		this.SetType();
	}
}
