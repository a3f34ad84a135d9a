/// <summary>
/// Environment whose detail level drives a ghost animation and two particle systems: level 1
/// animates only the ghost, level 2 adds Particle System1, level 3 adds Particle System2, and any
/// other level turns all three off.
/// </summary>
public class DeadCity : Env
{
	private UnityEngine.ParticleSystem ps1;
	private UnityEngine.ParticleSystem ps2;
	private UnityEngine.GameObject ghost;

	protected override void setStep (int st)
	{
		base.setStep (st);
		switch (step) {
		case 1:
			if (ghost != null) {
				goAniOn (ghost);
			}
			if (ps1 != null) {
				psOff (ps1);
			}
			if (ps2 != null) {
				psOff (ps2);
			}
			break;
		case 2:
			if (ghost != null) {
				goAniOn (ghost);
			}
			if (ps1 != null) {
				psOn (ps1);
			}
			if (ps2 != null) {
				psOff (ps2);
			}
			break;
		case 3:
			if (ghost != null) {
				goAniOn (ghost);
			}
			if (ps1 != null) {
				psOn (ps1);
			}
			if (ps2 != null) {
				psOn (ps2);
			}
			break;
		default:
			if (ghost != null) {
				goAniOff (ghost);
			}
			if (ps1 != null) {
				psOff (ps1);
			}
			if (ps2 != null) {
				psOff (ps2);
			}
			break;
		}
	}

	/// <summary>
	/// Runs before the base Start, so these children are found before any level is applied.
	/// </summary>
	void Awake()
	{
		var tr = transform;
		ghost = tr.Find ("Ghost").gameObject;
		ps1 = tr.Find ("Particle System1").particleSystem;
		ps2 = tr.Find ("Particle System2").particleSystem;
	}

}
