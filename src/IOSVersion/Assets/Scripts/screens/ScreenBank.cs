/*
 * Bank menu with one button per payment method, each opening that method's screen. The static show
 * opens this menu only when in-app purchase is enabled; otherwise it goes straight to the SMS bank
 * screen. Each payment button except the exchange button is greyed out with disableFull when its
 * screen's isAvailable check returns false. The click handler is still attached to a greyed-out
 * button.
 */
using UnityEngine;

public class ScreenBank : ScreenParent
{
	private static readonly ScreenBank _instance = new ScreenBank();

	private Style textStyle;

	public static ScreenBank Instance
	{
		get
		{
			return _instance;
		}
	}

	public override void show(ScreenManager _sm)
	{
		screenName = Localization.Get("Bank");
		base.show(_sm);
		if (_sm.gSize == GSize.G480)
		{
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		else
		{
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		create(_sm);
	}

	public static void show()
	{
		// When IAP is off, the menu is skipped and the SMS screen is shown directly.
		if (UserState.Instance.IAPEnabled)
		{
			Instance.show(ScreenManager.Instance);
		}
		else
		{
			ScreenBankSMS.show();
		}
	}

	private void create(ScreenManager _sm)
	{
		UIPanel panel = _sm._panel;
		GSize gSize = _sm.gSize;
		int buttonWidth;
		int buttonHeight;
		int panelY;
		if (gSize == GSize.G480)
		{
			buttonWidth = ScaleUtils.scaledPosition(193);
			buttonHeight = ScaleUtils.scaledPosition(45);
			panelY = ScaleUtils.scaledPosition(70);
		}
		else
		{
			buttonWidth = ScaleUtils.scaledPosition(287);
			buttonHeight = ScaleUtils.scaledPosition(64);
			panelY = ScaleUtils.scaledPosition(80);
		}
		UIPanel parent = ScreenUtils.addPanel(panel.gameObject, "panel");
		panelScreen = parent;
		// The whole button group is raised by panelY from the screen centre. Button positions
		// below are relative to this panel.
		ScreenUtils.setPosition(parent.gameObject, UIWidget.Pivot.Center, new Vector3(0f, panelY));
		ImageButtonControl imageButtonControl = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, "qiwi", "a1_button-scale", "a1_button-scale-selected", buttonWidth, buttonHeight, textStyle, Localization.Get("QIWI"), false, UIWidget.Pivot.Center, Vector3.zero, false);
		// Half-width shifts are integer divisions, so an odd width such as 193 shifts by 96. QIWI
		// goes left and WebMoney right on the first row.
		imageButtonControl.gameObject.transform.localPosition -= new Vector3(buttonWidth / 2, 0f);
		imageButtonControl.button.addClickEvent(delegate
		{
			ScreenBankQIWI.Instance.show(_sm);
		});
		if (!ScreenBankQIWI.Instance.isAvailable())
		{
			imageButtonControl.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
		}
		imageButtonControl = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, "webMoney", "a1_button-scale", "a1_button-scale-selected", buttonWidth, buttonHeight, textStyle, "WebMoney", false, UIWidget.Pivot.Center, Vector3.zero, false);
		imageButtonControl.gameObject.transform.localPosition += new Vector3(buttonWidth / 2, 0f);
		imageButtonControl.button.addClickEvent(delegate
		{
			ScreenBankWebMoney.Instance.show(_sm);
		});
		// This button's availability comes from ScreenBankWebMoneyChoose, while its click opens
		// ScreenBankWebMoney.
		if (!ScreenBankWebMoneyChoose.Instance.isAvailable())
		{
			imageButtonControl.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
		}
		imageButtonControl = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, "sms", "a1_button-scale", "a1_button-scale-selected", buttonWidth, buttonHeight, textStyle, "SMS", false, UIWidget.Pivot.Center, Vector3.zero, false);
		// Second row: SMS on the left, one button-height down.
		imageButtonControl.gameObject.transform.localPosition -= new Vector3(buttonWidth / 2, buttonHeight);
		imageButtonControl.button.addClickEvent(delegate
		{
			ScreenBankSMS.show();
		});
		if (!ScreenBankSMS.Instance.isAvailable())
		{
			imageButtonControl.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
		}
		imageButtonControl = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, "mc", "a1_button-scale", "a1_button-scale-selected", buttonWidth, buttonHeight, textStyle, Localization.Get("MC"), false, UIWidget.Pivot.Center, Vector3.zero, false);
		// Second row: MC on the right, matching SMS's height.
		imageButtonControl.gameObject.transform.localPosition += new Vector3(buttonWidth / 2, -buttonHeight);
		imageButtonControl.button.addClickEvent(delegate
		{
			ScreenBankMC.Instance.show(_sm);
		});
		if (!ScreenBankMC.Instance.isAvailable())
		{
			imageButtonControl.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
		}
		// Google Play is double width and centred on the third row, two heights down.
		imageButtonControl = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, "googlePlay", "a1_button-scale", "a1_button-scale-selected", 2 * buttonWidth, buttonHeight, textStyle, "Google Play", false, UIWidget.Pivot.Center, Vector3.zero, false);
		imageButtonControl.gameObject.transform.localPosition -= new Vector3(0f, 2 * buttonHeight);
		imageButtonControl.button.addClickEvent(delegate
		{
			ScreenBankGooglePlay.Instance.show(_sm);
		});
		if (!ScreenBankGooglePlay.Instance.isAvailable())
		{
			imageButtonControl.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
		}
		imageButtonControl = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, "platExchange", "a1_button-scale", "a1_button-scale-selected", buttonWidth, buttonHeight, textStyle, Localization.Get("platExchange"), false, UIWidget.Pivot.Center, Vector3.zero, false);
		// Exchange sits 3.5 heights down, leaving half a row of gap below Google Play. It has no
		// availability check.
		imageButtonControl.gameObject.transform.localPosition += new Vector3(0f, (float)(-3.5) * buttonHeight);
		imageButtonControl.button.addClickEvent(delegate
		{
			ScreenBankPlatExchange.Instance.show(_sm);
		});
	}
}
