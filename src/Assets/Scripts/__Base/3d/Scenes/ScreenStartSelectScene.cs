/*
 * Loads four hero prefabs for the start selection screen into AssetBundleCache and lets callers
 * fetch them by id. Ids 0 and 2 are loaded from the bundle named by heroAB[0][0], and ids 1 and 3
 * from the bundle named by heroAB[1][0]. Each cache key is stored in prefabsKeys[id] and added to
 * keys. clearCache removes every key this scene added; it runs before each reload and when the
 * object is destroyed. A wait panel covers the loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class ScreenStartSelectScene : SceneObject
{
	/// <summary>
	/// Keys this scene added to the shared cache, so that clearCache removes only its own entries.
	/// </summary>
	private HashSet<string> keys;
	private string[] prefabsKeys;
	public IEnumerator getPrefab(int id, Action<GameObject> aPrefab)
	{
		// If the cache has no prefab under this key, all four prefabs are reloaded, not only the
		// one for id.
		GameObject result = (GameObject)AssetBundleCache.Instance.getValue(prefabsKeys[id]);
		if (!result)
		{
			IEnumerator e = loadPrefabs();
			while (e.MoveNext())
			{
				object current = e.Current;
				yield return current;
			}
		}
		result = (GameObject)AssetBundleCache.Instance.getValue(prefabsKeys[id]);
		aPrefab.Invoke(result);
	}
	private IEnumerator loadPrefabs()
	{
		Style style = ScreenUtils.getStyle();
		WaitPanel.create(ScreenManager.Instance._panelMsgBox.gameObject, style);
		clearCache();
		// Four slots, matching ids 0 to 3 filled below.
		prefabsKeys = new string[4];
		string[] ar = ScreenManager.Instance.heroAB[0];
		string assetBundleName = ar[0];
		bool isHvAsset = AssetBundleManager.isHvAsset(assetBundleName);
		AssetBundle ab = AssetBundleManager.create(assetBundleName, isHvAsset);
		if (isHvAsset)
		{
			yield return StartCoroutine(AssetBundleManager.setTexturesToMaterials(assetBundleName, ab));
		}
		Debug.Log("Heores textures setted.");
		IEnumerator e = loadPresonagePrefabAsync(ab, 0);
		while (e.MoveNext())
		{
			yield return null;
		}
		e = loadPresonagePrefabAsync(ab, 2);
		while (e.MoveNext())
		{
			yield return null;
		}
		// Each bundle is unloaded after its pair of prefabs, so only one bundle is open at a time;
		// Unload(false) keeps the loaded prefabs.
		ab.Unload(false);
		e = ScreenManager.unloadUnusedAssets();
		while (e.MoveNext())
		{
			yield return null;
		}
		ar = ScreenManager.Instance.heroAB[1];
		assetBundleName = ar[0];
		isHvAsset = AssetBundleManager.isHvAsset(assetBundleName);
		ab = AssetBundleManager.create(assetBundleName, isHvAsset);
		if (isHvAsset)
		{
			yield return StartCoroutine(AssetBundleManager.setTexturesToMaterials(assetBundleName, ab));
		}
		Debug.Log("HeoresWoman textures setted.");
		e = loadPresonagePrefabAsync(ab, 1);
		while (e.MoveNext())
		{
			yield return null;
		}
		e = loadPresonagePrefabAsync(ab, 3);
		while (e.MoveNext())
		{
			yield return null;
		}
		ab.Unload(false);
		e = ScreenManager.unloadUnusedAssets();
		while (e.MoveNext())
		{
			yield return null;
		}
		WaitPanel.destroy();
	}
	private IEnumerator loadPresonagePrefabAsync(AssetBundle ab, int id)
	{
		string[] ar = ScreenManager.Instance.heroAB[id];
		AssetBundleRequest abr = ab.LoadAsync(ar[1], typeof(GameObject));
		while (!abr.isDone)
		{
			yield return null;
		}
		// The key returned by add is what getPrefab later looks up; the cache entry records ar[0]
		// as its bundle name.
		prefabsKeys[id] = AssetBundleCache.Instance.add(ar[0], ar[1], abr.asset, 600);
		keys.Add(prefabsKeys[id]);
	}
	private IEnumerator Start()
	{
		yield return StartCoroutine(ScreenManager.unloadUnusedAssets());
		yield return StartCoroutine(loadPrefabs());
		ready = true;
	}
	private void clearCache()
	{
		prefabsKeys = null;
		if (keys != null && keys.Count > 0)
		{
			string[] array = new string[keys.Count];
			keys.CopyTo(array);
			// Copies the set into an array because remove takes a string array; clearing
			// afterwards prevents a second removal of the same keys.
			AssetBundleCache.Instance.remove(array);
			keys.Clear();
		}
		Resources.UnloadUnusedAssets();
	}
	private void Awake()
	{
		ready = false;
		keys = new HashSet<string>();
	}
	/// <summary>
	/// Releases this scene's cached prefabs when the object goes away.
	/// </summary>
	private void OnDestroy()
	{
		clearCache();
	}
	public static ScreenStartSelectScene create()
	{
		SceneObject sceneObject = SceneObject.create("ScreenStartSelectScene");
		return ((bool)sceneObject) ? ((ScreenStartSelectScene)sceneObject) : null;
	}
}
