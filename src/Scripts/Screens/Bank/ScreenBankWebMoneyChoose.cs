/*
 * Shows a bank screen that lists purchase options for one purse, where each option is bought
 * through a confirmation dialog. The static show(string) works out the purse currency from its
 * first letter and then runs the instance show, which builds text styles sized for the screen and
 * calls create. create lays out one button for each price whose real currency matches that purse.
 * setPrices must store the list before the screen is shown, because create walks it without a null
 * check; isAvailable reports whether a non-empty list is present.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ScreenBankWebMoneyChoose : ScreenParent
{
    private static readonly ScreenBankWebMoneyChoose _instance = new ScreenBankWebMoneyChoose();
    public static ScreenBankWebMoneyChoose Instance { get { return _instance; } }

    /// <summary>
    /// Set by the static show and read again when a purchase is confirmed, so a later call to show
    /// changes which purse a still-open button's click uses.
    /// </summary>
    private string purseNumber;
    /// <summary>
    /// Stays as set by an earlier call (null on first use) when the purse number starts with any
    /// letter other than r, z or u; then no price matches and no buttons appear.
    /// </summary>
    private string purseCurrency;

    private List<PacketBankWebMoneyPrice> prices;

    private Style textStyle;
    private Style moneyStyle;

    /// <summary>
    /// Styles are assigned before create because addPriceButton and addMoney read them while
    /// building widgets.
    /// </summary>
    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("Bank");
        base.show(_sm);

        if (_sm.gSize == GSize.G480)
        {
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        create(_sm);
    }

    public static void show(string purseNumber)
    {
        Instance.purseNumber = purseNumber;
        // The comparison ignores case, so "R…" and "r…" both map to RUR.
        if (purseNumber.StartsWith("r", true, null))
        {
            Instance.purseCurrency = "RUR";
        }
        else if(purseNumber.StartsWith("z", true, null))
        {
            Instance.purseCurrency = "USD";
        }
        else if (purseNumber.StartsWith("u", true, null))
        {
            Instance.purseCurrency = "UAH";
        }
        Instance.show(ScreenManager.Instance);
    }

    /// <summary>
    /// Builds the screen panel, a centred title holding the purse number, and a two-column grid of
    /// price buttons, with sizes chosen by screen class.
    /// </summary>
    private void create(ScreenManager _sm)
    {
        UIPanel parentPanel = _sm._panel;
        GSize gSize = _sm.gSize;

        int buttonWidth;
        int buttonHeight;
        int startX;
        int startY;
        int titleWidth;
        int titleDistance;

        if (gSize == GSize.G480)
        {
            buttonWidth = ScaleUtils.scaledPosition(193);
            buttonHeight = ScaleUtils.scaledPosition(45);
            startX = ScaleUtils.scaledPosition(125);
            startY = -ScaleUtils.scaledPosition(140);

            titleWidth = ScaleUtils.scaledPosition(360);
            titleDistance = -ScaleUtils.scaledPosition(58);
        }
        else
        {
            buttonWidth = ScaleUtils.scaledPosition(367);
            buttonHeight = ScaleUtils.scaledPosition(64);
            startX = ScaleUtils.scaledPosition(190);
            startY = -ScaleUtils.scaledPosition(220);

            titleWidth = ScaleUtils.scaledPosition(586);
            titleDistance = -ScaleUtils.scaledPosition(112);
        }

        UIPanel main = ScreenUtils.addPanel(parentPanel.gameObject, "panel");
        panelScreen = main;

        UILabel title = ScreenUtils.addLabel(panelScreen.gameObject, "title", textStyle,
            FormatUtils.localizeFormat("wm_title_format", purseNumber), UIWidget.Pivot.Center, titleWidth, 2, 1);
        title.transform.localPosition = new Vector3(0, titleDistance);
        
        // Counts only matching prices, so skipped entries leave no gaps in the grid.
        int priceIndex = 0;
        foreach (PacketBankWebMoneyPrice price in prices)
        {
            if (!price.realCurrency.Equals(purseCurrency, System.StringComparison.CurrentCultureIgnoreCase))
                continue;

            // The even index goes in the left column at -startX and the odd index in the right
            // column at +startX. Rows step down by exactly buttonHeight. Index 0 is at (-startX,
            // startY), 1 at (startX, startY) and 2 at (-startX, startY - buttonHeight).
            int x = -startX + (priceIndex % 2) * startX * 2;
            int y = startY - (priceIndex / 2) * buttonHeight;

            priceIndex++;
            addPriceButton(panelScreen.gameObject, x, y, buttonWidth, buttonHeight, price);
        }
    }

    /// <summary>
    /// Makes one sliced button labelled with the formatted price, puts the game-money amount with a
    /// platinum icon on it, and wires the click.
    /// </summary>
    private void addPriceButton(GameObject parent, int x, int y, int w, int h, PacketBankWebMoneyPrice price)
    {
        string priceText = FormatUtils.formatPrice(price);

        ImageButtonControl priceButton = ScreenUtils.addImageSlicedButton(parent, "web-money", "a1_button-scale", "a1_button-scale-selected", w, h,
            moneyStyle, priceText, false, w, UIWidget.Pivot.Top, Vector3.zero);

        priceButton.gameObject.transform.localPosition = new Vector3(x, y, 0);

        addMoney(priceButton.gameObject, price.gameMoney);

        // A click only opens the buy dialog. The purchase request, carrying the purse number and
        // the price id, is sent from the dialog's confirm callback.
        priceButton.button.addClickEvent(new EventDelegate.Callback(delegate
        {
            ScreenMsgBox.showBuyGameCurrencyDialog(price, delegate
            {
                NetworkManagerAsync.instance.sendWebMoneyPurchase(purseNumber, price.id);
            });
        }));
    }

    private void addMoney(GameObject _parent, int money)
    {
        UILabel label = ScreenUtils.addLabel(_parent, "label", moneyStyle, money.ToString(), UIWidget.Pivot.Bottom, 1);
        GameObject platinumSprite = ScreenUtils.addSprite(_parent, "money", "a1_money-platinum", UIWidget.Pivot.Right, 1).gameObject;
        // Anchors the platinum icon to the amount label with a small fractional offset, so the
        // icon moves with the label whatever width the number has.
        ScreenUtils.addAnchor(platinumSprite, label.gameObject, new Vector2(-0.6f, 0.05f), UIAnchor.Side.Center);
    }

    public void setPrices(List<PacketBankWebMoneyPrice> prices)
    {
        this.prices = prices;
    }

    public bool isAvailable()
    {
        return this.prices != null && this.prices.Count > 0;
    }
}
