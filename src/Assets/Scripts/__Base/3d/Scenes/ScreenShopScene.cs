/*
 * Spawns and dresses the player's hero for the shop screen. createHero is static and also used by
 * ScreenCharacter2Scene. It fetches the prefab for UserState's CharacterId and instantiates it at
 * object3dPosStart, rotated 180°. It reports the object through the callback, waits until the main
 * animation plays, then applies armour from ScreenParent.getModelArmour through setupHero with the
 * "idle_shop" animation.
 */
using System;
using System.Collections;
using UnityEngine;
public class ScreenShopScene : SceneObjectWith3dModel
{
	private static Vector3 object3dPosStart = new Vector3(-100.5f, -1f, 2.73f);
	private IEnumerator Start()
	{
		showWait();
		ScreenShop.Instance.object3d = null;
		yield return StartCoroutine(createHero(delegate(GameObject value)
			{
				model = value;
			}));
		Resources.UnloadUnusedAssets();
		ScreenShop.Instance.object3d = model;
		hideWait();
		ready = true;
	}
	public static IEnumerator createHero(Action<GameObject> aGameObject)
	{
		GameObject prefab = null;
		IEnumerator e = ScreenManager.Instance.getHeroPrefab(UserState.Instance.CharacterId, delegate(GameObject value)
		{
			prefab = value;
		});
		// The static method cannot call StartCoroutine, so it steps the nested enumerator by hand
		// and re-yields each value, letting the caller's coroutine wait on those values.
		while (e.MoveNext())
		{
			object current = e.Current;
			yield return current;
		}
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, object3dPosStart, Quaternion.identity);
		// The callback fires before the name, rotation and setup are applied, so the receiver gets
		// the object while it is still being set up.
		aGameObject.Invoke(go);
		go.name = "hero";
		go.transform.rotation = Quaternion.AngleAxis(180f, Vector3.up);
		Transformation trm = go.GetComponent<Transformation>();
		while (!trm.Main.animation.isPlaying)
		{
			yield return null;
		}
		int[] armour = null;
		bool[] transparent = null;
		ScreenParent.getModelArmour(null, out armour, out transparent);
		e = ScreenParent.setupHero(go, armour, transparent, "idle_shop", Vector3.zero, false);
		while (e.MoveNext())
		{
			object current2 = e.Current;
			yield return current2;
		}
	}
	private void Awake()
	{
		ready = false;
		model = null;
	}
	public static ScreenShopScene create()
	{
		SceneObject sceneObject = SceneObject.create("ScreenShopScene");
		return ((bool)sceneObject) ? ((ScreenShopScene)sceneObject) : null;
	}
}
