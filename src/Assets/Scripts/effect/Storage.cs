/*
 * Switches three child particle systems by environment step: step 1 plays the first, step 2 the
 * first two, step 3 all three, and any other step stops all of them.
 */
using UnityEngine;

public class Storage : Env
{
	private ParticleSystem ps1;
	private ParticleSystem ps2;
	private ParticleSystem ps3;
	
	protected override void setStep (int st)
	{
		base.setStep(st);
		switch(step)
		{
		case 1:
			if(ps1!=null)
			{
				psOn(ps1);
			}
			if(ps2!=null)
			{
				psOff(ps2);
			}
			if(ps3!=null)
			{
				psOff(ps3);
			}
			break;
		case 2:
			if(ps1!=null)
			{
				psOn(ps1);
			}
			if(ps2!=null)
			{
				psOn(ps2);
			}
			if(ps3!=null)
			{
				psOff(ps3);
			}
			break;		
		case 3:
			if(ps1!=null)
			{
				psOn(ps1);
			}
			if(ps2!=null)
			{
				psOn(ps2);
			}
			if(ps3!=null)
			{
				psOn(ps3);
			}			
			break;
		default:
			if(ps1!=null)
			{
                psOff(ps1);
			}
			if(ps2!=null)
			{
                psOff(ps2);
			}
			if(ps3!=null)
			{
                psOff(ps3);
			}
			break;
		}
	}

    private void Awake()
    {
        Transform tr = transform;
        // Each system is found by its exact child name through the legacy particleSystem shortcut;
        // a missing child makes Find return null, and the property read then throws.
        ps1 = tr.Find("Particle System1").particleSystem;
        ps2 = tr.Find("Particle System2").particleSystem;
        ps3 = tr.Find("Particle System3").particleSystem;
    }
}
