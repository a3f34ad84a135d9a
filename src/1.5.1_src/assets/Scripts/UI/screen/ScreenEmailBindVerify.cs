/*
 * Shows the PIN entry step of email binding: a title naming the address, a numeric PIN field, send
 * and cancel buttons, and an info label. setEmail must be called before show, because create
 * formats the stored address into the title. Send locks the screen and submits the PIN. Cancel
 * asks for a PIN reset, closes this screen, and moves on to the rebind screen or the start screen.
 * Back normally follows the base behaviour. After showBackOverrided it goes to the start screen
 * instead, until hide clears the flag.
 */
using UnityEngine;

public class ScreenEmailBindVerify : ScreenParent
{
    public ScreenEmailBindVerify()
	{
    }

    public static ScreenEmailBindVerify Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Single shared instance. The email and backOverrided fields persist on it between openings.
    /// </summary>
    private static readonly ScreenEmailBindVerify _instance = new ScreenEmailBindVerify();

    private Style inputStyle;
    private Style titleStyle;
    private Style buttonStyle;
    /// <summary>
    /// Address shown in the title. It is kept from the last setEmail call and is not cleared by
    /// hide.
    /// </summary>
    private string email;
    /// <summary>
    /// True only between showBackOverrided and the next hide. While true, it sends back presses to
    /// the start screen as root.
    /// </summary>
    private bool backOverrided = false;

    public override void show( ScreenManager _sm)
	{
        base.show(_sm);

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


        create(_sm);
	}

    public static void showBackOverrided()
    {
        // The flag is set before show, so it is already in place when the screen becomes active.
        Instance.backOverrided = true;
        Instance.show(ScreenManager.Instance);
    }

    public override void hide(ScreenManager sm)
    {
        // Clearing the flag on hide means a later plain show gets the normal back behaviour.
        base.hide(sm);
        this.backOverrided = false;
    }
    
    public override void onBackPressed()
    {
        if (backOverrided)
        {
            ScreenStartSelect.Instance.showAsRoot(ScreenManager.Instance);
        }
        else
        {
            base.onBackPressed();
        }
    }

    private void create( ScreenManager _sm )
	{
        UIPanel _panel = _sm._panel;
        GSize gSize = _sm.gSize;

        UIPanel panel_screen = ScreenUtils.addPanel(_panel.gameObject, "panel");
        this.panelScreen = panel_screen;

        int titlePos;
        int titleOffset;
        Vector4 inputArea;
        Vector4 sendButtonOffset;
        Vector4 cancelButtonOffset;
        Vector4 infoOffset;

        if (gSize == GSize.G480)
        {
            titleOffset = ScaleUtils.scaledPosition(40);
            titlePos = -ScaleUtils.scaledPosition(80);
            // Anchor offsets for the PIN field around the panel centre. Larger sizes widen only
            // the side margins (20 instead of 12).
            inputArea = ScaleUtils.scaledVector(new Vector4(12f, -104f, -12f, 104f));
            sendButtonOffset = ScaleUtils.scaledVector(new Vector4(22f, 10f, -22f, 130));
            cancelButtonOffset = ScaleUtils.scaledVector(new Vector4(-25, 0f, -49, 0));
            infoOffset = ScaleUtils.scaledVector(new Vector4(0, -300, 0, 0));
        }
        else
        {
            titleOffset = ScaleUtils.scaledPosition(60);
            titlePos = -ScaleUtils.scaledPosition(110);
            inputArea = ScaleUtils.scaledVector(new Vector4(20f, -104f, -20f, 104f));
            sendButtonOffset = ScaleUtils.scaledVector(new Vector4(32f, 10f, -32f, 210));
            cancelButtonOffset = ScaleUtils.scaledVector(new Vector4(-50, 0f, -114, 0));
            infoOffset = ScaleUtils.scaledVector(new Vector4(0, -365, 0, 0));
        }

        // Inserts the stored address into the localized verification message. The result is then
        // passed to addLabelLocalized as the title text.
        string title = FormatUtils.localizeFormat("email_bind_verify", email);
        
        UILabel labelTitle = ScreenUtils.addLabelLocalized(panel_screen.gameObject, "title", titleStyle, title, UIWidget.Pivot.Top, Screen.width - titleOffset, 2);
        labelTitle.transform.localPosition = new Vector3(0, titlePos);

        // Number pad keyboard with integer validation, so the field holds digits.
        InputControl inputRegex = ScreenUtils.addInput(panel_screen.gameObject, panel_screen.transform
                                               , inputArea
                                               , new Vector4(0.5f, 0.5f, 0.5f, 0.5f)
                                               , 0
                                               , UIInput.InputType.Standard
                                               , UIInput.KeyboardType.NumberPad
                                               , UIInput.Validation.Integer
                                               , "pin_code"
                                               , inputStyle);

        ImageButtonControl sendButton = ScreenUtils.addImageSlicedButton(panel_screen.gameObject, "item", "a1_button-scale", "a1_button-scale-selected", 2, 2, buttonStyle, "send_bind", UIWidget.Pivot.Center);
        AnchorsUtils.unified(sendButton.uisprite, inputRegex.gameObject.transform, sendButtonOffset, new Vector4(0.5f, 1f, 0.5f, 1f));
        // The PIN is sent as entered, with no length check, after locking the screen.
        sendButton.button.addClickEvent(delegate
        {
            string pinCode = inputRegex.input.value;
            screenLock(_sm);
            NetworkManagerAsync.instance.sendEmailPin(pinCode);
        });

        Transform buttonTransform = sendButton.gameObject.transform;
        ImageButtonControl cancelButton = ScreenUtils.addImageSlicedButton(panel_screen.gameObject, "item", "a1_button-scale", "a1_button-scale-selected", 2, 2, buttonStyle, "Cancel", UIWidget.Pivot.Center);
        // The cancel button is positioned relative to the send button, so the two stay together.
        AnchorsUtils.unified(cancelButton.uisprite, buttonTransform, cancelButtonOffset, new Vector4(0, 0, 0, 1));
        cancelButton.button.addClickEvent(delegate
        {
            // The reset request is sent before this screen is popped. The next screen depends on
            // whether an account is already linked: rebind if it is, otherwise the start screen as
            // the new root.
            NetworkManagerAsync.instance.sendEmailPinReset();
            ScreenManager.Instance.popAndHideCurrentScreen();
            
            if (AccountManager.isLinked())
            {
                ScreenEmailRebind.Instance.show(_sm);
            }
            else
            {
                ScreenStartSelect.Instance.showAsRoot(_sm);
            }
        });

        UILabel labelInfo = ScreenUtils.addLabelLocalized(panel_screen.gameObject, "bind_verify_info", titleStyle, "bind_verify_info", UIWidget.Pivot.Left);
        // The info label hangs off the cancel button's transform, with a scaled vertical offset
        // below it.
        AnchorsUtils.unified(labelInfo, cancelButton.button.transform, infoOffset, new Vector4(1, 0, 0, 0));
	}

    /// <summary>
    /// Must be called before show for the title to include the address, since create reads the
    /// field.
    /// </summary>
    public void setEmail(string email)
    {
        this.email = email;
    }
}
