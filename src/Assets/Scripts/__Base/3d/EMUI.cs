/*
 * Keeps one static instance that holds the UIRoot. It reports ready only after any ResourceLoading
 * object has finished; a pause clears ready and a resume waits again. Root reads through the
 * static instance, so an Awake must have run first.
 */
using System.Collections;
using UnityEngine;
public class EMUI : EpicMightMonoBehaviour
{
	public const string rootName = "UI Root 2D Resources";
	private static EMUI instance;
	private UIRoot root;
	public static UIRoot Root
	{
		get
		{
			return instance.root;
		}
	}
	private IEnumerator OnApplicationPause(bool pause)
	{
		if (pause)
		{
			ready = false;
			yield break;
		}
		yield return StartCoroutine(waitResourceLoading());
		ready = true;
	}
	private IEnumerator waitResourceLoading()
	{
		ResourceLoading rl = ResourceLoading.find();
		// If no ResourceLoading object is found, the wait ends at once.
		while ((bool)rl && !rl.IsReady)
		{
			yield return null;
		}
	}
	private IEnumerator Start()
	{
		yield return StartCoroutine(waitResourceLoading());
		ready = true;
	}
	private void Awake()
	{
		ready = false;
		if (instance == null)
		{
			instance = this;
			root = GetComponent<UIRoot>();
		}
		else
		{
			// A later copy removes only this component, not its GameObject.
			Object.Destroy(this);
		}
	}
	public static EMUI find()
	{
		return EpicMightMonoBehaviour.find<EMUI>("UI Root 2D Resources");
	}
}
