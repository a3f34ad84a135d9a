/*
 * Builds a tournament screen that shows two teams side by side, and rebuilds it when new state
 * arrives. The singleton instance gets a tournament state packet through the static show, picks
 * font styles by screen size, and then create lays out the start time, the prize, two scrollable
 * player columns, a register and a refresh button, and a title. Both buttons put the screen into a
 * waiting state (register disabled, wait panel shown) before acting. refresh ends that state: it
 * rebuilds both lists, re-enables the register button and hides the wait panel. The shared
 * tournament field must be set before show runs create, because every builder reads it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenTournamentWallToWall : ScreenParent
{
    private ScrollView scrollLeft;
    private ScrollView scrollRight;

    private Style titleStyle;
    private Style buttonStyle;
    private Style textStyle;

    private Style contentStyle;

    /// <summary>
    /// Current tournament state, read by create, fillCommand, addButtons and the click handlers,
    /// and replaced by refresh. It must be non-null when create runs, because create dereferences
    /// it for the time, the prize and the title.
    /// </summary>
    private PacketTournamentStateItem tournament;

    /// <summary>
    /// Disabled by wait and re-enabled in refresh. Its label text is recomputed from the
    /// tournament's registration state each refresh.
    /// </summary>
    private ImageButtonControl regButton;
    private ImageButtonControl refreshButton;

    /// <summary>
    /// Created eagerly once, so every static call reaches the same screen and its stored buttons
    /// and scroll views.
    /// </summary>
    private static readonly ScreenTournamentWallToWall _instance = new ScreenTournamentWallToWall();

    public static ScreenTournamentWallToWall Instance
    {
        get
        {
            return _instance;
        }
    }

    public ScreenTournamentWallToWall()
    {
    }

    /// <summary>
    /// The styles are assigned before create because create, fillCommand, fillPlayers and
    /// addButtons all read them.
    /// </summary>
    public override void show(ScreenManager _sm)
    {
        this.screenName = Localization.Get("walltoWall");
        base.show(_sm);

        // The G480 branch uses smaller fonts: title and button 18 instead of 24, text 16 instead
        // of 18, content 14 instead of 22.
        if (_sm.gSize == GSize.G480)
        {
            this.titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.contentStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            this.titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.contentStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 22, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        this.create(_sm);
    }

    /// <summary>
    /// The packet is stored before Instance.show because create reads it immediately.
    /// </summary>
    public static void show(PacketTournamentStateItem tournament, bool refresh)
    {
        ScreenTournamentWallToWall.Instance.tournament = tournament;
        ScreenTournamentWallToWall.Instance.show(ScreenManager.Instance);

        // wait must follow show, since regButton and the wait panel only exist after create has
        // run.
        if (refresh)
        {
            ScreenTournamentWallToWall.Instance.wait();
            NetworkManagerAsync.instance.sendTournamentHeroRequest();
        }
    }

    /// <summary>
    /// Lays out the whole screen under a new panel, which is stored in panelScreen, and builds both
    /// team columns through fillCommand.
    /// </summary>
    private void create(ScreenManager _sm)
    {
        var _panel = _sm._panel;
        GSize gSize = _sm.gSize;
        UIPanel screenPanel = ScreenUtils.addPanel(_panel.gameObject, "panel", -1);
        this.panelScreen = screenPanel;
       
        // yoffset is negative and moves the time and prize row down from the panel origin.
        // numbeteween is later subtracted from the two columns' combined width to size the title.
        int yoffset;
        int numbeteween;
        if (gSize == GSize.G480)
        {
            yoffset = -ScaleUtils.scaledPosition(54);
            numbeteween = ScaleUtils.scaledPosition(240);
        }
        else
        {
            yoffset = -ScaleUtils.scaledPosition(78);
            numbeteween = ScaleUtils.scaledPosition(400);
        }

        // timeStart is a Java-style timestamp, converted before being formatted into the localized
        // text.
        string timeText = FormatUtils.localizeFormat("tournament_time", TimeConverter.fromJavaTimestamp(this.tournament.timeStart));
        UILabel timeLabel = ScreenUtils.addLabel(screenPanel.gameObject, "time", this.contentStyle, timeText, UIWidget.Pivot.TopLeft);
        timeLabel.transform.localPosition = new Vector3(0f, yoffset);

        UISprite moneySprite;
        UILabel moneyLabel;
        // A positive real-money prize is shown with the platinum icon. Otherwise the game-money
        // prize is shown instead.
        if (this.tournament.moneyReal > 0)
        {
            moneySprite = ScreenUtils.addSprite(screenPanel.gameObject, "money", "a1_money-platinum", UIWidget.Pivot.BottomLeft);
            string moneyText = this.tournament.moneyReal.ToString();
            // Pivoted TopRight at x=0 with a trailing ", ", so the amount ends at the centre line
            // where the TopLeft time label begins. The row reads as "amount, time".
            moneyLabel = ScreenUtils.addLabel(screenPanel.gameObject, "money-value", this.contentStyle, moneyText + ", ", UIWidget.Pivot.TopRight);
            moneyLabel.transform.localPosition = new Vector3(0f, yoffset);
        }
        else
        {
            int gold;
            int silver;
            int bronze;
            // The game money is split into denominations, and only the largest non-zero one is
            // shown. For example, gold 0 and silver 3 gives the silver icon and "3". If all three
            // are zero, it falls through to bronze and shows "0".
            FormatUtils.convertMoney(this.tournament.moneyGame, out gold, out silver, out bronze);

            string resourceName;
            string moneyText;
            if (gold > 0)
            {
                resourceName = "a1_money-gold";
                moneyText = gold.ToString();
            }
            else if (silver > 0)
            {
                resourceName = "a1_money-silver";
                moneyText = silver.ToString();
            }
            else
            {
                resourceName = "a1_money-bronze";
                moneyText = bronze.ToString();
            }

            moneySprite = ScreenUtils.addSprite(screenPanel.gameObject, "money", resourceName, UIWidget.Pivot.BottomLeft);
            moneyLabel = ScreenUtils.addLabel(screenPanel.gameObject, "money-value", this.contentStyle, moneyText + ", ", UIWidget.Pivot.TopRight);
            moneyLabel.transform.localPosition = new Vector3(0f, yoffset);
        }

        // Places the coin icon just left of the amount label, using the sprite's own width and
        // half its height as offsets.
        AnchorsUtils.unified(moneySprite, moneyLabel.transform, new Vector4(moneySprite.height / 2, -moneySprite.width, -moneySprite.height / 2, 0f), new Vector4(0.5f, 0f, 0.5f, 0f));
       
        // The wait panel is centred vertically at y = -screenHeight/2 and starts hidden until wait
        // shows it.
        WaitPanel.create(screenPanel.gameObject, this.titleStyle, new Vector3(0f, -ScreenUtils.screenHeight / 2));
        WaitPanel.setVisi(false);

        // Each call builds one column and also fills it with that team's current players.
        this.scrollLeft = this.fillCommand(gSize, screenPanel.gameObject, true);
        this.scrollRight = this.fillCommand(gSize, screenPanel.gameObject, false);

        // The register button is anchored to the right column and refresh to the left. The
        // returned object is the refresh button, whose y is reused to put the title on the same
        // row.
        GameObject buttonsContainer = this.addButtons(screenPanel.gameObject, gSize, this.scrollRight.panel.gameObject, this.scrollLeft.panel.gameObject);

        // Example: two 500-wide panels with numbeteween 400 give a 600-wide title, which is then
        // centred between the buttons.
        int titleWidth = (int)(this.scrollLeft.panel.width + this.scrollRight.panel.width - numbeteween);
        UILabel titleLabel = ScreenUtils.addLabel(screenPanel.gameObject, "title", this.textStyle, ScreenTournamentRegistration.formatLevels(this.tournament), UIWidget.Pivot.Center, titleWidth, 2, 1);
        titleLabel.transform.localPosition = new Vector3(0f, buttonsContainer.transform.localPosition.y);
    }
    
    /// <summary>
    /// A null argument keeps the old state but marks it unregistered. Otherwise the new packet
    /// replaces it.
    /// </summary>
    public void refresh(PacketTournamentStateItem newTournament)
    {
        if (newTournament == null)
        {
            this.tournament.isRegistered = false;
        }
        else
        {
            this.tournament = newTournament;
        }

        // Each list is cleared before refilling so rows are not duplicated. A null team list
        // leaves that column empty.
        this.scrollLeft.clearAll();
        if (this.tournament.playersL != null)
        {
            this.fillPlayers(this.scrollLeft, this.tournament.playersL);
        }

        this.scrollRight.clearAll();
        if (this.tournament.playersR != null)
        {
            this.fillPlayers(this.scrollRight, this.tournament.playersR);
        }

        // Undoes the disable done in wait and rebinds the click callback.
        this.regButton.enableFull(new EventDelegate.Callback(this.onRegisterClickAction));
        string label = ScreenTournamentRegistration.registerString(this.tournament);
        this.regButton.label.text = label;

        WaitPanel.setVisi(false);
    }

    /// <summary>
    /// Builds one team column: background, scroll view, team header, name and level headers, a
    /// divider, then the initial rows. left selects mirrored offsets, anchors and sprite names.
    /// </summary>
    private ScrollView fillCommand(GSize gSize, GameObject _parent, bool left)
    {
        int itemHeight;
        int offsetX;
        int offsetY;
        int delimiterY;
        int delimiterHeight;
        int headerY;
        Vector4 pos;

        if (gSize == GSize.G480)
        {
            itemHeight = ScaleUtils.scaledPosition(30);
            offsetX = ScaleUtils.scaledPosition(20);
            offsetY = -ScaleUtils.scaledPosition(20);
            delimiterY = -ScaleUtils.scaledPosition(26);
            delimiterHeight = ScaleUtils.scaledPosition(6);
            headerY = -ScaleUtils.scaledPosition(33);
            // The left and right offset vectors mirror each other (15/-2 against 2/-15 here, 30/-5
            // against 5/-30 below), which leaves a gap between the columns.
            pos = left ? ScaleUtils.scaledVector(new Vector4(-70f, 15f, 75f, -2f)) : ScaleUtils.scaledVector(new Vector4(-70f, 2f, 75f, -15f));
        }
        else
        {
            itemHeight = ScaleUtils.scaledPosition(40);
            offsetX = ScaleUtils.scaledPosition(40);
            offsetY = -ScaleUtils.scaledPosition(40);
            delimiterY = -ScaleUtils.scaledPosition(36);
            delimiterHeight = ScaleUtils.scaledPosition(6);
            headerY = -ScaleUtils.scaledPosition(45);
            pos = left ? ScaleUtils.scaledVector(new Vector4(-104f, 30f, 111f, -5f)) : ScaleUtils.scaledVector(new Vector4(-104f, 5f, 111f, -30f));
        }

        // The anchor vectors split the parent at 0.5, so each column takes one half.
        Vector4 anchors = left ? new Vector4(1f, 0f, 0f, 0.5f) : new Vector4(1f, 0.5f, 0f, 1f);

        UISprite uispriteBg = ScreenUtils.addSlicedSprite(_parent, left ? "bg-left" : "bg-right", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        UIWidget background = uispriteBg;
        AnchorsUtils.unified(background, _parent.transform, pos, anchors);
        // Adds a collider sized to the background widget, so the background area takes touch
        // input.
        NGUITools.AddWidgetCollider(uispriteBg.gameObject);

        // The grid has one column of cells, as wide as the background and itemHeight tall. It
        // starts headerY below the top, leaving room for the headers, and its scrollbar sits on
        // the column's outer side.
        ScrollView scrollView = ScreenUtils.addScrollView(_parent, uispriteBg.transform, new Vector4(headerY, 0f), 1, background.width, itemHeight, 1, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, left ? UIAnchor.Side.Left : UIAnchor.Side.Right);

        UILabel headerLabel = ScreenUtils.addLabel(_parent, "item", this.titleStyle, left ? Localization.Get("team_1") : Localization.Get("team_2"), UIWidget.Pivot.Bottom, 2);
        ScreenUtils.addAnchor(headerLabel.gameObject, uispriteBg.gameObject, Vector2.zero, UIAnchor.Side.Top);

        headerLabel = ScreenUtils.addLabel(_parent, "item", this.titleStyle, Localization.Get("name"), UIWidget.Pivot.TopLeft, 2);
        ScreenUtils.addAnchorWithPixelOffset(headerLabel.gameObject, uispriteBg.gameObject, new Vector2(offsetX, -(headerLabel.localSize.y / 2f)), UIAnchor.Side.TopLeft);

        headerLabel = ScreenUtils.addLabel(_parent, "item", this.titleStyle, Localization.Get("level"), UIWidget.Pivot.TopRight, 2);
        // The negative offsetY value is used as the horizontal offset here, pulling the level
        // header in from the right edge.
        ScreenUtils.addAnchorWithPixelOffset(headerLabel.gameObject, uispriteBg.gameObject, new Vector2(offsetY, -(headerLabel.localSize.y / 2f)), UIAnchor.Side.TopRight);

        UISprite delimiter = ScreenUtils.addSlicedSprite(uispriteBg.gameObject, "a1_delimiter", "a1_delimiter", background.width, delimiterHeight, UIWidget.Pivot.Top, 2);
        ScreenUtils.addAnchorWithPixelOffset(delimiter.gameObject, uispriteBg.gameObject, new Vector2(0f, delimiterY), UIAnchor.Side.Top);

        this.fillPlayers(scrollView, left ? this.tournament.playersL : this.tournament.playersR);
        return scrollView;
    }

    /// <summary>
    /// Adds one button row per player and then repositions the grid. It returns without changes if
    /// the screen manager, the scroll or the list is null.
    /// </summary>
    private void fillPlayers(ScrollView scroll, List<PacketTournamentPlayer> players)
    {
        if (ScreenManager.Instance == null || scroll == null || players == null)
        {
            return;
        }

        int offsetX;
        if (ScreenManager.Instance.gSize == GSize.G480)
        {
            offsetX = ScaleUtils.scaledPosition(15);
        }
        else
        {
            offsetX = ScaleUtils.scaledPosition(30);
        }

        GameObject gridGo = scroll.grid.gameObject;
        using (List<PacketTournamentPlayer>.Enumerator enumerator = players.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                // Copied into a per-iteration local, so each row's click delegate opens its own
                // player's character screen by userId.
                var localPlayer = enumerator.Current;
                ImageButtonControl imageButtonControl = ScreenUtils.addImageSlicedButton(gridGo, "item", "a1_line", "a1_line-selected", (int)scroll.grid.cellWidth, (int)scroll.grid.cellHeight, null, null, UIWidget.Pivot.Center, Vector3.zero);

                imageButtonControl.button.addScaleEvent(delegate
                {
                    ScreenUserCharacter.showWithCheckOnSelf(localPlayer.userId);
                });

                UILabel label = ScreenUtils.addLabel(imageButtonControl.gameObject, "name", this.textStyle, localPlayer.name, UIWidget.Pivot.Left, 0);
                // The name starts offsetX inside the cell's left edge, and the level ends offsetX
                // inside the right edge. Example: cellWidth 400 and offsetX 30 put the name at
                // x=-170 and the level at x=170.
                label.transform.localPosition = new Vector3(-scroll.grid.cellWidth / 2f + offsetX, 0f);

                UISprite raceSprite = ScreenUtils.addSprite(imageButtonControl.gameObject, "race", FormatUtils.raceMarker(localPlayer.race), UIWidget.Pivot.Right, 0);
                GameObject raceGo = raceSprite.gameObject;
                // Pivoted right and anchored to the name label's left side, so the race marker
                // sits just before the name.
                ScreenUtils.addAnchorWithPixelOffset(raceGo, label.gameObject, Vector2.zero, UIAnchor.Side.Left);

                label = ScreenUtils.addLabel(imageButtonControl.gameObject, "level", this.textStyle, localPlayer.level.ToString(), UIWidget.Pivot.Right, 0);
                label.transform.localPosition = new Vector3(scroll.grid.cellWidth / 2f - offsetX, 0f);

                // Registering the row with the scroll view lets dragging across rows scroll the
                // list instead of only clicking them.
                scroll.addDragScrollView(imageButtonControl.gameObject);
            }
        }

        scroll.reposition();
    }

    /// <summary>
    /// anchor is the right column and anchor1 the left column. Both buttons hang below their column
    /// by 2*buttonheight/3 (integer math: height 65 gives 43). Each is shifted half its width
    /// inward, so its outer edge lines up with the column edge.
    /// </summary>
    private GameObject addButtons(GameObject _parent, GSize gSize, GameObject anchor, GameObject anchor1)
    {
        int buttonwidth;
        int buttonheight;

        if (gSize == GSize.G480)
        {
            buttonwidth = ScaleUtils.scaledPosition(120);
            buttonheight = ScaleUtils.scaledPosition(45);
        }
        else
        {
            buttonwidth = ScaleUtils.scaledPosition(200);
            buttonheight = ScaleUtils.scaledPosition(65);
        }

        string registerText = ScreenTournamentRegistration.registerString(this.tournament);
        this.regButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", buttonwidth, buttonheight, this.buttonStyle, registerText, false, UIWidget.Pivot.Center, Vector3.zero);
        // Sprite depth 1 and label depth 2 keep the button text drawn over its image.
        this.regButton.uisprite.depth = 1;
        this.regButton.label.depth = 2;
        ScreenUtils.addAnchorWithPixelOffset(this.regButton.gameObject, anchor, new Vector2(-buttonwidth / 2, -2 * buttonheight / 3), UIAnchor.Side.BottomRight);
        this.regButton.button.addClickEvent(new EventDelegate.Callback(this.onRegisterClickAction));

        this.refreshButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", buttonwidth, buttonheight, this.buttonStyle, "refresh", true, UIWidget.Pivot.Center, Vector3.zero);
        this.refreshButton.uisprite.depth = 1;
        this.refreshButton.label.depth = 2;
        ScreenUtils.addAnchorWithPixelOffset(this.refreshButton.gameObject, anchor1, new Vector2(buttonwidth / 2, -2 * buttonheight / 3), UIAnchor.Side.BottomLeft);
        this.refreshButton.button.addClickEvent(new EventDelegate.Callback(this.onRefreshClickAction));

        return this.refreshButton.gameObject;
    }

    /// <summary>
    /// The registration is toggled and the screen enters the wait state only if the constraint
    /// check runs the callback. If the check does not, the screen stays interactive.
    /// </summary>
    private void onRegisterClickAction()
    {
        ScreenTournamentRegistration.checkTournamentRegisterConstrains(this.tournament, delegate()
        {
            ScreenTournamentRegistration.toggleRegister(this.tournament);
            this.wait();
        });
    }

    /// <summary>
    /// Sends the same request that the static show sends when refresh is true.
    /// </summary>
    private void onRefreshClickAction()
    {
        this.wait();
        NetworkManagerAsync.instance.sendTournamentHeroRequest();
    }

    /// <summary>
    /// Disables the register button so it cannot be pressed again until refresh re-enables it. The
    /// refresh button stays active.
    /// </summary>
    private void wait()
    {
        disable(this.regButton);
        WaitPanel.setVisi(true);
    }

    /// <summary>
    /// Uses the default back behaviour when the user state holds no tournament. Otherwise it goes
    /// to the location screen.
    /// </summary>
    public override void onBackPressed()
    {
        if (UserState.Instance.Tournament == null)
        {
            base.onBackPressed();
        }
        else
        {
            ScreenLocation.Instance.show(ScreenManager.Instance);
        }
    }
}
