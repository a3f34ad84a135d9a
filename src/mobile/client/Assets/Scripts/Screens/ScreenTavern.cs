/*
 * Shows the list of users in one tavern chat room as a grid of buttons. The static show(chatId)
 * stores the id on the shared instance and then runs the instance show, which picks the title,
 * builds text styles, lays out the screen in create, raises a wait panel and asks the network
 * manager for that chat's user list. init later takes the list, hides the wait panel and fills the
 * grid through addContent. create reads chatName, so setChatName has to run before show. init uses
 * the view, so it only works after create has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenTavern : ScreenParent
{
    /// <summary>
    /// The one shared instance: the static show and any outside caller work on this object, so its
    /// fields keep their values between visits to the screen.
    /// </summary>
    private static readonly ScreenTavern _instance = new ScreenTavern();

    public static ScreenTavern Instance { get { return _instance; } }

    /// <summary>
    /// Picks the title key in show and goes out with the user-list request. The static show sets
    /// it, and init sets it again.
    /// </summary>
    private int chatId;
    /// <summary>
    /// Appended to the title text in create, so a value set after show appears only on the next
    /// show.
    /// </summary>
    private string chatName = string.Empty;
    private List<PacketChatUserListItem> userList;
    private ScrollView view;
    private Style titleStyle;
    private Style style;

    public override void show(ScreenManager _sm)
    {
        // Chat ids 5, 4 and 7 each get their own title key, and any other id uses the main tavern
        // title.
        if (chatId == 5)
        {
            screenName = Localization.Get("tavernChat");
        }
        else if (chatId == 4)
        {
            screenName = Localization.Get("tavernBackyard");
        }
        else if (chatId == 7)
        {
            screenName = Localization.Get("tavernModerator");
        }
        else
        {
            screenName = Localization.Get("tavernMain");
        }
        base.show(_sm);
        // Styles are kept in fields because create and addContent both read them. The G480 layout
        // uses 14/18 point text where the other layout uses 18/24.
        if (_sm.gSize == GSize.G480)
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        create(_sm);
        // The wait panel stays up until init arrives with the list.
        WaitPanel.setVisi(true);
        NetworkManagerAsync.instance.sendChatUserList(chatId);
    }

    public void setChatName(string chatName)
    {
        this.chatName = chatName;
    }

    public static void show(int chatId)
    {
        ScreenTavern.Instance.chatId = chatId;
        ScreenTavern.Instance.show(ScreenManager.Instance);
    }

    private void create(ScreenManager _sm)
    {
        UIPanel allPanel = _sm._panel;
        GSize gSize = _sm.gSize;
        int ySize;
        Vector4 bgInsets;
        if (gSize == GSize.G480)
        {
            ySize = ScaleUtils.scaledPosition(38);
            bgInsets = ScaleUtils.scaledVector(new Vector4(-55, 15, 20, -15));
        }
        else
        {
            ySize = ScaleUtils.scaledPosition(42);
            bgInsets = ScaleUtils.scaledVector(new Vector4(-77, 30, 30, -30));
        }
        UIPanel panel = ScreenUtils.addPanel(allPanel.gameObject, "panel", -1);
        panelScreen = panel;
        UISprite bg = ScreenUtils.addSlicedSprite(panel.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        UISprite bgWidget = bg;

        AnchorsUtils.unified(bgWidget, panel.transform, bgInsets);
        NGUITools.AddWidgetCollider(bg.gameObject);

        string defContent = Localization.Get("tavern") + ", " + chatName;
        
        UILabel titleLabel = ScreenUtils.addLabelLocalized(bg.gameObject, "item", titleStyle, defContent, UIWidget.Pivot.Top, 2);
        AnchorsUtils.unified(titleLabel, bg.transform,
                             new Vector4(-ScreenUtils.topLeft.y, 0, -ScreenUtils.topLeft.y - titleLabel.height, 0),
                             new Vector4(1, 0, 1, 1));
        // Cells are half the background's width with a line size of 2 in a horizontal arrangement,
        // so users fill two columns and the list scrolls vertically under the title.
        view = ScreenUtils.addScrollView(panel.gameObject,
                                                      bg.transform,
                                                      new Vector4(-ScreenUtils.topLeft.y - titleLabel.height, 0),
                                                      1,
                                                      bgWidget.width / 2, ySize, 2, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
        WaitPanel.create(view.panel.gameObject, style, view.panel.gameObject);
	}
	
	private void addContent(GSize gSize)
	{
        // Gap between a row's left edge and its race marker, smaller on the G480 layout.
        int dx;
        if (gSize == GSize.G480)
        {
            dx = ScaleUtils.scaledPosition(12);
        }
        else
        {
            dx = ScaleUtils.scaledPosition(20);
        }
        foreach (PacketChatUserListItem item in userList)
        {
            ImageButtonControl c = ScreenUtils.addImageSlicedButton(view.grid.gameObject, "item", "a1_line", "a1_line-selected", (int)view.grid.cellWidth, (int)view.grid.cellHeight);
            UILabel label = ScreenUtils.addLabel(c.gameObject, "label", style, item.name, UIWidget.Pivot.Center);
            c.label = label;
            UISprite img = ScreenUtils.addSprite(c.gameObject, "img", FormatUtils.raceMarker(item.race), UIWidget.Pivot.Center, 1);
            // The left anchor sits dx in from the row's left edge and the right anchor dx plus the
            // sprite width, which pins the marker at its own size; ResetAndUpdate applies both
            // anchors at once.
            AnchorsUtils.ResetAndUpdate( AnchorsUtils.anchor(AnchorsUtils.anchor(img, img.leftAnchor, c.uisprite.transform, 0, dx), img.rightAnchor, c.uisprite.transform, 0, dx + img.width));
            // Copying the id into a local gives each click callback its own value, so every row
            // opens the character screen of the user written on it.
            long userId = item.userId;
            c.button.addClickEvent(new EventDelegate.Callback(() =>
            {
                ScreenUserCharacter.show(userId);
            }));
            // The current user's own name is tinted green.
            if (item.userId == UserState.Instance.Id)
            {
                c.label.color = Color.green;
            }
            view.addDragScrollView(c.gameObject);
        }
        view.reposition();
	}

    public void init(int chatId, List<PacketChatUserListItem> userList)
    {
        this.chatId = chatId;
        this.userList = userList;
        WaitPanel.setVisi(false);
        // Clearing first makes each call replace the rows instead of adding to them.
        view.clearAll();
        ScreenManager sm = ScreenManager.Instance;
        addContent(sm.gSize);
    }
}
