/*
 * Builds the duels menu: a scrolling panel of localized rules text and a column of buttons stacked
 * beneath it. The static show either hands off to a tournament screen, when the user already has a
 * tournament state, or opens this singleton screen. The instance show picks fonts for the current
 * screen size before create lays out the panel, so the content and button builders find their
 * styles ready. The two fight buttons share the openFight flag: each sets it before the constraint
 * check, and duelStart reads it when that check calls back.
 */
using UnityEngine;

public class ScreenDuels : ScreenParent
{
    public ScreenDuels()
    {
    }

    public static ScreenDuels Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Single shared instance, created eagerly when the class is first used. Every navigation here
    /// goes through it, so its fields persist between openings.
    /// </summary>
    private static readonly ScreenDuels _instance = new ScreenDuels();

    private ScrollView view;

    /// <summary>
    /// Set by the fight button or the open fight button just before checkFightConstrains runs, then
    /// read later by duelStart. It therefore carries the user's choice across the asynchronous
    /// constraint check.
    /// </summary>
    private bool openFight = false;

    private Style textStyle;
    private Style buttonStyle;

    public override void show(ScreenManager _sm)
    {
        // The localized title is assigned before base.show, so the base call already sees it.
        screenName = Localization.Get("screenDuel");

        base.show(_sm);

        // The G480 size uses smaller fonts: 18 and 14 instead of 26 and 18. Colour and outline are
        // the same on both branches.
        if (_sm.gSize == GSize.G480)
        {
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        this.create(_sm);
    }

    /// <summary>
    /// Entry point. A non-null tournament state takes priority over the duels screen. The
    /// tournament hero request is sent, and the race flag picks the screen: false opens survival,
    /// true opens wall-to-wall.
    /// </summary>
    public static void show()
    {
        PacketTournamentStateItem tournament = UserState.Instance.Tournament;
        if (null != tournament)
        {
            NetworkManagerAsync.instance.sendTournamentHeroRequest();
            if (!tournament.race)
            {
                ScreenTournamentSurvival.show(tournament, true);
            }
            else
            {
                ScreenTournamentWallToWall.show(tournament, true);
            }
            // Returning here keeps the duels screen from opening on top of the tournament screen.
            return;
        }
        else
        {
            Instance.show( ScreenManager.Instance );
        }
    }

    private void create(ScreenManager _sm)
    {
        UIPanel _panel = _sm._panel;
        GSize gSize = _sm.gSize;

        // Inset of the background from the panel edges, scaled to the device. The G480 and larger
        // sizes use separate hand-tuned numbers.
        Vector4 area;
        if (gSize == GSize.G480)
        {
            area = ScaleUtils.scaledVector(new Vector4(-55f, 187, 67f, -15f));
        }
        else
        {
            area = ScaleUtils.scaledVector(new Vector4(-77f, 330, 103f, -30f));
        }

        UIPanel panel_screen = ScreenUtils.addPanel(_panel.gameObject, "panel");
        this.panelScreen = panel_screen;

        UISprite bgSprite = ScreenUtils.addSlicedSprite(panel_screen.gameObject, "a1_bg", "a1_bg", 2, 2);
        UISprite bgTrans = bgSprite;

        AnchorsUtils.unified(bgTrans, panel_screen.transform, area);
        // The collider makes the background a hit target for touches over it.
        NGUITools.AddWidgetCollider(bgSprite.gameObject);

        view = ScreenUtils.addScrollView(panel_screen.gameObject, bgSprite.transform, new Vector4(-ScreenUtils.topLeft.y, 0f), 1, 1, UITable.Direction.Down, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Right);

        addContent();
        // Repositioning after addContent lets the table lay out the label that was just added.
        view.reposition();
        addButtons(panel_screen.gameObject, gSize);
    }

    private void addContent()
    {
        GameObject root = view.table.gameObject;
        string txt = Localization.Get("duels_text");
        // The label width comes from the scroll panel's clip region width (z), so the text wraps
        // inside the visible scroll area. The text is highlighted in the same gold as the buttons.
        UILabel duelsTxt = ScreenUtils.addLabel(root, "title", textStyle, FormatUtils.hyper(txt, "f2ce3d"), UIWidget.Pivot.TopLeft, (int)view.panel.finalClipRegion.z);
        // Drags on the label scroll the view; without this, only the background would respond to
        // dragging.
        view.addDragScrollView(duelsTxt.gameObject);
    }


    /// <summary>
    /// Buttons are placed one after another. Each offset comes from the previous one, shifted by
    /// the height of the button just placed.
    /// </summary>
    private void addButtons(GameObject _parent, GSize gSize)
    {
        Vector4 offsetPos;
        if (gSize == GSize.G480)
        {
            // Offset of the first (top) button relative to the parent, scaled to the device.
            offsetPos = ScaleUtils.scaledVector(new Vector4(-55f, 0, -98f, 160f));
        }
        else
        {
            offsetPos = ScaleUtils.scaledVector(new Vector4(-77f, 0, -142f, 290f));
        }

        ImageButtonControl fightButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", 2, 2, buttonStyle, "fightBegin", UIWidget.Pivot.Center);
        AnchorsUtils.unified(fightButton.uisprite, _parent.transform, offsetPos, new Vector4(1f, 0, 1f, 0f));
        fightButton.button.addClickEvent(delegate
        {
            openFight = false;
            checkFightConstrains(duelStart);
        });

        // Moves the first and third offset components down by the height of the button just
        // placed. For example, a scaled offset of (-55, 0, -98, 160) and a height of 40 gives
        // (-95, 0, -138, 160) for the next button.
        offsetPos += new Vector4(-fightButton.uisprite.height, 0, -fightButton.uisprite.height, 0);
        fightButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", 2, 2, buttonStyle, "openFight", UIWidget.Pivot.Center);
        AnchorsUtils.unified(fightButton.uisprite, _parent.transform, offsetPos, new Vector4(1f, 0, 1f, 0f));
        fightButton.button.addClickEvent(delegate
        {
            openFight = true;
            checkFightConstrains(duelStart);
        });

        offsetPos += new Vector4(-fightButton.uisprite.height, 0, -fightButton.uisprite.height, 0);
        fightButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", 2, 2, buttonStyle, "curFights", UIWidget.Pivot.Center);
        AnchorsUtils.unified(fightButton.uisprite, _parent.transform, offsetPos, new Vector4(1f, 0, 1f, 0f));
        fightButton.button.addClickEvent(delegate
        {
            // The flag is set before show, so the current fights screen opens in duel mode.
            ScreenCurrentFights.Instance.requestDuel = true;
            ScreenCurrentFights.Instance.show(ScreenManager.Instance);
        });

        offsetPos += new Vector4(-fightButton.uisprite.height, 0, -fightButton.uisprite.height, 0);
        fightButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", 2, 2, buttonStyle, "tournament", UIWidget.Pivot.Center);
        AnchorsUtils.unified(fightButton.uisprite, _parent.transform, offsetPos, new Vector4(1f, 0, 1f, 0f));
        fightButton.button.addClickEvent(delegate
        {
            ScreenTournament.Instance.show(ScreenManager.Instance);
        });

        Location location = ScreenParent.getLocation();
        // The land button is added only where the current location allows capture. When added, it
        // is the last button in the column.
        if (location.CaptureEnabled)
        {
            offsetPos += new Vector4(-fightButton.uisprite.height, 0, -fightButton.uisprite.height, 0);
            fightButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", 2, 2, buttonStyle, "land", UIWidget.Pivot.Center);
            AnchorsUtils.unified(fightButton.uisprite, _parent.transform, offsetPos, new Vector4(1f, 0, 1f, 0f));
            fightButton.button.addClickEvent(delegate
            {
                ScreenLandWait.show(ScreenLandWait.Mode.INFO);
            });
        }
    }

    /// <summary>
    /// Callback handed to checkFightConstrains. It reads openFight at call time, so it uses
    /// whichever fight button was pressed last.
    /// </summary>
    private void duelStart()
    {
        ScreenWait.showDuel(openFight);
    }
}
