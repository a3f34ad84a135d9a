/*
 * Environment with a bird, a ship and a smoke particle system: level 1 animates the bird, level 2
 * adds the ship, level 3 adds the smoke, and any other level turns all three off.
 */
using UnityEngine;

public class Hutor2 : Env
{
	private ParticleSystem smoke;
	private GameObject bird;
	private GameObject ship;

	protected override void setStep (int st)
	{
		base.setStep (st);
		switch (step) {
		case 1:
			if (bird != null) {
				goAniOn (bird);
			}
			if (ship != null) {
				goAniOff (ship);
			}
			if (smoke != null) {
				psOff (smoke);
			}
			break;
		case 2:
			// The activeSelf checks skip goAniOn for a bird or ship that is already showing from a
			// lower level.
			if (bird != null && !bird.activeSelf) {
				goAniOn (bird);
			}
			if (ship != null && !ship.activeSelf) {
				goAniOn (ship);
			}
			if (smoke != null) {
				psOff (smoke);
			}
			break;
		case 3:
			if (bird != null && !bird.activeSelf) {
				goAniOn (bird);
			}
			if (ship != null && !ship.activeSelf) {
				goAniOn (ship);
			}
			if (smoke != null) {
				psOn (smoke);
			}
			break;
		default:
			if (ship != null) {
				goAniOff (ship);
			}
			if (bird != null) {
				goAniOff (bird);
			}
			if (smoke != null) {
				psOff (smoke);
			}
			break;
		}
	}

	void Awake()
	{
		var tr = transform;
		ship = tr.Find ("Ship").gameObject;
		bird = tr.Find ("bird2").gameObject;
		smoke = tr.Find ("Particle System").particleSystem;
	}

}
