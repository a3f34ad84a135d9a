/*
 * Connecting screen shown at startup. show first destroys the "UI Root 2D Resources" object if
 * there is one, stops the main audio, hides the location frame and background, and shows a
 * blackout. It then pushes itself onto the ScreenManager and builds a panel with a background
 * texture, a logo and a status label. Other code updates that label through the static setState
 * while the screen is up, and Escape quits the application.
 */
using UnityEngine;

public class ScreenInit : ScreenParent {

	private static readonly string path = "Textures/backgrounds/";
	/// <summary>
	/// Static so the static setState can reach it. hide clears it, so calls to setState after the
	/// screen is gone do nothing.
	/// </summary>
	private static UILabel stateLabel;
	private string text = "Connecting...";

	public ScreenInit () {

	}
	
	public override void show (ScreenManager _sm) {
		GameObject env = GameObject.Find("UI Root 2D Resources");
		if (env != null) {
			Debug.Log("destroy NGUITools.DestroyImmediate(EMUI.find())");
			UnityEngine.Object.Destroy(env);
		}
		Audio.StopMain();
		hideLocationFrame();
		hideBackround();
		showBackroundBlackout(_sm);
		_sm.pushScreen(this);
		// Reset on every show, so the status text starts from the same key each time.
		text = "Connecting...";
		this.panelScreen = create (_sm);
	}

	public override void onEscapePressed () {
		Application.Quit ();
	}

	private UIPanel create (ScreenManager _sm) {
		Style textStyle;
		int buttonsBottomOffset;
		if (_sm.gSize == GSize.G480) {
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "E6C045", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonsBottomOffset = ScaleUtils.scaledPosition(15);
		} else {
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "E6C045", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonsBottomOffset = ScaleUtils.scaledPosition(40);
		}

		UIPanel panel = ScreenUtils.addPanel(_sm._panel.gameObject, "initPanel", -1);
		UITexture texture = ScreenUtils.addTexture(panel.gameObject, "bootscreen", path, "bootscreen");
		// The background texture is moved down by half the screen height.
		texture.transform.localPosition = new Vector3(0, -ScreenUtils.screenHeight / 2, 0);
		UITexture logo = ScreenUtils.addTexturePixelSize (panel.gameObject, "a5_logo", ScreenUtils.getTextureIconPath(_sm.gSize), "a5_logo");
		logo.pivot = UIWidget.Pivot.TopLeft;
		logo.depth = 2;
			
		AnchorsUtils.unified (logo, panel.transform, new Vector4(0, 0, -logo.height, logo.width), new Vector4(1f, 0f, 1f, 0f));

		// text is passed as a localization key, the same way setState passes later states.
		stateLabel = ScreenUtils.addLabelLocalized (panel.gameObject, "state", textStyle, text, UIWidget.Pivot.Bottom);
		AnchorsUtils.unified (stateLabel, panel.transform, new Vector4(0, 0, buttonsBottomOffset, 0));
		return panel;
	}

	public static void setState(string state) {
		if (stateLabel != null) {
			stateLabel.text = Localization.Get(state);
		}
	}

	public override void hide (ScreenManager sm) {
		// Cleared before the base hide runs, so setState can no longer write to a label that is
		// being torn down.
		stateLabel = null;
		base.hide(sm);
	}
}
