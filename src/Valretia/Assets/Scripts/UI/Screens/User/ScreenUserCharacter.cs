/*
 * Shows another player's profile: a description panel with race, name and level, rating,
 * reputation, clan and battle statistics, plus a column of action buttons for outfit, friendship,
 * messaging, ignoring and clan invites. The static show(userId) builds an empty panel with a wait
 * indicator and sends a user request to the server. When setCharacterInfo is called with the
 * reply, it creates the buttons once, hides the wait indicator and fills the panel. The singleton
 * keeps userId, characterInfo and the ignore flag between these calls. onStackLeave clears
 * characterInfo so the next opening starts from the waiting state again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenUserCharacter : ScreenParent
{
    /// <summary>
    /// Null until setCharacterInfo receives the profile, and null again after onStackLeave; create
    /// uses it to decide whether buttons can be built at once, and every button callback reads from
    /// it.
    /// </summary>
    private PacketCharacterOther characterInfo;

    /// <summary>
    /// Sprite names for gift icons, set from outside; giftButtons draws nothing while this is null.
    /// </summary>
    private List<string> gifts;

    private UIPanel descPanel;

    /// <summary>
    /// Id of the viewed player, set by the static show before the instance show runs; the
    /// friendship, ignore and disabling checks use this rather than characterInfo.userId.
    /// </summary>
    private long userId;

    /// <summary>
    /// Cached ignore state, read from UserState in show and flipped locally by toggleIgnored so the
    /// two ignore buttons can swap without asking UserState again.
    /// </summary>
    private bool ignored = false;

    private Style style;
    private Style titleStyle;
    private Style raitingStyle;

    /// <summary>
    /// These three clan buttons share one slot, and updateClanInviteButtons keeps at most one of
    /// them active.
    /// </summary>
    private ImageButtonControl invite;
    private ImageButtonControl cancelInvite;
    private ImageButtonControl removeFromClan;


    public ScreenUserCharacter() { }

    private static readonly ScreenUserCharacter _instance = new ScreenUserCharacter();

    public static ScreenUserCharacter Instance
    {
        get { return _instance; }
    }

    public void setGifts(List<string> gifts)
    {
        this.gifts = gifts;
    }

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("screenCharacter");
        base.show(_sm);

        // Styles must be set before create, because WaitPanel.create and every button take style;
        // the G480 layout uses 12/20/12 point fonts against 18/24/18 otherwise.
        if (_sm.gSize == GSize.G480)
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 12, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            raitingStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 12, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            raitingStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        // Read before any buttons exist so addIgnoreButton activates the right one of its pair.
        ignored = UserState.Instance.isIgnored(userId);

        create(_sm);
        // The panel stays in its waiting state until setCharacterInfo hides the indicator once the
        // reply to this request arrives.
        WaitPanel.setVisi(true);
        NetworkManagerAsync.instance.sendUserRequest(userId);
    }

    public static void show(long userId)
    {
        // userId must be set before show, since show reads it for the ignore check and for the
        // request.
        Instance.userId = userId;
        Instance.show(ScreenManager.Instance);
    }

    /// <summary>
    /// Если запрашиваемый id - собственный, то будет открыто мое инфо
    /// </summary>
    /// <param name="userId"></param>
    public static void showWithCheckOnSelf(long userId)
    {
        if (UserState.Instance.Id == userId)
        {
            ScreenCharacter.Instance.show(ScreenManager.Instance);
        }
        else
        {
            show(userId);
        }
    }

    /// <summary>
    /// Builds the container panel, descPanel with its sliced background, and the wait indicator,
    /// using layout numbers picked per screen size and then scaled. Buttons are created here only
    /// when characterInfo is still set from an earlier fill; otherwise setCharacterInfo creates
    /// them.
    /// </summary>
    private void create(ScreenManager _sm)
    {
        UIPanel panel = _sm._panel;
        GSize gSize = _sm.gSize;

        // create elements on panel
        int xOffset;
        int descWidth;
        int descHeight;
        int yOffset;

        if (gSize == GSize.G480)
        {
            xOffset = -ScaleUtils.scaledPosition(34);
            yOffset = ScaleUtils.scaledPosition(163);
            descWidth = ScaleUtils.scaledPosition(292);
            descHeight = ScaleUtils.scaledPosition(207);
        }
        else
        {
            xOffset = -ScaleUtils.scaledPosition(19);
            yOffset = ScaleUtils.scaledPosition(231);
            descWidth = ScaleUtils.scaledPosition(440);
            descHeight = ScaleUtils.scaledPosition(323);
        }

        UIPanel panelScreen = ScreenUtils.addPanel(panel.gameObject, "panel", -1);
        // setCharacterInfo later attaches buttons to this panel, so create has to run before it.
        this.panelScreen = panelScreen;

        descPanel = panelScreen.gameObject.AddChild<UIPanel>();
        descPanel.name = "descPanel";
        ScreenUtils.setPosition(descPanel.gameObject, UIWidget.Pivot.Bottom, new Vector3(xOffset, yOffset));

        // create description background
        GameObject bgPlace = NGUITools.AddChild(descPanel.gameObject);
        bgPlace.name = "background";

        GameObject bg = ScreenUtils.addSlicedSprite(bgPlace, "a1_bg", "a1_bg", descWidth, descHeight).gameObject;

        //WaitPanel
        WaitPanel.create(descPanel.gameObject, style, bg);
        if (characterInfo != null)
        {
            createButtons(panelScreen.gameObject, gSize);
        }
    }

    /// <summary>
    /// Lays out the profile text as a vertical chain in which each label is anchored below the
    /// previous one. The local raiting always holds the lowest label, so the delimiter lands under
    /// whichever of reputation, clan name or clan status came last. The statistics rows below use
    /// fixed positions instead, each caption left-pivoted at xPoll and its value right-pivoted at
    /// xPollValue on the same y.
    /// </summary>
    private void fillPanel(GameObject _parent, GSize gSize, PacketCharacterOther info)
    {
        int raceOffset;
        int scrollY;
        int monstersY;
        int playersY;
        int xPoll;
        int xPollValue;
        int lineH;
        int lineW;

        if (gSize == GSize.G480)
        {
            raceOffset = ScaleUtils.scaledPosition(98);
            scrollY = ScaleUtils.scaledPosition(0);
            monstersY = -ScaleUtils.scaledPosition(28);
            playersY = -ScaleUtils.scaledPosition(56);
            xPoll = -ScaleUtils.scaledPosition(134);
            xPollValue = ScaleUtils.scaledPosition(100);
            lineH = ScaleUtils.scaledPosition(6);
            lineW = ScaleUtils.scaledPosition(292);
        }
        else
        {
            raceOffset = ScaleUtils.scaledPosition(151);
            scrollY = -ScaleUtils.scaledPosition(2);
            monstersY = -ScaleUtils.scaledPosition(42);
            playersY = -ScaleUtils.scaledPosition(82);
            xPoll = -ScaleUtils.scaledPosition(203);
            xPollValue = ScaleUtils.scaledPosition(120);
            lineH = ScaleUtils.scaledPosition(6);
            lineW = ScaleUtils.scaledPosition(440);
        }

        //раса
        GameObject race = ScreenUtils.addSprite(_parent, "race", FormatUtils.raceMarker(info.race), UIWidget.Pivot.Right, 1).gameObject;
        //УРОВЕНЬ
        var sb = new System.Text.StringBuilder();
        sb.Append(info.name).Append(" ").Append(FormatUtils.localizeFormat("character_level", info.level));

        UILabel name = ScreenUtils.addLabel(_parent, "name", titleStyle, sb.ToString(), UIWidget.Pivot.Top);
        name.transform.localPosition = new Vector3(0, raceOffset, -1);
        // The race icon is anchored to the name label's left side, so it moves with the width of
        // the name.
        ScreenUtils.addAnchor(race, name.gameObject, Vector2.zero, UIAnchor.Side.Left);

        UILabel raiting;

        raiting = ScreenUtils.addLabel(_parent, "ration", raitingStyle, info.ration, UIWidget.Pivot.Top);
        ScreenUtils.addAnchor(raiting.gameObject, name.gameObject, Vector2.zero, UIAnchor.Side.Bottom);


        UILabel repution = ScreenUtils.addLabel(_parent, "reputation", raitingStyle, info.reputation, UIWidget.Pivot.Top);
        ScreenUtils.addAnchor(repution.gameObject, raiting.gameObject, Vector2.zero, UIAnchor.Side.Bottom);
        // From here on raiting marks the bottom of the chain.
        raiting = repution;

        //CLAN
        if (info.clanId != 0 && !string.IsNullOrEmpty(info.clanName))
        {
            raiting = ScreenUtils.addLabel(_parent, "clan", raitingStyle, info.clanName, UIWidget.Pivot.Top);
            ScreenUtils.addAnchor(raiting.gameObject, repution.gameObject, new Vector2(0, -0.5f), UIAnchor.Side.Bottom);

            OnClickAction clickAction = raiting.gameObject.AddComponent<OnClickAction>();
            NGUITools.AddWidgetCollider(raiting.gameObject);

            // The lambda captures the info passed to this call, not the characterInfo field.
            clickAction.action = () => ScreenClanAnother.show(info.clanId);

            //CLAN STATUS
            if (info.clanStatus != null)
            {
                UILabel clanStatus = ScreenUtils.addLabel(_parent, "clan", raitingStyle, info.clanStatus, UIWidget.Pivot.Top);
                ScreenUtils.addAnchor(clanStatus.gameObject, raiting.gameObject, Vector2.zero, UIAnchor.Side.Bottom);
                raiting = clanStatus;
            }
        }

        //DELIMITER
        GameObject delimiter = ScreenUtils.addSlicedSprite(_parent, "a1_delimiter", "a1_delimiter", lineW, lineH, UIWidget.Pivot.Top, 1).gameObject;
        ScreenUtils.addAnchor(delimiter, raiting.gameObject, Vector2.zero, UIAnchor.Side.Bottom);

        UILabel descriptionLabel;
        string descriptionValue;

        //VOTES
        descriptionLabel = ScreenUtils.addLabelLocalized(_parent, "votes", style, "voices", UIWidget.Pivot.TopLeft);
        descriptionLabel.transform.localPosition = new Vector3(xPoll, scrollY, -1);

        // Wins render green and losses red; for example, 12 and 3 give "[00FF00]12[-] /
        // [ff5e5e]3[-]".
        descriptionValue = formatPositveValue(info.voitesP) + " / " + formatNegativeValue(info.voitesM);
        descriptionLabel = ScreenUtils.addLabel(_parent, "votes", style, descriptionValue, UIWidget.Pivot.TopRight);
        descriptionLabel.transform.localPosition = new Vector3(xPollValue, scrollY, -1);

        //BATTLE
        descriptionLabel = ScreenUtils.addLabelLocalized(_parent, "buttle", style, "fight_monsters", UIWidget.Pivot.TopLeft);
        descriptionLabel.transform.localPosition = new Vector3(xPoll, monstersY, -1);

        descriptionValue = formatPositveValue(info.fightMonsterW) + " / " + formatNegativeValue(info.fightMonsterF);
        descriptionLabel = ScreenUtils.addLabel(_parent, "buttle", style, descriptionValue, UIWidget.Pivot.TopRight);
        descriptionLabel.transform.localPosition = new Vector3(xPollValue, monstersY, -1);

        // Fight other player stats
        descriptionLabel = ScreenUtils.addLabelLocalized(_parent, "buttle", style, "fight_players", UIWidget.Pivot.TopLeft);
        descriptionLabel.transform.localPosition = new Vector3(xPoll, playersY, -1);

        // The player-fight row shows only the win count.
        descriptionValue = formatPositveValue(info.fightPlayerW);
        descriptionLabel = ScreenUtils.addLabel(_parent, "buttle", style, descriptionValue, UIWidget.Pivot.TopRight);
        descriptionLabel.transform.localPosition = new Vector3(xPollValue, playersY, -1);
    }

    /// <summary>
    /// Caps the value at 99999 and wraps it in NGUI color markup, here green, so 150000 becomes
    /// "[00FF00]99999[-]". Negative values are not clamped.
    /// </summary>
    private string formatPositveValue(int value)
    {
        if (value > 99999)
            value = 99999;
        var sb = new System.Text.StringBuilder();
        sb.Append("[00FF00]");
        sb.Append(value.ToString());
        sb.Append("[-]");

        return sb.ToString();
    }

    /// <summary>
    /// Uses the same 99999 cap as formatPositveValue but a red tag, so 7 becomes "[ff5e5e]7[-]".
    /// </summary>
    private string formatNegativeValue(int value)
    {
        if (value > 99999)
            value = 99999;
        var sb = new System.Text.StringBuilder();
        sb.Append("[ff5e5e]");
        sb.Append(value.ToString());
        sb.Append("[-]");

        return sb.ToString();
    }

    private void createGiftsPanel(GameObject parent, UIFont font, GSize gSize)
    {
    }

    /// <summary>
    /// Adds one sprite per gift name, named gift-0, gift-1 and so on, each with a collider; returns
    /// at once when gifts is null.
    /// </summary>
    private void giftButtons(GameObject _parent, GSize gSize, UIFont _font)
    {
        if (gifts == null) return;

        for (int i = 0; i < gifts.Count; i++)
        {
            GameObject item = ScreenUtils.addSprite(_parent, "gift-" + i, gifts[i], UIWidget.Pivot.Center).gameObject;
            NGUITools.AddWidgetCollider(item.gameObject);
        }
    }

    /// <summary>
    /// Builds the action column from the top down: each button is placed at yOffset, which then
    /// drops by one button height. For G480 the first row sits at scaled 249, the next at that
    /// minus scaled 32, and so on. The friendship and ignore rows reserve their slots even when
    /// addIgnoreButton adds nothing. The three clan buttons are created hidden in the last slot and
    /// left for updateClanInviteButtons to reveal.
    /// </summary>
    private void createButtons(GameObject _parent, GSize gSize)
    {
        int lineW;
        int lineH;
        int yOffset;
        int yOffsetLine;
        int xOffset;

        if (gSize == GSize.G480)
        {
            lineW = ScaleUtils.scaledPosition(110);
            lineH = ScaleUtils.scaledPosition(100);
            yOffsetLine = ScaleUtils.scaledPosition(32);
            yOffset = ScaleUtils.scaledPosition(249);
            xOffset = ScaleUtils.scaledPosition(170);
        }
        else
        {
            lineW = ScaleUtils.scaledPosition(168);
            lineH = ScaleUtils.scaledPosition(158);
            yOffsetLine = ScaleUtils.scaledPosition(50);
            yOffset = ScaleUtils.scaledPosition(371);
            xOffset = ScaleUtils.scaledPosition(307);
        }

        // add "Show profile" button
        ImageButtonControl button = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected",
            lineW, yOffsetLine, style, "outfit", UIWidget.Pivot.Center, lineH);
        ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Bottom, new Vector3(xOffset, yOffset));

        Debug.Log("add profile button: " + characterInfo);
        button.button.addClickEvent(new EventDelegate.Callback(() =>
        {
            ScreenUserInventory screen = ScreenUserInventory.Instance;
            // The info is handed over before show, because the inventory screen reads it while
            // building its list.
            screen.setCharacterInfo(characterInfo);
            screen.show(ScreenManager.Instance);
        }));

        // add "Buy platinum" button
        yOffset -= yOffsetLine;
        button = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected",
            lineW, yOffsetLine, style, "buy_platinum_for_player", UIWidget.Pivot.Center, lineH);
        ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Bottom, new Vector3(xOffset, yOffset));
        // The buy-platinum button is always shown disabled.
        disable(button);

        // add "Make gift"
        yOffset -= yOffsetLine;
        button = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected",
            lineW, yOffsetLine, style, "make_gift", UIWidget.Pivot.Center, lineH);
        ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Bottom, new Vector3(xOffset, yOffset));
        checkForDisabling(button);
        // The gift button ends up disabled whatever checkForDisabling decided.
        disable(button);

        // Add / Remove Friend
        yOffset -= yOffsetLine;
        // lineH goes into the helper's last parameter, which forwards it to the same trailing
        // argument where the other buttons pass lineH.
        addFriendshipButton(_parent, gSize, xOffset, yOffset, lineW, yOffsetLine, lineH);

        // add "Write Message"
        yOffset -= yOffsetLine;
        button = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected",
            lineW, yOffsetLine, style, "write_msg", UIWidget.Pivot.Center, lineH);
        ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Bottom, new Vector3(xOffset, yOffset));
        button.button.addClickEvent(new EventDelegate.Callback(() =>
        {
            // Looks up an existing mail thread with this player so the chat screen can open with
            // it.
            PacketMailItem mailItem = ScreenMail.Instance.findMailItem(characterInfo.userId);
            ScreenContactBaseChat.show(characterInfo.userId, characterInfo.name, mailItem);
        }));
        checkForDisabling(button);

        // add "Ignore"
        yOffset -= yOffsetLine;
        addIgnoreButton(_parent, xOffset, yOffset, lineW, yOffsetLine);

        yOffset -= yOffsetLine;
        // add "Clan"
        invite = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected",
       lineW, yOffsetLine, style, "inviteClan", UIWidget.Pivot.Center);
        ScreenUtils.setPosition(invite.gameObject, UIWidget.Pivot.Bottom, new Vector3(xOffset, yOffset));
        invite.button.addClickEvent(new EventDelegate.Callback(() =>
        {
            // Inviting requires the viewed player to be a friend. The flags change locally first,
            // so the button swaps to cancel before the server is told.
            if (UserState.Instance.isFriend(characterInfo.userId))
            {
                characterInfo.invite = false;
                characterInfo.cancelInvite = true;
                updateClanInviteButtons();
                NetworkManagerAsync.instance.sendClanInvite(characterInfo.userId);
            }
            else
                ScreenMsgBox.showNotFriendClanDialog();
        }));

        cancelInvite = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected",
            lineW, yOffsetLine, style, "cancelInviteClan", UIWidget.Pivot.Center);
        ScreenUtils.setPosition(cancelInvite.gameObject, UIWidget.Pivot.Bottom, new Vector3(xOffset, yOffset));
        cancelInvite.button.addClickEvent(new EventDelegate.Callback(() =>
        {
            // Reverses the invite flags so the invite button comes back, then notifies the server.
            characterInfo.invite = true;
            characterInfo.cancelInvite = false;
            updateClanInviteButtons();
            NetworkManagerAsync.instance.sendClanInviteCancel(characterInfo.userId);
        }));

        removeFromClan = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected",
            lineW, yOffsetLine, style, "removeFromClan", UIWidget.Pivot.Center);
        ScreenUtils.setPosition(removeFromClan.gameObject, UIWidget.Pivot.Bottom, new Vector3(xOffset, yOffset));
        removeFromClan.button.addClickEvent(new EventDelegate.Callback(() =>
        {
            // Removal waits for confirmation in a dialog, and removeFromClanAccepted runs only if
            // it is accepted.
            ScreenMsgBox.showRemoveFromClanDialog(characterInfo.name, removeFromClanAccepted);
        }));

        NGUITools.SetActive(invite.gameObject, false);
        NGUITools.SetActive(cancelInvite.gameObject, false);
        NGUITools.SetActive(removeFromClan.gameObject, false);
    }

    /// <summary>
    /// Clears the kick flag so updateClanInviteButtons falls through to the invite flags, then
    /// sends a REMOVE assignment.
    /// </summary>
    private void removeFromClanAccepted()
    {
        characterInfo.canClanKick = false;
        updateClanInviteButtons();
        NetworkManagerAsync.instance.sendClanAssign(characterInfo.userId, PacketClanAssign.AssignType.REMOVE);

    }

    // Ignore button
    private void addIgnoreButton(GameObject _parent, int x, int y, int w, int h)
    {
        // Friends get no ignore buttons, and the slot createButtons reserved for them stays empty.
        if (UserState.Instance.isFriend(userId))
            return;

        // Both buttons occupy the same spot, and only the one matching the ignored flag is active.
        ImageButtonControl toIgnore = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected",
            w, h, style, "toIgnoreList", UIWidget.Pivot.Center);
        ScreenUtils.setPosition(toIgnore.gameObject, UIWidget.Pivot.Bottom, new Vector3(x, y));

        ImageButtonControl fromIgnore = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected",
            w, h, style, "fromIgnoreList", UIWidget.Pivot.Center);
        ScreenUtils.setPosition(fromIgnore.gameObject, UIWidget.Pivot.Bottom, new Vector3(x, y));

        toIgnore.button.addClickEvent(new EventDelegate.Callback(() =>
        {
            toggleIgnored(toIgnore, fromIgnore);
        }));
        fromIgnore.button.addClickEvent(new EventDelegate.Callback(() =>
        {
            toggleIgnored(toIgnore, fromIgnore);
        }));

        checkForDisabling(toIgnore);
        checkForDisabling(fromIgnore);

        if (ignored)
        {
            NGUITools.SetActive(toIgnore.gameObject, false);
            NGUITools.SetActive(fromIgnore.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(toIgnore.gameObject, true);
            NGUITools.SetActive(fromIgnore.gameObject, false);
        }
    }

    /// <summary>
    /// Flips the flag and mirrors it to UserState and the server (adding with the player's name,
    /// removing by id only), then swaps which button is visible.
    /// </summary>
    private void toggleIgnored(ImageButtonControl toIgnore, ImageButtonControl fromIgnore)
    {
        ignored = !ignored;

        if (ignored)
        {
            UserState.Instance.ignoreListAdd(userId, characterInfo.name);
            NetworkManagerAsync.instance.sendIgnoreListAdd(userId);
            NGUITools.SetActive(toIgnore.gameObject, false);
            NGUITools.SetActive(fromIgnore.gameObject, true);
        }
        else
        {
            UserState.Instance.ignoreListRemove(userId);
            NetworkManagerAsync.instance.sendIgnoreListRemove(userId);
            NGUITools.SetActive(toIgnore.gameObject, true);
            NGUITools.SetActive(fromIgnore.gameObject, false);
        }
    }

    /// <summary>
    /// Greys out a button when UserState reports isSchool or when the viewed id is the viewer's
    /// own.
    /// </summary>
    private void checkForDisabling(ImageButtonControl button)
    {
        UserState state = UserState.Instance;
        if (state.isSchool() || userId == state.Id)
        {
            button.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
        }
    }

    /// <summary>
    /// Creates add-friend and remove-friend buttons in one slot. Adding sends a request and records
    /// a pending invite locally, so the refresh that follows hides both buttons. Removing drops the
    /// friend both locally and on the server. Only the add button goes through checkForDisabling.
    /// </summary>
    private void addFriendshipButton(GameObject parent, GSize gSize, int x, int y, int w, int h, int lineW)
    {
        ImageButtonControl addFriend = ScreenUtils.addImageSlicedButton(parent, "item", "a1_button-scale", "a1_button-scale-selected",
            w, h, style, "add_friend", UIWidget.Pivot.Center, lineW);
        ScreenUtils.setPosition(addFriend.gameObject, UIWidget.Pivot.Bottom, new Vector3(x, y));
        ImageButtonControl removeFriend = ScreenUtils.addImageSlicedButton(parent, "item", "a1_button-scale", "a1_button-scale-selected",
            w, h, style, "remove_friend", UIWidget.Pivot.Center, lineW);
        ScreenUtils.setPosition(removeFriend.gameObject, UIWidget.Pivot.Bottom, new Vector3(x, y));

        addFriend.button.addClickEvent(new EventDelegate.Callback(() =>
        {
            // send request
            NetworkManagerAsync.instance.sendFriendRequest(userId);
            UserState.Instance.addInviteFriend(userId);
            updateFriendshipButtons(addFriend, removeFriend);
        }));

        checkForDisabling(addFriend);

        removeFriend.button.addClickEvent(new EventDelegate.Callback(() =>
        {
            NetworkManagerAsync.instance.sendFriendRemove(userId);
            UserState.Instance.removeFriend(userId);
            updateFriendshipButtons(addFriend, removeFriend);
        }));

        updateFriendshipButtons(addFriend, removeFriend);
    }

    /// <summary>
    /// Checks in this order: a pending invite hides both buttons, a friend gets only remove, and
    /// anyone else gets only add.
    /// </summary>
    private void updateFriendshipButtons(ImageButtonControl addFriend, ImageButtonControl removeFriend)
    {
        UserState state = UserState.Instance;
        if (state.isInviteFriend(userId))
        {
            NGUITools.SetActive(addFriend.gameObject, false);
            NGUITools.SetActive(removeFriend.gameObject, false);
        }
        else if (state.isFriend(userId))
        {
            NGUITools.SetActive(addFriend.gameObject, false);
            NGUITools.SetActive(removeFriend.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(addFriend.gameObject, true);
            NGUITools.SetActive(removeFriend.gameObject, false);
        }
    }

    /// <summary>
    /// Shows at most one clan button, checking canClanKick, then cancelInvite, then invite. For
    /// example, with cancelInvite and invite both true only cancel is shown, and with none set all
    /// three stay hidden.
    /// </summary>
    private void updateClanInviteButtons()
    {
        if (characterInfo.canClanKick)
        {
            NGUITools.SetActive(invite.gameObject, false);
            NGUITools.SetActive(cancelInvite.gameObject, false);
            NGUITools.SetActive(removeFromClan.gameObject, true);
        }
        else if (characterInfo.cancelInvite)
        {
            NGUITools.SetActive(invite.gameObject, false);
            NGUITools.SetActive(cancelInvite.gameObject, true);
            NGUITools.SetActive(removeFromClan.gameObject, false);
        }
        else if (characterInfo.invite)
        {
            NGUITools.SetActive(invite.gameObject, true);
            NGUITools.SetActive(cancelInvite.gameObject, false);
            NGUITools.SetActive(removeFromClan.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(invite.gameObject, false);
            NGUITools.SetActive(cancelInvite.gameObject, false);
            NGUITools.SetActive(removeFromClan.gameObject, false);
        }
    }

    /// <summary>
    /// Takes the fetched profile. Buttons are created only when characterInfo was null before this
    /// call, so repeated replies do not duplicate them. create must already have run, since buttons
    /// go onto panelScreen and the text into descPanel.
    /// </summary>
    public void setCharacterInfo(PacketCharacterOther info)
    {
        ScreenManager s = ScreenManager.Instance;

        bool first = characterInfo == null;
        characterInfo = info;

        if (first)
        {
            createButtons(panelScreen.gameObject, s.gSize);
        }

        WaitPanel.setVisi(false);

        updateClanInviteButtons();

        fillPanel(descPanel.gameObject, s.gSize, info);
    }

    /// <summary>
    /// Clearing the info here makes the next setCharacterInfo count as the first one and build
    /// buttons again, and keeps create from building them early.
    /// </summary>
    public override void onStackLeave()
    {
        characterInfo = null;
    }
}
