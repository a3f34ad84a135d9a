/*
 * Environment with two ash smoke systems, AshesSmoke2 alone at level 1, both at level 2 and
 * neither otherwise, that also gives children named kour a scrolling shader.
 */
using UnityEngine;

public class Ruin : Env
{
	private ParticleSystem smoke1;
	private ParticleSystem smoke2;

	protected override void setStep (int st)
	{
		base.setStep (st);
		switch (step) {
		case 1:
			if (smoke1 != null) {
				psOff (smoke1);
			}
			if (smoke2 != null) {
				psOn (smoke2);
			}
			break;
		case 2:
			if (smoke1 != null) {
				psOn (smoke1);
			}
			if (smoke2 != null) {
				psOn (smoke2);
			}
			break;
		default:
			if (smoke1 != null) {
				psOff (smoke1);
			}
			if (smoke2 != null) {
				psOff (smoke2);
			}
			break;
		}
	}

	void Awake()
	{
		var tr = transform;
		smoke1 = tr.Find ("AshesSmoke1").particleSystem;
		smoke2 = tr.Find ("AshesSmoke2").particleSystem;
		// When this shader is not in the build, Find returns null and the kour children keep their
		// own shader.
		Shader shader = Shader.Find ("MADFINGER/Environment/Scroll 2 Layers Sine AlphaBlended");
		if (shader != null) {
			foreach (Transform child in tr) {
				if ("kour".Equals(child.name)){
					child.renderer.material.shader = shader;
				}
			}
		}
	}

}
