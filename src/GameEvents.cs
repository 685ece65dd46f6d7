/*
 * When useEvents is set, runs timed attack waves, one per entry of timers, with the countdown
 * shown on progr. With 16 s left, a winter level plays a blizzard. At zero the houses are
 * attacked, and 10 s later the next countdown loads. Once every entry is used, state becomes -2
 * and move plays. The countdown stands still while GameTimer is paused.
 */
using UnityEngine;

public class GameEvents : MonoBehaviour 
{
	public bool useEvents;
	public float[] timers;
	public dProgress progr;
	public AttackHouse[] attackers;
	public FreePlace[] places;
	public ParticleSystem blizzard;
	public CurveMove move;

	float curTime;
	public float timer;
	int cur;
	int state;	// -1 - no attack, 0 - wait attack, 1 - attack & pause, -2 - end

	void Start()
	{
		state = -1;
		if (useEvents)
		{
			SetTimer();
			progr.Progress = 1.0f;
		}
	}

	void Update()
	{
		if (useEvents && !GameTimer.Instance.Paused && state != -2)
		{
			timer -= dMain.dt;
			progr.Progress = timer / curTime;

			if (timer < 16.0f && state == -1)
			{
				if (LevelInfo.Instance.season == LevelInfo.seasonType.winter)
				{
					blizzard.Play();
				}
				state = 0;
			}

			if (timer <= 0.0f && state == 0)
			{
				state = 1;
				AttackHouses();
			}

			if (timer < -10.0f && state == 1)
			{
				timer = 0.0f;
				state = -1;
				SetTimer();
			}
		}
	}



	void SetTimer()
	{
		if (cur < timers.Length)
		{
			curTime = timers[cur];
			timer = timers[cur];
			cur += 1;
		}
		else
		{
			state = -2;
			move.Play();
		}
	}



	/// <summary>
	/// Desert levels call GoToAttack on every attacker, winter levels break each attackable place
	/// directly, and other seasons do nothing.
	/// </summary>
	void AttackHouses()
	{
		if (LevelInfo.Instance.season == LevelInfo.seasonType.desert)
		{
			for (int i = 0; i < attackers.Length; i++)
			{
				attackers[i].GoToAttack();
			}
		}
		else if (LevelInfo.Instance.season == LevelInfo.seasonType.winter)
		{
			for (int i = 0; i < places.Length; i++)
			{
				if (places[i].CanAttack)
				{
					places[i].TryToBreakHouse(true);
				}
			}
		}
	}
}
