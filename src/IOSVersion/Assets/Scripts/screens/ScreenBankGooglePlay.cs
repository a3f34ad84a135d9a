using System.Collections.Generic;
using UnityEngine;

public class ScreenBankGooglePlay : ScreenParent
{
	private static readonly ScreenBankGooglePlay _instance = new ScreenBankGooglePlay();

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
		int num;
		int num2;
		int num3;
		int y;
		if (gSize == GSize.G480)
		{
			num = ScaleUtils.scaledPosition(193);
			num2 = ScaleUtils.scaledPosition(45);
			num3 = ScaleUtils.scaledPosition(125);
			y = -ScaleUtils.scaledPosition(140);
		}
		else
		{
			num = ScaleUtils.scaledPosition(367);
			num2 = ScaleUtils.scaledPosition(64);
			num3 = ScaleUtils.scaledPosition(190);
			y = -ScaleUtils.scaledPosition(220);
		}
		UIPanel parent = ScreenUtils.addPanel(panel.gameObject, "panel");
		panelScreen = parent;
		int num4 = 0;
		foreach (PacketBankGooglePlayPrice price in prices)
		{
			int x = -num3 + num4 % 2 * num3 * 2;
			int y2 = y - num4 / 2 * num2;
			num4++;
			addPriceButton(panelScreen.gameObject, x, y2, num, num2, price);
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
				GoogleIAP.Instance.purchaseProduct(price.productId);
			});
		});
	}

	private void addMoney(GameObject _parent, int money)
	{
		UILabel uILabel = ScreenUtils.addLabel(_parent, "label", moneyStyle, money.ToString(), UIWidget.Pivot.Bottom, 1);
		GameObject obj = ScreenUtils.addSprite(_parent, "money", "a1_money-platinum", UIWidget.Pivot.Right, 1).gameObject;
		ScreenUtils.addAnchor(obj, uILabel.gameObject, new Vector2(-0.6f, 0.05f), UIAnchor.Side.Center);
	}

	public void setPrices(System.Collections.Generic.List<PacketBankGooglePlayPrice> prices)
	{
		this.prices = prices;
	}

	public bool isAvailable()
	{
		if (prices != null)
		{
			return prices.Count > 0;
		}
		return false;
	}
}
