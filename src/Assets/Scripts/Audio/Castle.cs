/*
 * Sets two wheel animations, a bird and four flags by step. Steps 1 to 4 play the wheels, the bird
 * joins from step 2, flags 1 and 2 from step 3, and flags 3 and 4 at step 4. Any other step stops
 * the wheels and turns off the bird and all flags. Each flag has its own helper that passes a
 * fixed number to Env.flagOn.
 */
using UnityEngine;

public class Castle : Env {

	protected override void setStep(int st) {
		base.setStep (st);
		
		switch (step) {
		case 1:
			if(wheel1 != null) wheel1.animation.Play();
			if(wheel2 != null) wheel2.animation.Play();
			if(bird != null) goAniOff (bird);
			
			if(flag1 != null) goAniOff (flag1);
			if(flag2 != null) goAniOff (flag2);
			if(flag3 != null) goAniOff (flag3);
			if(flag4 != null) goAniOff (flag4);
			break;
		case 2:
			if(wheel1 != null) wheel1.animation.Play();
			if(wheel2 != null) wheel2.animation.Play();
			if(bird != null) goAniOn (bird);
			
			if(flag1 != null) goAniOff (flag1);
			if(flag2 != null) goAniOff (flag2);
			if(flag3 != null) goAniOff (flag3);
			if(flag4 != null) goAniOff (flag4);
			break;
		case 3:
			if(wheel1 != null) wheel1.animation.Play();
			if(wheel2 != null) wheel2.animation.Play();
			// From step 3 the bird is turned on only if it is inactive, so a bird already running
			// from step 2 is left as is.
			if(bird != null && !bird.activeSelf) goAniOn (bird);
			
			if(flag1 != null) flag1On();
			if(flag2 != null) flag2On();
			if(flag3 != null) goAniOff (flag3);
			if(flag4 != null) goAniOff (flag4);
			break;
		case 4:
			if(wheel1 != null) wheel1.animation.Play();
			if(wheel2 != null) wheel2.animation.Play();
			if(bird != null && !bird.activeSelf) goAniOn (bird);
			
			// At step 4, flags 1 and 2 are turned on only if inactive, while flags 3 and 4 are
			// always turned on.
			if(flag1 != null && !flag1.activeSelf) flag1On();
			if(flag2 != null && !flag2.activeSelf) flag2On();
			if(flag3 != null) flag3On();
			if(flag4 != null) flag4On();
			break;
		default:
			if(wheel1 != null) wheel1.animation.Stop();
			if(wheel2 != null) wheel2.animation.Stop();
			if(bird != null) goAniOff (bird);
			if(flag1 != null) goAniOff (flag1);
			if(flag2 != null) goAniOff (flag2);
			if(flag3 != null) goAniOff (flag3);
			if(flag4 != null) goAniOff (flag4);
			break;
		}
	}

	private GameObject wheel1;
	private GameObject wheel2;
	private GameObject flag1;
	private GameObject flag2;
	private GameObject flag3;
	private GameObject flag4;
	private GameObject bird;
	
	/// <summary>
	/// The numbers passed are 0, 1, 3 and 4 for flags 1 to 4.
	/// </summary>
	private void flag1On() {
		Env.flagOn (flag1, 0f);
	}
	
	private void flag2On() {
		Env.flagOn (flag2, 1f);
	}
	
	private void flag3On() {
		Env.flagOn (flag3, 3f);
	}
	
	private void flag4On() {
		Env.flagOn (flag4, 4f);
	}
	
	
	void Awake () {
		Transform tr = transform;
		// The wheels are the children Vint1 and Vint2, and the bird is bird2.
		wheel1 = tr.Find("Vint1").gameObject;
		wheel2 = tr.Find("Vint2").gameObject;
		bird = tr.Find("bird2").gameObject;
		
		flag1 = tr.Find("FlagFXtest1").gameObject;
		flag2 = tr.Find("FlagFXtest2").gameObject;
		flag3 = tr.Find("FlagFXtest3").gameObject;
		flag4 = tr.Find("FlagFXtest4").gameObject;
	}
}
