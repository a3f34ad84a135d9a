/*
 * Environment with two flame particle systems: level 1 runs only Flame_2, level 2 adds Flame_1,
 * and any other level stops both.
 */
using UnityEngine;

public class Gorod2 : Env
{
	private ParticleSystem fire1;
	private ParticleSystem fire2;

	protected override void setStep (int st)
	{
		base.setStep (st);
		switch (step) {
		case 1:
			if (fire1 != null) {
				psOff (fire1);
			}
			if (fire2 != null) {
				psOn (fire2);
			}
			break;
		case 2:
			if (fire1 != null) {
				psOn (fire1);
			}
			if (fire2 != null) {
				psOn (fire2);
			}
			break;
		default:
			if (fire1 != null) {
				psOff (fire1);
			}
			if (fire2 != null) {
				psOff (fire2);
			}
			break;
		}
	}

	void Awake()
	{
		// These are bound in Awake, before the base Start applies a level.
		var tr = transform;
		fire1 = tr.Find ("Flame_1").particleSystem;
		fire2 = tr.Find ("Flame_2").particleSystem;
	}

}
