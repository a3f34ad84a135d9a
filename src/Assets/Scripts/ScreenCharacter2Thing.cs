/*
 * Drives a horizontally paged item screen for buying, selling, repairing or viewing things, with a
 * large detail card per item in a center scroll view and a matching slot in a footer strip.
 * setData must run before show: it groups the items, moves compass-marked types to the front,
 * applies the active tab filter into viewData and picks the shop for BUY and SELL. show builds the
 * styles, then create builds both grids from viewData and links the two center-on-child
 * controllers so they stay on the same index. Later changes (tab clicks, wear or unwear, deletes)
 * rebuild cells through refresh or updateStateItems and look items up again by SCTAdaptor
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Singleton screen: setData fills the state, show draws from it, and the public update methods
/// keep both grids in step with viewData.
/// </summary>
public class ScreenCharacter2Thing : ScreenParent {
    /// <summary>
    /// Chooses which prices getPrice and getPriceReal use and which action buttons
    /// createActionButtons draws.
    /// </summary>
    public enum Mode {
        BUY = 1,
        SELL = 2,
        SHOW = 3,
        REPAIR = 4
    }

    /// <summary>
    /// The kind of control each of a card's two button slots gets: a labelled button, a lock icon
    /// (LOCKED) or nothing (VOID).
    /// </summary>
    public enum ButtonType {
        BUY,
        BUY_WEAR,
        WEAR,
        UNWEAR,
        REPAIR,
        SELL,
        LOCKED,
        VOID
    }

    /// <summary>
    /// Tab filters applied by applyFilterTab; ALL shows viewDataSrc itself, the other two build new
    /// lists.
    /// </summary>
    public enum TabFilter {
        ALL = 1,
        AVAILABLE = 2,
        MYLEVEL = 3
    } ;

    /// <summary>
    /// Reset to ALL on every setData, so a new list always opens unfiltered.
    /// </summary>
    private TabFilter tabFilter = TabFilter.ALL;

    private Mode mode = Mode.SHOW;
    /// <summary>
    /// Cleared in show unless the screen being left is ScreenShopItem.
    /// </summary>
    private List<PacketThing> wornThings = new List<PacketThing>();
    /// <summary>
    /// Full grouped and reordered list from setData; the filters always read from this, never from
    /// viewData.
    /// </summary>
    private List<SCTAdaptor> viewDataSrc;
    /// <summary>
    /// The list both grids are built from and that all child indexes refer to; under ALL it is the
    /// same object as viewDataSrc, which deleteItem depends on.
    /// </summary>
    private List<SCTAdaptor> viewData;

    /// <summary>
    /// Never null after setData: a missing worn item is replaced by an empty SCTAdaptor, which
    /// getCurrentWeared reports as null through isValid.
    /// </summary>
    private SCTAdaptor currentWearedThing;
    private int currentWearedThingIndex;
    private UICenterOnChildExt centerCOC;
    private UICenterOnChildExt footerCOC;
    private Shop shop;
    /// <summary>
    /// When true, the next refresh call only clears the flag and returns; set while the filter tabs
    /// are built.
    /// </summary>
    private bool skipRefresh;


    private ScrollView centerView;
    private EmptyPanel emptyPanel;
    private GameObject _center;
    private GameObject _footer;
    private ScreenManager _sm;
    private int cellHeightThing;
    private int cellHeightInfo;
    /// <summary>
    /// Created eagerly when the class is first used, so every caller shares one screen object and
    /// its state.
    /// </summary>
    private readonly static ScreenCharacter2Thing _instance = new ScreenCharacter2Thing();

    public static ScreenCharacter2Thing Instance {
        get {
            return _instance;
        }
    }

    /// <summary>
    /// These layout sizes are computed once when the class loads and are shared by every build of
    /// the screen.
    /// </summary>
    private static int panelCenterH = ScaleUtils.scaledPosition(340);
    private static int panelFooterH = ScaleUtils.scaledPosition(102);
    private static int panelFooterDH = ScaleUtils.scaledPosition(5);
    /// <summary>
    /// Vertical start of the center panel: the space left over after the center, footer and gap,
    /// plus half the space beyond a 480-unit layout. If scaledPosition left values unchanged on a
    /// 480-high screen this would be -(480 - 447) + 0 = -33.
    /// </summary>
    private static int panelStartY = -(Screen.height - panelCenterH - panelFooterH - panelFooterDH) + (Screen.height - ScaleUtils.scaledPosition(480)) / 2;

    /// <summary>
    /// Loads the items for the next show; compassTypeIds must not be null, because its Count is
    /// read here and Contains is called for every built cell.
    /// </summary>
    public void setData(List<SCTAdaptor> data,
        SCTAdaptor currentWearedThing,
        int index,
        Mode mode,
        bool isQuest,
        List<int> compassTypeIds
        ) {

        this.tabFilter = TabFilter.ALL;
        // The mode is set before compressData and the filter run, since compressData skips
        // grouping in BUY mode.
        this.mode = mode; ;
        this.isQuest = isQuest;
        this.viewDataSrc = compressData(mode, data);
        this.compassTypeIds = compassTypeIds;
        if (compassTypeIds.Count > 0) {
            // Moves each item whose type is in compassTypeIds to the front, stopping after as many
            // moves as there are ids. Removing at i and inserting at 0 shifts earlier items up by
            // one, so index i+1 is still the next unseen item. For [A,B,C,D] with C and D marked:
            // C gives [C,A,B,D], then D gives [D,C,A,B], so the last match ends up first.
            for (int i = 0, j = 0; i < viewDataSrc.Count && j < compassTypeIds.Count; i++) {
                SCTAdaptor s = viewDataSrc[i];
                if (compassTypeIds.Contains(s.type.typeId)) {
                    viewDataSrc.RemoveAt(i);
                    viewDataSrc.Insert(0, s);
                    j++;
                }
            }
        }


        this.applyFilterTab();

        // Only BUY and SELL read prices from the shop; the other modes leave shop null, and
        // getPrice and getPriceReal do not touch it for them.
        if (mode == Mode.SELL || mode == Mode.BUY) {
            this.shop = ShopManager.Instance.getShop(ScreenParent.locationId);
        } else {
            this.shop = null;
        }
        if (currentWearedThing == null) {
            this.currentWearedThing = new SCTAdaptor();
        } else {
            this.currentWearedThing = currentWearedThing;
        }
        // Stored only to be returned by getSlotIndex; the grids use the position of the worn item
        // in viewData instead.
        this.currentWearedThingIndex = index;
    }

    /// <summary>
    /// Groups items for every mode except BUY, where the given list is returned as it is. Each item
    /// is offered to the groups built so far in order; the first one whose addSCTAdaptor returns
    /// true absorbs it, otherwise it starts a new group. Groups keep the order of their first item.
    /// </summary>
    List<SCTAdaptor> compressData(Mode mode, List<SCTAdaptor> data) {
        if (mode == Mode.BUY) {
            return data;
        }
        List<SCTAdaptor> result = new List<SCTAdaptor>();
        foreach (SCTAdaptor a1 in data) {
            bool added = false;
            foreach (SCTAdaptor a2 in result) {
                if (a2.addSCTAdaptor(a1)) {
                    added = true;
                    break;
                }
            }
            if (added) {
                continue;
            }
            result.Add(a1);
        }
        return result;
    }

    /// <summary>
    /// Sets viewData from viewDataSrc for the current tabFilter; any value other than ALL or
    /// AVAILABLE falls to the MYLEVEL filter.
    /// </summary>
    void applyFilterTab() {
        
        if (this.tabFilter == TabFilter.ALL) {
            this.viewData = this.viewDataSrc;
        } else if (tabFilter == TabFilter.AVAILABLE) {
            this.viewData = this.filterAvailable();
        } else {
            this.viewData = this.filterMyLevel();
        }
    }

    /// <summary>
    /// Keeps items whose level is at or below the character's level; at level 10, items of level 7
    /// and 10 pass and level 11 does not.
    /// </summary>
    List<SCTAdaptor> filterAvailable() {
        List<SCTAdaptor> result = new List<SCTAdaptor>();
        int myLevel = CharacterState.Instance.level;
        foreach (SCTAdaptor s in this.viewDataSrc) {
            if (s.type.level <= myLevel) {
                result.Add(s);
            }
        }
        return result;
    }

    /// <summary>
    /// Keeps only items whose level equals the character's level exactly, so at level 10 a level 7
    /// item is left out.
    /// </summary>
    List<SCTAdaptor> filterMyLevel() {
        List<SCTAdaptor> result = new List<SCTAdaptor>();
        int myLevel = CharacterState.Instance.level;
        foreach (SCTAdaptor s in this.viewDataSrc) {
            if (s.type.level == myLevel) {
                result.Add(s);
            }
        }

        return result;
    }

    /// <summary>
    /// With nothing to show it opens the empty-list dialog and returns without calling base.show,
    /// so no panel is built.
    /// </summary>
    public override void show(ScreenManager _sm) {
        if (this.viewData == null || this.viewData.Count == 0) {
            
            ScreenMsgBox.showEmptyThingsListDialog();
            return;
        }

        this.screenName = string.Empty;
        if (ScreenManager.Instance.getCurrentScreen() != ScreenShopItem.Instance) {
            this.wornThings.Clear();
        }
        base.show(_sm);
        // The styles must exist before create, because every cell built there reads them.
        this.tabStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        this.buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        this.outfitItemNameStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        this.outfitItemNameDescStyle = StyleFactory.valueOf(LocationSizeSetup.Instance.chatFont800woSmiles, 16, "FFDAB5");
        this.outfitItemNameStyledStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "4e9aff", UILabel.Effect.Outline, Color.black, Vector2.one);
        this.outfitItemBarStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 12, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        this.outfitItemWearStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFFFFF");
        this.fightEffectStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        // Builds all the widgets; wearedChanged is reset afterwards, so each opening starts with
        // no pending change to send.
        this.create(_sm);
        this.wearedChanged = false;
    }

    public override void hide(ScreenManager sm) {
        base.hide(sm);
    }

    /// <summary>
    /// Builds the screen panel, both scroll views and their cells, then sets up paging. The
    /// controllers are fetched only after createCenterPanel and createFooterPanel have added them
    /// to the grids.
    /// </summary>
    private void create(ScreenManager _sm) {
        this._sm = _sm;
        UIPanel p = _sm._panel;
        UIPanel panelPP = ScreenUtils.addPanel(p.gameObject, "characterPanel", -1);
        panelPP.depth = 1;
        this.panelScreen = panelPP;

        // Each panel is created with its cells already built, and position reset is turned off for
        // both scroll views right after.
        this.createCenterPanel(_sm, panelPP.gameObject);
        this.centerView.doScrollViewResetPosition = false;
        this.createFooterPanel(_sm, panelPP.gameObject);
        this.footerView.doScrollViewResetPosition = false;

        // The footer fixer also fixes the grid position, and the footer scroll view takes its
        // coefficient from the center scroll view.
        this.centerView.scrollView.gameObject.AddComponent<ScrollViewFixPosition>();
        ScrollViewFixPosition b = this.footerView.scrollView.gameObject.AddComponent<ScrollViewFixPosition>();
        b.fixGridPos = true;
        this.centerView.scrollView.momentumAmount = 80;
        this.footerView.scrollView.setCoef(this.centerView.scrollView);
        this.footerView.scrollView.disableDragIfFits = false;
        this.footerView.scrollView.momentumAmount = 80;

        this.centerCOC = this.centerView.grid.GetComponent<UICenterOnChildExt>();
        this.footerCOC = this.footerView.grid.GetComponent<UICenterOnChildExt>();

        // Both grids open on the worn item's index; when that item is not in viewData, IndexOf
        // gives -1 as the start id.
        if (this.currentWearedThing != null) {

            int k = this.viewData.IndexOf(this.currentWearedThing);
            this.footerCOC.startId = k;
            this.centerCOC.startId = k;
        }

        // Linking center to footer lets a page change in the center view move the footer as well.
        this.centerCOC.other = this.footerCOC;
        this.centerCOC.Recenter();
        this.footerCOC.Recenter();

        // Quest mode has no filter tabs, so tabFilter stays ALL there.
        if (!isQuest) {
            this.createFilterTab(panelPP.gameObject);
        }

        this.centerView.panel.name = "centerView";
        this.footerView.panel.name = "footerView";
        this.footerCOC.doSelection = true;
    }

    /// <summary>
    /// Builds three stacked filter toggles (MyLevel at the bottom, Available in the middle, All on
    /// top) with a background behind the middle one.
    /// </summary>
    void createFilterTab(GameObject _objectPP) {
        // The first refresh after the tabs are built is skipped, so a change notification while
        // setting up does not rebuild the grids.
        this.skipRefresh = true;
        GameObject f = NGUITools.AddChild(_objectPP);
        UIPanel fp = f.AddComponent<UIPanel>();
        fp.name = "filterTab";
        fp.depth = 3;

        int x = 0;
        int y = 0;
        int xt = 0;
        int yt = 0;
        GSize gSize = this._sm.gSize;

        // On G480 the tabs use fixed offsets; otherwise they sit at the left screen edge, just
        // above the top of the center panel.
        if (gSize == GSize.G480) {
            x = ScaleUtils.scaledPosition(90);
            y = ScaleUtils.scaledPosition(32);
            xt = ScaleUtils.scaledPosition(15);
            yt = -ScaleUtils.scaledPosition(70);
        } else {
            x = ScaleUtils.scaledPosition(108);
            y = ScaleUtils.scaledPosition(33);
            xt = -ScreenUtils.screenWidth / 2 + ScaleUtils.scaledPosition(55);
            yt = panelStartY - panelCenterH - panelFooterDH - y / 2 - panelFooterDH / 2;
        }

        UISprite fr = ScreenUtils.addSprite(fp.gameObject, "filter-bg", "a1_ch_filter-bg", UIWidget.Pivot.Center);
        fr.transform.localPosition = new Vector3(xt, yt - y, 0);

        TabControl tc;

        // Each tab is created already selected when it matches the current tabFilter.
        tc = ScreenUtils.addTab(f, "tab-level", 2, "MyLevel", true, this.tabStyle, "a1_ch_filter1", "a1_ch_filter3", x, y, this.tabFilter == TabFilter.MYLEVEL);
        TabControl cc1 = tc;
        // The check on UIToggle.current and on a true value means only the tab being switched on
        // triggers a refresh, not the one switched off.
        EventDelegate.Add(cc1.toggle.onChange, () => {
            if (UIToggle.current == cc1.toggle && cc1.toggle.value) {
                this.tabFilterPressed(TabFilter.MYLEVEL);
            }
        });
        ScreenUtils.addSound(tc.gameObject, "tab_select");
        tc.gameObject.transform.localPosition = new Vector3(xt, yt - y - y);
        // A tab whose filter would give an empty list is disabled; the All tab is never disabled.
        if (this.filterMyLevel().Count == 0) {
            cc1.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
        }

        tc = ScreenUtils.addTab(f, "tab-available", 2, "Available", true, this.tabStyle, "a1_ch_filter1", "a1_ch_filter3", x, y, this.tabFilter == TabFilter.AVAILABLE);
        TabControl cc = tc;
        EventDelegate.Add(cc.toggle.onChange, () => {
            if (UIToggle.current == cc.toggle && cc.toggle.value) {
                this.tabFilterPressed(TabFilter.AVAILABLE);
            }
        });

        ScreenUtils.addSound(tc.gameObject, "tab_select");
        tc.gameObject.transform.localPosition = new Vector3(xt, yt - y);
        if (this.filterAvailable().Count == 0) {
            cc.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
        }

        tc = ScreenUtils.addTab(f, "tab-all", 2, "All", true, this.tabStyle, "a1_ch_filter1", "a1_ch_filter3", x, y, this.tabFilter == TabFilter.ALL);
        TabControl tc1 = tc;
        EventDelegate.Add(tc1.toggle.onChange, () => {
            if (UIToggle.current == tc1.toggle && tc1.toggle.value) {
                this.tabFilterPressed(TabFilter.ALL);
            }
        });
        ScreenUtils.addSound(tc.gameObject, "tab_select");
        tc.gameObject.transform.localPosition = new Vector3(xt, yt);
    }

    /// <summary>
    /// Stores the new filter, then refresh rebuilds both grids with it.
    /// </summary>
    private void tabFilterPressed(TabFilter value) {

        this.tabFilter = value;
        this.refresh(true);
    }

    /// <summary>
    /// Rebuilds both grids and tries to stay on the same item. It reads the SCTAdaptor at the
    /// current center index, optionally reapplies the filter, then finds that adaptor again in the
    /// new viewData. If it is gone, both grids start at 0.
    /// </summary>
    private void refresh(bool applyFilter) {
        if (this.skipRefresh) {
            this.skipRefresh = false;
            return;
        }
        // childIndex is read before anything is rebuilt, because the children are destroyed below.
        int currentId = this.centerCOC.childIndex;
        Debug.Log("refresh.currentId=" + currentId);
        // After a delete of the last item the index can be one past the end: with 5 items at index
        // 4 and one removed, 4 becomes 3.
        if(currentId>= this.viewData.Count) {
            currentId--;
        }
        SCTAdaptor foundSCT = this.viewData[currentId];
        // deleteItem passes false because it has already removed the item from the lists and the
        // current filter still holds.
        if (applyFilter) {
            this.applyFilterTab();
        }
        int newId = this.viewData.IndexOf(foundSCT);
        Debug.Log("refresh.newId=" + newId);
        // Old cells are removed before the new ones are added, keeping child indexes equal to
        // viewData indexes.
        removeAllChilds(this.centerView.grid.transform);
        this.removeAllChilds(this.footerView.grid.transform);
        this.centerButtons();
        this.footerButtons();

        if (newId > -1) {

            this.centerCOC.startId = newId;
            this.footerCOC.startId = newId;
        } else {
            this.centerCOC.startId = 0;
            this.footerCOC.startId = 0;
        }
    }

    void createFooterPanel(ScreenManager _sm, GameObject parent) {
        GSize gSize = _sm.gSize;
        this._footer = NGUITools.AddChild(parent);
        this._footer.name = "Footer";
        int W;
        int H;

        if (gSize == GSize.G480) {
            W = ScaleUtils.scaledPosition(80);
            H = ScaleUtils.scaledPosition(44);
        } else {
            W = ScaleUtils.scaledPosition(138);
            H = panelFooterH;
        }

        // The footer clip starts where the center panel ends, plus the footer gap, and extends H
        // downward.
        Vector4 cl = new Vector4(ScreenUtils.screenHeight + panelStartY - panelCenterH - panelFooterDH, 0, ScreenUtils.screenHeight + panelStartY - panelCenterH - panelFooterDH - H, 0);
        this.footerView = ScreenUtils.addScrollView(this._footer, parent.transform, cl, new Vector4(0, 0, 0, 1), 1, W, H, 0, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Horizontal);
        this.footerButtons();
        // The controller is added after the cells are built; create fetches it from this grid.
        this.footerView.grid.gameObject.AddComponent<UICenterOnChildExt>();
    }

    /// <summary>
    /// Adds one footer slot per viewData item, passing its index so a click can center both grids
    /// on it.
    /// </summary>
    private void footerButtons() {
        int i = 0;
        foreach (SCTAdaptor acc in this.viewData) {
            GameObject item = NGUITools.AddChild(this.footerView.grid.gameObject);
            item.name = "footer-item";
            this.footerButton(item, acc, i++, compassTypeIds.Contains(acc.type.typeId));
            this.footerView.addDragScrollView(item.gameObject);
        }

        this.footerView.reposition();
    }

    /// <summary>
    /// Builds one footer slot: background, item icon, name, lock or price, level, style badge and
    /// counts, and a click handler that centers both grids on this index.
    /// </summary>
    private void footerButton(GameObject item, SCTAdaptor adaptor, int id, bool pointer) {

        UISprite bgItem;
        UILabel l;

        bool isCanBuyNow = adaptor.isCanBuyNow();

        // Background suffix: 2 when worn, 1 when it can be bought now, 4 otherwise.
        bgItem = ScreenUtils.addSlicedSprite(item, item.name + "-bg", "a1_ch_slot-button" + (adaptor.isWeared() ? "2" : (isCanBuyNow ? "1" : "4")), ScaleUtils.scaledPosition(135), panelFooterH, UIWidget.Pivot.Center);
        // A selection frame added hidden over the slot.
        bgItem = ScreenUtils.addSlicedSprite(item, "selection", "a1_ch_slot-button5", ScaleUtils.scaledPosition(135), panelFooterH, UIWidget.Pivot.Center);
        bgItem.enabled = false;
        bgItem = ScreenUtils.addSprite(item, "thing_bg", "a1_item-slot", UIWidget.Pivot.Center);
        bgItem.transform.localPosition = ScaleUtils.scaledVector(new Vector3(-34, 18, 0));
        if (pointer) {
            CompassArrow.SHOP_ITEM.point(bgItem.gameObject, bgItem.gameObject);
        }

        bgItem = ScreenUtils.addSprite(item, "item-image", "a4_" + adaptor.getShopItem(), UIWidget.Pivot.Center, 2);
        bgItem.transform.localPosition = ScaleUtils.scaledVector(new Vector3(-34, 18, 0));

        // For items with usesType 2048 or 1024 and an initValue other than 99, shows the owned
        // thing's value, or the type's initValue when nothing is owned.
        if (adaptor.type.usesType == 2048
            || adaptor.type.usesType == 1024
            ) {
            if (adaptor.type.initValue != 99) {
                string x = string.Empty;
                if (adaptor.thing != null) {
                    x = adaptor.thing.value.ToString();
                } else {
                    x = adaptor.type.initValue.ToString();
                }
                l = ScreenUtils.addLabel(item, "thing-count", this.outfitItemNameStyle, "x" + x, UIWidget.Pivot.Left);
                l.transform.localPosition = ScaleUtils.scaledVector(new Vector3(-58, -3, 0));
                l.depth = 5;
            }
        }
        // Names containing "<" are drawn in the blue style, with hyperRemove applied to the text.
        bool styled = adaptor.getName().Contains("<");
        l = ScreenUtils.addLabel(item, "thing-name", styled ? this.outfitItemNameStyledStyle : this.outfitItemNameStyle, styled ? FormatUtils.hyperRemove(adaptor.getName()) : adaptor.getName(), UIWidget.Pivot.Center);
        l.transform.localPosition = ScaleUtils.scaledVector(new Vector3(0, -28, 0));
        l.overflowMethod = UILabel.Overflow.ResizeHeight;
        l.SetDimensions(ScaleUtils.scaledPosition(120), 0);
        l.depth = 3;


        // Items that cannot be bought now get a lock; otherwise the price is shown unless in quest
        // mode.
        if (!isCanBuyNow) {
            bgItem = ScreenUtils.addSprite(item, "image-lock", "a1_ch_slot-lock", UIWidget.Pivot.Center, 2);
            bgItem.transform.localPosition = ScaleUtils.scaledVector(new Vector3(32, +8, 0));
        } else if (!this.isQuest) {

            GameObject ml = ScreenUtils.addMoney(item, this.tabStyle, this.getPriceReal(adaptor), this.getPrice(adaptor), 1, false);
            ml.transform.localPosition = ScaleUtils.scaledVector(new Vector3(10, +32, 0));
        }

        if (adaptor.type.level > 0) {
            bgItem = ScreenUtils.addSprite(item, "item-level", "a1_level", UIWidget.Pivot.Center, 2);
            bgItem.transform.localPosition = ScaleUtils.scaledVector(new Vector3(10, +40, 0));
            l = ScreenUtils.addLabel(item, "thing-level", this.outfitItemNameStyle, adaptor.type.level.ToString(), UIWidget.Pivot.Left);
            l.transform.localPosition = ScaleUtils.scaledVector(new Vector3(23, +40, 0));
        }
        string styleSprite = ScreenCharacter2.getStyleSprite(adaptor.type.styleId);
        if (styleSprite != null) {
            bgItem = ScreenUtils.addSprite(item, "item-style", styleSprite, UIWidget.Pivot.Center, 2);
            bgItem.transform.localPosition = ScaleUtils.scaledVector(new Vector3(54, +40, 0));
        }
        // Grouped items show their group size in the top-left corner.
        if (adaptor.getCount() > 1) {
            l = ScreenUtils.addLabel(item, "thing-count", this.tabStyle, "x" + adaptor.getCount().ToString(), UIWidget.Pivot.TopLeft);
            l.transform.localPosition = ScaleUtils.scaledVector(new Vector3(-62, +48, 0));
            l.depth = 4;
        }

        // Centers both the center and footer grids on this slot's index, without animation flags
        // set.
        OnClickAction a = item.AddComponent<OnClickAction>();
        // A local copy of the index, so the closure keeps this slot's value.
        int thisId = id;
        a.action = () => {
            this.centerView.grid.GetComponent<UICenterOnChildExt>().CenterOn(thisId, centerView.grid.transform.GetChild(thisId), false);
            this.footerView.grid.GetComponent<UICenterOnChildExt>().CenterOn(thisId, footerView.grid.transform.GetChild(thisId), false);
        };
    }

    /// <summary>
    /// Builds the center scroll view clipped from panelStartY down by H, fills it with one card per
    /// item, then adds its center-on-child controller.
    /// </summary>
    private void createCenterPanel(ScreenManager _sm, GameObject parent) {
        GSize gSize = _sm.gSize;
        this._center = NGUITools.AddChild(parent);
        this._center.name = "Center";
        int W;
        int H;
        if (gSize == GSize.G480) {
            W = ScaleUtils.scaledPosition(80);
            H = ScaleUtils.scaledPosition(44);
        } else {
            // Outside G480 a card page is 98% of the screen width and the panel height plus 5.
            W = (int)(ScreenUtils.screenWidth * 0.98f);
            H = panelCenterH + 5;
        }

        Vector4 cl = new Vector4(ScreenUtils.screenHeight + panelStartY, 0, ScreenUtils.screenHeight + panelStartY - H, 0);
        this.centerView = ScreenUtils.addScrollView(this._center, parent.transform, cl, new Vector4(0, 0, 0, 1), 1, W, H, 0, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Horizontal);
        this.centerButtons();
        this.centerView.grid.gameObject.AddComponent<UICenterOnChildExt>();
    }

    /// <summary>
    /// Adds one center card per viewData item in list order, so center and footer children share
    /// indexes.
    /// </summary>
    void centerButtons() {
        foreach (SCTAdaptor acc in this.viewData) {

            GameObject item = NGUITools.AddChild(this.centerView.grid.gameObject);
            item.name = "center-item";
            this.centerButton(acc, item, compassTypeIds.Contains(acc.type.typeId));
        }

        this.centerView.reposition();
    }

    /// <summary>
    /// Fills one card: background, icon, name, level, a description block, fight effects, action
    /// buttons, durability bar and price.
    /// </summary>
    private void centerButton(SCTAdaptor adaptor, GameObject item, bool pointer) {

        UISprite bgFill = ScreenUtils.addSlicedSprite(item, item.name + "-bg", "a1_ch-bg", (int)(ScreenUtils.screenWidth * 0.97f), panelCenterH, UIWidget.Pivot.Top);
        bgFill.transform.localPosition = ScaleUtils.scaledVector(new Vector3(0, -30, 0));

        bgFill = ScreenUtils.addSprite(item, "thing_bg", "a1_item-slot", UIWidget.Pivot.Center);
        bgFill.transform.localPosition = ScaleUtils.scaledVector(new Vector3(125, -125, 0));

        bgFill = ScreenUtils.addSprite(item, "item-image", "a4_" + adaptor.getShopItem(), UIWidget.Pivot.Center, 2);
        bgFill.transform.localPosition = ScaleUtils.scaledVector(new Vector3(125, -125, 0));

        // The name is wrapped with hyper and the blue colour here, rather than stripped as in the
        // footer.
        UILabel l = ScreenUtils.addLabel(item, "thing-name", this.outfitItemWearStyle, FormatUtils.hyper(adaptor.getName(), "4e9aff"), UIWidget.Pivot.Center);
        l.transform.localPosition = ScaleUtils.scaledVector(new Vector3(0,
            -50, 0));
        l.overflowMethod = UILabel.Overflow.ResizeFreely;
        if (adaptor.type.level > 0) {
            bgFill = ScreenUtils.addSprite(item, "item-level", "a1_level", UIWidget.Pivot.Center, 2);
            bgFill.transform.localPosition = ScaleUtils.scaledVector(new Vector3(210, -50, 0));
            l = ScreenUtils.addLabel(item, "thing-level", this.outfitItemNameStyle, adaptor.type.level.ToString(), UIWidget.Pivot.Left);
            l.transform.localPosition = ScaleUtils.scaledVector(new Vector3(222, -50, 0));
        }
        // The description is built in sections (count, remaining term, effects, text), each
        // followed by a blank line when something has been written before it.
        StringBuilder desc = new StringBuilder();

        if (adaptor.type.usesType == 2048
            || adaptor.type.usesType == 1024) {
            if (adaptor.type.initValue != 99) {
                desc.Append(Localization.Get("count")).Append(": x");
                if (adaptor.thing != null) {
                    desc.Append(adaptor.thing.value);
                } else {
                    desc.Append(adaptor.type.initValue);
                }
            }
        }
        if (desc.Length > 0) {
            desc.Append("\n");
        }
        // Items with a term show time left: for an owned item, creation time plus term minus
        // server time; otherwise the full term.
        if (adaptor.type.term > 0) {
            TimeSpan ts;
            if (adaptor.thing != null) {
                DateTime future = TimeConverter.fromJavaTimestamp(adaptor.thing.creation);
                future = future.AddSeconds(adaptor.type.term);
                ts = future.Subtract(TimeConverter.currentServerTime());
            } else {
                ts = TimeSpan.FromSeconds(adaptor.type.term);
            }
            string s = Localization.Get("term");
            desc.Append(s).Append(" ");
            FormatUtils.appendInterval(desc, ts);
            desc.Append("\n");
        }
        if (desc.Length > 0) {
            desc.Append("\n");
        }

        foreach (string e in adaptor.type.effects) {
            desc.Append(e).Append("\n");
        }
        if (desc.Length > 0) {
            desc.Append("\n");
        }
        // The item's own description always comes last, after any effects.
        desc.Append(adaptor.getDescription());
        l = ScreenUtils.addLabel(item, "thing-effects", this.outfitItemNameDescStyle, FormatUtils.hyper(desc.ToString(), "4e9aff"), UIWidget.Pivot.Center);
        l.overflowMethod = UILabel.Overflow.ResizeHeight;
        l.pivot = UIWidget.Pivot.TopLeft;
        l.transform.localPosition = ScaleUtils.scaledVector(new Vector3(-370, -75, 0));
        l.SetDimensions(ScaleUtils.scaledPosition(450), 0);
        this.centerView.addDragScrollView(item.gameObject);

        // Fight effects and buttons are added after the description label, drawn into the same
        // card.
        FightEffectsThingPanel fep = this.createFightEffects(ScreenManager.Instance, item, adaptor);
        this.createActionButtons(item, adaptor, pointer);
        int dMax = adaptor.getDurabilityMax();
        ProgressBarControl pbc1 = null;
        int pbcw = ScaleUtils.scaledPosition(120 - 1);
        int pbch = ScaleUtils.scaledPosition(18);
        // The durability bar is shown only when the maximum is above zero, filled to current/max
        // as a float, e.g. 30 of 60 fills half.
        if (dMax > 0) {
            UILabel title = ScreenUtils.addLabelLocalized(item.gameObject, "durabilityItem", this.tabStyle, "durability:", UIWidget.Pivot.Center);
            title.transform.localPosition = ScaleUtils.scaledVector(new Vector3(228, -90));

            pbc1 = ScreenUtils.addProgressBar(item.gameObject, "a1_progressbar-border-thin-small", pbcw, pbch, 2, "a1_progressbar-durability", UIProgressBar.FillDirection.LeftToRight, (float)adaptor.getDurabilityCurrent() / dMax, this.outfitItemBarStyle, adaptor.getDurabilityCurrent() + " / " + dMax);
            pbc1.gameObject.transform.localPosition = ScaleUtils.scaledVector(new Vector3(320, -90, 0));
        }

        // In quest mode the price caption is left out, though the money widget below is still
        // added.
        if (!isQuest) {

            l = ScreenUtils.addLabel(item, "label-price", this.outfitItemNameStyle, Localization.Get("price:"), UIWidget.Pivot.Left);
            l.transform.localPosition = ScaleUtils.scaledVector(new Vector3(200, -68, 0));
        }

        GameObject os = ScreenUtils.addMoney(item, this.tabStyle, this.getPriceReal(adaptor), this.getPrice(adaptor));
        os.transform.localPosition = ScaleUtils.scaledVector(new Vector3(245, -68, 0));
    }

    /// <summary>
    /// Second price, taken from cost[1]: shop prices in BUY and SELL, 0 in REPAIR, the type's own
    /// value in SHOW.
    /// </summary>
    private int getPriceReal(SCTAdaptor adaptor) {
        int p1 = adaptor.type.cost[1];

        if (this.mode == Mode.BUY) {
            p1 = this.shop.priceBuyReal(adaptor.type);
        } else if (this.mode == Mode.SELL) {
            p1 = this.shop.priceSellReal(adaptor.type);
        } else if (this.mode == Mode.REPAIR) {
            p1 = 0;
        }
        return p1;
    }

    /// <summary>
    /// Main price, taken from cost[0]: shop prices in BUY and SELL, a repair charge in REPAIR, the
    /// type's own value in SHOW.
    /// </summary>
    private int getPrice(SCTAdaptor adaptor) {

        int p1 = adaptor.type.cost[0];

        if (this.mode == Mode.BUY) {
            p1 = this.shop.priceBuyGame(adaptor.type);
        } else if (this.mode == Mode.SELL) {
            p1 = this.shop.priceSellGame(adaptor.type);
        } else if (this.mode == Mode.REPAIR) {
            UserState userState = UserState.Instance;
            // Half the base cost in proportion to the missing durability, times the repair rate,
            // truncated by the int cast. With cost 100, durability 20 of 50 and rate 1: 100 * 30 /
            // 100 = 30.
            p1 = (int)((adaptor.type.cost[0] * (adaptor.type.durabilityMax - adaptor.thing.durabilityCurrent) / (2 * adaptor.type.durabilityMax)) * userState.RepairRate);
        }
        return p1;
    }

    /// <summary>
    /// Picks what goes into the card's two button slots, then draws a button, a lock icon or
    /// nothing for each.
    /// </summary>
    private void createActionButtons(GameObject parent, SCTAdaptor adaptor, bool pointer) {
        ImageButtonControl ibc;
        OnClickAction a;

        bool isCanBuy = adaptor.isCanBuy();
        bool isCanBuyNow = adaptor.isCanBuyNow();
        bool isCanWear = adaptor.isCanWear();
        bool isCanWearNow = adaptor.isCanWearNow();
        bool isCanRepairNow = adaptor.isCanRepairNow();

        ButtonType leftType;
        OnClickAction.Action leftAction;
        ButtonType rightType;
        OnClickAction.Action rightAction;

        // Checked in order: quest mode, SELL mode, buyable, wearable, and otherwise the item is
        // treated as worn, so the left slot becomes Unwear.
        if (this.isQuest) {
            leftType = ButtonType.VOID;
            leftAction = adaptor.actionVoid;
            rightType = ButtonType.VOID;
            rightAction = adaptor.actionVoid;
        } else if (this.mode == Mode.SELL) {
            leftType = ButtonType.SELL;
            leftAction = adaptor.actionSell;
            rightType = ButtonType.SELL;
            rightAction = adaptor.actionVoid;
        } else if (isCanBuy) {
            if (isCanBuyNow) {
                leftType = ButtonType.BUY_WEAR;
                leftAction = adaptor.actionBuyWear;
                rightType = ButtonType.BUY;
                rightAction = adaptor.actionBuy;
            } else {
                leftType = ButtonType.LOCKED;
                leftAction = adaptor.actionVoid;
                rightType = ButtonType.LOCKED;
                rightAction = adaptor.actionVoid;
            }
        } else if (isCanWear) {
            if (isCanWearNow) {
                leftType = ButtonType.WEAR;
                leftAction = adaptor.actionWear;
                rightType = ButtonType.REPAIR;
                if (isCanRepairNow) {
                    rightAction = adaptor.actionRepair;
                } else {
                    rightAction = adaptor.actionVoid;
                }
            } else {
                leftType = ButtonType.LOCKED;
                leftAction = adaptor.actionVoid;
                rightType = ButtonType.REPAIR;
                if (isCanRepairNow) {
                    rightAction = adaptor.actionRepair;
                } else {
                    rightAction = adaptor.actionVoid;
                }
            }
        } else {
            leftType = ButtonType.UNWEAR;
            leftAction = adaptor.actionUnwear;
            rightType = ButtonType.REPAIR;
            if (isCanRepairNow) {
                rightAction = adaptor.actionRepair;
            } else {
                rightAction = adaptor.actionVoid;
            }
        }

        // VOID draws nothing in the left slot.
        if (leftType == ButtonType.VOID) {

        } else if (leftType == ButtonType.LOCKED) {
            // Locked slots show only the lock icon and take no click action.
            UISprite ilp = ScreenUtils.addSprite(parent, "l_lock", "a1_ch_slot-lock", UIWidget.Pivot.Center);
            ilp.gameObject.transform.localPosition = ScaleUtils.scaledVector(new Vector3(210, -335, 0));
        } else {
            ibc = ScreenUtils.addImageSlicedButton(parent, "buttonLeft", "a1_button-scale", "a1_button-scale-selected", ScaleUtils.scaledPosition(100), ScaleUtils.scaledPosition(50));
            ibc.gameObject.transform.localPosition = ScaleUtils.scaledVector(new Vector3(210, -335, 0));
            ibc.uisprite.depth = 1;
            UILabel l = ScreenUtils.BAddLabel(ibc, buttonStyle, getButtonLabel(leftType), UIWidget.Pivot.Center, ScaleUtils.scaledVector(new Vector3(0, 0, 0)), UILabel.Overflow.ResizeFreely);
            l.overflowMethod = UILabel.Overflow.ResizeHeight;
            l.SetDimensions(ScaleUtils.scaledPosition(90), 0);
            a = ibc.gameObject.AddComponent<OnClickAction>();
            a.action = leftAction;
            // The compass arrow is attached to the Buy and wear button when this item's type is
            // marked.
            if (leftType == ButtonType.BUY_WEAR && pointer) {
                CompassArrow.SHOP_ITEM.point(ibc.gameObject, ibc.gameObject);
            }
        }


        // A Repair button is drawn only when repair is possible now; otherwise the right slot
        // stays empty.
        if (rightType == ButtonType.VOID) {
        } else if (rightType == ButtonType.LOCKED) {
            UISprite iup = ScreenUtils.addSprite(parent, "r_lock", "a1_ch_slot-lock", UIWidget.Pivot.Center);
            iup.gameObject.transform.localPosition = ScaleUtils.scaledVector(new Vector3(330, -335, 0));
        } else if ((rightType == ButtonType.REPAIR && isCanRepairNow) || (rightType != ButtonType.REPAIR)) {

            // A SELL type in the right slot adds no widget.
            if (rightType == ButtonType.SELL) {
            } else {
                ibc = ScreenUtils.addImageSlicedButton(parent, "buttonRight", "a1_button-scale", "a1_button-scale-selected", ScaleUtils.scaledPosition(100), ScaleUtils.scaledPosition(50));
                ibc.gameObject.transform.localPosition = ScaleUtils.scaledVector(new Vector3(330, -335, 0));
                ibc.uisprite.depth = 1;
                UILabel lr = ScreenUtils.BAddLabel(ibc, buttonStyle, getButtonLabel(rightType), UIWidget.Pivot.Center, ScaleUtils.scaledVector(new Vector3(0, 0, 0)), UILabel.Overflow.ResizeFreely);
                lr.overflowMethod = UILabel.Overflow.ResizeHeight;
                lr.SetDimensions(ScaleUtils.scaledPosition(90), 0);
                a = ibc.gameObject.AddComponent<OnClickAction>();
                a.action = rightAction;
            }
        }

    }

    /// <summary>
    /// Localized label per button type; LOCKED and VOID give an empty string.
    /// </summary>
    private string getButtonLabel(ButtonType bt) {
        if (bt == ButtonType.BUY) {
            return Localization.Get("Buy");
        } else if (bt == ButtonType.BUY_WEAR) {
            return Localization.Get("Buy_and_wear");
        } else if (bt == ButtonType.WEAR) {
            return Localization.Get("Wear");
        } else if (bt == ButtonType.UNWEAR) {
            return Localization.Get("Unwear");
        } else if (bt == ButtonType.REPAIR) {
            return Localization.Get("repair");
        } else if (bt == ButtonType.SELL) {
            return Localization.Get("Sell");
        }
        return string.Empty;
    }

    /// <summary>
    /// Maps a button type to the matching adaptor action; types without their own action give
    /// actionVoid.
    /// </summary>
    private OnClickAction.Action getButtonAction(ButtonType bt, SCTAdaptor adaptor) {
        if (bt == ButtonType.BUY) {
            return adaptor.actionBuy;
        } else if (bt == ButtonType.BUY_WEAR) {
            return adaptor.actionBuyWear;
        } else if (bt == ButtonType.WEAR) {
            return adaptor.actionWear;
        } else if (bt == ButtonType.UNWEAR) {

            return adaptor.actionUnwear;
        } else if (bt == ButtonType.REPAIR) {
            return adaptor.actionRepair;
        }

        return adaptor.actionVoid;
    }

    /// <summary>
    /// Builds the fight-effects panel for a card, sized for G480 or for the larger layout, and
    /// compares the item with a worn one.
    /// </summary>
    private FightEffectsThingPanel createFightEffects(ScreenManager _sm, GameObject parent, SCTAdaptor adaptor) {

        int x;
        int y;
        int w;
        int padding;
        int size;
        int scaleY;
        int ts;
        float f;
        GSize gSize = _sm.gSize;
        if (gSize == GSize.G480) {
            x = ScaleUtils.scaledPosition(10);
            y = ScaleUtils.scaledPosition(94);
            size = -ScaleUtils.scaledPosition(18);
            w = ScaleUtils.scaledPosition(140);
            // size is negative, so padding comes out positive: eight times the scaled icon size.
            padding = -size * 8;
            scaleY = ScaleUtils.scaledPosition(138);
            ts = ScaleUtils.scaledPosition(19);
            f = 6.4f;
        } else {
            x = ScaleUtils.scaledPosition(200);
            y = -ScaleUtils.scaledPosition(110);
            size = -ScaleUtils.scaledPosition(26);
            w = ScaleUtils.scaledPosition(233);
            padding = -size * 8;
            scaleY = ScaleUtils.scaledPosition(230);
            ts = ScaleUtils.scaledPosition(26);
            f = 7.7f;
        }
        // By default the comparison is with the worn item given to setData.
        SCTAdaptor wearedAdaptor = this.currentWearedThing;

        // In BUY mode, except for the five listed usesType values, the comparison uses the first
        // thing the character wears with the same usesType, when there is one.
        if (this.mode == Mode.BUY && adaptor.type.usesType != 2048
        && adaptor.type.usesType != 1024
        && adaptor.type.usesType != 8
        && adaptor.type.usesType != 32
        && adaptor.type.usesType != 32768) {
            List<PacketThing> listWornThings = CharacterState.Instance.getThingByUsesTypeWeared(adaptor.type.usesType);
            if (listWornThings.Count > 0) {
                wearedAdaptor = new SCTAdaptor(listWornThings[0]);
            }

        }

        FightEffectsThingPanel fep = new FightEffectsThingPanel(parent, this.fightEffectStyle, x, y, w, padding, UIWidget.Pivot.Top,
            f, size, scaleY, ts, true, false, adaptor, wearedAdaptor);

        return fep;
    }

    /// <summary>
    /// Checked in onBackPressed to decide whether worn ids are sent.
    /// </summary>
    private bool wearedChanged;
    List<KeyValuePair<PacketThing, UILabel>> wearedPairs;
    private PacketThing selectedThing;
    private UILabel selectedLabel;
    private ProgressBarControl selectedProgressBar;
    private GameObject selectedSlotGo;

    private Style tabStyle;
    private Style buttonStyle;
    private Style fightEffectStyle;
    private Style outfitItemNameStyle;
    private Style outfitItemNameDescStyle;
    private Style outfitItemNameStyledStyle;
    private Style outfitItemBarStyle;
    private Style outfitItemWearStyle;
    /// <summary>
    /// In quest mode there are no filter tabs, no prices caption, no footer price and no action
    /// buttons.
    /// </summary>
    private bool isQuest;
    private ScrollView footerView;

    /// <summary>
    /// Type ids whose items were moved to the front in setData and get compass arrows.
    /// </summary>
    private List<int> compassTypeIds;

    /// <summary>
    /// Replaces the sprite on the UISprite of the given object.
    /// </summary>
    private void setSpriteName(GameObject slotGo, string spriteName) {
        UISprite sp = slotGo.GetComponent<UISprite>();
        sp.spriteName = spriteName;
    }

    /// <summary>
    /// Stops ScreenManager coroutines and destroys the 3D object before leaving; worn ids are sent
    /// only when wearedChanged is set.
    /// </summary>
    public override void onBackPressed() {
        ScreenManager.Instance.StopAllCoroutines();
        if (object3d != null) {
            UnityEngine.Object.Destroy(object3d);
            object3d = null;
        }
        if (wearedChanged) {
            NetworkManagerAsync.instance.sendThingWeared(CharacterState.Instance.getWearedIds());
        }
        base.onBackPressed();
    }

    /// <summary>
    /// Called after a wear or unwear: records the new worn item (or an empty one) and rebuilds
    /// every cell, since wearing one item changes how the others are drawn.
    /// </summary>
    public void updateState(SCTAdaptor adaptor, bool wear) {
        ScreenCharacter2.setWearedChanged();
        if (wear) {
            this.currentWearedThing = adaptor;
        } else {
            this.currentWearedThing = new SCTAdaptor();
        }
        // Cells are rebuilt at their own index, which keeps child positions in line with viewData.
        int i = 0;
        foreach (SCTAdaptor s in viewData) {
            this.updateStateItems(s, i);
            i++;
        }
        // Recenters the footer on the selected slot after the rebuild.
        this.footerCOC.RecenterSelect();
    }

    /// <summary>
    /// Rebuilds only this item's two cells, finding its index in viewData.
    /// </summary>
    public void updateState(SCTAdaptor adaptor) {
        this.updateStateItems(adaptor, -1);
    }

    /// <summary>
    /// Removes one unit of an item. For a group of more than one, only the group count goes down;
    /// otherwise the item leaves viewData and, under a filter, viewDataSrc too.
    /// </summary>
    public void deleteItem(SCTAdaptor adaptor) {
        if (adaptor.getCount() > 1) {
            adaptor.deleteOneFromGroup();
        } else {
            // Deleting the worn item resets the worn slot to an empty adaptor.
            if (adaptor == this.currentWearedThing) {
                this.currentWearedThing = new SCTAdaptor();
            }
            int i0 = this.viewData.IndexOf(adaptor);
            this.viewData.RemoveAt(i0);
            // Under ALL both fields are the same list, so a second remove is needed only when a
            // filter built a separate list.
            if (this.viewData != this.viewDataSrc) {
                this.viewDataSrc.Remove(adaptor);
            }

            // When the last item is gone the screen returns to the previous one without
            // refreshing.
            if (this.viewData.Count == 0) {
                ScreenManager.Instance.showPreviousScreen();
                return;
            }
        }
        // Rebuilds without reapplying the filter, so the view stays on the same or the nearest
        // item.
        this.refresh(false);
    }

    /// <summary>
    /// Clears and rebuilds the center and footer cells at one index; an index below 0 means look
    /// the adaptor up in viewData, and if it is not there nothing changes.
    /// </summary>
    void updateStateItems(SCTAdaptor adaptor, int index0) {
        int i0 = index0;
        if (i0 < 0) {
            i0 = this.viewData.IndexOf(adaptor);
            Debug.Log("updateStateItems startIndex0=-1" + i0);
        }
        if (i0 > -1) {
            this.removeAllChilds(this.centerView.grid.transform.GetChild(i0));
            this.centerButton(adaptor, this.centerView.grid.transform.GetChild(i0).gameObject, this.compassTypeIds.Contains(adaptor.type.typeId));
            this.removeAllChilds(this.footerView.grid.transform.GetChild(i0));
            this.footerButton(this.footerView.grid.transform.GetChild(i0).gameObject, adaptor, i0, this.compassTypeIds.Contains(adaptor.type.typeId));
            this.footerCOC.RecenterSelect();
        }
    }

    /// <summary>
    /// Destroys every child of the transform, walking from the last to the first.
    /// </summary>
    private void removeAllChilds(Transform tr) {
        int i = tr.childCount;
        for (int j = i - 1; j >= 0; j--) {
            UnityEngine.Object.Destroy(tr.GetChild(j).gameObject);
        }
    }

    /// <summary>
    /// Returns the worn PacketThing, or null when the worn slot holds the empty placeholder.
    /// </summary>
    public PacketThing getCurrentWeared() {
        if (this.currentWearedThing.isValid()) {
            return this.currentWearedThing.thing;
        }
        return null;
    }

    /// <summary>
    /// The slot index passed to setData, returned unchanged.
    /// </summary>
    public int getSlotIndex() {
        return this.currentWearedThingIndex;
    }
}
