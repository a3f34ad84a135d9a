/*
 * Builds and runs a shop screen as a singleton. Item categories run in a horizontal strip at the
 * bottom, and a vertically scrolling list shows the items for the chosen category, narrowed by an
 * All / Available / MyLevel filter. show picks text styles and the shop for the current location,
 * then create builds the panel, the fight-effects panel, the category buttons and the item list,
 * in that order. The list loads in pages: the action delegate appends count entries from curIndex,
 * and nextPageRequest runs it again after a drag nears the end. Buying goes through BuyManager.
 * Selling records saleThing and finishes in saled, which rebuilds the sell list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// One shared instance serves every opening of the shop. Fields such as filterButton,
/// filterTabActive and scrollBarValue therefore keep their values between visits, while the UI
/// objects are rebuilt on each show.
/// </summary>
public class ScreenShop : ScreenParent {

    /// <summary>
    /// Created eagerly. Both Instance and the static show() return or use this same object.
    /// </summary>
    private static readonly ScreenShop _instance = new ScreenShop();

    /// <summary>
    /// Each OutfitType pairs a button label and icon with the Shop.Tab used to query the shop. The
    /// identity of these static objects is what isSellTab, isRepairTab and createFilterSlot compare
    /// against.
    /// </summary>
    private static readonly OutfitType SELL_OUTFIT = new OutfitType {name = "Sell", imageName = "a1_shop-sale", tab = Shop.Tab.SELL};
    /// <summary>
    /// No tab is set here, so this category carries the default value of Shop.Tab.
    /// </summary>
    private static readonly OutfitType WEAPONS_OUTFIT = new OutfitType {name = "Weapon", imageName = "a1_shop-shield"};
    private static readonly OutfitType ARMOURS_OUTFIT = new OutfitType {name = "Armour", imageName = "a1_shop-armour", tab = Shop.Tab.ARMOURS};
    private static readonly OutfitType POTS_OUTFIT = new OutfitType {name = "Pots", imageName = "a1_shop-magic", tab = Shop.Tab.POTS};
    private static readonly OutfitType AMULETS_OUTFIT = new OutfitType {name = "Amulets", imageName = "a1_shop-amulet", tab = Shop.Tab.AMULETS};
    private static readonly OutfitType MISC_OUTFIT = new OutfitType {name = "Misc", imageName = "a1_shop-miscellaneous", tab = Shop.Tab.MISC};
    /// <summary>
    /// Not included in outfitTypes, so it gets no button and searchOutfit never returns it.
    /// createFilterSlot returns early when it is selected.
    /// </summary>
    private static readonly OutfitType CHARACTERS_OUTFIT = new OutfitType {name = "Personages", imageName = "shop-pers", tab = Shop.Tab.CHARACTERS};
    private static readonly OutfitType REPAIR_OUTFIT = new OutfitType {name = "Repair", imageName = "a1_shop-repair", tab = Shop.Tab.REPAIR};

    /// <summary>
    /// Order of this array is the left-to-right order of the category buttons and the search order
    /// of searchOutfit.
    /// </summary>
    private static readonly OutfitType[] outfitTypes = {SELL_OUTFIT,
    WEAPONS_OUTFIT,
    ARMOURS_OUTFIT,
    POTS_OUTFIT,
    AMULETS_OUTFIT,
    MISC_OUTFIT,
    REPAIR_OUTFIT};

    public static ScreenShop Instance {
        get {
            return _instance;
        }
    }

    private Shop shop;

    /// <summary>
    /// Currently selected category. It starts at weapons and survives between visits unless create
    /// replaces it from a compass pointer.
    /// </summary>
    private OutfitType filterButton = WEAPONS_OUTFIT;
    /// <summary>
    /// Selected filter tab: 0 shows all items, 1 shows items at or below the user's level, 2 shows
    /// items exactly at the user's level.
    /// </summary>
    private int filterTabActive;
    private ScrollView outfitView;
    private GameObject selectedSlotGo;
    private ScrollView filterSrollControl;
    private GSize filterGSize;
    private SlotCoords slotCoords;

    public Style fightEffectStyle;
    public Style shopFilterStyle;
    public Style outfitStyle;
    public Style slotStyle;
    public Style moneyStyle;
    public Style nameStyle;
    public Style infoStyle;
    public Style sellStyle;

    private FightEffectsPanel fightEffectsPanel;

    /// <summary>
    /// Owned item picked by the last sell-button press. saled reads it once the sale dialog
    /// confirms.
    /// </summary>
    private PacketThing saleThing;
    private ScreenShopScene sceneObject;
    /// <summary>
    /// When false, the next refillTabs call skips rebuilding the list and sets this back to true.
    /// </summary>
    private bool refill = true;
    /// <summary>
    /// Set while a page load is running so a second drag cannot start another one. The action
    /// delegate clears it after appending its items.
    /// </summary>
    private bool requestSend = false;
    /// <summary>
    /// Last item-list scrollbar position, kept by onChange. createFilterDragPanel uses it to reload
    /// enough items and restore the position on the next visit.
    /// </summary>
    private float? scrollBarValue;
    /// <summary>
    /// Loader for the current list. Each call appends count entries starting at curIndex, reading
    /// both fields at call time.
    /// </summary>
    private OnAction action;
    /// <summary>
    /// Index just past the last entry appended to the list, capped at the list length.
    /// </summary>
    private int curIndex;
    /// <summary>
    /// Number of entries the next load appends. The first load uses 2 * ITEMS_PER_PAGE, or more
    /// when restoring a scroll position.
    /// </summary>
    private int count;
    /// <summary>
    /// True while the current source list has entries beyond curIndex. nextPageRequest loads
    /// nothing once this is false.
    /// </summary>
    private bool hasMore;

    /// <summary>
    /// Page size. Initial loads use twice this value.
    /// </summary>
    private int ITEMS_PER_PAGE = 4;
    /// <summary>
    /// Item prefab, loaded from Resources on first use and reused for every list entry.
    /// </summary>
    private GameObject shopItemPrefab;

    public bool isSellTab() {
        return filterButton == SELL_OUTFIT;
    }

    public bool isRepairTab() {
        return filterButton == REPAIR_OUTFIT;
    }

    /// <summary>
    /// Order matters here. The styles and the shop must be assigned before create, because create
    /// builds labels from these styles and fills the list from shop.get.
    /// </summary>
    public override void show(ScreenManager _sm) {
        this.screenName = Localization.Get("Shop");
        ScreenParent.screenUnlock();

        base.show(_sm);

        // Two style sets exist: the G480 layout uses smaller font sizes, and every other size uses
        // the larger set.
        if (_sm.gSize == GSize.G480) {
            this.fightEffectStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
                14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.shopFilterStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
                12, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.outfitStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
                12, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.slotStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
                12, "000000");
            this.moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
                14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.nameStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
                14, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.infoStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
                12, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.sellStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
                16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else {
            this.fightEffectStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
                18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.shopFilterStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
                18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.outfitStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
                18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.slotStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
                16, "000000");
            this.moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
                18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.nameStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
                16, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.infoStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
                16, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.sellStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
                24, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        // The shop depends on the location, so a new one is looked up on every show.
        this.shop = ShopManager.Instance.getShop(locationId);
        create(_sm);
    }

    /// <summary>
    /// Convenience entry point that shows the singleton on the shared ScreenManager.
    /// </summary>
    public static void show() {
        Instance.show(ScreenManager.Instance);
    }

    /// <summary>
    /// Builds a new panel of depth 1 under the manager's panel and records it as panelScreen. It
    /// then chooses the starting category and creates the fight effects, the category strip and the
    /// item list, in that order, because the list reads outfitView-independent state set just
    /// before it.
    /// </summary>
    void create(ScreenManager _sm) {
        UIPanel smPanel = _sm._panel;
        UIPanel uipanel = ScreenUtils.addPanel(smPanel.gameObject, "shopPanel", -1);
        uipanel.depth = 1;
        this.panelScreen = uipanel;

        // When the compass points at a shop item here, the shop opens on that item's category.
        // Only the first pointer decides the category.
        List<int> typeIdsForCompass = Compass.Instance.getPointerIdsByType(locationId, PacketCompassPointer.Type.SHOP);
        if (typeIdsForCompass.Count > 0) {
            PacketThingType _type = ThingTypeManager.Instance.getType(typeIdsForCompass[0]);
            Shop.Tab tab = Shop.usesTypeToTab((PacketThingType.UsesType) _type.usesType);
            filterButton = searchOutfit(tab);
        }
        // searchOutfit returns null when no button matches the pointer's tab, so weapons is the
        // fallback.
        if (filterButton == null) {
            filterButton = WEAPONS_OUTFIT;
        }
        createFightEffects(_sm, uipanel);
        createOutfitDragPanel(_sm, uipanel);
        createFilterDragPanel(_sm, uipanel);
        // The scene object is created only once and then kept across later shows.
        if (sceneObject == null) {
            sceneObject = ScreenShopScene.create();
        }
    }

    /// <summary>
    /// Creates the stat panel for the character, with positions chosen per screen size. The same
    /// panel later shows stat differences for a selected item through updateDiffLabels and
    /// hideDiffLabels.
    /// </summary>
    private void createFightEffects(ScreenManager _sm, UIPanel uipanel) {
        int arrowX;
        int effectX;
        int effectY;
        int effectZ;
        int hpX;
        int hpY;
        int labelY;

        float valueTransparency;

        GSize gSize = _sm.gSize;
        if (gSize == GSize.G480) {
            arrowX = -ScaleUtils.scaledPosition(18);
            effectX = ScaleUtils.scaledPosition(4);
            effectY = ScaleUtils.scaledPosition(62);
            effectZ = ScaleUtils.scaledPosition(140);
            // The hp label sits seven arrow offsets to the right. For example, for G480, arrowX is
            // -scaledPosition(18), so hpX is 7 * scaledPosition(18), which is 126 before scaling.
            hpX = -arrowX * 7;
            hpY = ScaleUtils.scaledPosition(138);
            valueTransparency = 6.4f;
            labelY = ScaleUtils.scaledPosition(19);
        }
        else {
            arrowX = -ScaleUtils.scaledPosition(26);
            effectX = ScaleUtils.scaledPosition(7);
            effectY = ScaleUtils.scaledPosition(73);
            effectZ = ScaleUtils.scaledPosition(187);
            hpX = -arrowX * 7;
            hpY = ScaleUtils.scaledPosition(185);
            valueTransparency = 6f;
            labelY = ScaleUtils.scaledPosition(26);
        }
        this.fightEffectsPanel = new FightEffectsPanel(uipanel.gameObject, fightEffectStyle, effectX, effectY,
            effectZ, hpX, UIWidget.Pivot.BottomLeft, valueTransparency, arrowX, hpY, labelY, false, true);
    }

    private void createPremiumButton(ScreenManager _sm, UIPanel uipanel) {
        int xOffset;
        int yOffset;
        int btnWidth;
        int btnHeight;
        GSize gSize = _sm.gSize;
        if (gSize == GSize.G480) {
            xOffset = ScaleUtils.scaledPosition(36);
            yOffset = ScaleUtils.scaledPosition(70);
            btnWidth = ScaleUtils.scaledPosition(70);
            btnHeight = ScaleUtils.scaledPosition(85);
        }
        else {
            xOffset = ScaleUtils.scaledPosition(57);
            yOffset = ScaleUtils.scaledPosition(99);
            btnWidth = ScaleUtils.scaledPosition(109);
            btnHeight = ScaleUtils.scaledPosition(130);
        }
        GameObject premiumObj = NGUITools.AddChild(uipanel.gameObject);
        premiumObj.name = "a1_premium";
        ScreenUtils.setPosition(premiumObj, UIWidget.Pivot.Left, new Vector3(xOffset, yOffset, -1));
        ScreenUtils.addSprite(premiumObj, "button", "a1_premium", UIWidget.Pivot.Center);
        UIButtonScale buttonScale = premiumObj.AddComponent<UIButtonScale>();
        buttonScale.pressed = new Vector3(0.9f, 0.9f, 0.9f);
        buttonScale.hover = Vector3.one;
        buttonScale.tweenTarget = premiumObj.transform;
        NGUITools.AddWidgetCollider(premiumObj);
        BoxCollider collider = premiumObj.gameObject.GetComponent<BoxCollider>();
        collider.center = new Vector3(0, 0, 0);
        collider.size = new Vector3(btnWidth, btnHeight, 0);
    }

    /// <summary>
    /// Builds the three filter tabs above the item list, aligned right from ofByX. It ends by
    /// applying the current filter without resetting count, so a restored scroll depth is kept.
    /// </summary>
    private void createShopFilter(GameObject parent, GSize gSize) {
        int tabWidth;
        int tabHeight;
        Vector3 ofByX;
        if (gSize == GSize.G480) {
            tabHeight = ScaleUtils.scaledPosition(27);
            ofByX = ScaleUtils.scaledVector(new Vector3(-15, -55));
        }
        else {
            tabHeight = ScaleUtils.scaledPosition(40);
            ofByX = ScaleUtils.scaledVector(new Vector3(-30, -77));
        }

        // The three tabs split the clip width of the list evenly.
        tabWidth = (int) (filterSrollControl.panel.finalClipRegion.z / 3);
        GameObject tabControlObject = NGUITools.AddChild(parent);
        tabControlObject.name = "tabs";
        ScreenUtils.setPosition(tabControlObject, UIWidget.Pivot.TopRight);

        TabControl tabControl = ScreenUtils.addTab(tabControlObject, "filter-all", 1,
            "All", true, shopFilterStyle, "a1_inset-1", "a1_inset-1-selected", tabWidth, tabHeight, filterTabActive == 0);
        ScreenUtils.addSound(tabControl.gameObject, "tab_select");
        // Tabs are placed right to left by their centres: All at 2.5 tab widths left of ofByX,
        // Available at 1.5 and MyLevel at 0.5. For example, with tabWidth 100 that is -250, -150
        // and -50.
        tabControl.gameObject.transform.localPosition = ofByX - new Vector3(2 * tabWidth + tabWidth / 2, tabControl.sprite.height / 2);
        TabControl _tabControl = tabControl;
        // tabControl is reassigned for each tab, so each lambda captures its own copy. onChange
        // also fires on the tab being switched off, so the handler runs only for the toggle that
        // is current and now on.
        EventDelegate.Add(_tabControl.toggle.onChange, new EventDelegate.Callback(() => {
            if (UIToggle.current == _tabControl.toggle && _tabControl.toggle.value){
                switchTabFilter(0, true);
            }
        }));

        tabControl = ScreenUtils.addTab(tabControlObject, "filter-available", 1,
            "Available", true, shopFilterStyle, "a1_inset-1", "a1_inset-1-selected", tabWidth, tabHeight, filterTabActive == 1);
        ScreenUtils.addSound(tabControl.gameObject, "tab_select");
        tabControl.gameObject.transform.localPosition = ofByX - new Vector3(tabWidth + tabWidth / 2, tabControl.sprite.height / 2);
        TabControl _tabControl2 = tabControl;
        EventDelegate.Add(_tabControl2.toggle.onChange, new EventDelegate.Callback(() => {
            if (UIToggle.current == _tabControl2.toggle && _tabControl2.toggle.value){
                switchTabFilter(1, true);
            }
        }));

        tabControl = ScreenUtils.addTab(tabControlObject, "filter-level", 1,
            "MyLevel", true, shopFilterStyle, "a1_inset-1", "a1_inset-1-selected", tabWidth, tabHeight, filterTabActive == 2);
        ScreenUtils.addSound(tabControl.gameObject, "tab_select");
        tabControl.gameObject.transform.localPosition = ofByX - new Vector3(tabWidth / 2, tabControl.sprite.height / 2);
        TabControl _tabControl3 = tabControl;
        EventDelegate.Add(_tabControl3.toggle.onChange, new EventDelegate.Callback(() => {
            if (UIToggle.current == _tabControl3.toggle && _tabControl3.toggle.value){
                switchTabFilter(2, true);
            }
        }));

        // Applies the stored filter once at build time. Passing false keeps the count set by
        // createFilterDragPanel.
        switchTabFilter(filterTabActive, false);
    }

    /// <summary>
    /// Selecting a filter tab resets the load size to two pages and clears any selected item's
    /// preview when a 3D model exists, then rebuilds the list.
    /// </summary>
    private void switchTabFilter(int val, bool reset) {
        if(reset) {
            count = 2 * ITEMS_PER_PAGE;
        }
        filterTabActive = val;

        // object3d comes from the base screen. It is only non-null while a model preview is shown.
        if(object3d != null) {
            fightEffectsPanel.hideDiffLabels();
            showModelArmour(null);
        }
        refillTabs();
    }

    /// <summary>
    /// Puts decorative corners at the bottom-left and bottom-right screen edges, then a horizontal
    /// scroll view of category buttons between them.
    /// </summary>
    public void createOutfitDragPanel(ScreenManager _sm, UIPanel uipanel) {
        GSize gSize = _sm.gSize;
        int corner_y;
        if (gSize == GSize.G480) {
            corner_y = ScaleUtils.scaledPosition(15);
        }
        else {
            corner_y = ScaleUtils.scaledPosition(19);
        }

        // Half the screen width to the left of centre is the left edge. The right corner mirrors
        // it with -corner_x.
        int corner_x = -ScreenUtils.screenWidth / 2;
        GameObject uiticketRoot = NGUITools.AddChild(uipanel.gameObject);
        uiticketRoot.name = "Footer";

        UISprite corner = ScreenUtils.addSprite(uiticketRoot, "corner", "a1_corner-left", UIWidget.Pivot.BottomLeft, 2);
        corner.transform.localPosition = new Vector3(corner_x, -ScreenUtils.screenHeight + corner_y);
        corner = ScreenUtils.addSprite(uiticketRoot, "corner", "a1_corner-right", UIWidget.Pivot.BottomRight, 2);
        corner.transform.localPosition = new Vector3(-corner_x, -ScreenUtils.screenHeight + corner_y);

        int cellWidth;
        int cellHeight;
        if (gSize == GSize.G480) {
            cellWidth = ScaleUtils.scaledPosition(80);
            cellHeight = ScaleUtils.scaledPosition(44);
        }
        else {
            cellWidth = ScaleUtils.scaledPosition(134);
            cellHeight = ScaleUtils.scaledPosition(48);
        }
        // corner now refers to the right corner, so the strip is inset by its width on both sides
        // and lifted by its height plus corner_y.
        Vector4 viewSize = new Vector4(corner.height + corner_y, corner.width, 0, -corner.width);
        outfitView = ScreenUtils.addScrollView(uiticketRoot, uipanel.transform, viewSize, new Vector4(0, 0, 0, 1), 1,
            cellWidth, cellHeight, 0, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Horizontal,
            null, null, UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
        createOutfitButtons();
    }

    /// <summary>
    /// Adds one toggle button per entry of outfitTypes, in array order, to the strip grid. Only the
    /// button matching filterButton starts selected, and each button is made draggable with the
    /// strip.
    /// </summary>
    private void createOutfitButtons() {
        GameObject grid = outfitView.grid.gameObject;

        for (int i = 0; i < outfitTypes.Length; i++) {
            OutfitType outfitType = outfitTypes[i];
            TabControl tabControl = ScreenUtils.addTab(grid, "button-" + outfitType.name, 2,
                outfitType.name, true, outfitStyle, "a1_button-1", "a1_button-1-selected", (int)outfitView.grid.cellWidth, (int)outfitView.grid.cellHeight, outfitType == filterButton);
            ScreenUtils.addSound(tabControl.gameObject, "button_click");
            OutfitType localOutfitType = outfitType;
            TabControl _tabControl2 = tabControl;
            // Like the filter tabs, this reacts only when this button's toggle becomes the
            // selected one.
            EventDelegate.Add(_tabControl2.toggle.onChange, new EventDelegate.Callback(() => {
                if (UIToggle.current == _tabControl2.toggle && _tabControl2.toggle.value){
                    showTab(localOutfitType);
                }
            }));
            ScreenUtils.addSprite(tabControl.gameObject, "button", outfitType.imageName, UIWidget.Pivot.Center, 2);
            // The label is pivoted at its top and moved to the bottom edge of the button sprite,
            // so the text sits under the icon.
            tabControl.label.pivot = UIWidget.Pivot.Top;
            tabControl.label.transform.localPosition = new Vector3(0, -tabControl.sprite.height / 2, 0);
            outfitView.addDragScrollView(tabControl.gameObject);
        }
        outfitView.reposition();
    }

    /// <summary>
    /// Rebuilding clears every slot from the list before createFilterSlot loads the first page
    /// again.
    /// </summary>
    private void refillTabs() {
        if (refill) {
            filterSrollControl.clearAll();
            createFilterSlot(filterGSize);
        }
        else {
            refill = true;
        }
    }

    /**
     * Отображение доступных предметов на экране
     * @param _sm
     * @param uipanel
     */
    public void createFilterDragPanel(ScreenManager _sm, UIPanel uipanel) {

        // The background sprite is anchored to the panel using viewRegion, and the vertical scroll
        // view is built inside it with one column of slots sized to the sprite width.
        GSize gSize = _sm.gSize;
        int sroll_y;
        Vector4 viewRegion;
        if (gSize == GSize.G480) {
            sroll_y = ScaleUtils.scaledPosition(60);
            viewRegion = ScaleUtils.scaledVector(new Vector4(-81, -308, 62, -15));
        }
        else {
            sroll_y = ScaleUtils.scaledPosition(91);
            viewRegion = ScaleUtils.scaledVector(new Vector4(-117, -468, 68, -30));
        }

        GameObject parent = uipanel.gameObject;
        UISprite bar = ScreenUtils.addSlicedSprite(parent, "a1_bg", "a1_bg", 2, 2,
            UIWidget.Pivot.Center, 1);
        UISprite barSprite = bar;
        AnchorsUtils.unified(barSprite, parent.transform, viewRegion, new Vector4(1, 1, 0, 1));
        NGUITools.AddWidgetCollider(bar.gameObject);

        filterSrollControl = ScreenUtils.addScrollView(parent, bar.transform,
            new Vector4(-ScreenUtils.topLeft.y, 0), 2, barSprite.width, sroll_y, 1,
            UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical,
            "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Right);

        // The adapter reports the first and last indices it sees. They are kept here so that a
        // finished drag can check whether the list's end is near.
        UIDragAdapter adapter = filterSrollControl.grid.gameObject.AddComponent<UIDragAdapter>();
        int firstEl = 0;
        int lastEl = 0;
        adapter.getPosition = (first, last) => {
            firstEl = first;
            lastEl = last;
        };
        // Paging is driven only by finished drags, not by scrollbar changes.
        filterSrollControl.scrollView.onDragFinished = () => {
            nextPageRequest(firstEl, lastEl);
        };
        // Restoring a saved scroll position loads enough entries to reach it. For example,
        // curIndex 20 and a saved value of 0.5 give count = 10 + 8 = 18, while no saved value
        // gives the usual 8.
        float barValur = scrollBarValue ?? 0;
        if(barValur > 0) {
            count = (int) (curIndex * barValur) + 2 * ITEMS_PER_PAGE;
        }
        else {
            count = 2 * ITEMS_PER_PAGE;
        }
        EventDelegate.Add(filterSrollControl.scrollBar.onChange, onChange);
        // On the list's first reset the scrollbar is set back to the saved value. The local copy
        // is then zeroed, so later resets start at the top.
        filterSrollControl.onReset = () => {
            filterSrollControl.scrollBar.value = barValur;
            scrollBarValue = barValur;
            barValur = 0;
        };
        // slotCoords must exist before createShopFilter, because that call fills the list through
        // createFilterSlot0.
        filterGSize = gSize;
        slotCoords = new SlotCoords(filterGSize);
        createShopFilter(parent, gSize);
    }

    /// <summary>
    /// Appends the next page when more entries exist, the last reported index plus count passes
    /// curIndex, and no load is running. For example, last 5, count 4 and curIndex 8 give 9 &gt; 8,
    /// so a page loads.
    /// </summary>
    private void nextPageRequest(int first, int last) {
        if (hasMore && last + count > curIndex && !requestSend) {
            requestSend = true;
            action();
        }
    }

    /// <summary>
    /// Bound to the scrollbar's onChange, so the saved position always follows the user's
    /// scrolling.
    /// </summary>
    private void onChange() {
        scrollBarValue = filterSrollControl.scrollBar.value;
    }

    /// <summary>
    /// Per-size pixel layout of one list slot, computed once in createFilterDragPanel. slotWidth
    /// and slotHeight size the slot background and its collider. w and h size the info background
    /// and its collider. x7 places the info block, y1 the info slot and image, and y2 the info
    /// label. x1 places the item button, and x2 the buy, sell or repair button. lx and ly start the
    /// text column, and levelOffset places the level label.
    /// </summary>
    private struct SlotCoords {

        public int slotWidth;

        public int slotHeight;

        public int x7;

        public int lx;

        public int ly;

        public int levelOffset;

        public int w;

        public int h;

        public int y1;

        public int y2;

        public int x1;

        public int x2;

        /// <summary>
        /// G480 gets the smaller set. Every other size gets the larger set, each value passed
        /// through ScaleUtils.scaledPosition.
        /// </summary>
        public SlotCoords(GSize gSize) {

            if (gSize == GSize.G480) {

                this.slotWidth = ScaleUtils.scaledPosition(241);
                this.slotHeight = ScaleUtils.scaledPosition(57);
                this.x7 = -ScaleUtils.scaledPosition(123);
                this.levelOffset = -ScaleUtils.scaledPosition(26);
                this.w = ScaleUtils.scaledPosition(50);
                this.h = ScaleUtils.scaledPosition(57);
                this.x1 = ScaleUtils.scaledPosition(23);
                this.y1 = ScaleUtils.scaledPosition(5);
                this.y2 = -ScaleUtils.scaledPosition(15);
                this.x2 = ScaleUtils.scaledPosition(78);
                this.lx = -ScaleUtils.scaledPosition(108);
                this.ly = ScaleUtils.scaledPosition(26);
            }
            else {
                this.slotWidth = ScaleUtils.scaledPosition(360);
                this.slotHeight = ScaleUtils.scaledPosition(92);
                this.x7 = -ScaleUtils.scaledPosition(180);
                this.lx = -ScaleUtils.scaledPosition(170);
                this.ly = ScaleUtils.scaledPosition(37);
                this.levelOffset = -ScaleUtils.scaledPosition(30);
                this.w = ScaleUtils.scaledPosition(74);
                this.h = ScaleUtils.scaledPosition(92);
                this.x1 = ScaleUtils.scaledPosition(38);
                this.y1 = ScaleUtils.scaledPosition(6);
                this.y2 = -ScaleUtils.scaledPosition(25);
                this.x2 = ScaleUtils.scaledPosition(123);
            }
        }
    }

    /// <summary>
    /// Signature of the page loader stored in action.
    /// </summary>
    private delegate void OnAction();

    /// <summary>
    /// Picks the source list for the current category, stores a loader for it in action and runs it
    /// once for the first page. Sell lists the things for sale, repair lists worn things, and all
    /// other categories list shop types narrowed by the filter tab.
    /// </summary>
    private void createFilterSlot(GSize gSize) {
        Debug.Log("ScreenShop createFilterSlot: " + filterButton);
        selectedSlotGo = null;
        CharacterState characterState = CharacterState.Instance;
        // The characters category has no list here, so the cleared list stays empty.
        if (filterButton == CHARACTERS_OUTFIT) {
            return;
        }
        curIndex = 0;
        hasMore = true;
        // The sell and repair branches return before count is cut to one page, so their later
        // pages use the larger first-load count.
        if (filterButton == SELL_OUTFIT) {
            List<PacketThing> notWearedThings = characterState.getThingsForSale();
            // The list is taken once, so later pages keep reading from this list rather than
            // asking again.
            action = () => {
                createFilterSlot(gSize, notWearedThings, curIndex, count);
                requestSend = false;
            };
            action();
            return;
        }

        if (filterButton == REPAIR_OUTFIT) {
            List<PacketThing> wornThings = characterState.getWornThings();
            action = () => {
                createFilterSlot(gSize, wornThings, curIndex, count);
                requestSend = false;
            };
            action();
            return;
        }

        List<PacketThingType> types;
        if (filterTabActive == 2) {
            types = new List<PacketThingType>();
            int levelUser = UserState.Instance.Level;
            foreach (PacketThingType _type in this.shop.get(filterButton.tab)) {
                if (_type.level == levelUser) {
                    types.Add(_type);
                }
            }
        }
        else if (filterTabActive == 1) {
            // Available keeps types whose level is at or below the user's level. For example, a
            // level 5 user sees types of levels 1 to 5.
            types = new List<PacketThingType>();
            int levelUser = UserState.Instance.Level;
            foreach (PacketThingType _type in this.shop.get(filterButton.tab)) {
                if (_type.level <= levelUser) {
                    types.Add(_type);
                }
            }
        }
        else {
            // All uses the shop's list for the category as it is returned.
            types = this.shop.get(filterButton.tab);
        }
        // Moves the types the compass points at to the front of the list. k counts the matches
        // moved, and the loop stops once every pointer has been found.
        List<int> typeIdsForCompass = Compass.Instance.getPointerIdsByType(locationId, PacketCompassPointer.Type.SHOP);
        if (typeIdsForCompass.Count > 0) {
            // After RemoveAt(i) and Insert(0), the items before i shift up by one, so the next
            // index holds an unseen item. For example, [A,B,C] with C pointed at becomes [C,A,B].
            for (int i = 0, k = 0; i < types.Count && k < typeIdsForCompass.Count; i++) {
                PacketThingType _type = types[i];
                if (typeIdsForCompass.Contains(_type.typeId)) {
                    types.RemoveAt(i);
                    types.Insert(0, _type);
                    k++;
                }
            }
        }
        // Pointed-at types are flagged so their slots can show a compass arrow.
        action = () => {
            createFilterSlot(gSize, types, typeIdsForCompass, curIndex, count);
            requestSend = false;
        };
        action();
        // After the first load, later pages from this list append one page at a time.
        count = ITEMS_PER_PAGE;
    }

    /// <summary>
    /// Appends shop types from start up to start + count, then sets curIndex and hasMore. For
    /// example, start 8, count 4 and 10 types build items 8 and 9, set curIndex to 10, and set
    /// hasMore to false.
    /// </summary>
    private void createFilterSlot(GSize gSize, List<PacketThingType> types, List<int> compassTypeIds, int start, int count) {
        int end = start + count;
        curIndex = (end < types.Count)? end : types.Count;
        for (int i = start; i < start + count && i < types.Count; i++) {
            PacketThingType _type = types[i];
            createFilterSlot0(gSize, _type, null, compassTypeIds.Contains(_type.typeId));
        }
        // A first page repositions the whole view. Later pages only re-lay the grid and update the
        // scrollbars, so the user's scroll position is kept.
        if (start == 0) {
            filterSrollControl.reposition();
        }
        else {
            filterSrollControl.grid.Reposition();
            filterSrollControl.scrollView.UpdateScrollbars (true);
        }
        hasMore = curIndex < types.Count;
    }

    /// <summary>
    /// Same paging as the shop-type overload, but for owned things. Each slot uses the thing's type
    /// and the thing itself and never shows a compass arrow.
    /// </summary>
    private void createFilterSlot(GSize gSize, List<PacketThing> types, int start, int count) {
        int end = start + count;
        curIndex = (end < types.Count)? end : types.Count;
        for (int i = start; i < end && i < types.Count; i++) {
            PacketThing thing = types[i];
            createFilterSlot0(gSize, thing.getThingType(), thing, false);
        }
        if (start == 0) {
            filterSrollControl.reposition();
        }
        else {
            filterSrollControl.grid.Reposition();
            filterSrollControl.scrollView.UpdateScrollbars (true);
        }
        hasMore = curIndex < types.Count;
    }

    /// <summary>
    /// Instantiates the shop item prefab under the list grid and fills it through the public
    /// overload.
    /// </summary>
    private GameObject createFilterSlot0(GSize gSize, PacketThingType _type, PacketThing thing, bool point) {
        GameObject grid = filterSrollControl.grid.gameObject;
        if(shopItemPrefab == null) {
            shopItemPrefab = Resources.Load("Prefabs/shopItem") as GameObject;
        }
        GameObject item = NGUITools.AddChild(grid, shopItemPrefab);

        return createFilterSlot0(item, gSize, _type, thing, point);
    }

    /// <summary>
    /// Fills a ShopItemScript item for a shop type, or for an owned thing when thing is not null.
    /// It sets the info block, the action buttons for the current category, the text column and the
    /// buy price, then returns the item's button object.
    /// </summary>
    public GameObject createFilterSlot0(GameObject item, GSize gSize, PacketThingType _type, PacketThing thing, bool point) {
        string label = _type.name;
        string style = _type.style;
        string level = _type.level.ToString();

        // The text column starts at lx, ly. yOffset then steps down for each row: -15, -10 and -10
        // in the G480 layout, and -22, -17 and -16 otherwise, before scaling.
        int xOffset = slotCoords.lx;
        int yOffset = slotCoords.ly;

        ShopItemScript container = item.GetComponent<ShopItemScript>();
        container.info.transform.localPosition = new Vector3(slotCoords.x7, 0);
        container.infoBg.width = slotCoords.w;
        container.infoBg.height = slotCoords.h;
        container.infoBg.MakePixelPerfect();

        container.infoSlot.transform.localPosition = new Vector3(0, slotCoords.y1);
        container.infoLabel.transform.localPosition = new Vector3(0, slotCoords.y2);
        // The info image is shown only when the type names a shop sprite, which is prefixed with
        // a4_.
        if(_type.shopItem != null && _type.shopItem.Length > 0) {
            NGUITools.SetActive(container.infoImage.gameObject, true);
            container.infoImage.spriteName = "a4_" + _type.shopItem;
            container.infoImage.MakePixelPerfect();
            container.infoImage.transform.localPosition = new Vector3(0, slotCoords.y1);
        }
        else {
            NGUITools.SetActive(container.infoImage.gameObject, false);
        }
        // Tapping the info block opens the item details for the thing and its type in this shop.
        container.infoAction.action = () => {
            ScreenShopItem.show(thing, _type, shop);
        };
        container.itemCollider.size = new Vector3(slotCoords.w, slotCoords.h, 0);

        container.dragScrollView.scrollView = filterSrollControl.scrollView;

        container.outfitBg.width = slotCoords.slotWidth;
        container.outfitBg.height = slotCoords.slotHeight;
        container.outfitBg.MakePixelPerfect();

        container.outfitItemButton.localPosition = new Vector3(slotCoords.x1, 0, 0);
        // The sell button starts hidden and is shown only in the sell category.
        NGUITools.SetActive(container.outfitSellButton.gameObject, false);
        // Owned things show repair and sell by default. The repair category keeps only repair,
        // placed at x2. The sell category swaps both for the sell button.
        if (thing != null) {
            NGUITools.SetActive(container.outfitRepair.gameObject, true);
            NGUITools.SetActive(container.outfitSell.gameObject, true);
            if (filterButton == REPAIR_OUTFIT) {
                NGUITools.SetActive(container.outfitRepair.gameObject, true);
                container.outfitRepair.transform.localPosition = new Vector3(slotCoords.x2, 0, 0);
                NGUITools.SetActive(container.outfitSell.gameObject, false);
            }
            else if (filterButton == SELL_OUTFIT) {
                // The sell press remembers the thing so saled can act on it once the sale dialog
                // confirms.
                NGUITools.SetActive(container.outfitSell.gameObject, false);
                NGUITools.SetActive(container.outfitRepair.gameObject, false);
                NGUITools.SetActive(container.outfitSellButton.gameObject, true);
                container.outfitSellButton.transform.localPosition = new Vector3(slotCoords.x2, 0, 0);
                container.outfitSellAction.action = () => {
                    this.saleThing = thing;
                    ScreenMsgBox.showSaleDialog(shop, _type, thing, saled);
                };
            }
            container.outfitAction.action = () => {
                ScreenShopItem.show(thing, _type, shop);
            };
            NGUITools.SetActive(container.outfitBuy.gameObject, false);
        }
        else {
            // Shop types show only the buy button, placed at x2.
            NGUITools.SetActive(container.outfitBuy.gameObject, true);
            NGUITools.SetActive(container.outfitRepair.gameObject, false);
            NGUITools.SetActive(container.outfitSell.gameObject, false);
            container.activateButtonBuy();
            container.outfitBuy.localPosition = new Vector3(slotCoords.x2, 0, 0);
            // After a confirmed purchase, the selection and its preview are cleared. The buy
            // button is disabled once no more of this type can be bought here. showSellTab is
            // passed as a second callback to confirmBuy.
            container.outfitBuyAction.action = () => {
                BuyManager.Instance.confirmBuy(shop, _type, false, false, () => {
                    if(selectedSlotGo != null) {
                        setSpriteName(selectedSlotGo, "a1_slot");
                        selectedSlotGo = null;
                    }
                    fightEffectsPanel.hideDiffLabels();
                    showModelArmour(null);
                    if (BuyManager.Instance.getCount(_type.typeId, locationId) == 0) {
                        container.disableButtonBuy();
                    }
                }, showSellTab);
            };
            Debug.Log("_type.name=" + _type.name + "; " +BuyManager.Instance.getCount(_type.typeId, locationId));
            // Buying is blocked when none are left here or the user's level is below the type's
            // level.
            if (BuyManager.Instance.getCount(_type.typeId, locationId) == 0 || UserState.Instance.Level < _type.level) {
                container.disableButtonBuy();
            }
            // Any earlier arrow on the buy button is removed first, so calling this again on the
            // same item does not add a second arrow.
            Transform arrowTransform = container.outfitBuy.FindChild("compas");
            if (arrowTransform != null) {
                NGUITools.Destroy(arrowTransform.gameObject);
            }
            if (point) {
                CompassArrow.SHOP_ITEM.point(container.outfitBuy.gameObject, container.outfitBuySprite.gameObject);
            }
            // Tapping a slot selects it, shows stat differences and a model preview, and resets
            // the previously selected slot's sprite. Tapping the selected slot again deselects it
            // and clears both.
            container.outfitAction.action = () => {
                if(selectedSlotGo != null) {
                    setSpriteName(selectedSlotGo, "a1_slot");
                }
                if(selectedSlotGo != container.outfitBg.gameObject) {
                    selectedSlotGo = container.outfitBg.gameObject;
                    setSpriteName(container.outfitBg.gameObject, "a1_slot-selected");
                    fightEffectsPanel.updateDiffLabels(_type);
                    showModelArmour(_type);
                }
                else {
                    selectedSlotGo = null;
                    fightEffectsPanel.hideDiffLabels();
                    showModelArmour(null);
                }
            };
        }

        container.outfitName.text = label;
        container.outfitName.transform.localPosition = new Vector3(xOffset, yOffset, 0);
        // The style and level labels share one row. Style is placed at xOffset and level at
        // levelOffset.
        if (gSize == GSize.G480) {
            yOffset += -ScaleUtils.scaledPosition(15);
        }
        else {
            yOffset += -ScaleUtils.scaledPosition(22);
        }
        string desc = Localization.Get("style") + " : ";
        container.outfitStyle.text = desc;
        container.outfitStyle.transform.localPosition = new Vector3(xOffset, yOffset, 0);
        container.outfitStyleValue.text = style;
        container.outfitStyleValue.color = FormatUtils.toColor(_type.color);
        desc = Localization.Get("level") + " : ";
        container.outfitLevel.text = desc;
        container.outfitLevel.transform.localPosition = new Vector3(slotCoords.levelOffset, yOffset, 0);
        container.outfitLevelValue.text = level;

        if (gSize == GSize.G480) {
            yOffset += -ScaleUtils.scaledPosition(10);
        }
        else {
            yOffset += -ScaleUtils.scaledPosition(17);
        }
        // Durability wins over quantity. A type with durabilityMax above 0 shows durability,
        // otherwise one with initValue above 0 shows quantity, otherwise both rows are hidden.
        int durabilityMax = _type.durabilityMax;
        int initValue = _type.initValue;
        if (durabilityMax > 0) {
            NGUITools.SetActive(container.outfitDurability.gameObject, true);
            NGUITools.SetActive(container.outfitDurabilityValue.gameObject, true);
            desc = Localization.Get("durability") + " : ";
            container.outfitDurability.text = desc;
            container.outfitDurability.transform.localPosition = new Vector3(xOffset, yOffset, 0);
            string count;
            // Owned things show current against maximum, for example 35/50, while shop types show
            // only the maximum.
            if (thing != null) {
                count = thing.durabilityCurrent + "/" + durabilityMax;
            }
            else {
                count = durabilityMax.ToString();
            }
            container.outfitDurabilityValue.text = count;
            NGUITools.SetActive(container.outfitQuantity.gameObject, false);
            NGUITools.SetActive(container.outfitQuantityValue.gameObject, false);
        }
        else if (initValue > 0) {
            // Quantity follows the same pattern: owned things show value/initValue, and shop types
            // show initValue.
            NGUITools.SetActive(container.outfitQuantity.gameObject, true);
            NGUITools.SetActive(container.outfitQuantityValue.gameObject, true);
            desc = Localization.Get("quantity") + " : ";
            container.outfitQuantity.text = desc;
            container.outfitQuantity.transform.localPosition = new Vector3(xOffset, yOffset, 0);
            string count;
            if (thing != null) {
                count = thing.value + "/" + initValue;
            }
            else {
                count = initValue.ToString();
            }
            container.outfitQuantityValue.text = count;
            NGUITools.SetActive(container.outfitDurability.gameObject, false);
            NGUITools.SetActive(container.outfitDurabilityValue.gameObject, false);
        }
        else {
            NGUITools.SetActive(container.outfitQuantity.gameObject, false);
            NGUITools.SetActive(container.outfitQuantityValue.gameObject, false);
            NGUITools.SetActive(container.outfitDurability.gameObject, false);
            NGUITools.SetActive(container.outfitDurabilityValue.gameObject, false);
        }

        // The price row always sits one step below the durability or quantity row, even when that
        // row is hidden.
        if (gSize == GSize.G480) {
            yOffset += -ScaleUtils.scaledPosition(10);
        }
        else {
            yOffset += -ScaleUtils.scaledPosition(16);
        }

        container.outfitPrice.transform.localPosition = new Vector3(xOffset, yOffset, 0);

        // Removes a money widget left on this button before adding a new one, so only one price is
        // shown.
        var oldMoney = container.outfitItemButton.FindChild("money-item");
        if (oldMoney != null) {
            NGUITools.Destroy(oldMoney.gameObject);
        }
        var moneyAnchor = ScreenUtils.addMoney(container.outfitItemButton.gameObject, moneyStyle,
            shop.priceBuyReal(_type), shop.priceBuyGame(_type));
        ScreenUtils.addAnchor(moneyAnchor, container.outfitPrice.gameObject, Vector2.zero, UIAnchor.Side.Right);

        // The slot collider matches the slot background size.
        BoxCollider collider = container.outfitCollider;
        collider.size = new Vector3(slotCoords.slotWidth, slotCoords.slotHeight, 0);
        return container.outfitItemButton.gameObject;
    }

    /// <summary>
    /// Runs after the sale dialog confirms, using saleThing. It sends the sale to the server,
    /// removes the thing locally, credits the shop's sell prices in both currencies and refreshes
    /// the money display. It then rebuilds the sell list so the sold item disappears.
    /// </summary>
    private void saled() {
        NetworkManagerAsync.instance.sendThingSell(locationId, this.saleThing.thingId);
        CharacterState.Instance.removeThing(this.saleThing.thingId);
        PacketThingType _type = this.saleThing.getThingType();
        int priceReal = this.shop.priceSellReal(_type);
        int priceGame = this.shop.priceSellGame(_type);
        UserState.Instance.addMoney(priceReal, priceGame);
        updateMoney();
        ScreenUtils.addSound(ScreenManager.Instance._panel.gameObject, "sale", true);
        showSellTab();
    }

    /// <summary>
    /// Switches the slot background between a1_slot and a1_slot-selected.
    /// </summary>
    private void setSpriteName(GameObject slotGo, string spriteName) {
        UISprite sprite = slotGo.GetComponent<UISprite>();
        sprite.spriteName = spriteName;
    }

    /// <summary>
    /// Clears the model preview.
    /// </summary>
    public void updateModelArmour() {
        showModelArmour(null);
    }

    public void showSellTab() {
        showTab(SELL_OUTFIT);
    }
	
    /// <summary>
    /// Changing category rebuilds the list from its first page and clears any selected item's stat
    /// differences and model preview.
    /// </summary>
    public void showTab(OutfitType outfitType) {
        filterButton = outfitType;
        refillTabs();
        fightEffectsPanel.hideDiffLabels();
        showModelArmour(null);
    }

    /// <summary>
    /// Linear search in button order. Returns null when no category has the tab.
    /// </summary>
    private OutfitType searchOutfit(Shop.Tab tab) {
	    foreach(OutfitType type in outfitTypes) {
            if (type.tab == tab) {
                return type;
            }
        }
        return null;
    }

    /// <summary>
    /// Coroutines on the shared ScreenManager are stopped and the preview model is destroyed before
    /// the base screen handles the back press.
    /// </summary>
    public override void onBackPressed() {
        ScreenManager.Instance.StopAllCoroutines();
        if (object3d != null) {
            Object.Destroy(object3d);
            object3d = null;
        }
        base.onBackPressed();
    }

    public override void hide(ScreenManager sm) {
        base.hide(sm);
        SceneObject.destroy();
    }


    /// <summary>
    /// Describes one category button. name is the label and part of the button's object name,
    /// imageName is the icon sprite, and tab is the key passed to shop.get.
    /// </summary>
    public class OutfitType {
        public string name;
        public string imageName;
        public Shop.Tab tab;
    }
}
