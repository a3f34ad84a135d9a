/*
 * Shows a paged ranking of players or clans, with tabs for all players, players of the user's
 * level and clans, and a checkbox that keeps only online players. The same screen also serves as
 * the tournament wall: that mode changes the title, hides the clans tab and the checkbox, and
 * sends a tournament flag with the request. Rows come from the server in batches through
 * setTopUsers. The rows are laid out as horizontal pages of PAGE_SIZE rows. Dragging or pressing
 * an arrow goes through onFinishImmediate, which works out the page and calls sendPageRequest, and
 * sendPageRequest uses lastRequiredItem so that a range is not requested twice. The chosen tab and
 * filter are read from UserState on show and written back on hide.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenTop : ScreenParent
{
    /// <summary>
    /// Stored in UserState.TopMode as an int, so reordering these values changes what a saved
    /// setting means.
    /// </summary>
    private enum Mode
    {
        ALL,
        MY_LEVEL,
        CLANS,
    }

    private static readonly ScreenTop _instance = new ScreenTop();

    public static ScreenTop Instance { get { return _instance; } }

    private ScrollView view;
    /// <summary>
    /// The 9 is only a starting value. create recomputes it from the table height.
    /// </summary>
    private int PAGE_SIZE = 9;
    /// <summary>
    /// Zero-based page index, so the label shows currentPage + 1.
    /// </summary>
    private int currentPage;
    /// <summary>
    /// Total number of ranked entries as reported by the server. Only showPageButtons reads it, to
    /// decide whether a next page exists.
    /// </summary>
    private int totalCount;
    /// <summary>
    /// Zero-based rank of the first row held in the grid. It is -1 until the first response, and
    /// setTopUsers only ever lowers it after that. Grid child indexes are ranks minus this value.
    /// </summary>
    private int offset = -1;
    private Mode mode;
    private bool filterOnline;
    /// <summary>
    /// When true, the next addContent runs a full view.reposition instead of only laying out the
    /// grid.
    /// </summary>
    private bool resetPanel = true;
    /// <summary>
    /// While true, sendPageRequest fetches two pages starting at the current one. applyFilter
    /// clears it after the first batch.
    /// </summary>
    private bool reset = true;
    /// <summary>
    /// Sent with the next clan request only and cleared right after.
    /// </summary>
    private bool myClan;

    private UIToggle onlineToggle;
    private ImageButton2Control toLeftPageButton;
    private ImageButton2Control toRightPageButton;
    private UILabel pageLabel;
    private Style style;
    private Style buttonStyle;
    private Style pageStyle;
    /// <summary>
    /// Exclusive end of the highest range requested so far. A request that starts below it is
    /// skipped.
    /// </summary>
    private int lastRequiredItem;
    private bool tournament;

    public override void show(ScreenManager _sm)
    {
        if (tournament)
        {
            screenName = Localization.Get("screenGloryWall");
        }
        else
        {
            screenName = Localization.Get("screenTop");
        }
        base.show(_sm);
        if (_sm.gSize == GSize.G480)
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            pageStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            pageStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        // These are read before create because create and addButtons use them for the tabs, the
        // checkbox and its visibility.
        mode = (Mode)UserState.Instance.TopMode;
        filterOnline = UserState.Instance.TopOptionFlag;
        create(_sm);
    }

    public static void show()
    {
        resetData();
        ScreenTop.Instance.tournament = false;
        ScreenTop.Instance.show(ScreenManager.Instance);
    }

    public static void showMyClan()
    {
        resetData();
        // Preset in UserState because show reads the mode from there.
        UserState.Instance.TopMode = (int)Mode.CLANS;
        ScreenTop.Instance.myClan = true;
        ScreenTop.Instance.tournament = false;
        ScreenTop.Instance.show(ScreenManager.Instance);
    }

    public static void showTournament()
    {
        resetData();
        // The tournament view always starts on all players with the online filter off.
        UserState.Instance.TopMode = (int)Mode.ALL;
        UserState.Instance.TopOptionFlag = false;
        ScreenTop.Instance.tournament = true;
        ScreenTop.Instance.show(ScreenManager.Instance);
    }

    public override void hide(ScreenManager sm)
    {
        resetData();
        // Saves the tab and filter so the next show restores them.
        UserState.Instance.TopMode = (int)mode;
        UserState.Instance.TopOptionFlag = filterOnline;
        base.hide(sm);
    }

    /// <summary>
    /// Static so the entry points can run it before show. The null checks cover the first visit,
    /// when no view exists yet. The grid is moved back to its origin so that new rows start at the
    /// first page.
    /// </summary>
    private static void resetData()
    {
        ScreenTop.Instance.currentPage = 0;
        ScreenTop.Instance.reset = true;
        ScreenTop.Instance.resetPanel = true;
        ScreenTop.Instance.lastRequiredItem = 0;
        if (ScreenTop.Instance.view != null)
        {
            ScreenTop.Instance.view.clearAll();
            if (ScreenTop.Instance.view.grid != null)
            {
                ScreenTop.Instance.view.grid.transform.localPosition = Vector3.zero;
                ScreenTop.Instance.view.grid.Reposition();
            }
        }
    }

    private void create(ScreenManager _sm)
    {
        UIPanel allPanel = _sm._panel;
        GSize gSize = _sm.gSize;
        int ySize;
        Vector4 bgInsets;
        Vector4 spacerInsets;
        Vector4 scrollParam;
        if (gSize == GSize.G480)
        {
            ySize = ScaleUtils.scaledPosition(36);
            bgInsets = ScaleUtils.scaledVector(new Vector4(-55, 195, 38, -15));
            spacerInsets = bgInsets;
            scrollParam = ScaleUtils.scaledVector(new Vector4(0, 32, 0, -32));
        }
        else
        {
            ySize = ScaleUtils.scaledPosition(38);
            bgInsets = ScaleUtils.scaledVector(new Vector4(-77, 320, 38, -30));
            spacerInsets = ScaleUtils.scaledVector(new Vector4(-77, 390, 38, -100));
            scrollParam = ScaleUtils.scaledVector(new Vector4(0, 00, 0, 0));
        }
        UIPanel panel = ScreenUtils.addPanel(allPanel.gameObject, "panel", -1);
        panelScreen = panel;
        UISprite bg = ScreenUtils.addSlicedSprite(panel.gameObject, "a1_bg", "a1_fight_result_table", 2, 2, UIWidget.Pivot.Center, 1);
        UISprite bgWidget = bg;

        AnchorsUtils.unified(bgWidget, panel.transform, bgInsets);
        UISprite spacer = ScreenUtils.addSlicedSprite(panel.gameObject, "a2_spacer", "a2_spacer", 2, 2, UIWidget.Pivot.Center, 1);

        AnchorsUtils.unified(spacer, panel.transform, spacerInsets);
        NGUITools.AddWidgetCollider(spacer.gameObject);

        pageLabel = ScreenUtils.addLabel(bg.gameObject, "paging", pageStyle, (currentPage + 1).ToString(), UIWidget.Pivot.TopRight, 2);
        pageLabel.transform.localPosition = new Vector3(bgWidget.width / 2, bgWidget.height / 2);
        WaitPanel.create(bg.gameObject, style, bg.gameObject);
        // Integer division, so for example a 360-pixel table with 38-pixel rows gives 9 rows per
        // page.
        PAGE_SIZE = bgWidget.height / ySize;
        // A vertical arrangement with PAGE_SIZE rows per line and horizontal movement makes each
        // column one page.
        view = ScreenUtils.addScrollView(panel.gameObject,
                                         spacer.transform,
                                         scrollParam,
                                         1,
                                         spacer.width - (int)(2 * scrollParam.y),
                                         ySize, PAGE_SIZE,
                                         UIGrid.Arrangement.Vertical,
                                         UIScrollView.Movement.Horizontal, null, null, UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Right);
        view.grid.transform.localPosition = Vector3.zero;
        // Rows are stretched so that one page exactly fills the spacer's height.
        view.grid.cellHeight = spacer.height / PAGE_SIZE;
        UICenterOnChild centerOnChild = view.grid.gameObject.AddComponent<UICenterOnChild>();
        // -100 tells onFinishImmediate to work out the page from the row that ended up centred.
        view.scrollView.onDragFinished += () =>
        {
            onFinishImmediate(centerOnChild, -100);
        };
        toLeftPageButton = ScreenUtils.addImageButton2Sprite(bg.gameObject, "item", "a1_arrow-1", "a1_arrow-1-selected", UIWidget.Pivot.Left);
        toLeftPageButton.sprite.depth = 2;
        toLeftPageButton.sprite2.depth = 2;
        // Grows the collider to the full table height so the whole side edge responds to taps.
        toLeftPageButton.collider.size += new Vector3(0, bg.height - toLeftPageButton.collider.size.y);
        toLeftPageButton.gameObject.transform.localPosition = new Vector3(-bg.width / 2, 0);
        toLeftPageButton.button.addClickEvent(new EventDelegate.Callback(() =>
            {
                // Grid index of the previous page's first row. For example, page 2 with 9 rows and
                // offset 9 gives 0. A negative index means that page was never loaded, and the tap
                // does nothing.
                int index = (currentPage - 1) * PAGE_SIZE - offset;
                if (index >= 0)
                {
                    centerOnChild.childIndex = index;
                    view.grid.transform.GetChild(index).GetComponent<UICenterOnClick>().onClick();
                    onFinishImmediate(view.grid.GetComponent<UICenterOnChild>(), currentPage - 1);
                }
            }));
        toRightPageButton = ScreenUtils.addImageButton2Sprite(bg.gameObject, "item", "a1_arrow-1", "a1_arrow-1-selected", UIWidget.Pivot.Right, true);
        toRightPageButton.sprite.depth = 2;
        toRightPageButton.sprite2.depth = 2;
        toRightPageButton.collider.size += new Vector3(0, bg.height - toRightPageButton.collider.size.y);
        toRightPageButton.gameObject.transform.localPosition = new Vector3(bg.width / 2, 0);
        toRightPageButton.button.addClickEvent(new EventDelegate.Callback(() =>
            {
                Debug.Log("toRightPageButton currentPage=" + currentPage);
                // Absolute rank index of the next page's first row. The button acts only if that
                // row is already in the grid, and it turns it into a child index by subtracting
                // offset.
                int item = (currentPage + 1) * PAGE_SIZE;
                Debug.Log("toRightPageButton item=" + item);
                Debug.Log("this.offset=" + offset);
                Debug.Log("view.grid.transform.childCount=" + view.grid.transform.childCount);
                if (item < this.offset + view.grid.transform.childCount)
                {
                    Debug.Log("toRightPageButton item < view.grid.transform.childCount");
                    centerOnChild.childIndex = item - offset;
                    onFinishImmediate(view.grid.GetComponent<UICenterOnChild>(), currentPage + 1);
                    view.grid.transform.GetChild(item - offset).GetComponent<UICenterOnClick>().onClick();
                }
                else
                {
                    Debug.Log("toRightPageButton else");
                }
            }));
        addButtons(panel.gameObject, gSize);
        // onlineToggle exists only after addButtons, so this check must follow that call.
        if (mode == Mode.CLANS || tournament)
        {
            NGUITools.SetActive(onlineToggle.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(onlineToggle.gameObject, true);
        }
    }

    /// <summary>
    /// Sets currentPage to the given page, or, for -100, to the page of the centred row. A request
    /// is sent only when the page changes. The label and arrows are refreshed in every case.
    /// </summary>
    private void onFinishImmediate(UICenterOnChild centerOnChild, int page)
    {
        Debug.Log("onFinishImmediate.page=" + page);
        if (page == -100)
        {
            Debug.Log("centerOnChild.childIndex = " + centerOnChild.childIndex);
            Debug.Log("value = " + view.grid.GetChild(centerOnChild.childIndex).GetComponent<ValueInt>().value);
            // ValueInt holds the 1-based rank, so rank 19 with 9 rows per page gives (19 - 1) / 9
            // = 2, the third page.
            page = (view.grid.GetChild(centerOnChild.childIndex).GetComponent<ValueInt>().value - 1) / PAGE_SIZE;
            Debug.Log("page = " + page);
        }
        // Both branches do the same thing. Staying on the same page sends nothing.
        if (page > currentPage)
        {
            Debug.Log(currentPage + "->" + page);
            currentPage = page;
            sendPageRequest();
        }
        else if (page < currentPage)
        {
            Debug.Log(currentPage + "->" + page);
            currentPage = page;
            sendPageRequest();
        }
        currentPage = page;
        Debug.Log("currentPage=" + currentPage);
        pageLabel.text = (currentPage + 1).ToString();
        Debug.Log("1pageLabel.text=" + pageLabel.text);
        showPageButtons();
    }

    private void sendPageRequest()
    {
        // With reset, page 0 and 9 rows per page, this asks for items 0 to 17 and stores 18.
        // Later, moving to page 1 asks for items 18 to 26 (first 18, count 9), one page ahead.
        // Going back to page 0 would start at 9, which is below the stored 27, so the request is
        // skipped.
        int first = PAGE_SIZE * (reset ? currentPage : currentPage + 1);
        int count = reset ? 2 * PAGE_SIZE : PAGE_SIZE;
        Debug.Log("sendPageRequest: first=" + first + "; count=" + count);
        if (lastRequiredItem > first)
        {
            return;
        }
        lastRequiredItem = first + count;
        if (mode == Mode.CLANS)
        {
            Debug.Log("clan.sendPageRequest: first=" + first + "; count=" + count+" myClan="+myClan);
            NetworkManagerAsync.instance.sendClanListRequest(myClan, first, count);
            myClan = false;
        }
        else
        {
            Debug.Log("other.sendPageRequest: first=" + first + "; count=" + count);
            // Level 0 is sent for the all-players tab, and the user's level for the my-level tab.
            NetworkManagerAsync.instance.sendTopRequest(mode == Mode.MY_LEVEL ? UserState.Instance.Level : 0, filterOnline, first, count, tournament);
        }
    }

    private void showPageButtons()
    {
        if (currentPage == 0)
        {
            toLeftPageButton.gameObject.SetActive(false);
            toLeftPageButton.gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            toLeftPageButton.gameObject.SetActive(true);
            toLeftPageButton.gameObject.GetComponent<BoxCollider>().enabled = true;
        }
        // The last page index is the page count, rounded up, minus one. For example, 20 entries at
        // 9 per page give (20 + 8) / 9 - 1 = 2. With 0 entries this is -1, so the right arrow
        // stays hidden.
        if (currentPage < (totalCount + PAGE_SIZE - 1) / PAGE_SIZE - 1)
        {
            toRightPageButton.gameObject.SetActive(true);
            toRightPageButton.gameObject.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            toRightPageButton.gameObject.SetActive(false);
            toRightPageButton.gameObject.GetComponent<BoxCollider>().enabled = false;
        }
    }

    /// <summary>
    /// Appends one row per item after the existing rows. The clan and player branches differ only
    /// in the label width, the id that highlights a row and the screen opened on tap.
    /// </summary>
    private void addContent(bool reset, List<PacketRatingListItem> ratingItems, int offset)
    {
        Debug.Log("addContent count=" + ratingItems.Count + " offset=" + offset);
        GameObject root = view.grid.gameObject;
        if (mode == Mode.CLANS)
        {
            for (int i = 0; i < ratingItems.Count; i++)
            {
                PacketRatingListItem clan = ratingItems[i];
                ImageButtonControl control = ScreenUtils.addImageSlicedButton(root, "item", "a1_line", "a1_line-selected", (int)view.grid.cellWidth, (int)view.grid.cellHeight, true);
                ValueInt value = control.gameObject.AddComponent<ValueInt>();
                // The 1-based rank, used both in the label and by onFinishImmediate to find the
                // page of a centred row.
                value.value = offset + i + 1;
                control.gameObject.AddComponent<UICenterOnClick>();
                UISprite raceSprite = addRaceMarker(control, FormatUtils.raceMarker(clan.race));
                UILabel label = ScreenUtils.addLabel(control.gameObject, "label", style, (offset + i + 1) + ". " + clan.name + "   " + clan.value, UIWidget.Pivot.Left, control.uisprite.width - raceSprite.width, 2, 1);
                label.transform.localPosition = raceSprite.transform.localPosition + new Vector3(raceSprite.width, 0);
                control.label = label;
                // The user's own clan is highlighted by comparing against ClanManager's id.
                if (clan.userId == ClanManager.Instance.Id)
                {
                    control.uisprite.color = Color.green;
                }
                // clan is declared inside the loop, so each callback keeps the clan of its own
                // row.
                control.button.addScaleEvent(new EventDelegate.Callback(() =>
                {
                    ScreenClanAnother.show(clan.userId);
                }));
                view.addDragScrollView(control.gameObject);
            }
        }
        else
        {
            for (int i = 0; i < ratingItems.Count; i++)
            {
                PacketRatingListItem user = ratingItems[i];
                ImageButtonControl control = ScreenUtils.addImageSlicedButton(root, "item", "a1_line", "a1_line-selected", (int)view.grid.cellWidth, (int)view.grid.cellHeight, true);
                ValueInt value = control.gameObject.AddComponent<ValueInt>();
                value.value = offset + i + 1;
                control.gameObject.AddComponent<UICenterOnClick>();
                UISprite raceSprite = addRaceMarker(control, FormatUtils.raceMarker(user.race));
                UILabel label = ScreenUtils.addLabel(control.gameObject, "label", style, (offset + i + 1) + ". " + user.name + "   " + user.value, UIWidget.Pivot.Left, control.uisprite.width - raceSprite.width - (int)raceSprite.border.x, 2, 1);
                label.transform.localPosition = raceSprite.transform.localPosition + new Vector3(raceSprite.width, 0);
                control.label = label;
                // The user's own row is highlighted green.
                if (user.userId == UserState.Instance.Id)
                {
                    control.uisprite.color = Color.green;
                }
                control.button.addScaleEvent(new EventDelegate.Callback(() =>
                {
                    ScreenUserCharacter.show(user.userId);
                }));
                view.addDragScrollView(control.gameObject);
            }
        }
        // Only the first batch after resetData does the full repositioning, and later batches just
        // lay out the grid.
        if (resetPanel)
        {
            resetPanel = false;
            view.reposition();
        }
        else
        {
            view.grid.Reposition();
        }
    }

    private UISprite addRaceMarker(ImageButtonControl control, string spriteName)
    {
        UISprite raceSprite = ScreenUtils.addSprite(control.gameObject, "item", spriteName, UIWidget.Pivot.Left, 1);
        // Places the marker at the row's left edge, moved in by the scaled border of the row
        // sprite.
        raceSprite.transform.localPosition = new Vector3(-control.uisprite.width / 2 + ScaleUtils.scaledPosition(control.uisprite.border.x), 0);
        return raceSprite;
    }

    private void addButtons(GameObject _parent, GSize gSize)
    {
        int xSize;
        int ySize;
        int yDelta;
        int ySep;
        int ySize2;
        Vector3 padding;
        Vector3 insets;
        if (gSize == GSize.G480)
        {
            xSize = ScaleUtils.scaledPosition(160);
            ySize = ScaleUtils.scaledPosition(43);
            yDelta = ScaleUtils.scaledPosition(85);
            ySep = ScaleUtils.scaledPosition(43);
            ySize2 = ScaleUtils.scaledPosition(140);
            padding = ScaleUtils.scaledVector(new Vector3(35, 0));
            insets = ScaleUtils.scaledVector(new Vector3(15, -55));
        }
        else
        {
            xSize = ScaleUtils.scaledPosition(286);
            ySize = ScaleUtils.scaledPosition(64);
            yDelta = ScaleUtils.scaledPosition(128);
            ySep = ScaleUtils.scaledPosition(65);
            ySize2 = ScaleUtils.scaledPosition(220);
            padding = ScaleUtils.scaledVector(new Vector3(35, 0));
            insets = ScaleUtils.scaledVector(new Vector3(30, -77));
        }
        GameObject item = NGUITools.AddChild(_parent);
        item.name = "item";
        ScreenUtils.addAnchor(item, null, Vector2.zero, UIAnchor.Side.TopLeft);
        GameObject offset = NGUITools.AddChild(item);
        offset.name = "Offset";
        offset.transform.localPosition = insets;
        // Replaces the earlier value, so the first tab's centre sits half a tab height below the
        // offset. Each later control steps ySep further down.
        yDelta = -ySize / 2;
        TabControl tab = ScreenUtils.addTab(offset, "Tab 1", 1, "All", true, buttonStyle, "a1_button-scale", "a1_button-scale-selected", xSize, ySize, mode == Mode.ALL);
        tab.gameObject.transform.localPosition = new Vector3(xSize / 2, yDelta);
        TabControl curTab = tab;
        EventDelegate.Add(curTab.toggle.onChange, () =>
        {
            // onChange also fires for the tab being turned off, so only the toggle that is current
            // and now on changes the mode and refetches.
            if ((UIToggle.current == curTab.toggle) && curTab.toggle.value)
            {
                mode = Mode.ALL;
                resetData();
                sendPageRequest();
                NGUITools.SetActive(onlineToggle.gameObject, !tournament);
            }
        });
        yDelta -= ySep;
        tab = ScreenUtils.addTab(offset, "Tab 2", 1, "MyLevel", true, buttonStyle, "a1_button-scale", "a1_button-scale-selected", xSize, ySize, mode == Mode.MY_LEVEL);
        tab.gameObject.transform.localPosition = new Vector3(xSize / 2, yDelta);
        TabControl curTab1 = tab;
        EventDelegate.Add(curTab1.toggle.onChange, () =>
        {
            if ((UIToggle.current == curTab1.toggle) && curTab1.toggle.value)
            {
                mode = Mode.MY_LEVEL;
                resetData();
                sendPageRequest();
                NGUITools.SetActive(onlineToggle.gameObject, !tournament);
            }
        });
        yDelta -= ySep;
        tab = ScreenUtils.addTab(offset, "Tab 3", 1, "Clans", true, buttonStyle, "a1_button-scale", "a1_button-scale-selected", xSize, ySize, mode == Mode.CLANS);
        tab.gameObject.transform.localPosition = new Vector3(xSize / 2, yDelta);
        TabControl curTab2 = tab;
        EventDelegate.Add(curTab2.toggle.onChange, () =>
        {
            if ((UIToggle.current == curTab2.toggle) && curTab2.toggle.value)
            {
                mode = Mode.CLANS;
                resetData();
                sendPageRequest();
                NGUITools.SetActive(onlineToggle.gameObject, false);
            }
        });
        // The checkbox sits one and a half steps below the last tab.
        yDelta -= 3 * ySep / 2;
        ImageButton2Control onlineButton = ScreenUtils.addImageButton2Sprite(offset, "item", "a1_checkbox", "a1_checkbox-selected", UIWidget.Pivot.Center, "a1_quest-yes", buttonStyle, "show_only_online", true, UIWidget.Pivot.Left, padding, ySize2);
        onlineButton.gameObject.transform.localPosition = new Vector3(onlineButton.sprite.GetAtlasSprite().width / 2, yDelta);
        onlineToggle = onlineButton.gameObject.AddComponent<UIToggle>();
        onlineToggle.group = 0;
        onlineToggle.activeSprite = onlineButton.sprite2;
        onlineToggle.value = filterOnline;
        // Flips the filter on every click and reloads from the first page.
        UIEventListener.Get(onlineToggle.gameObject).onClick += (GameObject a) =>
        {
            filterOnline = !filterOnline;
            resetData();
            sendPageRequest();
        };

        // tab now refers to the clans tab, which school users see disabled and tournament mode
        // hides.
        if (UserState.Instance.isSchool())
        {
            tab.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
        }

        if (tournament)
        {
            NGUITools.SetActive(tab.gameObject, false);
        }
    }

    /// <summary>
    /// Takes one batch of rows for the given rank offset, records the totals, and appends the rows.
    /// </summary>
    public void setTopUsers(List<PacketRatingListItem> page, int offset, int totalCount)
    {
        // The first response also sets lastRequiredItem to the end of what arrived.
        if (this.offset == -1 || offset < this.offset)
        {
            if (this.offset == -1)
            {
                lastRequiredItem = offset + page.Count;
                Debug.Log("lastRequiredItem : " + lastRequiredItem);
            }
            this.offset = offset;
        }
        this.totalCount = totalCount;
        WaitPanel.setVisi(false);
        Debug.Log("view.grid.transform.childCount=" + view.grid.transform.childCount);
        Debug.Log("this.offset=" + this.offset);
        // When the first batch does not start at rank 0, the page is derived from its offset. For
        // example, offset 27 at 9 rows per page shows page label 4.
        if (view.grid.transform.childCount == 0 && this.offset > 0)
        {
            currentPage = this.offset / PAGE_SIZE;
            Debug.Log("currentPage=" + currentPage);
            pageLabel.text = (currentPage + 1).ToString();
            Debug.Log("pageLabel.tect=" + pageLabel.text);
            // Dragging is turned off when all entries fit on one page.
            view.scrollView.disableDragIfFits = totalCount < PAGE_SIZE;
        }
        applyFilter(page, offset);
        showPageButtons();
    }

    private void applyFilter(List<PacketRatingListItem> items, int offset)
    {
        addContent(reset, items, offset);        
        // From here on, sendPageRequest fetches one page ahead instead of two pages from the
        // current one.
        reset = false;
    }
}
