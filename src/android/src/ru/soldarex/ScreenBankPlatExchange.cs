/*
 * Shows a three-column grid of exchange buttons, one per value in Packets, each converting that
 * nominal of MoneyReal into nominal * ExchangeRate of MoneyGame. Packets and ExchangeRate must be
 * set before show: a null Packets throws in create, and a zero rate makes every offer worth
 * nothing. A click opens either the not-enough dialog, whose callback returns to the previous
 * screen, or the exchange confirmation, which is given exchange as its callback.
 */
using UnityEngine;

public class ScreenBankPlatExchange : ScreenParent {
    private static readonly ScreenBankPlatExchange _instance = new ScreenBankPlatExchange();

    public static ScreenBankPlatExchange Instance {
        get { return _instance; }
    }

    public int ExchangeRate { get; set; }
    public int[] Packets { get; set; }

    private Style textStyle;

    public override void show(ScreenManager _sm) {
        screenName = Localization.Get("Bank");

        base.show(_sm);

        if (_sm.gSize == GSize.G480) {
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        } else {
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        create(_sm);
    }

    private void create(ScreenManager _sm) {
        UIPanel _panel = _sm._panel;
        GSize gSize = _sm.gSize;
        UIPanel panel = ScreenUtils.addPanel(_panel.gameObject, "panel", -1);
        panelScreen = panel;
		ScreenUtils.setPosition( panel.gameObject, UIWidget.Pivot.Center );

        int buttonW, buttonH, buttonX0, buttonPadding, buttonX, buttonY;
        if (gSize == GSize.G480) {
            buttonW = ScaleUtils.scaledPosition(154);
            buttonH = ScaleUtils.scaledPosition(70);
            buttonX0 = -ScaleUtils.scaledPosition(159);
            buttonPadding = buttonH / 2;
            buttonX = ScaleUtils.scaledPosition(160);
            buttonY = ScaleUtils.scaledPosition(71);
        } else {
            buttonW = ScaleUtils.scaledPosition(244);
            buttonH = ScaleUtils.scaledPosition(86);
            buttonX0 = -ScaleUtils.scaledPosition(249);
            buttonPadding = buttonH / 2;
            buttonX = ScaleUtils.scaledPosition(250);
            buttonY = ScaleUtils.scaledPosition(86);
        }

        int i = 0;
        foreach (int nominal in Packets) {
            // The column is i % 3 and the row is i / 3; for i = 4, x = buttonX0 + buttonX and y =
            // buttonPadding - buttonY, the middle of the second row.
            int x = buttonX0 + (i % 3) * buttonX;
            int y = buttonPadding - (i / 3) * buttonY;
            ++i;

            addPriceButton(panel.gameObject, x, y, buttonW, buttonH, nominal);
        }
    }

    private void addPriceButton(GameObject parent, int x, int y, int w, int h, int nominal) {
        // Two lines: first the MoneyGame amount credited, then the MoneyReal nominal. For example,
        // nominal 5 at rate 100 shows formatMoney(0, 500) over formatMoney(5, 0).
        string text = FormatUtils.formatMoney(0, nominal * ExchangeRate) + "\n" + FormatUtils.formatMoney(nominal, 0);

        ImageButtonControl button = ScreenUtils.addImageSlicedButton(parent, "product", "a1_button-scale", "a1_button-scale-selected", w, h, textStyle, text, false, w, UIWidget.Pivot.Center);
        button.gameObject.transform.localPosition = new Vector3(x, y, -1);

        button.button.addClickEvent(delegate {
            // A nominal equal to MoneyReal is allowed; only a larger one is refused.
            if (nominal > UserState.Instance.MoneyReal) {
                ScreenMsgBox.showNotEnoughExchangeMoneyDialog(delegate { toBank(); });
            } else {
                ScreenMsgBox.showPlatinumExchangeDialog(nominal, nominal * ExchangeRate, exchange);
            }
        }
        );
    }

    private void exchange(int nominal) {

        // Credits MoneyGame locally and refreshes the display before sendChangePlata is sent, then
        // moves on to ScreenLocation.
        UserState.Instance.MoneyGame += nominal * ExchangeRate;
        updateMoney();

        NetworkManagerAsync.instance.sendChangePlata(nominal);

        ScreenLocation.Instance.show(ScreenManager.Instance);
    }

    private void toBank() {
        ScreenManager.Instance.showPreviousScreen();
    }
}
