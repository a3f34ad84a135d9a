/*
 * Builds and runs the post-fight results screen: two player tables, one marked as winners and one
 * as defeated, plus a trophy panel with money, dropped items and a forward button. setData must be
 * called on the shared singleton before show, because show and every builder below read the stored
 * fields rather than taking them as arguments. show picks text styles for the screen size and
 * calls create, which builds one table per side and then the trophy panel, all under a single new
 * panel that becomes panelScreen. Vote buttons in the tables change the vote field on the packet
 * items themselves and send each change to the server at once. Leaving through the back action or
 * the forward button reports the result as seen and returns to the location screen.
 */
using System.Collections.Generic;
using UnityEngine;
public class ScreenFightResult : ScreenParent {
    /// <summary>
    /// Grid of trophy entries; set by the public drop-panel builder and then read by the private
    /// overload and each item it creates, so it must be built first.
    /// </summary>
    private ScrollView fightResultView;
    /// <summary>
    /// True when the left list holds the winners; the right table always gets the opposite flag.
    /// </summary>
    public bool isFirstWinner;
    public List<PacketFightResultItem> left;
    public List<PacketFightResultItem> right;
    /// <summary>
    /// Read by index 0 to 3, so it needs at least four entries.
    /// </summary>
    public int[] money;

    /// <summary>
    /// Trophy type ids in display order; a zero id becomes a "no space" entry and a null list means
    /// no entries.
    /// </summary>
    List<int> trophieTypeIds;
    /// <summary>
    /// When true, no vote buttons are drawn in either table.
    /// </summary>
    bool selectionFight;
    /// <summary>
    /// When true, leaving the screen locks the next screen.
    /// </summary>
    bool block;

    Style textStyle;
    Style titleStyle;
    Style tabStyle;
    Style trophieStyle;
    Style buttonStyle;

    // singleton
    private static readonly ScreenFightResult _instance = new ScreenFightResult();
    public static ScreenFightResult Instance {
        get { return _instance; }
    }

    /// <summary>
    /// Only stores references; nothing is drawn until show runs, so a second call before show
    /// replaces the whole data set.
    /// </summary>
    public void setData(bool _isFirstWinner, List<PacketFightResultItem> _left, List<PacketFightResultItem> _right, int[] _money, List<int> _trophieTypeIds, bool _selectionFight, bool _block) {
        this.isFirstWinner = _isFirstWinner;
        this.left = _left;
        this.right = _right;
        this.money = _money;
        this.trophieTypeIds = _trophieTypeIds;
        this.selectionFight = _selectionFight;
        this.block = _block;
    }

    public override void show(ScreenManager _sm) {
        this.screenName = Localization.Get("screenFightResult");
        base.show(_sm);

        // The G480 layout uses smaller fonts (14 to 20) than the other layout (18 to 26); the
        // style fields must be filled before create, which reads them.
        if (_sm.gSize == GSize.G480) {
            this.textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
            this.buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
            this.titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
            this.tabStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
            this.trophieStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
        } else {
            this.textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
            this.titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
            this.buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
            this.tabStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
            this.trophieStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
        }

        // The three integer layout arguments are not read inside create, which works from the
        // stored fields and the two values passed after them.
        FightResultControl control = this.create(_sm, 20, 20, 10, this.money, this.isFirstWinner);

        this.panelScreen = control.panel;

        // Runs after the panel is built, and the fight screen's control is destroyed only once the
        // results are on screen.
        ScreenParent.screenUnDark();
        ScreenFight.Instance.destroyFightControl();
    }

    public override void onBackPressed() {
        Debug.Log("onBackPressed!!! " + this.block);
        // The flag is cleared before the location screen is shown, and the server is told the
        // result was seen before the screen changes.
        UserState.Instance.AtFightScreens = false;

        NetworkManagerAsync.instance.sendFightResultOk();

        ScreenLocation.Instance.show(ScreenManager.Instance);

        // The lock comes after show so it applies on top of the location screen.
        if (this.block) {
            ScreenParent.screenLock(ScreenManager.Instance);
        }
    }

    private FightResultControl create(ScreenManager _sm, int tableLengthLeft, int tableLengthRight, int dropLength, int[] money, bool isFirstWinner) {
        UIPanel parentPanel = _sm._panel;
        FightResultControl control = new FightResultControl();

        UIPanel panel = ScreenUtils.addPanel(parentPanel.gameObject, "fightFinishPanel", -1);
        control.panel = panel;

        // The winners flag is inverted for the right table, so exactly one table is labeled
        // winners.
        this.createFightResultTable(_sm, panel.gameObject, "tableLeft", false, this.left, isFirstWinner);
        this.createFightResultTable(_sm, panel.gameObject, "tableRight", true, this.right, !isFirstWinner);
        this.createFightResultDrop(_sm, panel.gameObject, control);

        // Attached to the root panel, so the sound applies to the whole results screen.
        ScreenUtils.addSound(panel.gameObject, "use_scroll", true);

        return control;
    }

    private UILabel[] createFightFinishMoney(GameObject parent, GSize gSize, int[] money) 
    {
        // Slots follow display order: platinum, gold, silver, bronze; a slot stays null when that
        // amount is zero or less.
        UILabel[] moneyLabel = new UILabel[4];
        int shiftPos;
        Vector3 shiftVec;
        // Both the step size and the start point are scaled, so the same layout holds on any
        // screen scale.
        if (gSize == GSize.G480) 
        {
            shiftPos = ScaleUtils.scaledPosition(60);
            shiftVec = ScaleUtils.scaledVector(new Vector3(115f, 36f, 0f));
        } else 
        {
            shiftPos = ScaleUtils.scaledPosition(80);
            shiftVec = ScaleUtils.scaledVector(new Vector3(218f, 45f, 0f));
        }
        

        // Counts only the labels actually created, so missing currencies leave no gap in the grid.
        int i = 0;

        // platinum
        UILabel tmp = this.createMoneyLabel(parent, "a1_money-platinum", money[3], shiftVec);
        moneyLabel[0] = tmp;
        if (tmp != null) 
        {
            i++;
            // With a non-G480 step of 80 from (218, 45): after the first label i=1, so x moves to
            // 298; after the second i=2, so x goes back to 218 and y drops by that label's height,
            // starting the second row.
            shiftVec = shift(i, shiftPos, tmp.localSize.y, shiftVec);
        }

        // gold
        tmp = this.createMoneyLabel(parent, "a1_money-gold", money[2], shiftVec);
        moneyLabel[1] = tmp;
        if (tmp != null) 
        {
            i++;
            shiftVec = shift(i, shiftPos, tmp.localSize.y, shiftVec);
        }

        // silver
        tmp = this.createMoneyLabel(parent, "a1_money-silver", money[1], shiftVec);
        moneyLabel[2] = tmp;
        if (tmp != null) 
        {
            i++;
            shiftVec = shift(i, shiftPos, tmp.localSize.y, shiftVec);
        }

        // bronze
        tmp = this.createMoneyLabel(parent, "a1_money-bronze", money[0], shiftVec);
        moneyLabel[3] = tmp;

        return moneyLabel;
    }

    /// <summary>
    /// Lays labels out two to a row: an odd count moves one column right, and an even count moves
    /// back one column and down one label height.
    /// </summary>
    private Vector3 shift(int count, int dx, float dy, Vector3 pos) 
    {
        if ((count % 2) == 0) 
        {
            pos -= new Vector3(dx, dy, 0);
        } else 
        {
            pos += new Vector3(dx, 0, 0);
        }
        return pos;
    }

    private UILabel createMoneyLabel(GameObject parent, string spriteName, int money, Vector3 pos) 
    {

        // A zero or negative amount creates nothing and returns null, so the caller skips the
        // shift for that currency.
        if (money > 0) 
        {
            GameObject item = ScreenUtils.addSprite(parent, "sprite-" + spriteName, spriteName, UIWidget.Pivot.TopLeft, 2).gameObject;
            item.transform.localPosition = pos;

            UILabel label = ScreenUtils.addLabel(parent, "label-" + spriteName, this.textStyle, money.ToString(), UIWidget.Pivot.Left, 2);
            // The amount text is anchored to the sprite's right side, so it follows the icon
            // wherever shift placed it.
            ScreenUtils.addAnchor(label.gameObject, item, Vector2.zero, UIAnchor.Side.Right);
            return label;
        }

        return null;
    }

    /// <summary>
    /// Adds the header label and then the table below it; the header key is "winners" or "defeated"
    /// depending on _isWinners.
    /// </summary>
    private void createFightResultTable(ScreenManager _sm, GameObject parent, string name, bool _isRightPanel, List<PacketFightResultItem> _items, bool _isWinners) {
        UILabel label;
        if (_isWinners) {
            label = ScreenUtils.addLabelLocalized(parent, "item", this.tabStyle, "winners", UIWidget.Pivot.Bottom);
        } else {
            label = ScreenUtils.addLabelLocalized(parent, "item", this.tabStyle, "defeated", UIWidget.Pivot.Bottom);
        }

        GSize gSize = ScreenManager.Instance.gSize;
        
        Vector4 anchorOffset;
        if (gSize == GSize.G480) {
            // The third component trims the header's span by the same amount (70 or 104, scaled)
            // that the table background uses, so header and table line up.
            anchorOffset = ScaleUtils.scaledVector(new Vector4(0, 0, -70f, 0));
        } else {
            anchorOffset = ScaleUtils.scaledVector(new Vector4(0, 0, -104f, 0));
        }

        // Left and right use the ranges 0 to 0.5 and 0.5 to 1 of the same relative axis, so the
        // two tables split the space at its midpoint.
        Vector4 relativeAnchor = _isRightPanel ? new Vector4(1, 0.5f, 1, 1) : new Vector4(1, 0, 1, 0.5f);

        AnchorsUtils.unified(label, parent.transform, anchorOffset, relativeAnchor);

        this.createFightResultScrollview(parent, _isRightPanel, _sm.gSize, _items);
    }

    
    

    private void createFightResultDrop(ScreenManager _sm, GameObject parent, FightResultControl ffc) {
        this.createFightResultDropScrollview(parent, _sm.gSize, ffc);
    }

    // display the list of players
    public ScrollView createFightResultScrollview(GameObject _parent, bool _isRightPanel, GSize gSize, List<PacketFightResultItem> _items) {
        // definition of constants
        int labelY;
        int labelNameX;
        int itemY;
        int scrollY0;
        Vector4 anchors;
        int delimiterW;

        // Both layouts share the row height and label offset; they differ in the name column
        // offset, the delimiter thickness, the scroll start and the anchor insets.
        if (gSize == GSize.G480) {
            labelY = ScaleUtils.scaledPosition(33);
            labelNameX = ScaleUtils.scaledPosition(39);
            itemY = -ScaleUtils.scaledPosition(40);
            delimiterW = ScaleUtils.scaledPosition(5);
            scrollY0 = -ScaleUtils.scaledPosition(20);
            // The right and left tables swap the second and fourth insets (2 and 15, or 5 and 30),
            // so the gap between the two halves matches the outer margins.
            anchors = _isRightPanel ? ScaleUtils.scaledVector(new Vector4(-70f, 2f, 125f, -15f)) : ScaleUtils.scaledVector(new Vector4(-70f, 15f, 125f, -2f));
            
        } else {
            labelY = ScaleUtils.scaledPosition(33);
            labelNameX = ScaleUtils.scaledPosition(60);
            itemY = -ScaleUtils.scaledPosition(40);
            delimiterW = ScaleUtils.scaledPosition(6);
            scrollY0 = -ScaleUtils.scaledPosition(35);
            anchors = _isRightPanel ? ScaleUtils.scaledVector(new Vector4(-104f, 5f, 170f, -30f)) : ScaleUtils.scaledVector(new Vector4(-104f, 30f, 170f, -5f));
        }

        // end of definition


        // table of results
        Vector4 relativeAnchor = _isRightPanel ? new Vector4(1, 0.5f, 0, 1) : new Vector4(1, 0, 0, 0.5f);

        // Created at 2 by 2 and sized only by the anchors set below, so width and height are not
        // valid until those anchors are applied.
        UISprite resultPanelBg = ScreenUtils.addSlicedSprite(_parent, _isRightPanel ? "bg-right" : "bg-left", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);

        UISprite baseSprite = resultPanelBg;
        AnchorsUtils.unified(baseSprite, _parent.transform, anchors, relativeAnchor);

        // Adds a collider sized to the background so touches landing on the table hit it.
        NGUITools.AddWidgetCollider(resultPanelBg.gameObject);

        UILabel text;

        // name column
        text = ScreenUtils.addLabelLocalized(resultPanelBg.gameObject, "labelWinners", this.titleStyle, "name", gSize == GSize.G480 ? UIWidget.Pivot.TopRight : UIWidget.Pivot.TopLeft, 2);
        if (gSize == GSize.G480) {
            // In G480 the name header is right-pivoted 46 scaled units left of center; in the
            // other layout it is left-pivoted labelNameX in from the left edge.
            text.transform.localPosition = new UnityEngine.Vector3(-ScaleUtils.scaledPosition(46), resultPanelBg.height / 2 - ScreenUtils.topLeft.y);    
        } else {
            text.transform.localPosition = new UnityEngine.Vector3(-resultPanelBg.width/2 + labelNameX, resultPanelBg.height / 2 - ScreenUtils.topLeft.y);    
        }
        
        

        // loss
        text = ScreenUtils.addLabelLocalized(resultPanelBg.gameObject, "labelLoss", this.titleStyle, "loss", gSize == GSize.G480 ? UIWidget.Pivot.Top : UIWidget.Pivot.TopLeft, 2);
        if (gSize == GSize.G480) {
            text.transform.localPosition = new UnityEngine.Vector3(0, resultPanelBg.height / 2 - ScreenUtils.topLeft.y);    
        } else {
            text.transform.localPosition = new UnityEngine.Vector3(0, resultPanelBg.height / 2 - ScreenUtils.topLeft.y);    
        }
        
        

        // experience
        text = ScreenUtils.addLabelLocalized(resultPanelBg.gameObject, "labelExp", this.titleStyle, "experience", gSize == GSize.G480 ? UIWidget.Pivot.TopLeft : UIWidget.Pivot.TopRight, 2);
        if (gSize == GSize.G480) {
            text.transform.localPosition = new UnityEngine.Vector3(ScaleUtils.scaledPosition(46), resultPanelBg.height/2 - ScreenUtils.topLeft.y);    
        } else {
            // itemY is negative here, so the header's right edge sits 40 scaled units in from the
            // background's right edge; this matches the experience values in the rows, which use
            // itemX (also -40) the same way.
            text.transform.localPosition = new UnityEngine.Vector3(resultPanelBg.width/2 + itemY, resultPanelBg.height / 2 - ScreenUtils.topLeft.y);    
        }
        

        // separator before the main part
        UISprite createdTable = ScreenUtils.addSlicedSprite(resultPanelBg.gameObject, "a1_delimiter", "a1_delimiter", baseSprite.width, delimiterW, UIWidget.Pivot.Top, 2);

        // table
        GameObject table = createdTable.gameObject;
        ScreenUtils.addAnchorWithPixelOffset(table, resultPanelBg.gameObject, new Vector2(0, scrollY0), UIAnchor.Side.Top);

        // The scroll area begins below the delimiter: with non-G480 values its offset is -35 - 6 =
        // -41 scaled units. The scrollbar goes on the outer side of each table.
        ScrollView view = ScreenUtils.addScrollView(_parent, resultPanelBg.transform, new Vector4(scrollY0 - delimiterW, 0), 1, baseSprite.width, labelY, 1, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, _isRightPanel ? UIAnchor.Side.Right : UIAnchor.Side.Left);

        // table itself
        this.createFightResultScrollview(_items, view, gSize);

        return view;
    }

    /// <summary>
    /// Fills the given scroll view with one line per item, in list order; an empty list still
    /// repositions and leaves the table with no lines.
    /// </summary>
    private void createFightResultScrollview(List<PacketFightResultItem> _items, ScrollView view, GSize gSize) {
        int itemY;
        int textX;
        int itemX;
        if (gSize == GSize.G480) {
            itemY = ScaleUtils.scaledPosition(32);
            textX = ScaleUtils.scaledPosition(7);
            itemX = -ScaleUtils.scaledPosition(40);
        } else {
            itemY = ScaleUtils.scaledPosition(32);
            textX = ScaleUtils.scaledPosition(37);
            itemX = -ScaleUtils.scaledPosition(40);
        }
        // line width is the width of the scroll view clip region
        int lineW = (int)view.panel.finalClipRegion.z;

        for (int i = 0; i < _items.Count; i++) {
            PacketFightResultItem current = _items[i];

            GameObject parentLines = view.grid.gameObject;

            GameObject line = NGUITools.AddChild(parentLines);
            line.name = "a1_line";

            UISprite createdLine = ScreenUtils.addSlicedSprite(line, "item", "a1_clan-active", lineW, itemY, UIWidget.Pivot.Center, -1);

            // name already takes up to 2 lines
            UILabel text = ScreenUtils.addLabel(createdLine.gameObject, "name", this.textStyle, current.name, gSize == GSize.G480 ? UIWidget.Pivot.BottomLeft : UIWidget.Pivot.Left);
            if (gSize == GSize.G480) {
                // In G480 the name takes about the full row width (2 * lineW / 2 rounds down
                // first, so an odd width loses one); in the other layout it takes half. With lineW
                // 300 and textX 37 that is 263 or 113.
                text.width = 2 * lineW/2 - textX;
                text.maxLineCount = 2;
                // Doubling the height after allowing two lines gives room for the second line, and
                // ClampContent cuts off anything longer.
                text.height *= 2;
            } else {
                text.width = lineW/2 - textX;
                text.maxLineCount = 2;
                text.height *= 2;
            }
            
            text.overflowMethod = UILabel.Overflow.ClampContent;
            text.transform.localPosition = new UnityEngine.Vector3(-createdLine.width / 2 + textX, 0);

            // race
            string raceMarker = FormatUtils.raceMarker(current.race);
            // A null marker leaves the name at its spot; otherwise the race icon takes that spot
            // and the name moves right and narrows by the icon's width.
            if (raceMarker != null) {
                UISprite raceSprite = ScreenUtils.addSprite(createdLine.gameObject, "race", raceMarker, UIWidget.Pivot.Left, 1);

                raceSprite.transform.localPosition = text.transform.localPosition;
                text.transform.localPosition += new UnityEngine.Vector3(raceSprite.width, 0);
                text.width -= raceSprite.width;

            }

            // profitHits
            UILabel alignRightText = ScreenUtils.addLabel(createdLine.gameObject, "hits", this.textStyle, current.profitHits.ToString(), gSize == GSize.G480 ? UIWidget.Pivot.Top : UIWidget.Pivot.Left);

            GameObject alignRightObject;

            // A player who left shows the leave icon in place of experience, so there is no
            // experience label for that row.
            if (current.leaved) {
                alignRightObject = ScreenUtils.addSprite(createdLine.gameObject, "leaved", "a1_fight-result-out", gSize == GSize.G480 ? UIWidget.Pivot.Top : UIWidget.Pivot.Right).gameObject;
            } else {
                alignRightText = ScreenUtils.addLabel(createdLine.gameObject, "exp", this.textStyle, current.experience.ToString(), gSize == GSize.G480 ? UIWidget.Pivot.Top : UIWidget.Pivot.Right);
                alignRightObject = alignRightText.gameObject;
            }

            // itemX is negative, so the right-hand value sits 40 scaled units in from the row's
            // right edge.
            alignRightObject.transform.localPosition = new UnityEngine.Vector3(lineW / 2 + itemX, 0);

            this.updateVoteButtons(createdLine.gameObject, current, lineW);

            // Lets dragging a row scroll the table.
            view.addDragScrollView(line);
        }

        // Called once after all rows are added so the grid lays them out in a single pass.
        view.reposition();
    }

    /// <summary>
    /// Draws a like button at the row's right edge and a dislike button at its left edge, showing
    /// the current vote; these buttons are drawn again after every click.
    /// </summary>
    private void updateVoteButtons(GameObject line, PacketFightResultItem item, int lineW) {
        if (this.selectionFight) {
            return;
        }

        // SELF marks the viewer's own row, which gets no vote buttons.
        if (item.vote == PacketVote.Vote.SELF) {
            return;
        }

        ImageButton2Control goodButton = ScreenUtils.addImageButton2Sprite(line, "a1_like", "a1_like", "a1_like-selected", UIWidget.Pivot.Right);
        goodButton.gameObject.transform.localPosition = new UnityEngine.Vector3(lineW/2, 0, 0);

        // Both buttons start from the like sprite; setLikeActive below switches the dislike button
        // to its own sprites.
        ImageButton2Control badButton = ScreenUtils.addImageButton2Sprite(line, "a1_like", "a1_dislike", "a1_dislike-selected", UIWidget.Pivot.Left);
        badButton.gameObject.transform.localPosition = new UnityEngine.Vector3(-(lineW/2), 0, 0);

        if (item.vote == PacketVote.Vote.NONE) {
            this.setLikeActive(goodButton, true, false);
            this.setLikeActive(badButton, false, false);
        } else if (item.vote == PacketVote.Vote.GOOD) {
            this.setLikeActive(goodButton, true, true);
            this.setLikeActive(badButton, false, false);
        } else if (item.vote == PacketVote.Vote.BAD) {
            this.setLikeActive(goodButton, true, false);
            this.setLikeActive(badButton, false, true);
        }

        // The handler changes the shared packet item, so the new vote stays with the data shown in
        // this table. Clicking an active like clears the vote; clicking it from any other state
        // sets GOOD.
        goodButton.button.addClickEvent(delegate() {
            if (item.vote == PacketVote.Vote.GOOD) {
                item.vote = PacketVote.Vote.NONE;
            } else {
                item.vote = PacketVote.Vote.GOOD;
            }
            NetworkManagerAsync.instance.sendVote(item.userId, item.vote);

            // Both buttons are destroyed and the method calls itself again, which draws fresh
            // sprites for the new vote and attaches new handlers to them.
            NGUITools.Destroy(goodButton.gameObject);
            NGUITools.Destroy(badButton.gameObject);

            this.updateVoteButtons(line, item, lineW);
            return;
        });

        // Works the same way as the like button: clicking an active dislike clears the vote, and
        // any other click sets BAD.
        badButton.button.addClickEvent(delegate() {
            if (item.vote == PacketVote.Vote.BAD) {
                item.vote = PacketVote.Vote.NONE;
            } else {
                item.vote = PacketVote.Vote.BAD;
            }
            NetworkManagerAsync.instance.sendVote(item.userId, item.vote);

            NGUITools.Destroy(goodButton.gameObject);
            NGUITools.Destroy(badButton.gameObject);

            this.updateVoteButtons(line, item, lineW);
            return;
        });
    }

    /// <summary>
    /// like picks the like or dislike sprite family, and activate picks the selected or plain
    /// sprite within it.
    /// </summary>
    private void setLikeActive(ImageButton2Control button, bool like, bool activate) {
        if (like) {
            button.sprite.spriteName = activate ? "a1_like-selected" : "a1_like";
        } else {
            button.sprite.spriteName = activate ? "a1_dislike-selected" : "a1_dislike";
        }
    }

    /// <summary>
    /// Builds the trophy panel: a stretched background, a title above it, the money grid, the
    /// forward button, and a scroll view of dropped items placed in the space left of the button.
    /// </summary>
    public void createFightResultDropScrollview(GameObject _parent, GSize gSize, FightResultControl ffc) {
        // definition of constants
        int itemW;
        int itemH;
        Vector4 anchors;

        if (gSize == GSize.G480) {
            itemW = ScaleUtils.scaledPosition(166);
            itemH = ScaleUtils.scaledPosition(37);
            anchors = ScaleUtils.scaledVector(new Vector4(105f, 15f, 20f, -15f));
        } else {
            itemW = ScaleUtils.scaledPosition(275);
            itemH = ScaleUtils.scaledPosition(36);
            anchors = ScaleUtils.scaledVector(new Vector4(148f, 30f, 30f, -30f));
        }

        // end of definition
        UISprite resultPanelBg = ScreenUtils.addSlicedSprite(_parent, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);

        // panel with the trophy title, money and items
        UISprite baseSprite = resultPanelBg;
        // The relative anchor stretches the panel across the parent's full height (0 to 1 on the
        // last component), inset by the scaled anchors.
        AnchorsUtils.unified(baseSprite, _parent.transform, anchors, new Vector4(0, 0, 0, 1));

        NGUITools.AddWidgetCollider(resultPanelBg.gameObject);

        // title

        UILabel text = ScreenUtils.addLabelLocalized(_parent, "item", this.trophieStyle, "trophy", UIWidget.Pivot.Bottom);
        // The title is offset by its own height so it sits above the panel's top edge.
        AnchorsUtils.unified(text, resultPanelBg.transform, new Vector4(text.localSize.y, 0), new Vector4(1, 0, 1, 1));

        // money
        this.createFightFinishMoney(resultPanelBg.gameObject, gSize, this.money);


        // trophies
        int menuWidth = this.createButton(resultPanelBg.gameObject, gSize, baseSprite.width, baseSprite.height);
        // The scroll view is two items wide and laid out in two columns, so entries fill left to
        // right, then down.
        int scrollW = itemW*2;

        // offsets that center the scroll view in the space left of the button
        int widthOfOtherPanel = (baseSprite.width - menuWidth - scrollW) / 2;
        int endPointOfScroll = -(widthOfOtherPanel + menuWidth);
        // end of offsets

        fightResultView = ScreenUtils.addScrollView(_parent, resultPanelBg.transform, new Vector4(-ScreenUtils.topLeft.y, widthOfOtherPanel, 0, endPointOfScroll), 1, itemW, itemH, 2, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
        // The array must exist before the fill loop, which writes by trophy index; a null id list
        // gives an empty array.
        if (trophieTypeIds == null) {
        	ffc.dropItems = new UILabel[0];
        } else {
        	ffc.dropItems = new UILabel[trophieTypeIds.Count];
        }
        

        // Must run after fightResultView is assigned above, since each entry is added to its grid.
        this.createFightResultDropScrollview(ffc, gSize);
    }

    private int createButton(GameObject parent, GSize gSize, int width, int height) {
        int buttonW;
        int buttonH;

        if (gSize == GSize.G480) {
            buttonW = ScaleUtils.scaledPosition(110);
            buttonH = ScaleUtils.scaledPosition(45);
        } else {
            buttonW = ScaleUtils.scaledPosition(165);
            buttonH = ScaleUtils.scaledPosition(65);
        }

        ImageButtonControl fightResultButton = ScreenUtils.addImageSlicedButton(parent, "buttonRight", "a1_button-scale", "a1_button-scale-selected", buttonW, buttonH, this.buttonStyle, "forward", UIWidget.Pivot.Center, Vector3.zero);
        fightResultButton.uisprite.depth = 2;
        fightResultButton.label.depth = 3;
        // Places the button in the bottom-right corner of the panel: x = width/2 - buttonW/2 and y
        // = -height/2 + buttonH/2.
        fightResultButton.gameObject.transform.localPosition = new UnityEngine.Vector3(width/2 - buttonW/2, -height/2 +buttonH/2);
        // Forward runs the same exit path as the back action.
        fightResultButton.button.addClickEvent(delegate(){ this.onBackPressed(); });

        // Only the width is returned, because the caller reserves horizontal space for the button
        // and nothing else.
        return buttonW;
    }

    // set names of items to table of results
    private void createFightResultDropScrollview(FightResultControl ffc, GSize gSize) {
        if (this.trophieTypeIds != null) {
            for (int i = 0; i < this.trophieTypeIds.Count; i++) {
                int typeId = this.trophieTypeIds[i];

                // A zero id keeps type null and produces a "not enough space" entry; a nonzero id
                // with no known type is skipped, which leaves that dropItems slot null.
                PacketThingType type = null;
                if (typeId != 0) {
                    type = ThingTypeManager.Instance.getType(typeId);
                    if (type == null) {
                        continue;
                    }
                }

                ffc.dropItems[i] = this.createItemFightResultDropScrollList(gSize, type);
            }
            // Repositions once, after the loop; a null id list adds nothing and skips the
            // reposition.
            this.fightResultView.reposition();
        }
    }

    private UILabel createItemFightResultDropScrollList(GSize gSize, PacketThingType type)
    {
        GameObject gridObject = this.fightResultView.grid.gameObject;

        int btnWidth;
        int btnHeigth;
        if (gSize == GSize.G480) {
            btnWidth = ScaleUtils.scaledPosition(160);
            btnHeigth = ScaleUtils.scaledPosition(38);
        } else {
            btnWidth = ScaleUtils.scaledPosition(275);
            btnHeigth = ScaleUtils.scaledPosition(36);
        }
        ImageButtonControl btn;
        // An unknown type shows the "not_enough_space" key with the true flag and no click action;
        // a real type shows its name with false and opens its shop view when clicked.
        if (type == null) {
            btn = ScreenUtils.addImageSlicedButton(gridObject, "item", "a1_line", "a1_line-selected", btnWidth, btnHeigth, this.textStyle,
                                                        "not_enough_space", true, UIWidget.Pivot.Center, Vector3.zero);
        } else {
            btn = ScreenUtils.addImageSlicedButton(gridObject, "item", "a1_line", "a1_line-selected", btnWidth, btnHeigth, this.textStyle,
                                                        type.name, false, UIWidget.Pivot.Center, Vector3.zero);
            btn.button.addClickEvent(delegate() {
                ScreenShopItem.show(null, type, null);
            });
        }

        // Lets dragging an entry scroll the trophy list, and the returned label fills the caller's
        // dropItems slot.
        this.fightResultView.addDragScrollView(btn.gameObject);

        return btn.label;
    }
}
