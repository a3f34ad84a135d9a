/*
 * Spawns a blood splash at a world position. show loads the prefab on its first call and caches
 * it, returning quietly if it is missing. Each copy plays its particle system and destroys itself
 * after LIFE_TIME.
 */
using System.Collections;

using UnityEngine;

// a splash of blood from the prefab Prefabs/Blood, removed after LIFE_TIME
public class Blood : MonoBehaviour {
	public const string PREFAB_PATH = "Prefabs/Blood";
	private const float LIFE_TIME = 1f;

	private static GameObject prefab;

	public static void show(Vector3 position) {
		if (prefab == null) {
			prefab = Resources.Load<GameObject>(PREFAB_PATH);
			if (prefab == null) {
				return;
			}
		}
		GameObject go = (GameObject)Instantiate(prefab, position, Quaternion.identity);
		// This adds the component only if the prefab lacks it, so the self-destroy in Start still
		// runs.
		if (go.GetComponent<Blood>() == null) {
			go.AddComponent<Blood>();
		}
	}

	private IEnumerator Start() {
		if (particleSystem != null) {
			particleSystem.Play();
		}
		yield return new WaitForSeconds(LIFE_TIME);
		Destroy(gameObject);
	}
}
