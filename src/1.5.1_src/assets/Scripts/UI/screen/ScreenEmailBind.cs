/*
 * Shows the email binding form: a title, two email fields and a send button. Both fields are
 * prefilled with an address read from the device, when one is available. On send, the address must
 * pass a simple pattern check and match the repeated entry. Only then is the screen locked and the
 * address sent with the local account list. Styles are built in show before create, which uses
 * them.
 */
using System;
using UnityEngine;

using System.Text.RegularExpressions;

public class ScreenEmailBind : ScreenParent
{
    public ScreenEmailBind()
	{
    }

    public static ScreenEmailBind Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Single shared instance, created eagerly when the class is first used.
    /// </summary>
    private static readonly ScreenEmailBind _instance = new ScreenEmailBind();

    private Style inputStyle;
    private Style titleStyle;
    private Style buttonStyle;


    public override void show( ScreenManager _sm)
	{
        base.show(_sm);

        // G480 fonts are smaller: inputs and titles 16 instead of 24 and 20, buttons 18 instead of
        // 26.
        if (_sm.gSize == GSize.G480)
        {
            inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        // Rebuilds the whole layout on every show, using the styles chosen above.
        create(_sm);
	}

    private void create(ScreenManager _sm)
    {
        UIPanel _panel = _sm._panel;
        GSize gSize = _sm.gSize;
        
        UIPanel panel_screen = ScreenUtils.addPanel(_panel.gameObject, "panel");
        this.panelScreen = panel_screen;

        Vector4 emailArea;
        Vector4 reEmailArea;
        Vector4 sendButtonOffset;
        int titlePos;
        int titleOffset;
        if (gSize == GSize.G480)
        {
            emailArea = ScaleUtils.scaledVector(new Vector4(61, 50, 37f, -50f));
            reEmailArea = ScaleUtils.scaledVector(new Vector4(12, 50, -12, -50f));
            titlePos = -ScaleUtils.scaledPosition(55);
            titleOffset = ScaleUtils.scaledPosition(40);
            sendButtonOffset = ScaleUtils.scaledVector(new Vector4(-47, -120, -102, 120));
        }
        else
        {
            emailArea = ScaleUtils.scaledVector(new Vector4(107, 150, 69f, -150f));
            reEmailArea = ScaleUtils.scaledVector(new Vector4(19, 150, -19, -150f));
            titlePos = -ScaleUtils.scaledPosition(87);
            titleOffset = ScaleUtils.scaledPosition(60);
            sendButtonOffset = ScaleUtils.scaledVector(new Vector4(-95, -145, -160, 145));
        }

        // The title wraps to the screen width minus a scaled margin. It is pinned by its top pivot
        // at a scaled distance down from the panel centre.
        UILabel labelTitle = ScreenUtils.addLabelLocalized(panel_screen.gameObject, "title", titleStyle, "email_bind_title", UIWidget.Pivot.Top, Screen.width - titleOffset, 2);
        labelTitle.transform.localPosition = new Vector3(0, titlePos);

        // An address reported by the device. When it is null or empty, both inputs keep their
        // localized placeholder text.
        string name = HardwareWrapper.Instance.getEmail();

        // Opens the email keyboard with no character validation; the address is checked only on
        // send.
        InputControl emailInput = ScreenUtils.addInput(panel_screen.gameObject, panel_screen.transform
                                   , emailArea
                                   , new Vector4(0.5f, 0f, 0.5f, 1f)
                                   , 0
                                   , UIInput.InputType.Standard
                                   , UIInput.KeyboardType.EmailAddress
                                   , UIInput.Validation.None
                                   , "enter_email"
                                   , inputStyle);
        if (!string.IsNullOrEmpty(name))
        {
            emailInput.input.value = name;
        }

        InputControl reEmailInput = ScreenUtils.addInput(panel_screen.gameObject, panel_screen.transform
                                   , reEmailArea
                                   , new Vector4(0.5f, 0f, 0.5f, 1f)
                                   , 0
                                   , UIInput.InputType.Standard
                                   , UIInput.KeyboardType.EmailAddress
                                   , UIInput.Validation.None
                                   , "reenter_email"
                                   , inputStyle);
        if (!string.IsNullOrEmpty(name))
        {
            reEmailInput.input.value = name;
        }

        ImageButtonControl sendButton = ScreenUtils.addImageSlicedButton(panel_screen.gameObject, "item", "a1_button-scale", "a1_button-scale-selected", 2, 2, buttonStyle, "send_bind", UIWidget.Pivot.Center);
        // The send button is anchored to the repeat-email field, not to the panel. It therefore
        // moves with that field's layout.
        AnchorsUtils.unified(sendButton.uisprite, reEmailInput.sprite.transform, sendButtonOffset, new Vector4(0, 0.5f, 0, 0.5f));
        sendButton.button.addClickEvent(delegate
        {
        // Both values are read at click time, so edits made after the form was built are used.
        string email = emailInput.input.value;
        string reEmail = reEmailInput.input.value;

        // The pattern check comes first, so a malformed address shows that dialog even when the
        // two fields differ.
        if (!isValidEmail(email))
        {
            ScreenMsgBox.showNotEmailDialog();
            return;
        }

        // String.Equals compares exactly, so addresses that differ only in letter case count as
        // different.
        if (!email.Equals(reEmail))
        {
            ScreenMsgBox.showEmailsNotEqualsDialog();
            return;
        }

        // The screen is locked only once both checks pass. The rejected paths return with the form
        // still usable.
        screenLock(_sm);
        NetworkManagerAsync.instance.sendLoginList(email, AccountManager.getAccounts());
        });
    }

    public static bool isValidEmail(string email)
    {
        return Regex.IsMatch(email, @"^[^@]+@[^\.]+\..+$");
    }
}
