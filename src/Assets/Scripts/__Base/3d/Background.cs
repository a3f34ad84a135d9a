/*
 * Sizes a UITexture widget to fit the screen and fades its parent UIPanel in when the object
 * starts. Awake caches the texture and panel and sets the panel alpha to 0. Start waits for the
 * EMUI root to be ready, rescales, then raises alpha by step each frame before setting ready.
 * Assigning Texture rescales at once. On resume from pause the scale is recomputed, and ready is
 * restored only if the panel is already fully visible.
 */
using System.Collections;
using UnityEngine;
public class Background : EpicMightMonoBehaviour
{
	/// <summary>
	/// Alpha change per frame: from 0, show takes 34 frames, because 33 steps reach 0.99 and the
	/// 34th step overshoots and is clamped to 1.
	/// </summary>
	private const float step = 0.03f;
	private UITexture texture;
	private UIPanel panel;
	public Texture Texture
	{
		get
		{
			return texture.mainTexture;
		}
		set
		{
			texture.mainTexture = value;
			if ((bool)value)
			{
				scaleTexture();
			}
		}
	}
	private IEnumerator OnApplicationPause(bool pause)
	{
		if (pause)
		{
			ready = false;
			yield break;
		}
		yield return StartCoroutine(init());
		if ((bool)panel)
		{
			// After a resume, ready is true only while the panel is fully shown (alpha exactly 1).
			ready = ((panel.alpha == 1f) ? true : false);
		}
		else
		{
			ready = true;
		}
	}
	private IEnumerator init()
	{
		EMUI root = EMUI.find();
		while (!root.IsReady)
		{
			yield return null;
		}
		scaleTexture();
	}
	private void scaleTexture()
	{
		Texture mainTexture = texture.mainTexture;
		if ((bool)mainTexture)
		{
			float textureScale = ScreenTools.getTextureScale(mainTexture.width, mainTexture.height, Screen.width, Screen.height);
			if ((bool)EMUI.Root)
			{
				// Applies the root's pixel size adjustment so the widget size is in the UI's own
				// units rather than raw screen pixels.
				textureScale *= EMUI.Root.pixelSizeAdjustment;
			}
			int scaledWidth = Mathf.RoundToInt(mainTexture.width * textureScale);
			int scaledHeight = Mathf.RoundToInt(mainTexture.height * textureScale);
			// Width and height are assigned only when they differ, so an unchanged size leaves the
			// widget untouched.
			if (texture.width != scaledWidth)
			{
				texture.width = scaledWidth;
			}
			if (texture.height != scaledHeight)
			{
				texture.height = scaledHeight;
			}
		}
	}
	private IEnumerator Start()
	{
		yield return StartCoroutine(init());
		yield return StartCoroutine(show());
		ready = true;
	}
	private IEnumerator show()
	{
		if ((bool)panel)
		{
			float a = panel.alpha;
			while (a < 1f)
			{
				a += step;
				if (a > 1f)
				{
					a = 1f;
				}
				panel.alpha = a;
				yield return null;
			}
		}
	}
	public IEnumerator hide()
	{
		if ((bool)panel)
		{
			float a = panel.alpha;
			while (a > 0f)
			{
				a -= step;
				if (a < 0f)
				{
					a = 0f;
				}
				panel.alpha = a;
				yield return null;
			}
		}
	}
	private void Awake()
	{
		ready = false;
		texture = GetComponent<UITexture>();
		// The panel is optional: when no parent UIPanel exists, every fade and alpha check is
		// skipped and ready is set directly.
		panel = NGUITools.FindInParents<UIPanel>(texture.transform);
		if ((bool)panel)
		{
			panel.alpha = 0f;
		}
	}
}
