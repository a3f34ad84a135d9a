/*
 * Builds and runs the character screen as one shared instance: show creates the text styles, then
 * create builds a panel with three tabs, one scroll view they share, a bag-capacity bar, a
 * fight-effects panel and three buttons. The active tab is kept in tabInventory, and each tab
 * toggle sets it and calls refillThingsPanel, which clears the grid and rebuilds equipment slots,
 * belt slots or character info rows. Slots read worn items from CharacterState, and clicking one
 * hands that type's item list to ScreenCharacter2Thing. The inventory tab's scroll position is
 * saved on every scrollbar change and restored once when the view resets. A static flag raised
 * through setWearedChanged makes onBackPressed send the worn item ids through NetworkManagerAsync
 * before leaving.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenCharacter2 : ScreenParent
{
    /// <summary>
    /// Values start at 1. The field tabInventory holds whichever of the three tabs is active, not
    /// only the inventory one.
    /// </summary>
    public enum TabMode { INVENTORY = 1, BELT = 2, INFO = 3 }

    /// <summary>
    /// Created eagerly and reused by every show and hide, so fields such as _capacityPanel,
    /// _fightEffectPanel, sceneObject and tabInventory keep their values between visits.
    /// </summary>
    private static readonly ScreenCharacter2 _instance = new ScreenCharacter2();

    public static ScreenCharacter2 Instance { get { return _instance; } }

    List<string> gifts = null;

    ScrollView stockView = null;
    EmptyPanel emptyPanel = null;

    UIPanel _fightEffectPanel = null;
    UIPanel _capacityPanel = null;
    ScreenManager _sm = null;

    /// <summary>
    /// Not reset in show, so the tabs are rebuilt with the last chosen tab already active
    /// (createTabs passes tabInventory == X as each tab's start state).
    /// </summary>
    TabMode tabInventory = TabMode.INVENTORY;

    /// <summary>
    /// Field initializers run once, when the singleton is constructed, so these scaled sizes are
    /// fixed from then on.
    /// </summary>
    int inv_cell_w = ScaleUtils.scaledPosition(142);
    int inv_cell_h = ScaleUtils.scaledPosition(118);

    /// <summary>
    /// Set in createStock from the gSize-dependent sizes and applied by the tab-switch methods
    /// before each refill.
    /// </summary>
    int cellHeightThing;
    int cellHeightInfo;

    FightEffectsPanel fightEffectsPanel;

    /// <summary>
    /// Static so it survives between screens. setWearedChanged raises it, and onBackPressed
    /// consumes and clears it.
    /// </summary>
    static bool wearedChanged = false;

    /// <summary>
    /// Cleared on show unless the screen being left is ScreenShopItem, so returning from an item
    /// page keeps the list.
    /// </summary>
    List<PacketThing> wornThings = new List<PacketThing>();
    List<KeyValuePair<PacketThing, UILabel>> wearedPairs;

    PacketThing selectedThing;
    UILabel selectedLabel;
    ProgressBarControl selectedProgressBar;

    Style
        tabStyle,
        infoItemLeftStyle, infoItemRightStyle,
        capacityStyle, capacityStyle2,
        fightEffectStyle,
        outfitItemNameStyle,
        outfitItemNameDescStyle,
        outfitItemBarStyle;

    List<int> compassTypeIds;

    ScreenCharacter2Scene sceneObject;

    /// <summary>
    /// Width and height of one info row, taken from the gray background in createStock and applied
    /// in createInfoSlots.
    /// </summary>
    int infoCellHeight;
    int infoCellWidth;

    /// <summary>
    /// Derived in createStock from the info tab's position, so createStock must run before
    /// createCapacity and createFightEffects read them.
    /// </summary>
    int effectPanelY;
    int buttonsY, buttonsX;
    int capacityY;

    /// <summary>
    /// Nullable so that "nothing stored yet" differs from a saved position of 0. createStock falls
    /// back to 0 when it is null.
    /// </summary>
    float? scrollBarValue = null;

    OnAction action;
    int curIndex;
    bool hasMore;

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("screenMyCharacter");
        if (ScreenManager.Instance.getCurrentScreen() != ScreenShopItem.Instance)
            wornThings.Clear();

        // The base show runs before any widgets are built on the manager's panels.
        base.show(_sm);

        // All styles use the AlternaRg font with a black outline. They differ only in size, colour
        // and outline offset, and they are rebuilt on every show before create uses them.
        tabStyle = StyleFactory.valueOf(
            FontManager.Instance.a_AlternaRg.font, 18,
            "FFFFFF",
            UILabel.Effect.Outline, Color.black, Vector2.one);

        capacityStyle = StyleFactory.valueOf(
            FontManager.Instance.a_AlternaRg.font, 16,
            "FFFFFF",
            UILabel.Effect.Outline, Color.black, Vector2.one);
        capacityStyle2 = StyleFactory.valueOf(
            FontManager.Instance.a_AlternaRg.font, 14,
            "FFFFFF",
            UILabel.Effect.Outline, Color.black, Vector2.one);

        infoItemLeftStyle = StyleFactory.valueOf(
            FontManager.Instance.a_AlternaRg.font, 18,
            "FFFFFF",
            UILabel.Effect.Outline, Color.black, Vector2.one);
        infoItemRightStyle = StyleFactory.valueOf(
            FontManager.Instance.a_AlternaRg.font, 18,
            "FFDAB5",
            UILabel.Effect.Outline, Color.black, Vector2.one);

        outfitItemNameStyle = StyleFactory.valueOf(
            FontManager.Instance.a_AlternaRg.font, 16,
            "FFDAB5",
            UILabel.Effect.Outline, Color.black, Vector2.zero);
        outfitItemNameDescStyle = StyleFactory.valueOf(
            FontManager.Instance.a_AlternaRg.font, 16,
            "4e9aff",
            UILabel.Effect.Outline, Color.black, Vector2.zero);
        outfitItemBarStyle = StyleFactory.valueOf(
            FontManager.Instance.a_AlternaRg.font, 12,
            "FFDAB5",
            UILabel.Effect.Outline, Color.black, Vector2.one);

        fightEffectStyle = StyleFactory.valueOf(
          FontManager.Instance.a_AlternaRg.font, 18,
          "FFDAB5",
          UILabel.Effect.Outline, Color.black, Vector2.one);

        // Must follow the style setup, because tabs, labels and bars built inside create take
        // these styles.
        create(_sm);
    }

    /// <summary>
    /// Call order matters here: createStock places the tabs and computes capacityY and
    /// effectPanelY, which createCapacity and createFightEffects then read.
    /// </summary>
    void create(ScreenManager _sm)
    {
        this._sm = _sm;

        UIPanel panel = _sm._panel;

        // A new character panel is added on each show and stored in panelScreen. The background
        // panel goes into panelScreenBack, which createStock uses for the white border.
        UIPanel panelChar = ScreenUtils.addPanel(
            panel.gameObject, "characterPanel", -1);
        panelChar.depth = 1;
        panelScreen = panelChar;

        UIPanel panelBack = ScreenUtils.addPanel(
            _sm._panelBackground.gameObject, "panelBack", 0);
        panelScreenBack = panelBack;

        // Shop pointer ids for the current location, passed to every ScreenCharacter2Thing.setData
        // call from this screen.
        compassTypeIds = Compass.Instance
            .getPointerIdsByType(ScreenParent.locationId,
            PacketCompassPointer.Type.SHOP);

        createStock(_sm, panelChar.gameObject);
        createCapacity(_sm, panelChar);
        createFightEffects(_sm, panelChar);

        // The 3D scene object is created only once and kept in the field afterwards.
        if (sceneObject == null)
            sceneObject = ScreenCharacter2Scene.create();
    }

    /// <summary>
    /// Builds the panel only on the first call. Later calls just reactivate it and return, so the
    /// bar keeps the fill and text it had when first built.
    /// </summary>
    void createCapacity(ScreenManager _sm, UIPanel _parent)
    {
        if (_capacityPanel == null)
            _capacityPanel = ScreenUtils.addPanel(
                _parent.gameObject, "capacity", -1);
        else
        {
            NGUITools.SetActive(_capacityPanel.gameObject, true);
            return;
        }

        GSize gSize = _sm.gSize;
        int _x, _y;
        UIWidget.Pivot pivot;
        int width, height;
        Vector3 pos;
        // G480 centres the label above the bar. Other sizes pin the bar's bottom-left at capacityY
        // and move the label up and left by half the bar size; for example, a width of 92 gives _x
        // = -46.
        if (gSize == GSize.G480)
        {
            _x = ScaleUtils.scaledPosition(0);
            _y = ScaleUtils.scaledPosition(17);
            pivot = UIWidget.Pivot.Center;
            width = ScaleUtils.scaledPosition(92 - 4);
            height = ScaleUtils.scaledPosition(18 - 8);
            pos = ScaleUtils.scaledVector(new Vector3(80, 70));
        }
        else
        {
            pivot = UIWidget.Pivot.BottomLeft;
            width = ScaleUtils.scaledPosition(92);
            height = ScaleUtils.scaledPosition(18);
            pos = new Vector3(-ScaleUtils.scaledPosition(290), capacityY);
            _x = -width / 2;
            _y = height / 2;
        }

        CharacterState cs = CharacterState.Instance;

        // The 1f factor forces float division. For example, 3 items in a bag of 12 gives a fill of
        // 0.25 and the text "3 / 12".
        ProgressBarControl progressBar = ScreenUtils.addProgressBar(_capacityPanel.gameObject,
            "a1_progressbar-border-thin-big", width, height, 1,
            "a1_progressbar-bag", UIProgressBar.FillDirection.LeftToRight,
            1f * cs.bagCount / cs.bagCapacity,
            capacityStyle2, cs.bagCount + " / " + cs.bagCapacity);
        UILabel label = ScreenUtils.addLabelLocalized(progressBar.gameObject, "capacity-name", capacityStyle, "filled", pivot);
        label.transform.localPosition = new Vector3(_x, _y);

        // G480 places the bar through a pivot-aware helper, while other sizes set localPosition
        // directly to the computed point.
        if (gSize == GSize.G480)
            ScreenUtils.setPosition(progressBar.gameObject,
                UIWidget.Pivot.BottomLeft,
                pos);
        else
            progressBar.gameObject.transform.localPosition = pos;
    }

    /// <summary>
    /// Sets up the shared layout: tabs, two backgrounds anchored to the info tab, the scroll view,
    /// scroll-position memory, the empty-state panel, the first grid fill and the three bottom
    /// buttons.
    /// </summary>
    void createStock(ScreenManager _sm, GameObject parent)
    {
        GSize gSize = _sm.gSize;
        int cellHeight, infoCellHeight;
        // G480 uses smaller thing and info rows than other screen sizes.
        if (gSize == GSize.G480)
        {
            cellHeight = ScaleUtils.scaledPosition(56);
            infoCellHeight = ScaleUtils.scaledPosition(20);
        }
        else
        {
            cellHeight = ScaleUtils.scaledPosition(91);
            infoCellHeight = ScaleUtils.scaledPosition(28);
        }

        // Tabs
        //
        TabControl tabInfo = createTabs(parent);
        int tabDiffW = tabInfo.sprite.width;
        int tabDiffH = tabInfo.sprite.height;
        Debug.Log("tabDiffH = " + tabDiffH);

        // One and a half tab heights below the tab, less a little: with tab y -100 and height 46,
        // -100 - 64.4 = -164.4, which the int cast truncates to -164.
        this.capacityY = (int)(tabInfo.gameObject.transform.localPosition.y
            - tabDiffH * 1.4f);
        Debug.Log("capacityY = " + this.capacityY);

        //border
        //
        UISprite backWhite = ScreenUtils.addSlicedSprite(this.panelScreenBack.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        backWhite.width = ScaleUtils.scaledPosition(444);
        backWhite.height = ScaleUtils.scaledPosition(369);
        // The white border is anchored to the info tab's toggle, with its offsets measured in tab
        // sizes. Its left edge reaches 2.5 tab widths to the left, and its bottom sits one
        // background height below the tab's lower edge.
        AnchorsUtils.unified(backWhite, tabInfo.toggle.transform, new Vector4(-tabDiffH / 2, (1.0f * -2.5f * tabDiffW), ((-tabDiffH / 2) - (backWhite.height)), tabDiffW / 2));

        // Just above the bottom of the background. With a tab at y -100 and a height of 369, the
        // result is -100 - 369 + 36 = -433, since the integer division gives 36.
        this.effectPanelY = (int)(tabInfo.gameObject.transform.localPosition.y - backWhite.height + backWhite.height / 10);
        // The buttons sit at the background's bottom edge. Their x starts one background width
        // left of the tab, plus half a tab width.
        this.buttonsY = (int)(tabInfo.gameObject.transform.localPosition.y - backWhite.height);
        this.buttonsX = (int)(tabInfo.gameObject.transform.localPosition.x - backWhite.width + tabInfo.sprite.width / 2);

        UISprite backGray = ScreenUtils.addSlicedSprite(parent, "a1_bg", "a2_spacer", 2, 2, UIWidget.Pivot.Center, 1);
        backGray.width = ScaleUtils.scaledPosition(420);
        backGray.height = ScaleUtils.scaledPosition(369);
        // Gives the gray inner background a collider sized to its widget.
        NGUITools.AddWidgetCollider(backGray.gameObject);

        AnchorsUtils.unified(backGray, tabInfo.toggle.transform, new Vector4(-tabDiffH / 2, tabDiffW / 2 - backGray.width, ((-tabDiffH / 2) - (backGray.height)), tabDiffW / 2));

        // Inventory grid
        //
        stockView = ScreenUtils.addScrollView(parent, backGray.transform,
            new Vector4(-ScreenUtils.topLeft.y, 0),
            2, backGray.width, cellHeight, 1, UIGrid.Arrangement.Horizontal,
            UIScrollView.Movement.Vertical,
            "a1_scroll", "a1_scroll-handler",
            UIProgressBar.FillDirection.TopToBottom,
            UIAnchor.Side.Right
            );

        this.infoCellHeight = infoCellHeight;
        infoCellWidth = backGray.width;

        UIDragAdapter dragAdapter = this.stockView.grid.gameObject.AddComponent<UIDragAdapter>();
        dragAdapter.getPosition = delegate(int first, int last) {
        };

        // Captured by the onReset closure below: the first reset on the inventory tab restores
        // this value and then zeroes it. For example, with a stored 0.6, the first reset scrolls
        // to 0.6 and any later reset scrolls to the top.
        float barValur = scrollBarValue != null ? (float) scrollBarValue : 0f;
        // Store the value
        //
        EventDelegate.Add(stockView.scrollBar.onChange,
            new EventDelegate.Callback(onChange));

        stockView.onReset = delegate()
        {
            if (tabInventory == TabMode.INVENTORY)
            {
                stockView.scrollBar.value = (float)barValur;
                scrollBarValue = barValur;
                barValur = 0f;
            }
        };

        // Kept so that tab switches can restore the row height suited to each tab.
        this.cellHeightThing = cellHeight;
        this.cellHeightInfo = infoCellHeight;

        // Built hidden, and refillThingsPanel keeps it hidden for the info tab.
        emptyPanel = new EmptyPanel(backGray.gameObject,
            string.Empty, tabStyle, backGray.gameObject);
        emptyPanel.setVisible(false);

        // Fills the grid for the current tab before the buttons are added.
        refillThingsPanel(false);

        // Buttons
        //
        ImageButtonControl button = ScreenUtils.addImageSlicedButton(parent, "buttonRepair", "a1_line", "a1_line-selected",
          ScaleUtils.scaledPosition(100), ScaleUtils.scaledPosition(38));
        button.gameObject.transform.localPosition = new Vector3(buttonsX + ScaleUtils.scaledPosition(100) / 2, buttonsY + ScaleUtils.scaledPosition(20), 0);
        ScreenUtils.BAddSprite(button, "a1_shop-repair", UIWidget.Pivot.Center, Vector3.zero);
        ScreenUtils.BAddLabel(button, tabStyle, Localization.Get("Repair"), UIWidget.Pivot.Center, ScaleUtils.scaledVector(new Vector3(0, -30, 0)), UILabel.Overflow.ResizeFreely);

        OnClickAction onClickButton = button.gameObject.AddComponent<OnClickAction>();

        // Opens the detail screen in REPAIR mode over the currently worn things, with nothing
        // preselected and a slot index of 0.
        onClickButton.action = delegate()
        {
            Debug.Log("buttonRepair");
            List<PacketThing> wornThings = CharacterState.Instance.getWornThings();
            SCTAdaptor selectedThing = null;
            List<SCTAdaptor> adaptor = SCTAdaptor.getList(wornThings);
            ScreenCharacter2Thing.Instance.setData(adaptor, selectedThing, 0, ScreenCharacter2Thing.Mode.REPAIR, false, compassTypeIds);
            ScreenCharacter2Thing.Instance.show(ScreenManager.Instance);
        };

        button = ScreenUtils.addImageSlicedButton(parent, "buttonMisc", "a1_line", "a1_line-selected",
          ScaleUtils.scaledPosition(100), ScaleUtils.scaledPosition(38));
        button.gameObject.transform.localPosition = new Vector3(buttonsX + ScaleUtils.scaledPosition(100) * 1.5f, buttonsY + ScaleUtils.scaledPosition(20), 0);
        ScreenUtils.BAddSprite(button, "a1_personage-misc", UIWidget.Pivot.Center, Vector3.zero);
        ScreenUtils.BAddLabel(button, tabStyle, Localization.Get("Misc"), UIWidget.Pivot.Center, ScaleUtils.scaledVector(new Vector3(0, -30, 0)), UILabel.Overflow.ResizeFreely);

        onClickButton = button.gameObject.AddComponent<OnClickAction>();

        // Opens the detail screen in SHOW mode over every MISC-use item, passing true where the
        // slot buttons pass false.
        onClickButton.action = delegate()
        {
            Debug.Log("buttonMisc");
            List<PacketThing> unwornThings = CharacterState.Instance.getThingAllByUsesType(PacketThingType.UsesType.MISC);
            SCTAdaptor selectedThing = null;
            List<SCTAdaptor> adaptor = SCTAdaptor.getList(unwornThings);
            ScreenCharacter2Thing.Instance.setData(adaptor, selectedThing, 0, ScreenCharacter2Thing.Mode.SHOW, true, compassTypeIds);
            ScreenCharacter2Thing.Instance.show(ScreenManager.Instance);
        };

        button = ScreenUtils.addImageSlicedButton(parent, "buttonQuest", "a1_line", "a1_line-selected",
          ScaleUtils.scaledPosition(100), ScaleUtils.scaledPosition(38));
        button.gameObject.transform.localPosition = new Vector3(buttonsX + ScaleUtils.scaledPosition(100) * 2.5f, buttonsY + ScaleUtils.scaledPosition(20), 0);
        ScreenUtils.BAddSprite(button, "a1_personage-questitem", UIWidget.Pivot.Center, Vector3.zero);
        ScreenUtils.BAddLabel(button, tabStyle, Localization.Get("QuestThings"), UIWidget.Pivot.Center, ScaleUtils.scaledVector(new Vector3(0, -30, 0)), UILabel.Overflow.ResizeFreely);

        onClickButton = button.gameObject.AddComponent<OnClickAction>();

        // Does the same as the misc button, but for QUEST-use items.
        onClickButton.action = delegate()
        {
            Debug.Log("buttonQuest");
            List<PacketThing> unwornThings = CharacterState.Instance.getThingAllByUsesType(PacketThingType.UsesType.QUEST);
            SCTAdaptor selectedThing = null;
            List<SCTAdaptor> adaptor = SCTAdaptor.getList(unwornThings);
            ScreenCharacter2Thing.Instance.setData(adaptor, selectedThing, 0, ScreenCharacter2Thing.Mode.SHOW, true, compassTypeIds);
            ScreenCharacter2Thing.Instance.show(ScreenManager.Instance);
        };
    }

    /// <summary>
    /// Only inventory-tab scrolling is recorded, so scrolling the belt or info tabs never
    /// overwrites the saved position.
    /// </summary>
    void onChange()
    {
        if (tabInventory == TabMode.INVENTORY)
            //Store the value
            scrollBarValue = stockView.scrollBar.value;
    }

    /// <summary>
    /// Creates three tabs in toggle group 2, placed from right to left: Info, Belt, Inventory. It
    /// returns Info as the layout anchor. On sizes other than G480, the tabs drop further on taller
    /// screens; for example, 270 pixels beyond scaledPosition(480) lowers them by a further 100.
    /// </summary>
    TabControl createTabs(GameObject _parent)
    {
		GSize gSize = _sm.gSize;
        int width;
        int height;
        int gDiffW;
        int gDiffH;
        if (gSize == GSize.G480)
        {
            width = ScaleUtils.scaledPosition(90);
            height = ScaleUtils.scaledPosition(32);
            gDiffW = ScaleUtils.scaledPosition(15);
            gDiffH = -ScaleUtils.scaledPosition(70);
        }
        else
        {
            width = ScaleUtils.scaledW(240);
            height = ScaleUtils.scaledPosition(46);
            gDiffW = ScaleUtils.scaledPosition(30);
            gDiffH = -ScaleUtils.scaledPosition(90)
                - (int)(((UnityEngine.Screen.height - ScaleUtils.scaledPosition(480)) / 2.7f));
        }

        TabControl tabInfo = ScreenUtils.addTab(_parent, "tab-info", 2,
          "Info", true, tabStyle, "a1_inset-1", "a1_inset-1-selected", width, height,
            tabInventory == TabMode.INFO);
        // NGUI fires onChange for a toggle both when it turns on and when it turns off, and
        // UIToggle.current filters out events from other toggles. Only the toggle turning on
        // switches the tab, but both the on and off events hide the diff labels.
        EventDelegate.Add(tabInfo.toggle.onChange, delegate
        {
            UIToggle item = UIToggle.current;
            if (item == tabInfo.toggle)
            {
                if (tabInfo.toggle.value)
                {
                    tabInventory = TabMode.INFO;
                    tabSwitchToInfo();
                }
                fightEffectsPanel.hideDiffLabels();
            }
        });
        ScreenUtils.addSound(tabInfo.gameObject, "tab_select");
        // The Info tab's right edge sits gDiffW in from the right side of the screen. Belt and
        // Inventory are each shifted one more tab width to the left.
        tabInfo.gameObject.transform.localPosition = new Vector3(
            ScreenUtils.screenWidth / 2 - width / 2 - gDiffW,
            gDiffH);

        TabControl tabBelt = ScreenUtils.addTab(_parent, "tab-belt", 2,
            "Belt", true, tabStyle, "a1_inset-1", "a1_inset-1-selected", width, height,
            tabInventory == TabMode.BELT);
        EventDelegate.Add(tabBelt.toggle.onChange, delegate
        {
            UIToggle item = UIToggle.current;
            if (item == tabBelt.toggle)
            {
                if (tabBelt.toggle.value)
                {
                    tabInventory = TabMode.BELT;
                    tabSwitchToBelt();
                }
                fightEffectsPanel.hideDiffLabels();
            }
        });
        ScreenUtils.addSound(tabBelt.gameObject, "tab_select");
        tabBelt.gameObject.transform.localPosition = new Vector3(
            ScreenUtils.screenWidth / 2 - width - width / 2 - gDiffW,
            gDiffH);

        TabControl tabInv = ScreenUtils.addTab(_parent, "tab-inventory", 2,
             "Inventory", true, tabStyle, "a1_inset-1", "a1_inset-1-selected", width, height,
            this.tabInventory == TabMode.INVENTORY);
        EventDelegate.Add(tabInv.toggle.onChange, delegate
        {
            UIToggle item = UIToggle.current;
            if (item == tabInv.toggle)
            {
                if (tabInv.toggle.value)
                {
                    this.tabInventory = TabMode.INVENTORY;
                    tabSwitchToInventory();
                }
                fightEffectsPanel.hideDiffLabels();
            }
        });
        ScreenUtils.addSound(tabInv.gameObject, "tab_select");
        tabInv.gameObject.transform.localPosition = new Vector3(
            ScreenUtils.screenWidth / 2
            - width - width - width / 2 - gDiffW,
            gDiffH);

        // createStock anchors the backgrounds and derives capacityY, effectPanelY and the button
        // positions from this tab.
        return tabInfo;
    }

    /// <summary>
    /// Each switch sets the row height first and then rebuilds the grid. The slot-building methods
    /// set the cell size again themselves.
    /// </summary>
    void tabSwitchToInfo()
    {
        Debug.Log("tabSwitchToInfo");

        stockView.grid.cellHeight = cellHeightInfo;
        refillThingsPanel(true);
    }

    void tabSwitchToInventory()
    {
        stockView.grid.cellHeight = cellHeightThing;
        refillThingsPanel(true);
    }

    void tabSwitchToBelt()
    {
        Debug.Log("tabSwitchToBelt");

        stockView.grid.cellHeight = cellHeightThing;
        refillThingsPanel(true);
    }

    /// <summary>
    /// When false, the next inventory or belt refill skips the clearing and rebuilding and sets the
    /// flag back to true. The info tab always rebuilds.
    /// </summary>
    bool refill = true;

    void refillThingsPanel(bool reset)
    {
        if (refill)
        {
            stockView.clearAll();
            // After clearing, the grid is moved far off position until the new cells are laid out
            // by reposition.
            stockView.grid.transform.localPosition = new Vector3(-1200f, -1000f);
        }

        // Dispatches on the active tab. The info tab ignores the refill flag and also hides the
        // empty-state panel.
        if (tabInventory == TabMode.INVENTORY)
        {
            if (refill)
                createInventorySlots();
            else
                refill = true;
        }
        else if (tabInventory == TabMode.BELT)
        {
            if (refill)
                createBeltSlots();
            else
                refill = true;
        }
        else
        {
            createInfoSlots();
            emptyPanel.setVisible(false);
        }
    }

    /// <summary>
    /// Fills one column of label/value rows: the left text is a localization key and the right text
    /// is the raw value.
    /// </summary>
    void createInfoSlots()
    {
        GameObject cParent = stockView.grid.gameObject;

        stockView.grid.maxPerLine = 1;
        stockView.grid.cellHeight = infoCellHeight;
        stockView.grid.cellWidth = infoCellWidth;

        CharacterState CS = CharacterState.Instance;
        UserState US = UserState.Instance;

        createInfoItem(cParent, null,
            "Race:", CS.racename);
        createInfoItem(cParent, null,
            "Reputation:", US.Rank);
        createInfoItem(cParent, null,
            "Glory:", US.Glory);
        createInfoItem(cParent, null,
            "voices", US.Ratio);

        // Shows progress within the current level: with Experience 150, min 100 and max 300, the
        // result is 50 * 100 / 200 = 25, shown as "150/300 (25%)".
        int perc = (int)((US.Experience - US.ExperienceMin) * 100f / (US.ExperienceMax - US.ExperienceMin));
        string expFull = US.Experience + "/" + US.ExperienceMax + " (" + perc +"%)";
        createInfoItem(cParent, null,
            "Experience:", expFull);
        
        createInfoItem(cParent, null,
            "Endurance:", CS.getEndurance() + "/" + CS.getEnduranceMax());
        createInfoItem(cParent, null,
            "TournamentRate:", CS.tournament);
        createInfoItem(cParent, null,
            "WinBot:", CS.winbot);
        createInfoItem(cParent, null,
            "WinPlayer:", CS.winplayer);
        createInfoItem(cParent, null,
            "GameAge:", CS.age);

        stockView.reposition();
        // Only the info tab adds a drag collider after repositioning.
        stockView.addDragCollider();
    }

    /// <summary>
    /// Each row is a child object: the left label is localized and limited to half the cell width,
    /// and the right label starts at the midpoint. When an icon is given, the left label is shifted
    /// right by the icon's width, but every caller here passes null.
    /// </summary>
    void createInfoItem(GameObject _parent,
        string _spriteName, string _labelLeft, string _labelRight)
    {
        GameObject maintenanceGo = NGUITools.AddChild(_parent);
        maintenanceGo.name = "gridInfo";

        if (_spriteName != null)
        {
            UISprite strengthIco = ScreenUtils.addSprite(maintenanceGo, "ico",
                _spriteName, UIWidget.Pivot.Left);

            UILabel labelLeft = ScreenUtils.addLabelLocalized(maintenanceGo, "labelLeft",
                infoItemLeftStyle, _labelLeft, UIWidget.Pivot.Left,
                (int) stockView.grid.cellWidth / 2, 0, 1);
            labelLeft.transform.localPosition = new Vector3(strengthIco.width, 0);
        }
        else
        {
            ScreenUtils.addLabelLocalized(maintenanceGo, "labelLeft",
                infoItemLeftStyle, _labelLeft, UIWidget.Pivot.Left,
                (int)stockView.grid.cellWidth / 2, 0, 1);
        }
        UILabel labelRight = ScreenUtils.addLabel(maintenanceGo, "labelRight",
            infoItemRightStyle, _labelRight, UIWidget.Pivot.Left, 1);
        labelRight.transform.localPosition = new Vector3(
            stockView.grid.cellWidth / 2, 0);
    }

    /// <summary>
    /// Uses the same build-once pattern as createCapacity: later calls only reactivate the panel.
    /// The label width is eight text gaps, so a textGap of -26 scaled gives 208 scaled.
    /// </summary>
    void createFightEffects(ScreenManager _sm, UIPanel uipanel)
    {
        if (_fightEffectPanel == null)
            _fightEffectPanel = ScreenUtils.addPanel(
                uipanel.gameObject, "fightEffects", -1);
        else
        {
            NGUITools.SetActive(_fightEffectPanel.gameObject, true);
            return;
        }

        int x, y;
        int gap, textGap;
        int width, height;
        int width2;
        float angle;
        GSize gSize = _sm.gSize;
        if (gSize == GSize.G480)
        {
            x = ScaleUtils.scaledPosition(10);
            y = ScaleUtils.scaledPosition(94);
            textGap = -ScaleUtils.scaledPosition(18);
            gap = ScaleUtils.scaledPosition(140);
            width = -textGap * 8;
            height = ScaleUtils.scaledPosition(138);
            width2 = ScaleUtils.scaledPosition(19);
            angle = 6.4f;
        }
        else
        {
            // Near the screen's left edge: on an 800-wide screen, -400 + 10 = -390.
            x = -ScreenUtils.screenWidth / 2 + ScreenUtils.screenWidth / 80;
            y = effectPanelY;
            textGap = -ScaleUtils.scaledPosition(26);
            gap = ScaleUtils.scaledPosition(233);
            width = -textGap * 8;
            height = ScaleUtils.scaledPosition(230);
            width2 = ScaleUtils.scaledPosition(26);
            angle = 7.7f;
        }
        fightEffectsPanel = new FightEffectsPanel(
            _fightEffectPanel.gameObject, fightEffectStyle,
            x, y, gap, width, angle, textGap, height, width2, true, false);
    }

    /// <summary>
    /// Three per row, so the nine slots form a 3x3 grid: weapon, helmet, shield / ring, amulet,
    /// second ring / gloves, armour, boots. The two RING slots use index 0 and 1.
    /// </summary>
    void createInventorySlots()
    {
        GameObject cParent = stockView.grid.gameObject;

        stockView.grid.maxPerLine = 3;
        stockView.grid.cellWidth = inv_cell_w;
        stockView.grid.cellHeight = inv_cell_h;

        createInventoryItem(cParent,
            PacketThingType.UsesType.WEAPON, 0, "a1_ch_slot_weapon");
        createInventoryItem(cParent,
            PacketThingType.UsesType.HELMET, 0, "a1_ch_slot_helmet");
        createInventoryItem(cParent,
            PacketThingType.UsesType.SHIELD, 0, "a1_ch_slot_shield");
        createInventoryItem(cParent,
            PacketThingType.UsesType.RING, 0, "a1_ch_slot_ring");
        createInventoryItem(cParent,
            PacketThingType.UsesType.AMULET, 0, "a1_ch_slot_amulet");
        createInventoryItem(cParent,
            PacketThingType.UsesType.RING, 1, "a1_ch_slot_ring");
        createInventoryItem(cParent,
            PacketThingType.UsesType.GLOVES, 0, "a1_ch_slot_arms");
        createInventoryItem(cParent,
            PacketThingType.UsesType.ARMOUR, 0, "a1_ch_slot_armor");
        createInventoryItem(cParent,
            PacketThingType.UsesType.BOOTS, 0, "a1_ch_slot_boots");

        stockView.reposition();
    }

    /// <summary>
    /// Eight cells at three per row: belt slots 0 to 5 fill two rows, and the blank cell pushes
    /// slot 6 into the middle column of the third row.
    /// </summary>
    void createBeltSlots()
    {
        GameObject cParent = stockView.grid.gameObject;

        stockView.grid.maxPerLine = 3;
        stockView.grid.cellWidth = inv_cell_w;
        stockView.grid.cellHeight = inv_cell_h;

        createInventoryItem(cParent,
            PacketThingType.UsesType.BELT, 0, "a1_ch_slot_belt");
        createInventoryItem(cParent,
            PacketThingType.UsesType.BELT, 1, "a1_ch_slot_belt");
        createInventoryItem(cParent,
            PacketThingType.UsesType.BELT, 2, "a1_ch_slot_belt");
        createInventoryItem(cParent,
            PacketThingType.UsesType.BELT, 3, "a1_ch_slot_belt");
        createInventoryItem(cParent,
            PacketThingType.UsesType.BELT, 4, "a1_ch_slot_belt");
        createInventoryItem(cParent,
            PacketThingType.UsesType.BELT, 5, "a1_ch_slot_belt");
        createInventoryVoidItem(cParent);
        createInventoryItem(cParent,
            PacketThingType.UsesType.BELT, 6, "a1_ch_slot_belt");

        stockView.reposition();
    }

    /// <summary>
    /// A filler cell that takes a grid position without a button, using a sprite with an empty
    /// name.
    /// </summary>
    void createInventoryVoidItem(GameObject _parent)
    {
        GameObject maintenanceGo = NGUITools.AddChild(_parent);
        maintenanceGo.name = "gridInfo";

        ScreenUtils.addSprite(maintenanceGo, "bg",
            string.Empty, UIWidget.Pivot.Center);
    }

    /// <summary>
    /// The index picks the nth worn item of that use type. If fewer are worn, the slot is empty.
    /// The click handler captures listType, index and thing.
    /// </summary>
    void createInventoryItem(GameObject _parent,
        PacketThingType.UsesType listType,
        int index, string vacuum)
    {
        ImageButtonControl button = ScreenUtils.addImageSlicedButton(_parent, "gridInfo",
            "a1_ch_slot-button1", "a1_ch_slot-button3",
            ScaleUtils.scaledPosition(135),
            ScaleUtils.scaledPosition(113));

        PacketThing[] wearedThingsArr = CharacterState.Instance.getThingByUsesTypeWearedArr(
            (int)listType);
        PacketThing thing = null;
        if (index < wearedThingsArr.Length)
            thing = wearedThingsArr[index];

        List<PacketThing> list = CharacterState.Instance.getThingAllByUsesTypeWithOneWeared(
            listType, thing);
        // The list includes the worn thing when there is one, so it is subtracted. For example,
        // one worn ring and two spare rings give a list of 3 and a count of 2. The count is shown
        // only on empty slots.
        int thingsCount = thing == null ? list.Count : list.Count - 1;

        GameObject thingGo = button.gameObject;
        UILabel label;
        UISprite sprite;
        if (thing != null)
        {
            sprite = ScreenUtils.addSprite(thingGo, "thing_bg",
                "a1_item-slot", UIWidget.Pivot.Center);
            sprite.transform.localPosition = ScaleUtils.scaledVector(
                new Vector3(-32, 22, 0));

            PacketThingType type = ThingTypeManager.Instance.getType(
                thing.typeId);
            sprite = ScreenUtils.addSprite(thingGo, "item-image",
                "a4_" + type.shopItem,
                UIWidget.Pivot.Center, 2);
            sprite.transform.localPosition = ScaleUtils.scaledVector(
                new Vector3(-32, 22, 0));

            if (type.level > 0)
            {
                sprite = ScreenUtils.addSprite(thingGo, "item-level",
                    "a1_level", UIWidget.Pivot.Center, 2);
                sprite.transform.localPosition = ScaleUtils.scaledVector(
                    new Vector3(18, 44, 0));
                label = ScreenUtils.addLabel(thingGo, "thing-level",
                    outfitItemNameStyle, type.level.ToString(), UIWidget.Pivot.Left);
                label.transform.localPosition = ScaleUtils.scaledVector(
                    new Vector3(30, 44, 0));
            }

            // Names containing '<' get the blue description style. The text shown is passed
            // through FormatUtils.hyperRemove.
            bool thingTypeIsDesc = type.name.Contains("<");
            label = ScreenUtils.addLabel(thingGo, "thing-name",
                thingTypeIsDesc ? outfitItemNameDescStyle : outfitItemNameStyle,
                FormatUtils.hyperRemove(type.name),
                UIWidget.Pivot.Center);
            label.transform.localPosition = ScaleUtils.scaledVector(
                new Vector3(0, -25, 0));
            label.overflowMethod = UILabel.Overflow.ResizeHeight;
            label.SetDimensions(ScaleUtils.scaledPosition(125),
                ScaleUtils.scaledPosition(10));
            label.depth = 3;

            // Style ids 1 to 4 add a badge, and any other id returns null and adds none.
            string styleSprite = getStyleSprite(type.styleId);
            if (styleSprite != null)
            {
                sprite = ScreenUtils.addSprite(thingGo, "thing_bg",
                    styleSprite, UIWidget.Pivot.Center);
                sprite.transform.localPosition = ScaleUtils.scaledVector(
                    new Vector3(28, 20, 0));
            }

            // The bar is drawn only when durabilityMax > 0, so the ratio never divides by zero.
            // For example, 30 of 60 gives a fill of 0.5 and the text "30 / 60".
            if (type.durabilityMax > 0)
            {
                ProgressBarControl bar = ScreenUtils.addProgressBar(
                    thingGo, string.Empty,
                ScaleUtils.scaledPosition(134), ScaleUtils.scaledPosition(15),
                0,
                "a1_progressbar-durability",
                UIProgressBar.FillDirection.LeftToRight,
                1f * thing.durabilityCurrent / type.durabilityMax,
                outfitItemBarStyle, thing.durabilityCurrent + " / " + type.durabilityMax);
                bar.gameObject.transform.localPosition =
                    ScaleUtils.scaledVector(new Vector3(0, -50));
            }
        }
        else
        {
            // An empty slot shows the slot-type outline when one is given, plus a corner badge
            // with the count of spare items.
            if (vacuum != null)
                sprite = ScreenUtils.addSprite(thingGo, "thing_empty",
                    vacuum, UIWidget.Pivot.Center);
            sprite = ScreenUtils.addSprite(thingGo, "nslot",
                    "a1_ch_slot-nslot", UIWidget.Pivot.Center);
            sprite.transform.localPosition = ScaleUtils.scaledVector(
                    new Vector3(41, 38, 0));
            label = ScreenUtils.addLabel(thingGo, "things-count",
                outfitItemNameStyle, thingsCount.ToString(), UIWidget.Pivot.Center);
            label.transform.localPosition = ScaleUtils.scaledVector(
                new Vector3(41, 38, 0));
        }

        // The list is fetched again at click time, so it reflects any changes made since the slot
        // was drawn. adaptor is indexed by list1's position, which relies on SCTAdaptor.getList
        // keeping its input order.
        button.button.addClickEvent(delegate
        {
            PacketThing thing1 = thing;
            SCTAdaptor selectedThing = null;
            List<PacketThing> list1 = CharacterState.Instance.getThingAllByUsesTypeWithOneWeared(listType, thing1);
            List<SCTAdaptor> adaptor = SCTAdaptor.getList(list1);
            if (thing1 != null)
            {
                int selectedIndex = list1.IndexOf(thing1);
                if (selectedIndex > -1)
                    selectedThing = adaptor[selectedIndex];
            }
            ScreenCharacter2Thing.Instance.setData(adaptor, selectedThing, index, ScreenCharacter2Thing.Mode.SHOW, false, compassTypeIds);
            ScreenCharacter2Thing.Instance.show(ScreenManager.Instance);
        });
    }

    /// <summary>
    /// Maps a style id to a badge sprite name. Ids outside 1 to 4 give null.
    /// </summary>
    public static string getStyleSprite(int styleId)
    {
        switch (styleId)
        {
            case 1: return "a1_ch_style-damage";
            case 2: return "a1_ch_style-defence";
            case 3: return "a1_ch_style-dodge";
            case 4: return "a1_ch_style-epic";
            default: return null;
        }
    }

    /// <summary>
    /// Stops the manager's coroutines and destroys object3d if present. It sends the worn ids only
    /// when the flag is raised, and clears the flag, before the base back handling runs.
    /// </summary>
    public override void onBackPressed()
    {
        ScreenManager.Instance.StopAllCoroutines();
        if (object3d != null)
        {
            UnityEngine.Object.Destroy(object3d);
            object3d = null;
        }

        if (wearedChanged)
        {
            NetworkManagerAsync.instance.sendThingWeared(
                CharacterState.Instance.getWearedIds());
            wearedChanged = false;
        }

        base.onBackPressed();
    }

    /// <summary>
    /// Called from outside this class, so the next back press sends the updated worn item ids.
    /// </summary>
    public static void setWearedChanged()
    {
        wearedChanged = true;
    }

    private delegate void OnAction();

    /// <summary>
    /// The base hide runs first, then SceneObject.destroy.
    /// </summary>
    public override void hide(ScreenManager sm)
    {
        base.hide(sm);

        SceneObject.destroy();
    }
}
