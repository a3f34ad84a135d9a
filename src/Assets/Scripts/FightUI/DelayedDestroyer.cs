/*
 * Counts timeout down once per frame and destroys the GameObject when it drops below zero, so the
 * default 10 takes eleven frames.
 */
using UnityEngine;

public class DelayedDestroyer : MonoBehaviour {
	public int timeout = 10;

	void Update() {
		if((--timeout) < 0) {
			Destroy(transform.gameObject);
		}
	}
}
