/*
 * Plays this object's animation and particles when its target place allows an attack. Attack
 * breaks the target's house and ParticleOff stops the particles.
 */
using UnityEngine;

public class AttackHouse : MonoBehaviour 
{
	private Animation anim;
	private ParticleSystem ps;
    public FreePlace target;

	public void GoToAttack()
	{
		if (target.CanAttack)
		{
			anim.Play();
			ps.Play();
		}
	}
    void Awake()
    {
		anim = GetComponent<Animation>();
		ps = GetComponent<ParticleSystem>();
    }


	private void Attack()
    {
		target.TryToBreakHouse(true);
	}

	private void ParticleOff()
	{
		ps.Stop(true);
	}
}
