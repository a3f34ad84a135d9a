/*
 * Adds bats, rain and smoke one by one as the step rises: step 1 bat1, step 2 bats 1 and 2, step 3
 * all three, step 4 adds rain, step 5 adds smoke. Any other step turns everything off. Rain is a
 * GameObject whose three particle systems are started or stopped together.
 */
using UnityEngine;


public class Cemetery : Env {
	
	private GameObject bat1;
	private GameObject bat2;
	private GameObject bat3;
	
	private GameObject rain;
	private ParticleSystem smoke;

	protected override void setStep(int st) {
		base.setStep (st);

		switch (step) {
		case 1:
			if(bat1 != null) Cemetery.goAniOn (bat1);
			if(bat2 != null) goAniOff (bat2);
			if(bat3 != null) goAniOff (bat3);
			
			if(rain != null) rainOff ();
			if(smoke != null) psOff (smoke);
			break;
		case 2:
			if(bat1 != null) goAniOn (bat1);
			if(bat2 != null) goAniOn (bat2);
			if(bat3 != null) goAniOff (bat3);
			
			if(rain != null) rainOff ();
			if(smoke != null) psOff (smoke);
			break;
		case 3:
			if(bat1 != null) goAniOn (bat1);
			if(bat2 != null) goAniOn (bat2);
			if(bat3 != null) goAniOn (bat3);
			
			if(rain != null) rainOff ();
			if(smoke != null) psOff (smoke);
			break;
		case 4:
			if(bat1 != null) goAniOn (bat1);
			if(bat2 != null) goAniOn (bat2);
			if(bat3 != null) goAniOn (bat3);
			
			if(smoke != null) psOff (smoke);
			if(rain != null) rainOn ();
			break;
		case 5:
			if(bat1 != null) goAniOn (bat1);
			if(bat2 != null) goAniOn (bat2);
			if(bat3 != null) goAniOn (bat3);
			
			if(smoke != null) psOn (smoke);
			if(rain != null) rainOn ();
			break;
		default:
			if(bat1 != null) goAniOff (bat1);
			if(bat2 != null) goAniOff (bat2);
			if(bat3 != null) goAniOff (bat3);

			if(rain != null) rainOff ();
			if(smoke != null) psOff (smoke);
			break;
		}

	}

	/// <summary>
	/// The rain object is activated before its three systems are played.
	/// </summary>
	private void rainOn() {
		rain.SetActive (true);
	
		ParticleSystem[] pss = getRain ();
		foreach(ParticleSystem p in pss) {
			p.Play();
		}
	}
	
	/// <summary>
	/// Clear removes the particles already emitted, so none are left when the rain is next
	/// activated. The object is deactivated last.
	/// </summary>
	private void rainOff() {
		
		ParticleSystem[] pss = getRain ();
		foreach(ParticleSystem p in pss) {
			p.Stop();
			p.Clear();
		}
		rain.SetActive (false);
	}

	/// <summary>
	/// A new array is built on each call: the children Rain and Bounce plus the rain object's own
	/// system. It needs rain to be non-null.
	/// </summary>
	private ParticleSystem[] getRain() {
		Transform tr = rain.transform;

		return new ParticleSystem[] {
			tr.Find ("Rain").particleSystem,
			tr.Find ("Bounce").particleSystem,
			rain.particleSystem
		};
	}
	
	void Awake () {
		Transform tr = transform;
		bat1 = tr.Find("Bat1").gameObject;
		bat2 = tr.Find("Bat2").gameObject;
		bat3 = tr.Find("Bat3").gameObject;

		// Rain and smoke are found by child name.
		rain = tr.Find ("CFXM2_RainLight").gameObject;
		smoke = tr.Find ("Smoke_Graveyard").particleSystem;
	}
}
