/*
 * Loads and places an enemy model for the hunter bot screen. create stores botId and pos on the
 * new object. Start then fetches the prefab for botId from ScreenManager, spawns it and turns it
 * 135° about the up axis. After a short wait it moves the model to pos and hands it to
 * ScreenHunterBot.Instance.
 */
using System.Collections;
using UnityEngine;
public class ScreenHunterBotScene : SceneObjectWith3dModel
{
	public int botId;
	public Vector3 pos;
	private IEnumerator Start()
	{
		showWait();
		ScreenHunterBot.Instance.object3d = null;
		GameObject prefab = null;
		yield return StartCoroutine(ScreenManager.Instance.getEnemyPrefab(botId, delegate(GameObject value)
			{
				prefab = value;
			}));
		// The model is spawned at a fixed holding position and is moved to pos only after the
		// waits below.
		model = (GameObject)Object.Instantiate(prefab, new Vector3(100f, 100f, -100f), Quaternion.identity);
		model.name = "bot";
		Transform tr = model.transform;
		tr.rotation = Quaternion.AngleAxis(135f, Vector3.up);
		yield return new WaitForSeconds(0.3f);
		yield return new WaitForEndOfFrame();
		tr.position = pos;
		Resources.UnloadUnusedAssets();
		ScreenHunterBot.Instance.object3d = model;
		hideWait();
		ready = true;
	}
	private void Awake()
	{
		ready = false;
	}
	public static ScreenHunterBotScene create(int botId, Vector3 pos)
	{
		SceneObject sceneObject = SceneObject.create("ScreenHunterBotScene");
		if ((bool)sceneObject)
		{
			ScreenHunterBotScene screenHunterBotScene = (ScreenHunterBotScene)sceneObject;
			// These fields are set right after creation and are read later by Start, which runs on
			// a later frame step.
			screenHunterBotScene.botId = botId;
			screenHunterBotScene.pos = pos;
			return screenHunterBotScene;
		}
		return null;
	}
}
