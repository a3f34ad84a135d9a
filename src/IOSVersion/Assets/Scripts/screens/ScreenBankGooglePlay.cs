/*
 * Shows a grid of purchase buttons, one for each Google Play price in the list given to setPrices.
 * Each button shows the price text and the platinum amount it buys. Pressing a button asks for
 * confirmation in a dialog and then starts the purchase of that price's productId through
 * GoogleIAP. setPrices must run before show, because create enumerates prices. isAvailable, which
 * the bank menu uses, reports whether any prices are known.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenBankGooglePlay : ScreenParent
{
	private static readonly ScreenBankGooglePlay _instance = new ScreenBankGooglePlay();

	/// <summary>
	/// Filled only by setPrices. Null means no prices have been received, and a null list makes the
	/// foreach in create throw.
	/// </summary>
	private List<PacketBankGooglePlayPrice> prices;

	private Style moneyStyle;

	public static ScreenBankGooglePlay Instance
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
			moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		else
		{
			moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		create(_sm);
	}

	private void create(ScreenManager _sm)
	{
		UIPanel panel = _sm._panel;
		GSize gSize = _sm.gSize;
		int moneyButtonW;
		int moneyButtonH;
		int moneyButtonW2;
		int moneyButtonY;
		if (gSize == GSize.G480)
		{
			moneyButtonW = ScaleUtils.scaledPosition(193);
			moneyButtonH = ScaleUtils.scaledPosition(45);
			moneyButtonW2 = ScaleUtils.scaledPosition(125);
			moneyButtonY = -ScaleUtils.scaledPosition(140);
		}
		else
		{
			moneyButtonW = ScaleUtils.scaledPosition(367);
			moneyButtonH = ScaleUtils.scaledPosition(64);
			moneyButtonW2 = ScaleUtils.scaledPosition(190);
			moneyButtonY = -ScaleUtils.scaledPosition(220);
		}
		UIPanel parent = ScreenUtils.addPanel(panel.gameObject, "panel");
		panelScreen = parent;
		int i = 0;
		foreach (PacketBankGooglePlayPrice price in prices)
		{
			// Two columns centred on the panel: even indices at -W2 and odd indices at +W2. Rows
			// start at moneyButtonY and step down by the button height. For example, i=3 gives
			// (+W2, moneyButtonY - H).
			int x = -moneyButtonW2 + i % 2 * moneyButtonW2 * 2;
			int y = moneyButtonY - i / 2 * moneyButtonH;
			// The counter is advanced after x and y are computed, so the first price sits in
			// column 0, row 0.
			i++;
			addPriceButton(panelScreen.gameObject, x, y, moneyButtonW, moneyButtonH, price);
		}
	}

	private void addPriceButton(GameObject parent, int x, int y, int w, int h, PacketBankGooglePlayPrice price)
	{
		string text = FormatUtils.formatPrice(price);
		ImageButtonControl imageButtonControl = ScreenUtils.addImageSlicedButton(parent, "web-money", "a1_button-scale", "a1_button-scale-selected", w, h, moneyStyle, text, false, w, UIWidget.Pivot.Top, Vector3.zero, false);
		imageButtonControl.gameObject.transform.localPosition = new Vector3(x, y);
		addMoney(imageButtonControl.gameObject, price.gameMoney);
		imageButtonControl.button.addClickEvent(delegate
		{
			ScreenMsgBox.showBuyGameCurrencyDialog(price, delegate
			{
				// The purchase starts only from the dialog's callback. The captured price supplies
				// the product id.
				GoogleIAP.Instance.purchaseProduct(price.productId);
			});
		});
	}

	private void addMoney(GameObject _parent, int money)
	{
		// The amount label sits at the button's bottom, and the platinum sprite is anchored just
		// left of the label's centre.
		UILabel label = ScreenUtils.addLabel(_parent, "label", moneyStyle, money.ToString(), UIWidget.Pivot.Bottom, 1);
		GameObject sprite = ScreenUtils.addSprite(_parent, "money", "a1_money-platinum", UIWidget.Pivot.Right, 1).gameObject;
		ScreenUtils.addAnchor(sprite, label.gameObject, new Vector2(-0.6f, 0.05f), UIAnchor.Side.Center);
	}

	public void setPrices(System.Collections.Generic.List<PacketBankGooglePlayPrice> prices)
	{
		this.prices = prices;
	}

	/// <summary>
	/// True only when a non-empty list has been set. ScreenBank greys out its Google Play button
	/// otherwise.
	/// </summary>
	public bool isAvailable()
	{
		if (prices != null)
		{
			return prices.Count > 0;
		}
		return false;
	}
}
