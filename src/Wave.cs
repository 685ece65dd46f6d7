/*
 * Drive one wind wave sprite through repeated cycles. It waits a random time, jumps to pt1, and
 * travels toward pt2 at a speed taken from speedCurve while fading in. Once the curve turns
 * negative it starts fading out, and when fully transparent it waits again. Alpha runs through a
 * ChangeValueF, which is updated every moving frame.
 */
using System;
using UnityEngine;
using CustomUtil;

public class Wave : MonoBehaviour
{
    const float waveZ = 990.0f; 

	public float	spriteScale = 1.0f;
	public float	speedScale = 50.0f;
    public float 	timeScale = 0.35f;
	public float	alphaSpeed = 1.5f;
	public Vector2	minMaxWaitTime = new Vector2(1f, 2.5f);
	
	[HideInInspector]
	public Vector2	pt1;
	[HideInInspector]
	public Vector2	pt2;
	
	public AnimationCurve speedCurve;
    public float delayOnStart;

	Transform   transf;
	tk2dSprite	sprite;
	ChangeValueF alphaChange;

	[HideInInspector]
	public Vector2	dir;
	
	bool moving = false;
    bool come;
	float waitTimer;
	float movingTimer;

	public void Go()
	{
        moving = true;
        come = false;
		transf.position = new Vector3(pt1.x, pt1.y, waveZ);
		alphaChange.Value = 0f;
		alphaChange.Change(1f);
		// pt2 sets only the direction; the distance travelled comes from accumulating the curve's
		// speed over time.
		dir = pt2 - pt1;
        dir.Normalize();
		SetRotByDir();
        movingTimer = 0f;
	}
	
    public void SetRotByDir()
    {
        // Vector2.Angle is unsigned, so rightward directions are mirrored; for example, dir (1,0)
        // gives 90, then 270, which turns the sprite's up axis to the right.
        float angle = Vector2.Angle(Vector2.up, dir);
        if(dir.x > 0f)
            angle = 360f - angle;
        transform.eulerAngles = new Vector3(0f, 0f, angle);
    }

	void Start()
	{
		moving = false;
        come = false;
		transf = GetComponent<Transform>();
		sprite = GetComponent<tk2dSprite>();
	    alphaChange = new ChangeValueF(alphaSpeed, SetAlpha);
		alphaChange.Value = 0f;
        // Zero means a random first wait; any other value is used as is.
        if(delayOnStart == 0f)
		    SetTimer();
        else
            waitTimer = delayOnStart;
	}
	
	void Update()
	{
        if(!moving)
		{
		    waitTimer -= dMain.dt;
			if(waitTimer <= 0f)
			{
				Go();
			}
		}
		
		if(moving)
		{
		    movingTimer += dMain.dt;
            // timeScale stretches curve time; for example, 0.35 reaches curve time 1 after about
            // 2.9 seconds of movement.
            float moveVal = speedCurve.Evaluate(movingTimer * timeScale) * speedScale;
			transf.position += new Vector3(dir.x, dir.y, 0f) * moveVal * dMain.dt;

            if(!come && moveVal < 0.0f)
			{
				come = true;
				alphaChange.Change(0f);
			}

		    alphaChange.UpdateVal(dMain.dt);
			
			if(come && alphaChange.Value <= 0.0f)
			{
				moving = false;
		        SetTimer();
			}
		}
	}
	
	void SetTimer()
	{
		waitTimer = UnityEngine.Random.Range(minMaxWaitTime.x, minMaxWaitTime.y);
	}
	
	void SetAlpha(float val)
	{
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, val);
	}
}
