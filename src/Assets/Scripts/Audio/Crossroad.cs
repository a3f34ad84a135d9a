/*
 * Animates one bird, the child named bird2, only at step 1 and turns it off at every other step.
 */
using UnityEngine;

public class Crossroad : Env {
	protected override void setStep(int st) {
		base.setStep (st);
		
		switch (step) {
		case 1:
			if(bird != null) goAniOn (bird);
			break;
		default:
			if(bird != null) goAniOff (bird);
			break;
		}
	}
	
	private GameObject bird;
	
	void Awake () {
		Transform tr = transform;
		bird = tr.Find("bird2").gameObject;
	}
}
