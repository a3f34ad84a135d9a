/*
 * Loads a quest-giver model from an asset bundle chosen by id from ScreenManager.questGivers. It
 * places the model at a position picked by aspect ratio, rotated 180° about the up axis. It then
 * plays a voice clip and hands the model to ScreenQuestInfo.Instance, clearing the wait indicator
 * one frame later.
 */
using System.Collections;
using UnityEngine;
public class ScreenQuestInfoScene : SceneObjectWith3dModel
{
	public int id;
	private IEnumerator Start()
	{
		showWait();
		ScreenQuestInfo.Instance.object3d = null;
		float res = ScreenUtils.screenAspectRatio();
		// An aspect ratio equal to 1.33f gives (-0.95, -2.3, 2.5); every other ratio, such as
		// 1.78, gives (-1.14, -2.32, 2.5).
		Vector3 pos = ((res != 1.33f) ? new Vector3(-1.14f, -2.32f, 2.5f) : new Vector3(-0.95f, -2.3f, 2.5f));
		// An out-of-range id falls back to 0; for example, -1 or questGivers.Length both select
		// the first quest giver.
		if (id < 0 || id >= ScreenManager.Instance.questGivers.Length)
		{
			id = 0;
		}
		string assetBundleName = ScreenManager.Instance.questGivers[id];
		bool isHvAsset = AssetBundleManager.isHvAsset(assetBundleName);
		AssetBundle ab = AssetBundleManager.create(assetBundleName, isHvAsset);
		if (isHvAsset)
		{
			// For bundles that isHvAsset accepts, textures are assigned to materials before the
			// prefab is loaded.
			yield return StartCoroutine(AssetBundleManager.setTexturesToMaterials(assetBundleName, ab));
		}
		AssetBundleRequest req = ab.LoadAsync(assetBundleName, typeof(GameObject));
		while (!req.isDone)
		{
			yield return null;
		}
		model = Object.Instantiate(req.asset, pos, Quaternion.AngleAxis(180f, Vector3.up)) as GameObject;
		model.name = "questgiver";
		// Unload(false) releases the bundle but keeps the loaded prefab and the model instantiated
		// from it.
		ab.Unload(false);
		Audio.play("mobattle_vo_01", true);
		Resources.UnloadUnusedAssets();
		ScreenQuestInfo.Instance.object3d = model;
		yield return null;
		hideWait();
		ready = true;
	}
	private void Awake()
	{
		ready = false;
	}
	public static ScreenQuestInfoScene create(int id)
	{
		SceneObject sceneObject = SceneObject.create("ScreenQuestInfoScene");
		if ((bool)sceneObject)
		{
			ScreenQuestInfoScene screenQuestInfoScene = (ScreenQuestInfoScene)sceneObject;
			screenQuestInfoScene.id = id;
			return screenQuestInfoScene;
		}
		return null;
	}
}
