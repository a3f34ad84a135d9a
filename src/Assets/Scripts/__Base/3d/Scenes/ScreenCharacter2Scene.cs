/*
 * Builds the hero model for the character screen through ScreenShopScene.createHero while a wait
 * indicator shows, then hands the model to ScreenCharacter2.Instance. create returns null when
 * SceneObject.create gives nothing.
 */
using System.Collections;
using UnityEngine;
public class ScreenCharacter2Scene : SceneObjectWith3dModel
{
	private IEnumerator Start()
	{
		showWait();
		// Cleared first, so the screen holds no model while the new one loads.
		ScreenCharacter2.Instance.object3d = null;
		yield return StartCoroutine(ScreenShopScene.createHero(delegate(GameObject value)
			{
				model = value;
			}));
		Resources.UnloadUnusedAssets();
		ScreenCharacter2.Instance.object3d = model;
		hideWait();
		ready = true;
	}
	private void Awake()
	{
		ready = false;
	}
	public static ScreenCharacter2Scene create()
	{
		SceneObject sceneObject = SceneObject.create("ScreenCharacter2Scene");
		return ((bool)sceneObject) ? ((ScreenCharacter2Scene)sceneObject) : null;
	}
}
