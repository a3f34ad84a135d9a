/*
 * Environment with two birds: level 1 shows one, level 2 shows both, and any other level hides
 * both.
 */
using UnityEngine;

public class Hutor1 : Env
{
	private GameObject bird1;
	private GameObject bird2;

	protected override void setStep (int st)
	{
		base.setStep (st);
		switch (step) {
		case 1:
			// bird2 takes bird1's place when bird1 is missing, so level 1 shows one bird if either
			// exists.
			if (bird1 != null) {
				goAniOn (bird1);
				if(bird2!=null && bird2.activeSelf) {
					goAniOff (bird2);
				}
			} else if (bird2 != null) {
				goAniOn (bird2);
			}
			break;
		case 2:
			if (bird1 != null && !bird1.activeSelf) {
				goAniOn (bird1);
			}
			if (bird2 != null && !bird2.activeSelf) {
				goAniOn (bird2);
			}
			break;
		default:
			if (bird1 != null) {
				goAniOff (bird1);
			}
			if (bird2 != null) {
				goAniOff (bird2);
			}
			break;
		}
	}

	void Awake()
	{
		var tr = transform;
		bird1 = tr.Find ("bird1").gameObject;
		bird2 = tr.Find ("bird2").gameObject;
	}

}
