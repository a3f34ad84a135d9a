/*
 * Sets a child particle system and a real-time light by step: steps 1 and 2 run the particles,
 * only step 2 lights the lamp, and any other step turns both off.
 */
using UnityEngine;

public class Canalizacia : Env {

	private ParticleSystem ps;

	private GameObject rtLight1;

	protected override void setStep(int st) {
		base.setStep (st);
		
		switch (step) {
		case 1:
			if(rtLight1 != null) rtLight1.SetActive(false);
			if(ps != null) Canalizacia.psOn(ps);
			break;
		case 2:
			if(rtLight1 != null) rtLight1.SetActive(true);
			if(ps != null) Canalizacia.psOn(ps);
			break;
		default:
			if(rtLight1 != null) rtLight1.SetActive(false);
			psOff(ps);
			break;
		}
	}
	
	void Awake () {
		Transform tr = transform;
		ps = tr.Find ("Particle System").GetComponent<ParticleSystem> ();

		rtLight1 = tr.Find ("RealTime1").gameObject;
	}
}
