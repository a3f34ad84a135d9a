/*
 * Environment whose single particle system is off at level 0 and on at every other level.
 */
using UnityEngine;

public class Grot : Env
{
	private ParticleSystem ps;

	protected override void setStep(int st)
	{
		base.setStep (st);
		if (step == 0) {
			psOff (ps);
		} else {
			psOn (ps);
		}
	}

	void Awake()
	{
		var tr = transform;
		ps = tr.Find ("Particle System").particleSystem;
	}

}
