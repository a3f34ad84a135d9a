/*
 * Turns on more birds and smoke as the step rises: step 1 starts bird1, step 2 both birds, step 3
 * adds smoke2 and step 4 adds smoke1. Any other step, such as 0 or 5, turns everything off.
 * Children are found by name in Awake.
 */
using UnityEngine;

public class Canyon : Env {

	protected override void setStep(int st) {
		base.setStep (st);
		
		switch (step) {
		case 1:
			if(bird1 != null) goAniOn (bird1);
			if(bird2 != null) goAniOff (bird2);
			if(smoke1 != null) psOff (smoke1);
			if(smoke2 != null) psOff (smoke2);
			break;
		case 2:
			if(bird1 != null) goAniOn (bird1);
			if(bird2 != null) goAniOn (bird2);
			if(smoke1 != null) psOff (smoke1);
			if(smoke2 != null) psOff (smoke2);
			break;
		case 3:
			if(bird1 != null) goAniOn (bird1);
			if(bird2 != null) goAniOn (bird2);
			if(smoke1 != null) psOff (smoke1);
			if(smoke2 != null) psOn (smoke2);
			break;
		case 4:
			if(bird1 != null) goAniOn (bird1);
			if(bird2 != null) goAniOn (bird2);
			if(smoke1 != null) psOn (smoke1);
			if(smoke2 != null) psOn (smoke2);
			break;
		default:
			if(smoke1 != null) psOff (smoke1);
			if(smoke2 != null) psOff (smoke2);
			
			if(bird1 != null) goAniOff (bird1);
			if(bird2 != null) goAniOff (bird2);
			break;
		}
	}
	
	private ParticleSystem smoke1;
	private ParticleSystem smoke2;
	
	private GameObject bird1;
	private GameObject bird2;
	
	void Awake () {
		Transform tr = transform;
		bird1 = tr.Find ("bird1").gameObject;
		bird2 = tr.Find ("bird2").gameObject;
		
		// The particleSystem shortcut gives null if the child has no ParticleSystem, which the
		// null checks in setStep allow for.
		smoke1 = tr.Find ("CanyonSmoke1").particleSystem;
		smoke2 = tr.Find ("CanyonSmoke2").particleSystem;
	}
}
