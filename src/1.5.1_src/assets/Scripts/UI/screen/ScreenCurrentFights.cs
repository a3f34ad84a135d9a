using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the fights currently in progress. It is a single shared instance, and every show rebuilds
/// the UI and then asks the server for the list unless skipRefresh was called first.
/// </summary>
public class ScreenCurrentFights : ScreenParent
{
    public ScreenCurrentFights()
    {
    }

    public static ScreenCurrentFights Instance
    {
        get { return _instance; }
    }

    private static readonly ScreenCurrentFights _instance = new ScreenCurrentFights();

    private ScrollView view;
    private EmptyPanel emptyPanel;

    private Style buttonStyle;
    private Style textStyle;
    private bool duel = false;
    private bool sendRefresh = true;

    public bool requestDuel
    {
        get { return this.duel; }
        set { this.duel = value; }
    }

    /// <summary>
    /// Suppresses the fight list request for the next show call only.
    /// </summary>
    public void skipRefresh()
    {
        sendRefresh = false;
    }

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("curFights");

        base.show(_sm);

        if (_sm.gSize == GSize.G480)
        {
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        create(_sm);

        if (sendRefresh)
        {
            sendRefreshCommand();
        }

        // Re-arm the refresh so that a single skipRefresh call affects just one show.
        sendRefresh = true;
    }

    private void sendRefreshCommand()
    {
        // addContent appends to the grid, so old items are cleared here before asking again.
        // Otherwise the reply would be stacked under the previous list.
        view.clearAll();
        WaitPanel.setVisi(true);
        emptyPanel.setVisible(false);

        NetworkManagerAsync.instance.sendFightListRequest(requestDuel);
    }

    private void create(ScreenManager _sm)
    {
        UIPanel _panel = _sm._panel;
        GSize gSize = _sm.gSize;

        int gridWidth;
        Vector4 area;
        if (gSize == GSize.G480)
        {
            gridWidth = (int)ScaleUtils.scaledPosition(37f);
            area = ScaleUtils.scaledVector(new Vector4(-55f, 15f, 70f, -15f));
        }
        else
        {
            gridWidth = (int)ScaleUtils.scaledPosition(58f);
            area = ScaleUtils.scaledVector(new Vector4(-77f, 30f, 110f, -30f));
        }

        UIPanel panel_screen = ScreenUtils.addPanel(_panel.gameObject, "panel");
        this.panelScreen = panel_screen;

        UISprite bgSprite = ScreenUtils.addSlicedSprite(panel_screen.gameObject, "a1_bg", "a1_bg", 2, 2);
        UISprite bgTrans = bgSprite;

        AnchorsUtils.unified(bgTrans, panel_screen.transform, area);
        NGUITools.AddWidgetCollider(bgSprite.gameObject);

        view = ScreenUtils.addScrollView(panel_screen.gameObject, bgSprite.transform, new Vector4(-ScreenUtils.topLeft.y, 0f), 1, bgTrans.width, gridWidth, 1, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);

        emptyPanel = new EmptyPanel(bgSprite.gameObject, Localization.Get("empty_current_fights"), textStyle, bgSprite.gameObject);

        WaitPanel.create(bgSprite.gameObject, textStyle, bgSprite.gameObject);

        addButtons(panel_screen.gameObject, gSize);
    }

    /// <summary>
    /// Appends one button per fight without clearing the grid. Clearing is the caller's job, done
    /// in sendRefreshCommand.
    /// </summary>
    private void addContent(List<PacketFightListItem> fights, bool duel)
    {
        foreach (PacketFightListItem pfi in fights)
        {
            ImageButtonControl button = ScreenUtils.addImageSlicedButton(view.grid.gameObject, "item", "a1_slot", "a1_slot-selected", (int)view.grid.cellWidth, (int)view.grid.cellHeight, textStyle, FormatUtils.formatName(pfi), false, UIWidget.Pivot.Center);
            // Copy into a per-iteration local so each click handler captures its own item. Under
            // pre-C# 5 foreach rules, the loop variable is shared by all iterations.
            PacketFightListItem localFight = pfi;
            button.button.addClickEvent(delegate
            {
                ScreenActiveFight.show(localFight.fightId, duel);
            });

            string lMarker = FormatUtils.raceMarker(pfi.raceLeft);
            // Race markers sit at -0.12 and +0.12 relative to the label, anchored to its left and
            // right sides.
            addRaceMarker(button.gameObject, button.label, lMarker, -0.12f, UIAnchor.Side.Left);
            string rMarker = FormatUtils.raceMarker(pfi.raceRight);
            addRaceMarker(button.gameObject, button.label, rMarker, 0.12f, UIAnchor.Side.Right);

            view.addDragScrollView(button.gameObject);
        }

        view.reposition();
    }

    private void addRaceMarker(GameObject go, UILabel label, string spriteName, float offX, UIAnchor.Side anchorSide)
    {
        GameObject marker = ScreenUtils.addSprite(go, "item", spriteName).gameObject;
        ScreenUtils.addAnchor(marker, label.gameObject, new Vector2(offX, 0), anchorSide);
    }

    private void addButtons(GameObject _parent, GSize gSize)
    {
        int buttonWidth;
        int buttonHeight;
        int posX;
        int posY;

        if (gSize == GSize.G480)
        {
            buttonWidth = (int)ScaleUtils.scaledPosition(110f);
            buttonHeight = (int)ScaleUtils.scaledPosition(43f);
            posX = (int)ScaleUtils.scaledPosition(171f);
            posY = (int)ScaleUtils.scaledPosition(46f);
        }
        else
        {
            buttonWidth = (int)ScaleUtils.scaledPosition(164f);
            buttonHeight = (int)ScaleUtils.scaledPosition(64f);
            posX = (int)ScaleUtils.scaledPosition(280f);
            posY = (int)ScaleUtils.scaledPosition(68f);
        }

        ImageButtonControl refreshButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", buttonWidth, buttonHeight, buttonStyle, "refresh", UIWidget.Pivot.Center);
        ScreenUtils.setPosition(refreshButton.gameObject, UIWidget.Pivot.Bottom, new Vector3(-posX, posY, 0));
        refreshButton.button.addClickEvent(delegate
                                     {
                                         sendRefreshCommand();
                                     });
    }

    /// <summary>
    /// Ignored when the list is null or the screen has not been built yet. The duel flag is stored
    /// so the refresh button repeats the same kind of request. An empty list shows the empty panel.
    /// </summary>
    public void setFights(List<PacketFightListItem> fights, bool duel)
    {
        if (null == fights || null == view)
        {
            return;
        }

        this.requestDuel = duel;
        addContent(fights, duel);
        WaitPanel.setVisi(false);
        if (null != emptyPanel)
        {
            emptyPanel.setVisible(0 == fights.Count);
        }
    }
}
