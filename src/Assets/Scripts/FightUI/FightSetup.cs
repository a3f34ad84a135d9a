/*
 * Prepares the fight scene in a coroutine. It loads the Appearance effect prefab into the asset
 * cache and recording its key, then loads and instantiates the location's scene prefab. After that
 * it undarkens the screen, unloads unused assets and finally sets ready. The cache keys recorded
 * in keys are removed from AssetBundleCache when the object is destroyed. Awake must run before
 * Start so that keys exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;

public class FightSetup : EpicMightMonoBehaviour {
	private List<string> keys;

	private string appearenceKey = null;
	public GameObject AppearencePrefab {
		get {
			if(appearenceKey == null) {
				return null;
			}
			return (GameObject)AssetBundleCache.Instance.getValue(appearenceKey);
		}
	}

	/// <summary>
	/// Duplicate keys are ignored, so OnDestroy removes each key only once.
	/// </summary>
	public void addKey(string key) {
		if(!keys.Contains(key)) {
			keys.Add(key);
		}
	}
		
	IEnumerator Start() {
		Style style;
		if(ScreenManager.Instance.gSize == GSize.G480) {
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
		} else {
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
		}

		AssetAsync asyn = new AssetAsync("Effects", "Appearance", typeof(GameObject));
		while(!asyn.IsDone) {
			yield return null;
		}
		// toCache may return null; in that case AppearencePrefab stays null and no key is
		// recorded.
		appearenceKey = asyn.toCache(0);
		if(appearenceKey != null) {
			addKey(appearenceKey);
		}

		int locationId = LocationManager.Instance.getSceneId(ScreenParent.getLocationId());
		GameObject prefab = null;
		yield return StartCoroutine(ScreenManager.Instance.loadScenePrefab(locationId, (value) => {prefab = value;}));
		LightmapSettings.lightmaps = null;

		yield return null;
		yield return new WaitForEndOfFrame();

		GameObject go = (GameObject)Instantiate(prefab);
		go.SetActive(true);
		ScreenParent.screenUnDark();

		yield return StartCoroutine(ScreenManager.unloadUnusedAssets());

		yield return null;

		ready = true;
	}

	void OnDestroy() {
		if(keys != null && keys.Count > 0) {
			AssetBundleCache.Instance.remove(keys);
		}
	}

	void Awake() {
		ready = false;

		keys = new List<string>(5);
	}
}
