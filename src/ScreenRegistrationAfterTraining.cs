/*
 * Shows a name input and a start button. On start it locks the screen and sends the typed name,
 * together with the account email, as a new registration. The last sent name is kept in a static
 * field and refilled into the input whenever the screen is built again.
 */
using UnityEngine;

public class ScreenRegistrationAfterTraining : ScreenParent {
	private static readonly ScreenRegistrationAfterTraining _instance = new ScreenRegistrationAfterTraining();

	/// <summary>
	/// The input's character limit is passed to addInput.
	/// </summary>
	private int MAX_CHARS = 16;
	
	private Style inputStyle;
	private Style buttonStyle;
	private UIInput inputName;
	/// <summary>
	/// Static and set on each send, so the name survives the screen being hidden and rebuilt, for
	/// example after the server rejects it.
	/// </summary>
	private static string inputText = null;

	public  ScreenRegistrationAfterTraining() : base() {
	}
	
	public static ScreenRegistrationAfterTraining Instance {
		get { return _instance;}
	}
	
	public override void show(ScreenManager _sm) {
		base.show (_sm);
		if (_sm.gSize == GSize.G480) {
			inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle = StyleFactory.valueOf (FontManager.Instance.a_AlternaRg.font, 14, "F2CE3D");
		} else {
			inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle = StyleFactory.valueOf (FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D");
		}
		create (_sm);
	}
	
	private void create (ScreenManager _sm) {
		UIPanel panelRoot = _sm._panel;
		GSize gSize = _sm.gSize;
		int w;
		int h;
		int offsetY;
		if (gSize == GSize.G480) {
			w = ScaleUtils.scaledPosition (332);
			h = ScaleUtils.scaledPosition(25);
			offsetY = -ScaleUtils.scaledPosition(143);
		} else {
			w = ScaleUtils.scaledPosition (586);
			h = ScaleUtils.scaledPosition(38);
			offsetY = - ScaleUtils.scaledPosition(182);
		}
		UIPanel root = ScreenUtils.addPanel(panelRoot.gameObject, "panel", -1);
		this.panelScreen = root;
		InputControl input = ScreenUtils.addInput(root.gameObject, null, Vector4.zero, Vector4.zero, MAX_CHARS, UIInput.InputType.Standard,
		                                          UIInput.KeyboardType.Default, UIInput.Validation.None, "enter_your_name", this.inputStyle, null);
		input.sprite.width = w;
		input.sprite.height = h;
		input.gameObject.transform.localPosition = new Vector3(0, offsetY);
		inputName = input.input;
		// Refills the name from the last send attempt; before any send the placeholder key is
		// shown.
		if (inputText != null) {
			input.input.value = inputText;
		}
		int startOffsetY;
		if (gSize == GSize.G480) {
			startOffsetY = -ScaleUtils.scaledPosition (200);
			h = ScaleUtils.scaledPosition (30);
			w = ScaleUtils.scaledPosition (100);
		} else {
			startOffsetY = -ScaleUtils.scaledPosition (340);
			h = ScaleUtils.scaledPosition (50);
			w = ScaleUtils.scaledPosition (200);
		}
		ImageButtonControl start = ScreenUtils.addImageSlicedButton (root.gameObject, "item", "a1_button-scale",
		                                                             "a1_button-scale-selected", w, h, buttonStyle, "start_game", UIWidget.Pivot.Center, Vector3.zero);
		start.gameObject.transform.localPosition = new Vector3 (0, startOffsetY);
		// The lock is applied before sending, so another press does not go out while the request
		// is pending.
		start.button.addClickEvent(delegate {
			ScreenParent.screenLock(_sm);
			collectAndSend ();
		});
	}
	
	private void collectAndSend () {
		inputText = inputName.value;
		NetworkManagerAsync.instance.sendStartNewReg (inputText, AccountManager.Instance.getEmail ());
	}

	/// <summary>
	/// Writes text into the input only; it does not change the stored inputText.
	/// </summary>
	private void sendRegistration(string text) {
		inputName.value = text;
	}
}
