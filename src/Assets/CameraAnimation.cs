using System.Collections;

using UnityEngine;

// on the fight camera: shakes it on a hit, swings it towards a super blow
public class CameraAnimation : MonoBehaviour {
	private const float JOLT = 0.05f;
	private const float JOLT_TIME = 0.3f;
	private const float SWING = 0.3f;
	private const float SWING_TIME = 0.6f;

	private static CameraAnimation instance;
	private Vector3 home;

	public static void jolting() {
		play(new Vector3(JOLT, JOLT), JOLT_TIME, true);
	}

	public static void superLeft() {
		play(new Vector3(-SWING, 0), SWING_TIME, false);
	}

	public static void superRight() {
		play(new Vector3(SWING, 0), SWING_TIME, false);
	}

	private static void play(Vector3 amplitude, float time, bool shake) {
		if (instance != null) {
			instance.StopAllCoroutines();
			instance.transform.localPosition = instance.home;
			instance.StartCoroutine(instance.move(amplitude, time, shake));
		}
	}

	private IEnumerator move(Vector3 amplitude, float time, bool shake) {
		float start = Time.time;
		while (Time.time - start < time) {
			float k = (Time.time - start) / time;
			// a shake changes sign every frame and fades; a swing goes out and back
			float f = shake ? (Time.frameCount % 2 == 0 ? 1 - k : k - 1) : Mathf.Sin(k * Mathf.PI);
			transform.localPosition = home + amplitude * f;
			yield return null;
		}
		transform.localPosition = home;
	}

	private void Awake() {
		instance = this;
		home = transform.localPosition;
	}

	private void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}
}
