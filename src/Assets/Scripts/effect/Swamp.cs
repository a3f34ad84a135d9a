/*
 * Plays the child smoke particle system only at environment step 1 and stops it at every other
 * step.
 */
using UnityEngine;

public class Swamp : Env
{
    private ParticleSystem ps;

	protected override void setStep (int st)
	{
		base.setStep(st);
		if(step==1)
		{
			psOn(ps);
		}
		else
		{
			psOff(ps);
		}
	}

    private void Awake()
    {
        ps = transform.Find("BolotoSmoke2").particleSystem;
    }
}
