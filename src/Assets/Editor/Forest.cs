/// <summary>
/// Environment that shows one more bird per detail level: level 1 animates bird1, level 2 adds
/// bird2, level 3 adds bird3, and any other level hides all three.
/// </summary>
public class Forest : Env
{
	private UnityEngine.GameObject bird1;
	private UnityEngine.GameObject bird2;
	private UnityEngine.GameObject bird3;

	protected override void setStep (int st)
	{
		base.setStep (st);
		switch (step) {
		case 1:
			if (bird1 != null) {
				goAniOn (bird1);
			}
			if (bird2 != null) {
				goAniOff (bird2);
			}
			if (bird3 != null) {
				goAniOff (bird3);
			}
			break;
		case 2:
			// The activeSelf checks skip goAniOn for a bird that is already showing from a lower
			// level.
			if (bird1 != null && !bird1.activeSelf) {
				goAniOn (bird1);
			}
			if (bird2 != null) {
				goAniOn (bird2);
			}
			if (bird3 != null) {
				goAniOff (bird3);
			}
			break;
		case 3:
			if (bird1 != null && !bird1.activeSelf) {
				goAniOn (bird1);
			}
			if (bird2 != null && !bird2.activeSelf) {
				goAniOn (bird2);
			}
			if (bird3 != null) {
				goAniOn (bird3);
			}
			break;
		default:
			if (bird1 != null) {
				goAniOff (bird1);
			}
			if (bird2 != null) {
				goAniOff (bird2);
			}
			if (bird3 != null) {
				goAniOff (bird3);
			}
			break;
		}
	}

	void Awake()
	{
		var tr = transform;
		// These are bound in Awake, before the base Start applies a level.
		bird1 = tr.Find ("bird1").gameObject;
		bird2 = tr.Find ("bird2").gameObject;
		bird3 = tr.Find ("bird3").gameObject;
	}

}
