/*
 * Shows SMS price buttons for one country, or a not-available message when the device reports no
 * telephony. The static show methods are the entry point: they recheck telephony, send a countryId
 * of -1 to ScreenBankSMSChooseCountry, and otherwise store the country and show this screen. This
 * screen's create then reads telephonyNotAvailable and countryId. Prices come from setSmsPrices
 * and are filtered per country in createButtons. A price click opens the purchase confirmation,
 * whose callback sends the packet's SMS through HardwareWrapper and then shows the sent dialog.
 */
using UnityEngine;

public class ScreenBankSMS : ScreenParent {
    private static readonly ScreenBankSMS _instance = new ScreenBankSMS();

    public static ScreenBankSMS Instance {
        get { return _instance; }
    }

    /// <summary>
    /// Default country used by the parameterless show; -1 leads to the country chooser.
    /// </summary>
    public int ServerCountryId { get; set; }

    private PacketBankSmsPriceList smsPrices;
    private int countryId;
    private bool telephonyNotAvailable = false;

    /// <summary>
    /// Static, but reassigned on every show.
    /// </summary>
    private static Style moneyStyle;
    private static Style textStyle;

    public override void show(ScreenManager _sm) {
        screenName = Localization.Get("Bank");

        base.show(_sm);

        if (_sm.gSize == GSize.G480) {
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        } else {
            moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        create(_sm);
    }

    public static void show() {
        show(Instance.ServerCountryId);
    }

    public static void show(int countryId) {
        // Checked on each call; when telephony is missing, the screen shows the message and
        // countryId keeps its previous value.
        Instance.telephonyNotAvailable = !HardwareWrapper.Instance.isTelephonyAvailable();

        if (Instance.telephonyNotAvailable) {
            Instance.show(ScreenManager.Instance);
        } else {
            // -1 means no country is known yet, so the player picks one; that choice calls back
            // into show(countryId).
            if (countryId == -1) {
                ScreenBankSMSChooseCountry.Instance.show(ScreenManager.Instance);
            } else {
                Instance.countryId = countryId;
                Instance.show(ScreenManager.Instance);
            }
        }
    }

    private void create(ScreenManager _sm) {
        UIPanel _panel = _sm._panel;
        GSize gSize = _sm.gSize;
        UIPanel panel = ScreenUtils.addPanel(_panel.gameObject, "panel", -1);
        panelScreen = panel;

        if (telephonyNotAvailable) {
            UILabel label = ScreenUtils.addLabelLocalized(panel.gameObject, "empty", textStyle, "sms_bank_not_available", UIWidget.Pivot.Center);
            ScreenUtils.setPosition( label.gameObject, UIWidget.Pivot.Center );
        } else {
            createButtons(panel.gameObject, gSize);
        }
    }

    private void createButtons(GameObject _parent, GSize gSize) {
        // With no parent or no price list, the panel stays empty instead of throwing.
        if (_parent == null || smsPrices == null || smsPrices.prices == null) {
            return;
        }

        int moneyButtonW;
        int moneyButtonH;
        int moneyButtonX0;
        int moneyButtonX1;
        int moneyButtonY;
        int moneyButtonPadding;

        if (gSize == GSize.G480) {
            moneyButtonW = ScaleUtils.scaledPosition(154);
            moneyButtonH = ScaleUtils.scaledPosition(54);
            moneyButtonX0 = -ScaleUtils.scaledPosition(159);
            moneyButtonY = -ScaleUtils.scaledPosition(80);
            moneyButtonX1 = ScaleUtils.scaledPosition(160);
            moneyButtonPadding = ScaleUtils.scaledPosition(55);
        } else {
            moneyButtonW = ScaleUtils.scaledPosition(244);
            moneyButtonH = ScaleUtils.scaledPosition(64);
            moneyButtonX0 = -ScaleUtils.scaledPosition(249);
            moneyButtonY = -ScaleUtils.scaledPosition(120);
            moneyButtonX1 = ScaleUtils.scaledPosition(250);
            moneyButtonPadding = ScaleUtils.scaledPosition(70);
        }

        int i = 0;
        
        foreach (PacketBankSmsPrice price in smsPrices.prices) {
            // Only matching prices advance i, so the grid has no gaps. For prices of countries 7,
            // 3, 7 with countryId 7, the two buttons land in columns 0 and 1 of the first row.
            if (countryId == price.countryId) {
                // Three columns at moneyButtonX0 plus 0, 1 or 2 steps of moneyButtonX1; each row
                // sits moneyButtonPadding lower than the one before.
                int x = moneyButtonX0 + (i % 3) * moneyButtonX1;
                int y = moneyButtonY - (i / 3) * moneyButtonPadding;
                ++i;
    
                addPriceButton(_parent, x, y, moneyButtonW, moneyButtonH, price);
            }
        }
    }

    private void addPriceButton(GameObject parent, int x, int y, int w, int h, PacketBankSmsPrice price) {
        string text = FormatUtils.formatPrice(price);

        ImageButtonControl button = ScreenUtils.addImageSlicedButton(parent, "sms", "a1_button-scale", "a1_button-scale-selected", w, h, textStyle, text, false, w);
        button.gameObject.transform.localPosition = new Vector3(x, y, -1);
        addMoney(button.gameObject, price.gameMoney);

        button.button.addClickEvent(delegate {
            ScreenMsgBox.showBuyGameCurrencyDialog(price, delegate {
                // showSMSSentDialog follows as soon as sendSms returns.
                HardwareWrapper.Instance.sendSms(price.smsNumber, price.smsText);
                ScreenMsgBox.showSMSSentDialog();
            });
        }
        );
    }

    private void addMoney(GameObject _parent, int money) {
        UILabel label = ScreenUtils.addLabel(_parent, "label", moneyStyle, money.ToString(), UIWidget.Pivot.Bottom);

        GameObject sprite = ScreenUtils.addSprite(_parent, "money", "a1_money-platinum", UIWidget.Pivot.Right).gameObject;
        ScreenUtils.addAnchor(sprite, label.gameObject, new Vector2(-0.6f, 0.05f), UIAnchor.Side.Center);
    }

    public void setSmsPrices(PacketBankSmsPriceList prices) {
        smsPrices = prices;
    }

    public bool isAvailable() {
        // Counts the prices of every country, so it can be true while the stored countryId matches
        // none of them.
        return HardwareWrapper.Instance.isTelephonyAvailable() && smsPrices != null && smsPrices.prices.Count > 0;
    }
}
