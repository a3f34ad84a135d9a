/*
 * Three singleton screens handle email binding. ScreenEmailRebind and ScreenEmailSimpleBind pick
 * their styles by screen size in show and then build a panel with explanatory labels, an email
 * input and a send button. Pressing send checks the typed text with ScreenEmailBind.isValidEmail
 * and either shows a message box or locks the screen and passes the address to
 * NetworkManagerAsync.sendEmailRequest. ScreenEmailStartPin is opened through its static
 * show(string), which stores the address that its first button sends; its other two buttons open
 * ScreenEmailSimpleBind or ScreenStartSelect. In each class show assigns the style fields before
 * create runs, because create reads them.
 */
using UnityEngine;

public class ScreenEmailRebind : ScreenParent
{
    private Style inputStyle;
    private Style titleStyle;
    private Style buttonStyle;

    /// <summary>
    /// Shared instance: every show call runs create again, which adds a new panel under the
    /// manager's root and overwrites panelScreen.
    /// </summary>
    private static readonly ScreenEmailRebind _instance = new ScreenEmailRebind();
    public static ScreenEmailRebind Instance { get { return _instance; } }

    /// <summary>
    /// base.show runs before the styles are built; G480 gets font sizes 16/16/18 for
    /// input/title/button, other sizes 24/22/26, all outlined in black.
    /// </summary>
    public override void show(ScreenManager _sm)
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
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 22, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        create(_sm);
    }

    private void create(ScreenManager _sm)
    {
        UIPanel root = _sm._panel;
        GSize gSize = _sm.gSize;

        // The panel is stored in the inherited panelScreen field so later screen code can reach
        // it.
        UIPanel panel = ScreenUtils.addPanel(root.gameObject, "panel", -1);
        panelScreen = panel;

        int offset;
        int posTopY;
        Vector4 vect1;
        Vector4 vect2;

        // The layout numbers are unscaled values passed through ScaleUtils; vect1 gives the
        // input's anchor offsets and vect2 the button's, both paired with the relative vector (0,
        // 0.5, 0, 0.5).
        if (gSize == GSize.G480)
        {
            offset = ScaleUtils.scaledPosition(40);
            posTopY = -ScaleUtils.scaledPosition(80);
            vect1 = ScaleUtils.scaledVector(new Vector4(-10f, -200f, -35f, 200f));
            vect2 = ScaleUtils.scaledVector(new Vector4(-10f, -120f, -65f, 120f));
        }
        else
        {
            offset = ScaleUtils.scaledPosition(60);
            posTopY = -ScaleUtils.scaledPosition(110);
            vect1 = ScaleUtils.scaledVector(new Vector4(-10f, -290f, -50f, 290f));
            vect2 = ScaleUtils.scaledVector(new Vector4(-20f, -140f, -85f, 140f));
        }
        string email = AccountManager.Instance.getEmail();

        // The localized title is formatted with the address currently stored on the account.
        string title = FormatUtils.localizeFormat("email_rebind_title", email);
        // The label width is Screen.width minus offset, leaving a margin around the text.
        UILabel top = ScreenUtils.addLabelLocalized(panel.gameObject, "title", titleStyle, title, UIWidget.Pivot.Top, Screen.width - offset, 2, 1);
        top.transform.localPosition = new Vector3(0, posTopY);

        UILabel bottom = ScreenUtils.addLabelLocalized(panel.gameObject, "manual", titleStyle, "email_rebind_manual", UIWidget.Pivot.Bottom, Screen.width - offset, 2, 1);
        // With the Bottom pivot this puts the label's bottom edge half a screen below the panel
        // origin, e.g. y = -400 on an 800-pixel-high screen (integer division).
        bottom.transform.localPosition = new Vector3(0, -Screen.height / 2);

        // The input is anchored to the bottom label's transform, so it follows that label rather
        // than an absolute position.
        InputControl input = ScreenUtils.addInput(panel.gameObject, bottom.transform, vect1, new Vector4(0, 0.5f, 0, 0.5f), 0,
                UIInput.InputType.Standard, UIInput.KeyboardType.EmailAddress, UIInput.Validation.None, "enter_email", inputStyle, null);

        UILabel mail = ScreenUtils.addLabelLocalized(panel.gameObject, "text", titleStyle, "email_text", UIWidget.Pivot.Top, Screen.width - offset, 2, 1);
        // The explanation text sits one input-sprite height below the input's local position, so
        // it appears under the field.
        mail.transform.localPosition = input.gameObject.transform.localPosition - new Vector3(0, input.sprite.height);

        ImageButtonControl button = ScreenUtils.addImageSlicedButton(panel.gameObject, "item",
            "a1_button-scale", "a1_button-scale-selected", 2, 2, buttonStyle, "send_bind", UIWidget.Pivot.Center, new Vector3());

        // The button is anchored to the text label, so the whole column moves if the label moves.
        AnchorsUtils.unified(button.uisprite, mail.transform, vect2, new Vector4(0, 0.5f, 0, 0.5f));

        // The input value is read when the button is clicked, not when the screen is built.
        button.button.addClickEvent(delegate
        {
            string text = input.input.value;
            // Invalid text returns before screenLock, so the screen stays usable after the message
            // box.
            if (!ScreenEmailBind.isValidEmail(text))
            {
                ScreenMsgBox.showNotEmailDialog();
                return;
            }

            // The screen is locked before the request is sent.
            screenLock(_sm);
            NetworkManagerAsync.instance.sendEmailRequest(text);
        });
    }
}

public class ScreenEmailSimpleBind : ScreenParent
{
    private Style inputStyle;
    private Style titleStyle;
    private Style buttonStyle;

    /// <summary>
    /// Shared instance, rebuilt by create on every show call like the rebind screen.
    /// </summary>
    private static readonly ScreenEmailSimpleBind _instance = new ScreenEmailSimpleBind();
    public static ScreenEmailSimpleBind Instance { get { return _instance; } }

    /// <summary>
    /// The style sizes match ScreenEmailRebind; base.show runs first, then the styles are set, then
    /// create.
    /// </summary>
    public override void show(ScreenManager _sm)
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
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 22, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        create(_sm);
    }

    /// <summary>
    /// The layout matches ScreenEmailRebind except there is no title label, so no posTopY is
    /// needed.
    /// </summary>
    private void create(ScreenManager _sm)
    {
        UIPanel root = _sm._panel;
        GSize gSize = _sm.gSize;

        UIPanel panel = ScreenUtils.addPanel(root.gameObject, "panel", -1);
        panelScreen = panel;

        int offset;
        Vector4 vect1;
        Vector4 vect2;

        if (gSize == GSize.G480)
        {
            offset = ScaleUtils.scaledPosition(40);
            vect1 = ScaleUtils.scaledVector(new Vector4(-10f, -200f, -35f, 200f));
            vect2 = ScaleUtils.scaledVector(new Vector4(-10f, -120f, -65f, 120f));
        }
        else
        {
            offset = ScaleUtils.scaledPosition(60);
            vect1 = ScaleUtils.scaledVector(new Vector4(-10f, -290f, -50f, 290f));
            vect2 = ScaleUtils.scaledVector(new Vector4(-20f, -140f, -85f, 140f));
        }

        UILabel bottom = ScreenUtils.addLabelLocalized(panel.gameObject, "manual", titleStyle, "email_bind_simple1", UIWidget.Pivot.Bottom, Screen.width - offset, 2, 1);
        bottom.transform.localPosition = new Vector3(0, -Screen.height / 2);

        InputControl input = ScreenUtils.addInput(panel.gameObject, bottom.transform, vect1, new Vector4(0, 0.5f, 0, 0.5f), 0,
                UIInput.InputType.Standard, UIInput.KeyboardType.EmailAddress, UIInput.Validation.None, "enter_email", inputStyle, null);

        // The field is pre-filled from HardwareWrapper, and on click the validation runs on
        // whatever the field holds, edited or not.
        input.input.value = HardwareWrapper.Instance.getEmail();

        UILabel mail = ScreenUtils.addLabelLocalized(panel.gameObject, "text", titleStyle, "email_bind_simple2", UIWidget.Pivot.Top, Screen.width - offset, 2, 1);
        mail.transform.localPosition = input.gameObject.transform.localPosition - new Vector3(0, input.sprite.height);

        ImageButtonControl button = ScreenUtils.addImageSlicedButton(panel.gameObject, "item",
            "a1_button-scale", "a1_button-scale-selected", 2, 2, buttonStyle, "send_bind", UIWidget.Pivot.Center, new Vector3());

        AnchorsUtils.unified(button.uisprite, mail.transform, vect2, new Vector4(0, 0.5f, 0, 0.5f));

        // Same validate, lock, send sequence as ScreenEmailRebind.
        button.button.addClickEvent(delegate
        {
            string text = input.input.value;
            if (!ScreenEmailBind.isValidEmail(text))
            {
                ScreenMsgBox.showNotEmailDialog();
                return;
            }

            screenLock(_sm);
            NetworkManagerAsync.instance.sendEmailRequest(text);
        });

    }

}

public class ScreenEmailStartPin : ScreenParent
{
    private Style buttonStyle;
    /// <summary>
    /// The address sent by the pin button; it is set only by the static show(string).
    /// </summary>
    private string email;

    private static readonly ScreenEmailStartPin _instance = new ScreenEmailStartPin();
    public static ScreenEmailStartPin Instance { get { return _instance; } }

    /// <summary>
    /// Unlike the bind screens, this does not call base.show; showAsRoot is called after the style
    /// is set and before create.
    /// </summary>
    public override void show(ScreenManager _sm)
    {
        if (_sm.gSize == GSize.G480)
        {
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        showAsRoot(_sm);

        create(_sm);
    }

    /// <summary>
    /// Store the address first; calling the instance show directly leaves whatever address was
    /// stored last.
    /// </summary>
    public static void show(string email)
    {
        Instance.email = email;
        Instance.show(ScreenManager.Instance);
    }


    private void create(ScreenManager _sm)
    {
        UIPanel root = _sm._panel;
        GSize gSize = _sm.gSize;

        UIPanel panel = ScreenUtils.addPanel(root.gameObject, "panel", -1);
        panelScreen = panel;

        // ww and hh are the size of each of the three buttons and offset is the gap between them.
        int ww;
        int hh;
        int offset;
        if (gSize == GSize.G480)
        {
            ww = ScaleUtils.scaledPosition(214);
            hh = ScaleUtils.scaledPosition(43);
            offset = ScaleUtils.scaledPosition(9);
        }
        else
        {
            ww = ScaleUtils.scaledPosition(319);
            hh = ScaleUtils.scaledPosition(64);
            offset = ScaleUtils.scaledPosition(15);
        }

        // The first button's caption is the localized pin text formatted with the stored address.
        string pinMsg = FormatUtils.localizeFormat("send_pin_format", email);
        ImageButtonControl button = ScreenUtils.addImageSlicedButton(panel.gameObject, "item",
            "a1_button-2", "a1_button-2-selected", ww, hh, buttonStyle, pinMsg, UIWidget.Pivot.Center, new Vector3());

        // The buttons are stacked at y = hh + offset, 0 and -(hh + offset), so neighbours are one
        // button height plus the gap apart.
        ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Center, new Vector3(0, hh + offset, -1f));
        button.button.addClickEvent(delegate
        {
            // The delegate reads the email field when clicked and locks the screen before sending.
            screenLock(_sm);
            NetworkManagerAsync.instance.sendEmailRequest(email);
        });

        button = ScreenUtils.addImageSlicedButton(panel.gameObject, "item",
            "a1_button-2", "a1_button-2-selected", ww, hh, buttonStyle, "enter_email_offer", UIWidget.Pivot.Center, new Vector3());

        ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Center, new Vector3());
        button.button.addClickEvent(delegate
        {
            // This opens the simple-bind screen without locking.
            ScreenEmailSimpleBind.Instance.show(_sm);
        });

        button = ScreenUtils.addImageSlicedButton(panel.gameObject, "item",
            "a1_button-2", "a1_button-2-selected", ww, hh, buttonStyle, "new_personage", UIWidget.Pivot.Center, new Vector3());

        ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Center, new Vector3(0, -(hh + offset), -1f));
        button.button.addClickEvent(delegate
        {
            ScreenStartSelect.Instance.show(_sm);
        });
    }

}
