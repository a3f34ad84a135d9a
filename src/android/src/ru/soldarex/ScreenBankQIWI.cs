/*
 * Builds a bank screen that takes a ten-digit number and offers the packets given to setPrices as
 * a two-column grid of buttons. show chooses fonts by screen size and then calls create. create
 * needs a non-null prices list, so setPrices comes first, and isAvailable can be checked
 * beforehand. A button click validates the typed number, opens the purchase confirmation whose
 * callback sends sendQiwiPurchase with that number and the packet id, and stores the number in
 * Settings; an invalid number only opens the wrong-format dialog.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class ScreenBankQIWI : ScreenParent {
    /// <summary>
    /// One instance serves every show; fields such as prices survive between shows.
    /// </summary>
    private static readonly ScreenBankQIWI _instance = new ScreenBankQIWI();

    public static ScreenBankQIWI Instance {
        get { return _instance; }
    }

    private List<PacketBankQiwiPrice> prices;
    private UIInput phoneNumberInput;
    private Style inputStyle;
    private Style textStyle;
    private Style moneyStyle;

    public override void show(ScreenManager _sm) {
        screenName = Localization.Get("Bank");

        // screenName is assigned before base.show, and the styles before create, which builds
        // every label and button with them.
        base.show(_sm);

        if (_sm.gSize == GSize.G480) {
            inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 15, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        } else {
            inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        create(_sm);
    }

    private void create(ScreenManager _sm) {
        UIPanel _panel = _sm._panel;
        GSize gSize = _sm.gSize;
        int moneyButtonW;
        int moneyButtonH;
        int moneyButtonW2;
        int moneyButtonY;
        int moneyButtonPadding;
        Vector4 inputborder;

        if (gSize == GSize.G480) {
            moneyButtonW = ScaleUtils.scaledPosition(193);
            moneyButtonH = ScaleUtils.scaledPosition(45);
            moneyButtonW2 = ScaleUtils.scaledPosition(125);
            moneyButtonY = -ScaleUtils.scaledPosition(140);
            moneyButtonPadding = -ScaleUtils.scaledPosition(69);
            inputborder = ScaleUtils.scaledVector(new Vector4(0.00f, -130.0f, -28.00f, 130.00f));
        } else {
            moneyButtonW = ScaleUtils.scaledPosition(367);
            moneyButtonH = ScaleUtils.scaledPosition(64);
            moneyButtonW2 = ScaleUtils.scaledPosition(190);
            moneyButtonY = -ScaleUtils.scaledPosition(220);
            moneyButtonPadding = -ScaleUtils.scaledPosition(112);
            inputborder = ScaleUtils.scaledVector(new Vector4(0.00f, -293.0f, -38.00f, 293.00f));
        }

        UIPanel panel = ScreenUtils.addPanel(_panel.gameObject, "panel", -1);
        panelScreen = panel;

        // -2 * inputborder.y turns the negative y component into a positive label width, e.g. -130
        // into 260.
        UILabel label = ScreenUtils.addLabelLocalized(panelScreen.gameObject, "title", textStyle, "qiwi_title", UIWidget.Pivot.Center, -2 * (int) inputborder.y);
        // The title sits moneyButtonPadding below the centre; the two-argument Vector3 constructor
        // leaves z at 0.
        label.transform.localPosition = new Vector3(0, moneyButtonPadding);

        InputControl input = ScreenUtils.addInput(panel.gameObject, label.transform, inputborder, new Vector4(0.00f, 0.5f, 0.00f, 0.5f), 10, UIInput.InputType.Standard, UIInput.KeyboardType.NumberPad, UIInput.Validation.Integer, string.Empty, inputStyle);
        phoneNumberInput = input.input;
        phoneNumberInput.value = getPhoneNumber();

        for (int i = 0; i < prices.Count; ++i) {
            // i % 2 alternates x between -W2 and +W2, and i / 2 moves each pair one button height
            // lower; i = 2 starts the second row at x = -W2, y = moneyButtonY - moneyButtonH.
            int x = -moneyButtonW2 + (i % 2) * moneyButtonW2 * 2;
            int y = moneyButtonY - (i / 2) * moneyButtonH;
            addPriceButton(panelScreen.gameObject, x, y, moneyButtonW, moneyButtonH, prices[i]);
        }
    }

    private void addPriceButton(GameObject parent, int x, int y, int w, int h, PacketBankQiwiPrice price) {
        string text = FormatUtils.formatPrice(price);

        ImageButtonControl button = ScreenUtils.addImageSlicedButton(parent, "qiwi", "a1_button-scale", "a1_button-scale-selected", w, h, moneyStyle, text, false, w);
        button.gameObject.transform.localPosition = new Vector3(x, y, 0);
        addMoney(button.gameObject, price.gameMoney);

        button.button.addClickEvent(delegate {
            // The value is taken when the click happens and captured by the callback below.
            string phoneNumber = phoneNumberInput.value;

            if (checkInput(phoneNumber)) {
                ScreenMsgBox.showBuyGameCurrencyDialog(price, delegate {
                    NetworkManagerAsync.instance.sendQiwiPurchase(phoneNumber, price.id);
                });

                // Stored once the check passes, whether or not the confirmation callback ever
                // runs.
                Settings.setPhoneNumber(phoneNumber);
                Settings.save();
            } else {
                ScreenMsgBox.showWrongPhoneFormatDialog();
            }
        }
        );
    }

    private void addMoney(GameObject _parent, int money) {
        // Shows the gameMoney amount on the button, with a sprite anchored beside the label.
        UILabel label = ScreenUtils.addLabel(_parent, "label", moneyStyle, money.ToString(), UIWidget.Pivot.Bottom);

        GameObject sprite = ScreenUtils.addSprite(_parent, "money", "a1_money-platinum", UIWidget.Pivot.Right).gameObject;
        ScreenUtils.addAnchor(sprite, label.gameObject, new Vector2(-0.6f, 0.05f), UIAnchor.Side.Center);
    }

    private bool checkInput(string text) {
        // Requires exactly ten digits and nothing else: "9001234567" passes, while "900123456"
        // fails.
        return Regex.IsMatch(text, @"^\d{10}$");
    }

    public void setPrices(List<PacketBankQiwiPrice> prices) {
        this.prices = prices;
    }

    public bool isAvailable() {
        // False for null or empty prices: with null, create throws, and with an empty list it
        // draws no buttons.
        return prices != null && prices.Count > 0;
    }
}
