/*
 * Shows one "please wait" label with a looping sprite animation beside it, held in a static slot
 * so at most one exists at a time. Each create overload destroys the current panel before building
 * a new one, and setVisi and destroy do nothing when no panel exists.
 */
using UnityEngine;

internal class WaitPanel {

	private static WaitPanel I;

	private GameObject animSpriteRoot;
	public UILabel waitLabel;

	/// <summary>
	/// The label is built first because the sprite is anchored to the label's transform.
	/// </summary>
	private WaitPanel(GameObject root, Style textStyle, GameObject anchorWidget)
	{
		createLabel(root, textStyle);
		AnchorsUtils.unified(waitLabel, anchorWidget.transform, new Vector4( waitLabel.height/2,-waitLabel.width/2,-waitLabel.height/2, waitLabel.width/2), new Vector4(0.5f,0.5f,0.5f,0.5f));
		createSprite(root);
		createAnimationSprite();
	}

	private WaitPanel(GameObject root, Style textStyle, Vector3 pos)
	{
		createLabel(root, textStyle);
		waitLabel.transform.localPosition = pos;
		createSprite(root);
		createAnimationSprite();
	}

	/// <summary>
	/// Places the label at the local origin.
	/// </summary>
	private WaitPanel(GameObject root, Style textStyle) : this (root, textStyle, Vector3.zero) {
		
	}
	
	private void createLabel(GameObject root, Style textStyle) {
		waitLabel = ScreenUtils.addLabelLocalized(root, "waitLabel", textStyle, "please_wait", UIWidget.Pivot.Center, 2);
	}
	
	private void createSprite(GameObject root) {
		UISprite sprite = ScreenUtils.addSprite(root, "animRoot", "a4_wait-01", UIWidget.Pivot.Center, 2);
		animSpriteRoot = sprite.gameObject;
		sprite.depth = NGUITools.CalculateNextDepth(animSpriteRoot);
		AnchorsUtils.unified(sprite, waitLabel.transform, new Vector4(sprite.height/2,-sprite.width,-sprite.height/2,0), new Vector4(0.5f,0,0.5f,0));
	}
	
	/// <summary>
	/// Cycles the sprites whose names start with "a4_wait-" at 12 frames per second, with no end.
	/// </summary>
	private void createAnimationSprite() {
		UISpriteAnimation anim = animSpriteRoot.AddComponent<UISpriteAnimation>();
		anim.namePrefix= "a4_wait-";
		anim.framesPerSecond = 12;
		anim.loop = true;
	}
	
	private void setVisible(bool visible) {
		NGUITools.SetActive(animSpriteRoot, visible);
		if (waitLabel != null) {
			NGUITools.SetActive(waitLabel.gameObject, visible);
		}
	}
	
	/// <summary>
	/// Destroys the label and animation objects but leaves the static slot set; the static destroy
	/// also clears it.
	/// </summary>
	public void Destroy() {
		if (animSpriteRoot != null) {
			NGUITools.Destroy(animSpriteRoot);
		}
		if (waitLabel != null) {
			NGUITools.Destroy(waitLabel.gameObject);
		}
	}
	
	public static void create(GameObject root, Style textStyle, GameObject anchorWidget) {
		destroy();
		I = new WaitPanel(root, textStyle, anchorWidget);
	}
	
	public static void create(GameObject root, Style textStyle, Vector3 pos) {
		destroy();
		I = new WaitPanel(root, textStyle, pos);
	}

	public static void create(GameObject root, Style textStyle) {
		destroy();
		I = new WaitPanel(root, textStyle);
	}
	
	/// <summary>
	/// Hides or shows both parts without rebuilding them.
	/// </summary>
	public static void setVisi(bool visible) {
		if (I != null) {
			I.setVisible(visible);
		}
	}
	
	public static void destroy() {
		if (I != null) {
			I.Destroy();
			I = null;
		}
	}
}
