/*
 * Moves an effect upward at SPEED units per second. timeout seconds after Start, it removes the
 * effect's UIPanel from the fight screen and destroys the effect.
 */
using System;
using UnityEngine;

public class EffectDestroyer : MonoBehaviour {
	public static readonly float SPEED = 0.25f;

	public double timeout = 5.0;
	private long timeDestroy = 0;
	private Transform tr;

	void Start() {
		destroy();
	}

	void LateUpdate() {
		// Zero means no countdown is pending. It is reset after destruction so the removal runs
		// only once.
		if(timeDestroy == 0) {
			return;
		}
		if(DateTime.Now.Ticks > timeDestroy) {
			ScreenFight.Instance.removePanel(GetComponent<UIPanel>());
			Destroy(tr.gameObject);
			timeDestroy = 0;
			return;
		}
		tr.position = new Vector3(tr.position.x, tr.position.y + (SPEED * Time.deltaTime), tr.position.z);
	}

	/// <summary>
	/// Calling this again restarts the countdown from the current time.
	/// </summary>
	public void destroy() {
		timeDestroy = DateTime.Now.AddSeconds(timeout).Ticks;
	}

	void Awake() {
		tr = transform;
	}
}
