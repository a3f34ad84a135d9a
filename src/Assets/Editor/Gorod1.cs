/*
 * Environment that runs the legacy particle emitters under TopSprayCenter, TopSprayL, TopSprayR
 * and TopSprayC. Level 1 runs the center spray, levels 2, 3 and 4 add L, R and C in turn, and any
 * other level stops all four. Level 4 is reached only when maxStep is at least 4, because Env's
 * search never goes past maxStep.
 */
using UnityEngine;

public class Gorod1 : Env
{
	private ParticleEmitter peCenter;
	private ParticleEmitter peL;
	private ParticleEmitter peR;
	private ParticleEmitter peC;

	protected override void setStep (int st)
	{
		base.setStep (st);
		switch (step) {
		case 1:
			if (peCenter != null) {
				peOn (peCenter);
			}
			if (peC != null) {
				peOff (peC);
			}
			if (peR != null) {
				peOff (peR);
			}
			if (peL != null) {
				peOff (peL);
			}
			break;
		case 2:
			if (peCenter != null) {
				peOn (peCenter);
			}
			if (peL != null) {
				peOn (peL);
			}
			if (peC != null) {
				peOff (peC);
			}
			if (peR != null) {
				peOff (peR);
			}
			break;
		case 3:
			if (peCenter != null) {
				peOn (peCenter);
			}
			if (peL != null) {
				peOn (peL);
			}
			if (peR != null) {
				peOn (peR);
			}
			if (peC != null) {
				peOff (peC);
			}
			break;
		case 4:
			if (peCenter != null) {
				peOn (peCenter);
			}
			if (peL != null) {
				peOn (peL);
			}
			if (peR != null) {
				peOn (peR);
			}
			if (peC != null) {
				peOn (peC);
			}
			break;
		default:
			if (peC != null) {
				peOff (peC);
			}
			if (peR != null) {
				peOff (peR);
			}
			if (peL != null) {
				peOff (peL);
			}
			if (peCenter != null) {
				peOff (peCenter);
			}
			break;
		}
	}

	void Awake()
	{
		// Runs before the base Start, so the emitters are bound before the first level is applied.
		var tr = transform;
		peCenter = tr.Find ("TopSprayCenter").particleEmitter;
		peL = tr.Find ("TopSprayL").particleEmitter;
		peR = tr.Find ("TopSprayR").particleEmitter;
		peC = tr.Find ("TopSprayC").particleEmitter;
	}

}
