/*
 * Asks for a purse identifier, prefilled from Settings.getWebMoneyNumber. On the next button it
 * validates the value, passes it to ScreenBankWebMoneyChoose.show and stores it back in Settings.
 * show picks font sizes by screen size before create builds the title, the input and the button;
 * an invalid value only opens the wrong-format dialog.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public class ScreenBankWebMoney : ScreenParent {
    private static readonly ScreenBankWebMoney _instance = new ScreenBankWebMoney();

    public static ScreenBankWebMoney Instance {
        get { return _instance; }
    }

    private UIInput purseInput;
    private Style buttonStyle;
    private Style inputStyle;
    private Style textStyle;

    public override void show(ScreenManager _sm) {
        screenName = Localization.Get("Bank");

        base.show(_sm);

        if (_sm.gSize == GSize.G480) {
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        } else {
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        create(_sm);
    }
    
    private void create(ScreenManager _sm) {
        UIPanel _panel = _sm._panel;
        GSize gSize = _sm.gSize;
        UIPanel panel = ScreenUtils.addPanel(_panel.gameObject, "panel", -1);
        panelScreen = panel;

        int titlePadding, buttonOverlapW, buttonOverlapH;
        Vector4 inputborder;

        if (gSize == GSize.G480) {
            // titlePadding is negative, which places the title below the panel centre.
            titlePadding = -ScaleUtils.scaledPosition(69);
            buttonOverlapW = ScaleUtils.scaledPosition(193);
            buttonOverlapH = ScaleUtils.scaledPosition(45);
            inputborder = ScaleUtils.scaledVector(new Vector4(0.00f, -130.0f, -28.00f, 130.00f));
        } else {
            titlePadding = -ScaleUtils.scaledPosition(108);
            buttonOverlapW = ScaleUtils.scaledPosition(367);
            buttonOverlapH = ScaleUtils.scaledPosition(64);
            inputborder = ScaleUtils.scaledVector(new Vector4(0.00f, -293.0f, -38.00f, 293.00f));
        }

        // -2 * inputborder.y makes the label as wide as twice the magnitude of the negative y
        // component.
        UILabel label = ScreenUtils.addLabelLocalized(panelScreen.gameObject, "title", textStyle, "wm_title", UIWidget.Pivot.Center, -2 * (int) inputborder.y);
        label.transform.localPosition = new Vector3(0, titlePadding, 0);

        // Uses the default keyboard with no validation because a valid value begins with a letter;
        // the 13 passed here matches the 13 characters checkInput accepts.
        InputControl input = ScreenUtils.addInput(panel.gameObject, label.transform, inputborder, new Vector4(0.00f, 0.5f, 0.00f, 0.5f), 13, UIInput.InputType.Standard, UIInput.KeyboardType.Default, UIInput.Validation.None, string.Empty, inputStyle);
        purseInput = input.input;
        string number = Settings.getWebMoneyNumber();
        purseInput.value = number;

        ImageButtonControl button = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, "wm", "a1_button-scale", "a1_button-scale-selected", buttonOverlapW, buttonOverlapH, buttonStyle, "next", true);
        // The button is centred on the panel, while the input is placed relative to the title
        // label.
        ScreenUtils.setPosition( button.gameObject, UIWidget.Pivot.Center );

        button.button.addClickEvent(delegate {
            // Read at click time, so the value saved and passed on is what the field holds when
            // the button is pressed.
            string text = purseInput.value;

            if (checkInput(text)) {
                // The next screen is shown before the value is saved to Settings.
                ScreenBankWebMoneyChoose.show(text);

                Settings.setWebMoneyNumber(text);
                Settings.save();
            } else {
                ScreenMsgBox.showWrongWebMoneyFormatDialog();
            }
        }
        );
    }

    private bool checkInput(string text) {
        // One of r, z or u in either case, then exactly twelve digits: "R123456789012" passes,
        // while "X123456789012" and "R12345" fail.
        return Regex.IsMatch(text, @"^[rzuRZU]\d{12}$");
    }
}
