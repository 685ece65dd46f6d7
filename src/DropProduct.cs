/*
 * A pooled resource pickup. Drop resets it and starts a short toss: after a staggered delay it
 * fades in, slides down a slowing arc to a random floor, then squashes and springs back. Clicking
 * the visible, non-flying sprite shows a "+N" label, reports the pool index through
 * ClickOnProduct, and flies the sprite along a curve to its resource icon; when the flight ends,
 * canUse frees the slot. A pickup nobody clicks (other than the two special resources) waits
 * TimeToDestroy seconds, then blinks faster and faster, hides and plays a destroy effect. The slot
 * frees once that effect stops.
 */
using UnityEngine;

public class DropProduct : MonoBehaviour 
{
    /// <summary>
    /// Seconds the "+N" label stays on screen. The label starts fading once 1 s remains.
    /// </summary>
    private const float showTextTime = 1.25f;
    public float           TimeToDestroy;
    public float        destrTimer;
	public float		delay;
	public Vector2		MinSpeed;
	public Vector2		MaxSpeed;
	public Vector2		LowerY;
	public float		xFriction;
	public float		yFriction;
	public float		downScale;
	public float		speedScale;
	public tk2dSprite   sprite;
    public tk2dTextMesh showText;
    public ParticleSystem psDestroy;
    public ParticleSystem psBeforeHide;



	/// <summary>
	/// Resource icon offsets indexed by (int)ResType. The same array is shared by the whole pool.
	/// </summary>
	[HideInInspector]
	public Vector2[]	posProd;
	[HideInInspector]
	public dRes.ResType Type;
	[HideInInspector]
	public int          Count;

	private int IdInList;

	private Vector2 Speed = new Vector2();
	private bool	move;
	private float	curY;
	private float	bottomY;
	private float	xFr;
	private float	yFr;
	private bool	up;

	private Renderer    sprRenderer;
    private Renderer    textRenderer;
	private Transform	sprTransf;
    private Transform   textTransf;

	/// <summary>
	/// False from Drop until the pickup has either finished flying or its destroy particles have
	/// stopped. DropResManager only reuses slots where this is true.
	/// </summary>
	[HideInInspector]
    public bool canUse;

    private float   textTimer;
    public float showAlphaSpeed;

    public float minAlpha;
    public float maxAlpha;
    public float alphaSpeed;
    public float addAlphaSpeed;
    private float alpha;
    private float alphaSpd;
    public int BlinkCount;
    private int blinkCounter;
    /// <summary>
    /// Blink direction: -1 while fading toward minAlpha, 1 while rising toward maxAlpha.
    /// </summary>
    private int alphaUp;
    bool toHide;

    private CustomUtil.ChangeValueF txtAlpha;




//------------------fly-------------------
    public Vector2 p0;
    public Vector2 p2;
    public Vector2 p1;
    public Vector2 p;
    public bool isFly;
    public float tFly;
    public float speedFly;



    public DropResManager.ClickOnProductDelegate ClickOnProduct;



	public void SetTypeCount(dRes.ResType type, int count)
	{
		Type = type;
		Count = count;
		showText.text = "+" + Count.ToString();
		sprite.spriteId = GameConst.GetProdSi(type);
	}
	
	public void SetId(int id)
    {
        IdInList = id;
        // Sorting order follows the pool index, so a later slot draws over earlier ones.
        sprite.SortingOrder = id;
        showText.SortingOrder = id;
	}

	/// <summary>
	/// del is the item's position in a batch, and each step adds 0.1 s; del 3, for example, waits
	/// 0.3 s before the sprite appears. Only an undelayed drop shows at once and plays the drop
	/// sound.
	/// </summary>
	public void Drop(Vector3 pos, int del)
	{
		delay               = del * 0.1f;
		sprite.scale = new Vector3(1.0f, 1.0f, 1.0f);
		move                = true;
		
		if (del <= 0)
		{
			sprRenderer.enabled = true;
			Effect.Instance.Play(Effect.sn.dropProduct);
		}
		
		SetSpritePos(pos.x, pos.y);
		curY				= pos.y;
		destrTimer			= 0;				
        blinkCounter        = 0;
        alpha               = 0;
        alphaUp             = -1;        
        alphaSpd            = alphaSpeed;
        toHide              = false;
        isFly               = false;

        canUse              = false;
		Speed.x		= UnityEngine.Random.Range(MinSpeed.x, MaxSpeed.x);
		Speed.y		= UnityEngine.Random.Range(MinSpeed.y, MaxSpeed.y);
		// The floor is a random distance between LowerY.x and LowerY.y below the start height.
		bottomY		= curY - UnityEngine.Random.Range(LowerY.x, LowerY.y);
		xFr			= xFriction;
		yFr			= yFriction;
		up			= false;
	}

	void SetAlpha(float newAlpha)
	{
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, newAlpha);
	}



    void SetTextAlpha(float val)
    {
        showText.color = new Color(showText.color.r, showText.color.g, showText.color.b, val);
        // A value of exactly 0 also switches the text renderer off, so the faded label is not
        // drawn.
        if (val == 0.0f)
        {
            textRenderer.enabled = false;
        }
    }



    void ShowText()
    {
        // The label starts 40 units above the sprite and is fully opaque.
        textTransf.position = sprTransf.position + new Vector3(0, 40, 0);
        txtAlpha.Value = 1.0f;
        textRenderer.enabled = true;

        textTimer = showTextTime;
    }



    void UpdateText()
    {
        float dt = dMain.npDt;
        txtAlpha.UpdateVal(dt);
        
        if (textTimer > 0)
        {
            textTimer -= dt;
            
            textTransf.position += new Vector3(0, 70, 0) * dt;

            // The fade to 0 is requested after the first 0.25 s of the 1.25 s display.
            if (textTimer < 1.0f)
            {
                if (txtAlpha.Complete == 0)
                    txtAlpha.Change(0.0f);
            }
        }
    }



    /// <summary>
    /// Sets up the flight: full opacity and scale, starting at the sprite's current position and
    /// ending 18 units below the icon offset for this type.
    /// </summary>
    void Fly()
    {
        sprite.scale = new Vector3(1, 1, 1);
        alpha = 1.0f;
        SetAlpha(alpha);
        isFly   = true;
        tFly    = 0.0f;

        p0 = sprTransf.position;
        p2 = posProd[(int)Type] + new Vector2(0.0f, -18);

        float difX = p2.x - p0.x;
        float difY = p2.y - p0.y;

        // The control point sits at the target's x and halfway in y, so the path bends. From (0,0)
        // to (100,200), for example, the control point is (100,100) and t = 0.5 gives (75,100).
        p1 = new Vector2(p0.x + difX, p0.y + difY / 2);
    }



    void UpdateFly()
    {
        float dt = dMain.npDt;
        tFly += dt * speedFly;

        // Clamping lands the sprite exactly on p2; the sprite is then hidden and the slot is
        // freed.
        if (tFly >= 1.0f)
        {
            tFly = 1.0f;
            isFly = false;
            canUse = true;
            sprRenderer.enabled = false;
        }
        
        p = (1 - tFly) * (1 - tFly) * p0 + 2 * tFly * (1 - tFly) * p1 + tFly * tFly * p2;
        SetSpritePos(p.x, p.y);
    }



	void SetSpritePos(float x, float y)
	{
		sprTransf.position = new Vector3(x, y, -1);
	}
    
    void Start()
	{
		sprTransf		= sprite.GetComponent<Transform>();
		sprRenderer	= sprite.GetComponent<Renderer>();
		// Hidden until a Drop. canUse starts true, so every new slot is free.
		sprRenderer.enabled	= false;

        textTransf      = showText.GetComponent<Transform>();
        textRenderer    = showText.GetComponent<Renderer>();
        textRenderer.enabled = false;
        textTimer       = 0;

        destrTimer          = 0;
        blinkCounter        = 0;
        alphaUp             = -1;
        toHide              = false;
        canUse              = true;
        txtAlpha            = new CustomUtil.ChangeValueF(2.5f, SetTextAlpha);

        txtAlpha.Value = 1.0f;
        SetAlpha(alpha);
	}
    
    void Update() 
	{
        float dt = dMain.npDt;
        
        // A click only counts while the sprite is shown and not already flying, so each pickup is
        // collected once.
        if (sprRenderer.enabled && !isFly && dMain.TestMouseOn(sprite))
        {
            dMain.Instance.StartLevel();
            if (this.Type != dRes.ResType.BonusRenta)
            {
                ShowText();
            }
            Fly();
            // The resource is credited here at click time, before the flight finishes.
            ClickOnProduct(IdInList);
            // Clears the shared click flag once this click has been handled.
            dMain.isMouseClickDown = false;
        }

        UpdateText();

        if (isFly)
        {
            UpdateFly();
        }
        else if (move)
		{
			if (delay > 0)
			{
				delay			-= dt;

				if (delay <= 0)
				{
					sprRenderer.enabled	= true;
				}
			}
			else
			{
                // Fades in during the fall at showAlphaSpeed per second, clamped at 1.
                if (alpha < 1)
                {
                    alpha       += showAlphaSpeed * dt;

                    if (alpha >= 1)
                    {
                        alpha   = 1;
                    }
                    
                    SetAlpha(alpha);
                }

				if (sprTransf.position.y > bottomY)
				{
					sprTransf.position	+= new Vector3(Speed.x * dt, Speed.y * dt, 0);
					
					// Friction moves Speed.x toward zero from either side. Speed.y drops every
					// frame, which acts like gravity.
					if (Speed.x > 0)
					{
						Speed.x	-= xFr * dt;
					}
					else
					{
						Speed.x += xFr * dt;
					}
					
					Speed.y		-= yFr * dt;
				}
				else
				{
					// After landing, scale.y shrinks to downScale and grows back to 1, then move
					// ends and the idle phase begins.
					if (up)
					{
						if (sprite.scale.y < 1)
						{
							sprite.scale += new Vector3(0, speedScale * dt, 0);
						}
						else
						{
							move    = false;
						}
					}
					else
					{
						if (sprite.scale.y > downScale)
						{
							sprite.scale -= new Vector3(0, speedScale * dt, 0);
						}
						else
						{
							up      = true;
						}
					}
				}
			}
		}
        else if (!canUse)
        {
            // Once hidden, the pickup only waits for the destroy particles to finish before
            // freeing its slot.
            if (!sprRenderer.enabled)
            {
                if (!psDestroy.isPlaying)
                {
                    canUse = true;
                }
            }
            else
            {
                // SpecRes1 and SpecRes2 pickups never start the timeout, so they stay until
                // clicked.
                if (this.Type != dRes.ResType.SpecRes1 && this.Type != dRes.ResType.SpecRes2)
                {
                    if (destrTimer < TimeToDestroy)
                    {
                        destrTimer += dt;
                    }
                    else
                    {
                        toHide = true;
                    }
                }

                if (toHide)
                {
                    if (alphaUp == -1)
                    {
                        alpha               -= alphaSpd * dt;

                        if (alpha <= minAlpha)
                        {
                            alpha           = minAlpha;
                            alphaUp         = 1;
                        }
                    }
                    else if (alphaUp == 1)
                    {
                        alpha               += alphaSpd * dt;

                        if (alpha >= maxAlpha)
                        {
                            alpha           = maxAlpha;
                            alphaUp         = -1;
                            // Each full blink (down and back up) counts once and makes the next
                            // one faster by addAlphaSpeed. The fourth blink plays psBeforeHide,
                            // and passing BlinkCount hides the sprite; with BlinkCount 5 that
                            // happens on the sixth blink.
                            blinkCounter    += 1;

                            alphaSpd        += addAlphaSpeed;

                            if (blinkCounter == 4)
                            {
                                psBeforeHide.Play();
                            }
                            if (blinkCounter > BlinkCount)
                            {
                                sprRenderer.enabled = false;
                                psDestroy.Play();
                            }
                        }
                    }

                    SetAlpha(alpha);
                }
            }
        }
    }
}
