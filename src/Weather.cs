/*
 * Alternate between dry spells and a weather spell. Update counts down to Run, which starts the
 * particle systems for the chosen type, a sound and an optional shade. It then counts down to
 * Stop, which reverses this and picks the next wait. With lightning, Flash fades the lightning
 * overlay in during a spell, and its completion callback fades it out. Sound volume ramps through
 * a ChangeValueF, and the source is released only after the ramp down has finished.
 */
using System;
using UnityEngine;
using CustomUtil;

public class Weather : MonoBehaviour
{
    public enum RainType
    {
	    light,
        heavy,
        snow
    }

    public RainType type;
    public bool     withShade;
    public bool     withLightning;

    public float    rainStartTimer;

    public Vector2 playTime;
    public Vector2 rainDelay;
    public Vector2 flashDelay;
	
	public ShadeBase shade;
	public ShadeBase lightning;
    public ParticleSystem lightRain;
    public ParticleSystem heavyRain1;
    public ParticleSystem heavyRain2;
    public ParticleSystem snow;
    public ParticleSystem psLightRays;
	
	public float	    upSpeed;
	public float	    downSpeed;
	public float	    rainTimer;
	bool	        	runned;
	/// <summary>
	/// -1 means no sound source is held; snow never takes one.
	/// </summary>
	int					audioSourceId;
	public float		flashTimer;
	ChangeValueF		rainVolume;

	void Start()
	{
		shade.Init();
		lightning.Init();
	    rainVolume = new ChangeValueF(0.5f, SetRainVolume);
		shade.AlphaSpeed = 0.4f;
		// A positive preset start time is kept; otherwise a random one within rainDelay is drawn.
		if(rainStartTimer <= 0f)
            rainStartTimer = UnityEngine.Random.Range(rainDelay.x, rainDelay.y);
	}
	
	void Update()
	{
	    if(runned)
		{
		    rainTimer -= dMain.dt;
			if(rainTimer <= 0f)
			{
				Stop();
			}
			
			if(withLightning)
			{
			    flashTimer -= dMain.dt;
				if(flashTimer <= 0f)
					Flash();
			}
		}
		else
		{
		    rainStartTimer -= dMain.dt;
			if(rainStartTimer <= 0f)
			{
				Run();
			}
		}

		// Complete becomes -1 only after the ramp to 0 started in Stop; resetting the id keeps the
		// source from being stopped twice.
		if(rainVolume.Complete == -1 && audioSourceId > -1)
		{
		    Effect.Instance.Stop(audioSourceId);
			audioSourceId = -1;
		}
		
		rainVolume.UpdateVal(dMain.npDt);
		shade.UpdateAlpha(dMain.npDt);
		lightning.UpdateAlpha(dMain.npDt);
	}

	public void Run()
	{
	    runned = true;
		rainTimer = UnityEngine.Random.Range(playTime.x, playTime.y);
		flashTimer = UnityEngine.Random.Range(flashDelay.x, flashDelay.y);
        if(psLightRays != null)
            psLightRays.Stop();

        if(type == RainType.light)
        {
            lightRain.Play();
		    audioSourceId = Effect.Instance.Play(Effect.sn.rain, true);
        }
		else
		if(type == RainType.heavy)
        {
            heavyRain1.Play();
            heavyRain2.Play();
		    audioSourceId = Effect.Instance.Play(Effect.sn.rainHeavy, true);
		}
        else
        if(type == RainType.snow)
        {
            snow.Play();
            audioSourceId = -1;
        }

		// Volume rises from 0 at 0.5 per second, reaching full after 2 seconds.
		rainVolume.Value = 0f;
		rainVolume.Change(1f);
		if(withShade)
		    shade.Show(null);
	}
	
	public void Stop()
	{
	    runned = false;
        if(psLightRays != null)
            psLightRays.Play();

        if(type == RainType.light)
            lightRain.Stop();
        else
        if(type == RainType.heavy)
        {
            heavyRain1.Stop();
            heavyRain2.Stop();
        }
        else
        if(type == RainType.snow)
        {
            snow.Stop();
        }

        if(withShade)
		    shade.Hide(null);
		rainStartTimer = UnityEngine.Random.Range(rainDelay.x, rainDelay.y);
		// Snow holds no source, so no ramp is started.
		if(audioSourceId > -1)
		    rainVolume.Change(0f);
	}
	
	void SetRainVolume(float val)
	{
		if(audioSourceId > -1)
		    Effect.Instance.SetSourceVolume(audioSourceId, val);
	}

	void Flash()
	{
		flashTimer = UnityEngine.Random.Range(flashDelay.x, flashDelay.y);
		
		lightning.Show(OnLightningShow);

		// Integer Range excludes 50, so 49 of the 100 possible values choose the first thunder
		// sound.
		if(UnityEngine.Random.Range(-50, 50) > 0)
		    Effect.Instance.Play(Effect.sn.thunder1);
		else
		    Effect.Instance.Play(Effect.sn.thunder2);
		
		// Set after Show but before the next UpdateAlpha, so the rise uses upSpeed;
		// OnLightningShow switches to downSpeed for the fall.
		lightning.AlphaSpeed = upSpeed;
	}
	
	void OnLightningShow()
	{
		lightning.Hide(null);
		lightning.AlphaSpeed = downSpeed;
	}
}
