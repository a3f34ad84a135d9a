/*
 * Runs one child particle system only at step 1 and turns it off at every other step; the child is
 * found by name in Awake.
 */
using UnityEngine;

public class Cave : Env {

	private ParticleSystem ps;

	protected override void setStep(int st) {
		base.setStep (st);
		
		switch (step) {
		case 1:
			if(ps != null) Cave.psOn(ps);
			break;
		default:
			if(ps != null) Cave.psOff(ps);
			break;
		}
	}
	
	void Awake () {
		Transform tr = transform;
		ps = tr.Find ("Particle System").GetComponent<ParticleSystem> ();
	}
}
