/*
 * Drives three child flag effects by environment step: step 1 shows only the first flag, step 2
 * the first two, step 3 all three, and any other step turns all of them off. A flag that stays on
 * into a higher step is restarted only when its animation has stopped, so a running animation is
 * not cut short.
 */
using UnityEngine;

public class School : Env
{
    private GameObject flag1;
    private GameObject flag2;
    private GameObject flag3;

	protected override void setStep (int st)
    {
		base.setStep(st);
		switch(step)
		{
		case 1:
            if (flag1 != null)
            {
                flag1On();
            }
			if(flag2!=null)
			{
				goAniOff(flag2);
			}
			if(flag3!=null)
			{
				goAniOff(flag3);
			}
			break;
		case 2:
            // flag1.animation is checked for null before isPlaying is read, so a flag with no
            // Animation component is left as it is.
            if (flag1 != null && flag1.animation != null && !flag1.animation.isPlaying)
            {
                flag1On();
            }
			if(flag2!=null)
			{
				flag2On();
			}
			if(flag3!=null)
			{
				goAniOff(flag3);
			}
			break;		
		case 3:
            if (flag1 != null && flag1.animation != null && !flag1.animation.isPlaying)
            {
                flag1On();
            }
            if (flag2 != null && flag2.animation != null && !flag2.animation.isPlaying)
            {
                flag2On();
            }
            if (flag3 != null)
			{
				flag3On();
			}			
			break;
		default:
			if(flag1!=null)
			{
                goAniOff(flag1);
			}
			if(flag2!=null)
			{
                goAniOff(flag2);
			}
			if(flag3!=null)
			{
                goAniOff(flag3);
			}
			break;
		}
	}
	
	private void flag1On()
	{
		flagOn(flag1, 0);
	}
	
	private void flag2On()
	{
		flagOn(flag2, 1);
	}
	
	private void flag3On()
	{
		flagOn(flag3, 3);
	}

    private void Awake()
    {
        // Each named child must exist: Find returns null for a missing name, and reading
        // gameObject on it throws.
        flag1 = transform.Find("FlagFXtest1").gameObject;
        flag2 = transform.Find("FlagFXtest2").gameObject;
		flag3 = transform.Find("FlagFXtest3").gameObject;
    }
}
