/*
 * Environment with three smoke particle systems, Smokehutor, BolotoSmoke1 and BolotoSmoke2: level
 * 1 runs the first, levels 2 and 3 add the next one in turn, and any other level stops all three.
 */
using UnityEngine;

public class Hutor3 : Env
{
	private ParticleSystem smoke1;
	private ParticleSystem smoke2;
	private ParticleSystem smoke3;

	protected override void setStep (int st)
	{
		base.setStep (st);
		switch (step) {
		case 1:
			if (smoke1 != null) {
				psOn (smoke1);
			}
			if (smoke2 != null) {
				psOff (smoke2);
			}
			// UnityEngine.Object's bool conversion, like Unity's != null, is false for a missing
			// or destroyed object.
			if (smoke3) {
				psOff (smoke3);
			}
			break;
		case 2:
			// Skips psOn for a system that is already active from level 1.
			if (smoke1 != null && !smoke1.gameObject.activeSelf) {
				psOn (smoke1);
			}
			if (smoke2 != null) {
				psOn (smoke2);
			}
			if (smoke3) {
				psOff (smoke3);
			}
			break;
		case 3:
			if (smoke1 != null && !smoke1.gameObject.activeSelf) {
				psOn (smoke1);
			}
			if (smoke2 != null && !smoke2.gameObject.activeSelf) {
				psOn (smoke2);
			}
			if (smoke3) {
				psOn (smoke3);
			}
			break;
		default:
			if (smoke1 != null) {
				psOff (smoke1);
			}
			if (smoke2 != null) {
				psOff (smoke2);
			}
			if (smoke3) {
				psOff (smoke3);
			}
			break;
		}
	}

	void Awake()
	{
		var tr = transform;
		smoke1 = tr.Find ("Smokehutor").particleSystem;
		smoke2 = tr.Find ("BolotoSmoke1").particleSystem;
		smoke3 = tr.Find ("BolotoSmoke2").particleSystem;
	}

}
