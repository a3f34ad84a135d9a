/*
 * Shows the result list of a land qualification fight and reloads it on demand. The static
 * show(PacketLand) stores the fight id on the singleton and then runs the instance show. The
 * instance show builds size-dependent styles, lays out the screen and at once requests fight
 * details with a wait panel visible. setDetails takes the reply packet, hides the wait panel and
 * rebuilds the list, merging both fighter groups into one list with one row per fighter. The
 * refresh button repeats the request with the same stored id.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenLandQualificationFight : ScreenParent
{
	/// <summary>
	/// Scroll list that holds every fighter row. createDragPanel replaces it on each show, and it
	/// is cleared before each request and before each refill.
	/// </summary>
	private ScrollView leftView;

    private Style style;
    private Style titleStyle;
    private Style buttonStyle;

    /// <summary>
    /// Fight whose details are requested. It must be set before show runs, because show sends the
    /// request straight away.
    /// </summary>
    private long fightId;

	public ScreenLandQualificationFight() {}

	/// <summary>
	/// There is a single shared instance, so fields such as fightId and leftView carry over from
	/// one showing to the next.
	/// </summary>
	private static readonly ScreenLandQualificationFight _instance = new ScreenLandQualificationFight();
	public static ScreenLandQualificationFight Instance
    {
		get
        {
			return _instance;
		}
	}

    public override void show(ScreenManager _sm)
    {
        base.show(_sm);

        // G480 gets smaller fonts (14 and 20) than other sizes (18 and 26). The styles must exist
        // before create, because the layout methods and the wait panel read them.
        if (_sm.gSize == GSize.G480)
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
        } 
        else 
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
        }

        // Layout comes before the request: sendRefreshCommand clears leftView and shows the wait
        // panel, and create is what builds both.
        create(_sm);
        sendRefreshCommand();
    }

    public static void show(PacketLand land)
    {
        // Order matters here, because the instance show sends the request with whatever fightId
        // holds at that moment.
        Instance.fightId = land.fightId;
        Instance.show(ScreenManager.Instance);
    }

    public void sendRefreshCommand()
    {
        // No view exists before the first create, so there is nothing to clear then.
        if (leftView != null)
        {
            leftView.clearAll();
        }
        WaitPanel.setVisi(true);
        NetworkManagerAsync.instance.sendFightDetailsRequest(fightId, PacketFightDetailingRequest.Type.LAND);
    }

    private void create(ScreenManager _sm)
    {
        UIPanel panel = _sm._panel;
        GSize gSize = _sm.gSize;

        UIPanel screenPanel = ScreenUtils.addPanel(panel.gameObject, "panel");
        // The new panel is handed to the inherited panelScreen field, and every widget below is
        // parented to it.
        panelScreen = screenPanel;

        createDragPanel(screenPanel.gameObject, gSize);
        createButtons(_sm, screenPanel.gameObject);

        // The wait panel is centred on the screen. sendRefreshCommand makes it visible and
        // setDetails hides it.
        GameObject waitGO = NGUITools.AddChild(screenPanel.gameObject);
        waitGO.name = "wait";
        ScreenUtils.setPosition(waitGO, UIWidget.Pivot.Center);
        WaitPanel.create(waitGO, style);
    }

    private void createDragPanel(GameObject _parent, GSize gSize)
    {
        int nameXLeft;
        int healthXLeft;
        int nameXRight;
        int healthXRight;
        int delimiter;
        int delimiterY;
        Vector4 offsets;

        // Picks pixel positions for the header columns, the divider and the background offsets for
        // each size class, all scaled through ScaleUtils.
        if (gSize == GSize.G480)
        {
            nameXLeft = ScaleUtils.scaledPosition(27);
            nameXRight = -ScaleUtils.scaledPosition(28);
            healthXLeft = ScaleUtils.scaledPosition(42);
            healthXRight = ScaleUtils.scaledPosition(205);
            delimiter = ScaleUtils.scaledPosition(4);
            delimiterY = -ScaleUtils.scaledPosition(24);
            offsets = ScaleUtils.scaledVector(new Vector4(-55, 15, 70, -15));
        }
        else
        {
            nameXLeft = ScaleUtils.scaledPosition(40);
            nameXRight = -ScaleUtils.scaledPosition(45);
            healthXLeft = ScaleUtils.scaledPosition(52);
            healthXRight = ScaleUtils.scaledPosition(340);
            delimiter = ScaleUtils.scaledPosition(6);
            delimiterY = -ScaleUtils.scaledPosition(30);
            offsets = ScaleUtils.scaledVector(new Vector4(-77, 30, 103, -30));
        }

        // The background sprite starts at 2x2 and gets its real size from anchoring to the parent
        // with the chosen offsets. It also gets a collider so it can receive touches.
        UISprite panelSprite = ScreenUtils.addSlicedSprite(_parent, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        UIWidget widget = panelSprite;
        AnchorsUtils.unified(widget, _parent.transform, offsets);
        NGUITools.AddWidgetCollider(panelSprite.gameObject);

        // The list is given widget.width / 2 next to nameXLeft, so it is laid out against half the
        // panel width. The header pair below repeats once for each half.
        leftView = ScreenUtils.addScrollView(_parent, panelSprite.transform, new Vector4(nameXRight, 0),
            1, widget.width / 2, nameXLeft, 2, UIGrid.Arrangement.Horizontal,
            UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom,
            UIAnchor.Side.Left);

        // Left-half headers: the name and health columns sit at healthXLeft and healthXRight from
        // the panel's top-left corner, lifted by half the label height.
        UILabel mainLabel = ScreenUtils.addLabel(_parent, "item", titleStyle, Localization.Get("name"), UIWidget.Pivot.TopLeft, 2);
        ScreenUtils.addAnchorWithPixelOffset(mainLabel.gameObject, panelSprite.gameObject, new Vector2(healthXLeft, -mainLabel.localSize.y / 2), UIAnchor.Side.TopLeft);
        mainLabel = ScreenUtils.addLabel(_parent, "item", titleStyle, Localization.Get("health"), UIWidget.Pivot.TopRight, 2);
        ScreenUtils.addAnchorWithPixelOffset(mainLabel.gameObject, panelSprite.gameObject, new Vector2(healthXRight, -mainLabel.localSize.y / 2), UIAnchor.Side.TopLeft);

        // Right-half headers reuse the same offsets shifted by half the panel width. For example,
        // with a 600-pixel panel on G480, the second name header sits at 300 plus the scaled 42.
        mainLabel = ScreenUtils.addLabel(_parent, "item", titleStyle, Localization.Get("name"), UIWidget.Pivot.TopLeft, 21);
        ScreenUtils.addAnchorWithPixelOffset(mainLabel.gameObject, panelSprite.gameObject, new Vector2(widget.width / 2 + healthXLeft, -mainLabel.localSize.y / 2), UIAnchor.Side.TopLeft);
        mainLabel = ScreenUtils.addLabel(_parent, "item", titleStyle, Localization.Get("health"), UIWidget.Pivot.TopRight, 2);
        ScreenUtils.addAnchorWithPixelOffset(mainLabel.gameObject, panelSprite.gameObject, new Vector2(widget.width / 2 + healthXRight, -mainLabel.localSize.y / 2), UIAnchor.Side.TopLeft);

        // The divider spans the full panel width and sits delimiterY below the top, under the
        // header row.
        GameObject delimiterSprite = ScreenUtils.addSlicedSprite(_parent, "a1_delimiter", "a1_delimiter", widget.width, delimiter, UIWidget.Pivot.Top, 2).gameObject;
        ScreenUtils.addAnchorWithPixelOffset(delimiterSprite, panelSprite.gameObject, new Vector2(0f, delimiterY), UIAnchor.Side.Top);
    }

    private void createButtons(ScreenManager _sm, GameObject _parent)
    {
        int offset;
        int offsetModerator;
        int offsetXModerator;
        int offsetYModerator;

        GSize gSize = _sm.gSize;
        if (gSize == GSize.G480)
        {
            // Sets the button size (offset by offsetModerator) and its distance from the
            // bottom-left corner for each size class.
            offset = ScaleUtils.scaledPosition(110);
            offsetModerator = ScaleUtils.scaledPosition(43);
            offsetXModerator = ScaleUtils.scaledPosition(70);
            offsetYModerator = ScaleUtils.scaledPosition(47);
        }
        else
        {
            offset = ScaleUtils.scaledPosition(166);
            offsetModerator = ScaleUtils.scaledPosition(64);
            offsetXModerator = ScaleUtils.scaledPosition(116);
            offsetYModerator = ScaleUtils.scaledPosition(68);
        }

        ImageButtonControl refreshButton = ScreenUtils.addImageSlicedButton(_parent, "refresh",
            "a1_button-scale", "a1_button-scale-selected", offset, offsetModerator, buttonStyle, "refresh",
            UIWidget.Pivot.Center, Vector3.zero);
        ScreenUtils.setPosition(refreshButton.gameObject, UIWidget.Pivot.BottomLeft, new Vector3(offsetXModerator, offsetYModerator));
        // Refresh reuses sendRefreshCommand, so it clears the list and requests the same fightId
        // again.
        refreshButton.button.addClickEvent(new EventDelegate.Callback(sendRefreshCommand));
    }

    /// <summary>
    /// Rebuilds the list from a fight-details packet and hides the wait panel that
    /// sendRefreshCommand showed.
    /// </summary>
    public void setDetails(PacketFightDetailing details)
    {
        WaitPanel.setVisi(false);

        // Rows from items1 come first, then items2. A null group is skipped, and if both groups
        // are null the list is simply emptied.
        List<PacketFightDetailingItem> fighters = new List<PacketFightDetailingItem>();
        if (details.items1 != null)
        {
            fighters.AddRange(details.items1);
        }

        if (details.items2 != null)
        {
            fighters.AddRange(details.items2);
        }

        updateScrollControl(leftView, fighters);
    }

    private void updateScrollControl(ScrollView view, List<PacketFightDetailingItem> fighters)
    {
        // Clears the old rows so a repeated refresh does not append duplicates.
        view.clearAll();

        ScreenManager _sm = ScreenManager.Instance;
        addContent(view, _sm.gSize, fighters);
    }

    private void addContent(ScrollView view, GSize gSize, List<PacketFightDetailingItem> fighters)
    {
        int nameX;
        int healthX;
        int deathX;

        // Row offsets are measured from the row centre: the name goes to the left (negative),
        // while the hits and the skull go to the right, with the skull furthest out.
        if (gSize == GSize.G480)
        {
            nameX = -ScaleUtils.scaledPosition(79);
            healthX = ScaleUtils.scaledPosition(85);
            deathX = ScaleUtils.scaledPosition(105);
        }
        else
        {
            nameX = -ScaleUtils.scaledPosition(148);
            healthX = ScaleUtils.scaledPosition(140);
            deathX = ScaleUtils.scaledPosition(170);
        }

        GameObject parent = view.grid.gameObject;

        foreach (PacketFightDetailingItem fighter in fighters)
        {
            // Each row is registered for drag-scrolling so that dragging a row moves the list.
            // reposition runs once, after all rows exist, to lay out the grid.
            GameObject item = addFighter(parent, nameX, healthX, deathX, fighter);
            view.addDragScrollView(item);
        }
        view.reposition();
    }

    private GameObject addFighter(GameObject parent, int nameX, int healthX, int deathX, PacketFightDetailingItem fighter)
    {
        // A fighter counts as dead only at exactly zero hits. Any other value, negative included,
        // is shown plainly with no skull.
        bool death = fighter.hits == 0;
        GameObject fighterContainer = NGUITools.AddChild(parent);
        fighterContainer.name = "item";
        // The row background takes its size from leftView's grid cells, not from the parent
        // argument.
        ScreenUtils.addSlicedSprite(fighterContainer, "item", "a1_fight-result-line", (int)leftView.grid.cellWidth, (int)leftView.grid.cellHeight, UIWidget.Pivot.Center, -1);
        UILabel label = ScreenUtils.addLabel(fighterContainer, "label0", style, fighter.name, UIWidget.Pivot.Left);
        label.transform.localPosition = new Vector3(nameX, 0);

        // A null race marker means no race sprite is added. Otherwise the sprite is anchored to
        // the left side of the name label.
        string raceMarker = FormatUtils.raceMarker(fighter.race);
        if (raceMarker != null)
        {
            var raceGO = ScreenUtils.addSprite(fighterContainer, "race", raceMarker, UIWidget.Pivot.Right, 1).gameObject;
            ScreenUtils.addAnchor(raceGO.gameObject, label.gameObject, Vector2.zero, UIAnchor.Side.Left);
        }

        string health = fighter.hits.ToString();
        if (death)
        {
            // For a dead fighter, the hit count 0 is recoloured through formatColor.
            health = FormatUtils.formatColor(health, 0xFF0000);
        }

        label = ScreenUtils.addLabel(fighterContainer, "label1", style, health, UIWidget.Pivot.Right);
        label.transform.localPosition = new Vector3(healthX, 0);

        if (death)
        {
            // The skull sits at deathX, just beyond the right-pivoted hit count at healthX.
            var deathGO = ScreenUtils.addSprite(fighterContainer, "item", "a1_fight-result-skull", UIWidget.Pivot.Right, 1).gameObject;
            deathGO.transform.localPosition = new Vector3(deathX, 0);
        }

        return fighterContainer;
    }
}
