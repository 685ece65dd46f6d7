/*
 * Provide small frame-driven helpers that advance only when their update method is called each
 * frame with the elapsed time. ChangeValueF moves a float toward a target at a fixed rate and
 * passes each new value to a setter callback. CurveAnim samples an AnimationCurve over time, with
 * an optional start delay and repeat cooldown. PSController scales the emission of a particle
 * hierarchy. BuildProcess steps through a list of sprite ids and cross-fades two overlaid sprites
 * by driving its own ChangeValueF.
 */
using System;

using UnityEngine;
using CustomUtil;

namespace CustomUtil
{
	[Serializable]
	public class ChangeValueF
    {
        /// <summary>
        /// Invoked when the target is reached, before the setter receives the final value.
        /// </summary>
        public Action	OnComplete;
		private float	toVal;
		private float	val;
		/// <summary>
		/// Direction of travel: 1 rising, -1 falling, 0 idle. compl records how the last change
		/// ended: 1 reached from below, -1 reached from above, 0 still moving or reset.
		/// </summary>
		private int		up;
		private int		compl;
        private float   speed;
		private Action<float> ChangeVal;
		
		public ChangeValueF(float changeSpeed, Action<float> SetFunc)
		{
			speed = changeSpeed;
			ChangeVal = SetFunc;
			// Starts at 1 with no target, so nothing moves until Change is called; callers that
			// fade in set Value to 0 first.
			val = 1.0f;
			up = 0;
			compl = 0;
		}
		
        public float Speed
        {
            set { speed = value; }
        }

		public void UpdateVal(float dt)
		{
		  	if(up == 1)
			{
				// Example: speed 0.5 and dt 0.1 add 0.05 per update, so going from 0 to 1 takes 20
				// updates.
				val += speed * dt;
				if(val >= toVal)
				{
					val = toVal;
					up = 0;
					compl = 1;
                    if(OnComplete != null)
                       OnComplete();
				}
				ChangeVal(val);
			}
			else
			if(up == -1)
			{
				val -= speed * dt;
				if(val <= toVal)
				{
					val = toVal;
					up = 0;
					compl = -1;
                    if(OnComplete != null)
					   OnComplete();
				}
				ChangeVal(val);
			}
		}
		
		public void Change(float newValue)
		{
		    // Ignored when already at and aiming for newValue, so repeated calls do not clear
		    // Complete.
		    if(newValue == val && newValue == toVal)
				return;
				
			toVal = newValue;
			
			if(toVal == val)
			{
				up = 0;
			}
			else
			if(toVal - val > 0.0f)
			{
				up = 1;
			}
			else
			{
				up = -1;
			}
			compl = 0;
		}
		
		public int Complete
		{
			get { return compl; }
		}
		
		public float Value
		{
			get { return val; }
			set 
			{
				// Jumps directly without touching direction or target, so a pending change
				// continues from here on the next update.
				val = value;
				compl = 0;
				ChangeVal(val);
			}
		}
    }

    public class CurveAnim
    {
        Action	<float> SetValue;
		
		AnimationCurve	curve;
		float	length;
	
		float	timer;
        float   coolDown;
		float	cdTime;
		bool	played;
		
		public CurveAnim(AnimationCurve _curve, Action<float> SetFunc)
		{
			curve = _curve;
		    SetValue = SetFunc;
			// Length is the time of the last key, so the curve needs at least one key.
			length = curve.keys[curve.length-1].time;
		}

        public void Play() { Play(-1f, -1f); }
		/// <summary>
		/// A negative withDelay starts at once and a positive one waits that long first. After each
		/// run coolDown takes cd, so a positive cd repeats the animation every cd seconds and a
		/// non-positive cd ends it.
		/// </summary>
		public void Play(float cd, float withDelay)
		{
		    SetValue(curve.Evaluate(0f));
			timer = 0f;
            coolDown = withDelay;
			cdTime = cd;
			if(coolDown < 0f)
				played = true;
			else
				played = false;
		}

        public void Update(float dt)
		{
		    if(played)
			{
				timer += dt;
				if(timer >= length)
				{
					played = false;
					coolDown = cdTime;
					// The final sample uses the exact end time, so an overshooting dt still lands
					// on the last key.
					SetValue(curve.Evaluate(length));
				}
				else
					SetValue(curve.Evaluate(timer));
			}
			else if(coolDown > 0f)
			{
				coolDown -= dt;
				if(coolDown <= 0f)
				{
					played = true;
					timer = 0f;
				}
			}
		}
	}

    public class PSController
    {
		public ParticleSystem[] ps;
		public float[]	startEmissionRate;
		float val;
		
		public PSController(GameObject rootPs)
		{
			ps = rootPs.GetComponentsInChildren<ParticleSystem>();

			// Rates are captured once here as the full-scale baseline that EmissionRate
			// multiplies.
			startEmissionRate = new float[ps.Length];
			for(int a = 0; a < ps.Length; a++)
			{
				startEmissionRate[a] = ps[a].emissionRate;
			}
		}
		
		public void Play()
		{
			for(int a = 0; a < ps.Length; a++)
			{
				ps[a].Play();
			}
		}
		
		public void Stop()
		{
			for(int a = 0; a < ps.Length; a++)
			{
				ps[a].Stop();
			}
		}
		
		public float EmissionRate
		{
			set
			{
				// Clamped to 0..1; for example, a baseline of 40 with value 0.25 gives 10.
				val = value;
				
				if(val < 0f)
					val = 0f;
				else
				if(value > 1f)
					val = 1f;

				for(int a = 0; a < ps.Length; a++)
				{
				    ps[a].emissionRate = startEmissionRate[a] * val;
				}
			}
		}
	}

    /// <summary>
    /// Cross-fades sprOver in over sprUnder for each consecutive pair of ids; Build needs at least
    /// two ids.
    /// </summary>
    public class BuildProcess
    {
		tk2dSprite sprUnder, sprOver;
		
		public bool hideOld;
		/// <summary>
		/// When set, each completed step pauses until Resume is called.
		/// </summary>
		public bool pausedAfterStateComplete;
		
		float buildTime;
		int[] sprId;
		Action OnComplete;
		
		ChangeValueF alpha;
		
		bool paused;
		int statesNum;
		int state;
		float timer;
		float timePerState;
		float progrTimer;
		
		public BuildProcess(tk2dSprite spr1, tk2dSprite spr2, float time, int[] si, Action onComplete)
		{
			sprUnder = spr1;
			sprOver = spr2;
			buildTime = time;
			sprId = si;
			OnComplete = onComplete;
			alpha = new ChangeValueF(1f, SetAlpha);
			state = -1;
			hideOld = true;
			pausedAfterStateComplete = false;
			
			// N ids give N-1 transitions; for example, 4 ids and time 3 give three 1-second fades.
			statesNum = sprId.Length - 1;
			timePerState = buildTime / (float)statesNum;
		}
		
		public float Progress
		{
			get { return Mathf.Clamp01(progrTimer / buildTime); }
		}
		
		public int State
		{
			get { return state; }
		}
		
		public void Build()
		{
			sprUnder.spriteId = sprId[0];
			sprOver.spriteId = sprId[1];
			sprUnder.renderer.enabled = true;
			sprOver.renderer.enabled = true;
			progrTimer = 0f;
			timer = 0f;
			state = 0;
			paused = false;
			
			// The fade speed makes one full 0-to-1 fade span exactly one state.
			alpha.Value = 0f;
			alpha.Change(1f);
			alpha.Speed = 1f / timePerState;
		}
		
		public void Resume()
		{
			paused = false;
		}
		
		public void Update(float dt)
		{
			if(state < 0 || paused)
				return;
			
			timer += dt;
			progrTimer += dt;
			alpha.UpdateVal(dt);

			if(timer >= timePerState)
			{
				timer -= timePerState;
				state++;

                // The id that was fading in becomes the base, and the next id starts fading in
                // over it.
                sprUnder.spriteId = sprId[state];
				alpha.Value = 0f;
				
				// After the last transition the overlay is hidden and state returns to -1, so
				// Update does nothing until Build is called again.
				if(state >= statesNum)
				{
					sprOver.renderer.enabled = false;
					state = -1;
					OnComplete();
				}
				else
				{
					sprOver.spriteId = sprId[state + 1];
				    alpha.Value = 0f;
				    alpha.Change(1f);
					if(pausedAfterStateComplete)
						paused = true;
				}
			}
		}
		
		void SetAlpha(float val)
		{
			// With hideOld the base fades out as the overlay fades in, so the two alphas always
			// sum to 1.
			if(hideOld)
                sprUnder.color = new Color(1f, 1f, 1f, 1f-val);
			
            sprOver.color = new Color(1f, 1f, 1f, val);
		}
	}
}
