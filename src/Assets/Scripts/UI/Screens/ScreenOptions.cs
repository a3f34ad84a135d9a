/*
 * Builds a settings screen of four checkbox rows, one per UserState option (hunter help,
 * friendship, message, message push), and each row behaves as a radio group. show copies the
 * current options into working fields via initFlags, then create lays the rows out and checks the
 * box that matches each field. Checkbox change handlers overwrite a row's field when a box becomes
 * checked. onBackPressed commits the fields through saveFlags to UserState and the server. Row and
 * column positions come from one of two size-dependent number sets, chosen by gSize.
 */
using UnityEngine;

public class ScreenOptions : ScreenParent {

    private static readonly ScreenOptions _instance = new ScreenOptions();
    public static ScreenOptions Instance {
        get { return _instance; }
    }

    /// <summary>
    /// Working copies of the four UserState options: loaded by initFlags, overwritten by the
    /// checkbox handlers, and committed only by saveFlags.
    /// </summary>
    private UserState.HunterHelpOption hunterFlag;
    private UserState.FriendshipOption friendshipFlag;
    private UserState.MessageOption messageFlag;
    private UserState.MessagePushOption messagePushFlag;

    private Style headerStyle;
    private Style checkboxStyle;

    public ScreenOptions() {
    }

    public override void show(ScreenManager _sm) {
        screenName = Localization.Get("screenOptions");
        base.show(_sm);

        // G480 uses 18/14-point header/checkbox text and other sizes use 24/18; both are outlined
        // in black.
        if (_sm.gSize == GSize.G480) {
            headerStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            checkboxStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        } else {
            headerStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            checkboxStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        // initFlags must run before create, because the init*Box calls inside create read these
        // fields to decide which checkbox starts checked.
        initFlags();
        create(_sm);
    }

    /// <summary>
    /// Saves before delegating to the base; within this class this is the only place saveFlags is
    /// called.
    /// </summary>
    public override void onBackPressed() {
        saveFlags();
        base.onBackPressed();
    }

    private void create(ScreenManager _sm) {
        UIPanel panel = _sm._panel;
        GSize gSize = _sm.gSize;

        int background_width;
        int background_height;
        int background_y;

        int panel_y;
        int checkbox_y;
        int line_offset;

        int left_align;
        int offset;

        int delimiter_width;
        int delimiter_height;
        int delimiter_offset;

        int label_width;
        int allAlign;
        int centerAlign;
        int centerAlignFF;
        int rightAlign;

        // Two layout tables. G480 leaves some values unscaled (offset, delimiter_offset,
        // label_width), while the other size passes every value through ScaleUtils.scaledPosition.
        if (gSize == GSize.G480) {
            background_y = -ScaleUtils.scaledPosition(24);
            left_align = -ScaleUtils.scaledPosition(220);
            panel_y = -ScaleUtils.scaledPosition(152);
            background_width = ScaleUtils.scaledPosition(452);
            background_height = ScaleUtils.scaledPosition(245);
            // Negative, so each later row is lower: row n sits at checkbox_y + line_offset * n.
            line_offset = -ScaleUtils.scaledPosition(58);
            offset = -20;
            delimiter_offset = -24;
            checkbox_y = ScaleUtils.scaledPosition(70);
            label_width = 65;
            delimiter_width = ScaleUtils.scaledPosition(452);
            delimiter_height = ScaleUtils.scaledPosition(5);
            // Column x positions for the All, Friends, friends-of-friends and None boxes. Before
            // scaling, G480 spaces them 80 apart (-40, 40, 120, 200) and the other size 100 apart
            // (15 to 315).
            allAlign = ScaleUtils.scaledPosition(-40);

            centerAlign = ScaleUtils.scaledPosition(40);
            centerAlignFF = ScaleUtils.scaledPosition(120);
            rightAlign = ScaleUtils.scaledPosition(200);
        } else {
            panel_y = -ScaleUtils.scaledPosition(230);
            background_width = ScaleUtils.scaledPosition(746);
            background_height = ScaleUtils.scaledPosition(380);
            background_y = -ScaleUtils.scaledPosition(30);
            left_align = -ScaleUtils.scaledPosition(360);
            line_offset = -ScaleUtils.scaledPosition(90);
            offset = -ScaleUtils.scaledPosition(32);
            delimiter_offset = -ScaleUtils.scaledPosition(40);
            checkbox_y = ScaleUtils.scaledPosition(115);
            label_width = ScaleUtils.scaledPosition(100);
            delimiter_width = ScaleUtils.scaledPosition(549);
            delimiter_height = ScaleUtils.scaledPosition(6);
            allAlign = ScaleUtils.scaledPosition(15);

            centerAlign = ScaleUtils.scaledPosition(115);
            centerAlignFF = ScaleUtils.scaledPosition(215);
            rightAlign = ScaleUtils.scaledPosition(315);
        }

        // создаем панельку
        UIPanel optionsPanel = ScreenUtils.addPanel(panel.gameObject, "panel");
        panelScreen = optionsPanel;
        // The options panel is pinned by its top pivot and moved down by panel_y; every row below
        // is positioned relative to it.
        ScreenUtils.setPosition(optionsPanel.gameObject, UIWidget.Pivot.Top, new Vector3(0, panel_y));

        // закрашиваем фон
        GameObject bgGo = NGUITools.AddChild(optionsPanel.gameObject);
        bgGo.name = "background";
        // The sliced background is sized from the table values and shifted down by background_y
        // inside bgGo. bgGo also parents every header, checkbox group and delimiter.
        GameObject background = ScreenUtils.addSlicedSprite(bgGo, "a1_bg", "a1_bg", background_width, background_height).gameObject;
        background.transform.localPosition = new Vector3(0, background_y);

        // подпись для первого раздела
        UILabel label = ScreenUtils.addLabelLocalized(bgGo, "label", headerStyle, "canHelpHunter", UIWidget.Pivot.Left);
        // Headers sit at left_align on their row's y with a left pivot, so their text extends
        // rightward toward the checkbox columns.
        label.transform.localPosition = new Vector3(left_align, checkbox_y, -1);
        if (gSize == GSize.G480) {
            // On G480 the header is capped at 160 px and wraps onto extra lines by growing in
            // height.
            label.overflowMethod = UILabel.Overflow.ResizeHeight;
            label.width = 160;
        }

        // чекбокс-лейбл-раскладка для hunter
        GameObject options1 = NGUITools.AddChild(bgGo);
        options1.name = "Options";
        // Group 1 ties the hunter boxes together; labelY (offset, negative) places each caption
        // below its box.
        UIToggle hunterBox1 = addCheckbox(1, options1, checkboxStyle, "Checkbox-All", "All", allAlign, checkbox_y, 0, offset, label_width);
        initHunterBox(hunterBox1, UserState.HunterHelpOption.ALL);
        // Within a group, onChange fires both for the box turning on and for the one turning off.
        // The current/value test keeps only the newly checked box, so the field takes its option
        // and is never cleared.
        EventDelegate.Add(hunterBox1.onChange, () => {
            if (UIToggle.current == hunterBox1 && hunterBox1.value) {
                hunterFlag = UserState.HunterHelpOption.ALL;
            }
        });

        UIToggle hunterBox2 = addCheckbox(1, options1, checkboxStyle, "Checkbox-Friends", "Friends", centerAlign, checkbox_y, 0, offset, label_width);
        initHunterBox(hunterBox2, UserState.HunterHelpOption.FRIENDS);
        EventDelegate.Add(hunterBox2.onChange, () => {
            if (UIToggle.current == hunterBox2 && hunterBox2.value) {
                hunterFlag = UserState.HunterHelpOption.FRIENDS;
            }
        });

        // разделик
        GameObject line = ScreenUtils.addSlicedSprite(bgGo, "item", "a1_delimiter", delimiter_width, delimiter_height, UIWidget.Pivot.Top).gameObject;
        // With scaledPosition taken as identity, G480 gives checkbox_y 70, line_offset -58 and
        // delimiter_offset -24. The first delimiter then lands at 70 - 58 + 24 = 36, between the
        // first row at 70 and the second row at 12, and its top pivot hangs it downward from
        // there.
        line.transform.localPosition = new Vector3(0, checkbox_y + line_offset - delimiter_offset, 0);

        // подпись для второго раздела
        label = ScreenUtils.addLabelLocalized(bgGo, "label", headerStyle, "canInviteFriend", UIWidget.Pivot.Left);
        label.transform.localPosition = new Vector3(left_align, checkbox_y + line_offset, -1);
        if (gSize == GSize.G480) {
            label.overflowMethod = UILabel.Overflow.ResizeHeight;
            label.width = 160;
        }

        // чекбокс-лейбл-раскладка для приглашений
        GameObject options2 = NGUITools.AddChild(bgGo);
        options2.name = "Options";
        // Group 2 is the friendship row, with three choices (All, friends-of-friends, None) and no
        // Friends column.
        UIToggle friendBox1 = addCheckbox(2, options2, checkboxStyle, "Checkbox-All", "All", allAlign, checkbox_y + line_offset, 0, offset, label_width);
        initFriendshipBox(friendBox1, UserState.FriendshipOption.ALL);
        EventDelegate.Add(friendBox1.onChange, () => {
            if (UIToggle.current == friendBox1 && friendBox1.value) {
                friendshipFlag = UserState.FriendshipOption.ALL;
            }
        });
        UIToggle friendBox2 = addCheckbox(2, options2, checkboxStyle, "Checkbox-FF", "canFF", centerAlignFF, checkbox_y + line_offset, 0, offset, label_width);
        // The friends-of-friends caption is widened to twice label_width; the same is done in the
        // two rows below.
        friendBox2.GetComponentInChildren<UILabel>().width = label_width * 2;
        initFriendshipBox(friendBox2, UserState.FriendshipOption.FRIENDS_OF_FRIENDS);
        EventDelegate.Add(friendBox2.onChange, () => {
            if (UIToggle.current == friendBox2 && friendBox2.value) {
                friendshipFlag = UserState.FriendshipOption.FRIENDS_OF_FRIENDS;
            }
        });
        UIToggle friendBox3 = addCheckbox(2, options2, checkboxStyle, "Checkbox-None", "none", rightAlign, checkbox_y + line_offset, 0, offset, label_width);
        initFriendshipBox(friendBox3, UserState.FriendshipOption.NOBODY);
        EventDelegate.Add(friendBox3.onChange, () => {
            if (UIToggle.current == friendBox3 && friendBox3.value) {
                friendshipFlag = UserState.FriendshipOption.NOBODY;
            }
        });

        // разделик
        line = ScreenUtils.addSlicedSprite(bgGo, "item", "a1_delimiter", delimiter_width, delimiter_height, UIWidget.Pivot.Top).gameObject;
        // Uses the same formula as the first delimiter, one row further down; the third delimiter
        // uses line_offset * 3.
        line.transform.localPosition = new Vector3(0, checkbox_y + line_offset*2 - delimiter_offset, 0);

        // подпись для третьего контента
        label = ScreenUtils.addLabelLocalized(bgGo, "label", headerStyle, "canSendMessages", UIWidget.Pivot.Left);
        label.transform.localPosition = new Vector3(left_align, checkbox_y + line_offset*2, -1);
        if (gSize == GSize.G480) {
            label.overflowMethod = UILabel.Overflow.ResizeHeight;
            label.width = 160;
        }

        // чекбокс-лейбл-раскладка для сообщений
        GameObject options3 = NGUITools.AddChild(bgGo);
        options3.name = "Options";
        // Group 3 is the message row and has all four columns.
        UIToggle messageBox1 = addCheckbox(3, options3, checkboxStyle, "Checkbox-All", "All", allAlign, checkbox_y + line_offset*2, 0, offset, label_width);
        initMessageBox(messageBox1, UserState.MessageOption.ALL);
        EventDelegate.Add(messageBox1.onChange, () => {
            if (UIToggle.current == messageBox1 && messageBox1.value) {
                messageFlag = UserState.MessageOption.ALL;
            }
        });

        UIToggle messageBox2 = addCheckbox(3, options3, checkboxStyle, "Checkbox-Friend", "Friends", centerAlign, checkbox_y + line_offset * 2, 0, offset, label_width);
        initMessageBox(messageBox2, UserState.MessageOption.FRIENDS);
        EventDelegate.Add(messageBox2.onChange, () => {
            if (UIToggle.current == messageBox2 && messageBox2.value) {
                messageFlag = UserState.MessageOption.FRIENDS;
            }
        });
        // Column order here is All, Friends, friends-of-friends, None, and each box passes its own
        // MessageOption to initMessageBox and to its handler.
        UIToggle messageBox5 = addCheckbox(3, options3, checkboxStyle, "Checkbox-FF", "canFF", centerAlignFF, checkbox_y + line_offset * 2, 0, offset, label_width);
        messageBox5.GetComponentInChildren<UILabel>().width = label_width * 2;
        initMessageBox(messageBox5, UserState.MessageOption.FRIENDS_OF_FRIENDS);
        EventDelegate.Add(messageBox5.onChange, () => {
            if (UIToggle.current == messageBox5 && messageBox5.value) {
                messageFlag = UserState.MessageOption.FRIENDS_OF_FRIENDS;
            }
        });
        UIToggle messageBox3 = addCheckbox(3, options3, checkboxStyle, "Checkbox-None", "none", rightAlign, checkbox_y + line_offset * 2, 0, offset, label_width);
        initMessageBox(messageBox3, UserState.MessageOption.NOBODY);
        EventDelegate.Add(messageBox3.onChange, () => {
            if (UIToggle.current == messageBox3 && messageBox3.value) {
                messageFlag = UserState.MessageOption.NOBODY;
            }
        });

        // разделик
        line = ScreenUtils.addSlicedSprite(bgGo, "item", "a1_delimiter", delimiter_width, delimiter_height, UIWidget.Pivot.Top).gameObject;
        line.transform.localPosition = new Vector3(0, checkbox_y + line_offset * 3 - delimiter_offset, 0);

        // подпись для четвёртого раздела
        label = ScreenUtils.addLabelLocalized(bgGo, "label", headerStyle, "Notifications", UIWidget.Pivot.Left);
        label.transform.localPosition = new Vector3(left_align, checkbox_y + line_offset * 3, -1);
        if (gSize == GSize.G480) {
            label.overflowMethod = UILabel.Overflow.ResizeHeight;
            label.width = 160;
        }

        // чекбокс-лейбл-раскладка для сообщений
        GameObject options4 = NGUITools.AddChild(bgGo);
        options4.name = "Options";
        // Group 4 repeats the message row's four columns for MessagePushOption.
        UIToggle messagePushBox1 = addCheckbox(4, options4, checkboxStyle, "Checkbox-All", "All", allAlign, checkbox_y + line_offset * 3, 0, offset, label_width);
        initMessagePushBox(messagePushBox1, UserState.MessagePushOption.ALL);
        EventDelegate.Add(messagePushBox1.onChange, () => {
            if (UIToggle.current == messagePushBox1 && messagePushBox1.value) {
                messagePushFlag = UserState.MessagePushOption.ALL;
            }
        });

        UIToggle messagePushBox2 = addCheckbox(4, options4, checkboxStyle, "Checkbox-Friend", "Friends", centerAlign, checkbox_y + line_offset * 3, 0, offset, label_width);
        initMessagePushBox(messagePushBox2, UserState.MessagePushOption.FRIENDS);
        EventDelegate.Add(messagePushBox2.onChange, () => {
            if (UIToggle.current == messagePushBox2 && messagePushBox2.value) {
                messagePushFlag = UserState.MessagePushOption.FRIENDS;
            }
        });
        UIToggle messagePushBox5 = addCheckbox(4, options4, checkboxStyle, "Checkbox-FF", "canFF", centerAlignFF, checkbox_y + line_offset * 3, 0, offset, label_width);
        messagePushBox5.GetComponentInChildren<UILabel>().width = label_width * 2;
        initMessagePushBox(messagePushBox5, UserState.MessagePushOption.FRIENDS_OF_FRIENDS);
        EventDelegate.Add(messagePushBox5.onChange, () => {
            if (UIToggle.current == messagePushBox5 && messagePushBox5.value) {
                messagePushFlag = UserState.MessagePushOption.FRIENDS_OF_FRIENDS;
            }
        });
        UIToggle messagePushBox3 = addCheckbox(4, options4, checkboxStyle, "Checkbox-None", "none", rightAlign, checkbox_y + line_offset * 3, 0, offset, label_width);
        initMessagePushBox(messagePushBox3, UserState.MessagePushOption.NOBODY);
        EventDelegate.Add(messagePushBox3.onChange, () => {
            if (UIToggle.current == messagePushBox3 && messagePushBox3.value) {
                messagePushFlag = UserState.MessagePushOption.NOBODY;
            }
        });
    }


    /// <summary>
    /// Creates a two-sprite image button with its caption at (labelX, labelY) relative to the box,
    /// places the box at (x, y), then adds a UIToggle. NGUI toggles that share a non-zero group act
    /// as radio buttons, so each row allows one checked box. activeSprite is the control's sprite2,
    /// which the toggle shows only while checked.
    /// </summary>
    private UIToggle addCheckbox(int groupId, GameObject go, Style style, string name, string text, int x, int y, int labelX, int labelY, int labelLineW) {
        ImageButton2Control check = ScreenUtils.addImageButton2Sprite(go, name, "a1_checkbox", "a1_checkbox-selected", UIWidget.Pivot.Center, 
            "a1_quest-yes", style, text, true, UIWidget.Pivot.Top, new Vector3(labelX, labelY, -1), labelLineW, false
        );
        check.gameObject.transform.localPosition = new Vector3(x, y);
        UIToggle toggle = check.gameObject.AddComponent<UIToggle>();
        toggle.group = groupId;
        toggle.activeSprite = check.sprite2;

        return toggle;
    }

    /// <summary>
    /// Copies UserState's four current options into the working fields; nothing is written back
    /// until saveFlags.
    /// </summary>
    private void initFlags() {
        UserState userState = UserState.Instance;
        Debug.Log("initFlags hunter: " + userState.HunterHelpOptionFlag + " friend: " + userState.FriendshipOptionFlag + " message: " + userState.MessageOptionFlag);
        this.hunterFlag = userState.HunterHelpOptionFlag;
        this.friendshipFlag = userState.FriendshipOptionFlag;
        this.messageFlag = userState.MessageOptionFlag;
        this.messagePushFlag = userState.MessagePushOptionFlag;
    }

    /// <summary>
    /// Commits the working fields to UserState, then sends all four to the server as their enum
    /// integer values, so the numeric values of these enums are what the server receives.
    /// </summary>
    private void saveFlags() {
        UserState userState = UserState.Instance;
        userState.HunterHelpOptionFlag = hunterFlag;
        userState.FriendshipOptionFlag = friendshipFlag;
        userState.MessageOptionFlag = messageFlag;
        userState.MessagePushOptionFlag = messagePushFlag;

        Debug.Log("saveFlags hunter: " + userState.HunterHelpOptionFlag + " friend: " + userState.FriendshipOptionFlag + " message: " + userState.MessageOptionFlag + " messagePush: " + messagePushFlag);

        NetworkManagerAsync.instance.sendProfileConf((int)hunterFlag, (int)friendshipFlag, (int)messageFlag, (int)messagePushFlag);
    }

    /// <summary>
    /// Checks the box only when its option equals the current field, and the three sibling init
    /// methods work the same way. Exactly one box per row starts checked, provided the field holds
    /// one of that row's options.
    /// </summary>
    private void initHunterBox(UIToggle box, UserState.HunterHelpOption value) {
        box.value = (this.hunterFlag == value);
    }

    private void initFriendshipBox(UIToggle box, UserState.FriendshipOption value) {
        box.value = (this.friendshipFlag == value);
    }

    private void initMessageBox(UIToggle box, UserState.MessageOption value) {
        box.value = (this.messageFlag == value);
    }

    private void initMessagePushBox(UIToggle box, UserState.MessagePushOption value) {
        box.value = (this.messagePushFlag == value);
    }
}
