/*
 * Runs a timed rental-rate bonus. ActivateRentaRate starts a countdown of durationRentaRate
 * seconds and shows the speed icon and progress bar. Update drains the countdown by dMain.dt and
 * hides both once it runs out.
 */
using UnityEngine;

public class Bonus : MonoBehaviour 
{
	public static Bonus Instance;

	public bool isRentaRate;
	public float rentaTime;
	public float durationRentaRate;

	public tk2dSprite sprSpeed;

	public dProgress progrSpeed;

	float timerRR;



	Color colEnable = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	Color colDisable = new Color(0.5f, 0.5f, 0.5f, 1.0f);



	public void ActivateRentaRate()
	{
		isRentaRate		= true;
		// Calling this while the bonus is already active restarts the full duration.
		timerRR			= durationRentaRate;
		RRVisible		= true;
	}



	bool RRVisible
	{
		set
		{
			progrSpeed.Visible = value;
			sprSpeed.renderer.enabled = value;
		}
	}



	void Start()
	{
		Instance            = this;
		timerRR				= 0.0f;
		isRentaRate			= false;
		RRVisible			= false;
		sprSpeed.color		= colDisable;
		progrSpeed.Progress = 0.0f;
	}

	void Update()
	{
		if (isRentaRate)
		{
			sprSpeed.color = colEnable;

			if (timerRR > 0.0f)
			{
				timerRR -= dMain.dt;
				if (timerRR <= 0.0f)
				{
					isRentaRate		= false;
					timerRR			= 0.0f;
					RRVisible		= false;
				}
				
				// Shows the fraction of time left; for example, 3 s left of a 12 s duration shows
				// 0.25.
				progrSpeed.Progress = (timerRR / durationRentaRate);
			}
		}
		else
		{
			sprSpeed.color = colDisable;
		}
	}
}
