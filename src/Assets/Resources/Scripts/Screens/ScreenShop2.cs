/*
 * Shows a location's shop as a three-by-three grid of item categories, with Sell and Buy tabs
 * above it. show builds the text styles and then calls create, which adds a child panel, reads the
 * compass pointers for this location's shop, and builds the tabs and the grid. Each tab's toggle
 * handler sets tabState and rebuilds the grid. Each slot's list is read when the grid is built:
 * shop stock in Buy mode, or the character's sellable things in any other mode. Clicking a slot
 * passes that list to ScreenCharacter2Thing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreenShop2 : ScreenParent
{
    public enum TabMode
    {
        BUY = 1,
        SELL,
        BONUS,
    }

    private GameObject gridObject;
    private TabMode tabState = TabMode.BUY;
    private UIPanel shopPanel;
    private List<Int32> compassTypeIds;

    private Style textStyle;
    private Style tabStyle;

    /// <summary>
    /// These scaled sizes are worked out once, when the static singleton is constructed, and are
    /// reused on every show.
    /// </summary>
    private Int32 gridCellHeight = ScaleUtils.scaledPosition(115);
    private Int32 gridCellWidth = ScaleUtils.scaledW(247);
    private Vector3 gridPosition = ScaleUtils.scaledVector(new Vector3(0, -ScreenUtils.screenHeight / 2 - 46, 0));

    /// <summary>
    /// A single shared instance, so tabState and the grid reference carry over between calls to
    /// show.
    /// </summary>
    private static readonly ScreenShop2 _instance = new ScreenShop2();
    public static ScreenShop2 Instance { get { return _instance; } }
    public ScreenShop2() { }

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("Shop");

        // The styles must exist before create runs, because createTabs and addSlot pass them to
        // every label they add.
        textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        tabStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);

        base.show(_sm);

        create(_sm);
    }

    private void create(ScreenManager _sm)
    {
        UIPanel parentPanel = _sm._panel;
        UIPanel panel = ScreenUtils.addPanel(parentPanel.gameObject, "shopPanel", 1);
        panelScreen = panel;
        shopPanel = panel;

        // Only the first id is used to choose which category gets a compass arrow; the whole list
        // is also passed to the item screen.
        compassTypeIds = Compass.Instance.getPointerIdsByType(ScreenParent.locationId, PacketCompassPointer.Type.SHOP);

        createTabs(panel.gameObject);
        createGrid();
    }

    private void createGrid()
    {
        // Rebuilding on a tab switch replaces the old grid so slots are not added twice.
        if (gridObject != null)
        {
            GameObject.Destroy(gridObject);
        }

        gridObject = NGUITools.AddChild(shopPanel.gameObject);
        gridObject.name = "grid";

        UIGrid grid = gridObject.AddComponent<UIGrid>();
        
        // The extra term grows with screen height: if Screen.height exceeds scaledPosition(480) by
        // 270, it adds 100 units of downward shift, truncated to an int. createTabs uses the same
        // formula, so tabs and grid move together.
        int offset = -ScaleUtils.scaledPosition(90) - (int)((Screen.height - ScaleUtils.scaledPosition(480)) / 2.7f);

        Shop.Tab? compassTab = null;
        // An arrow is only worked out in Buy mode; in other modes compassTab stays null and no
        // slot is pointed at.
        if (compassTypeIds.Count > 0 && tabState == TabMode.BUY)
        {
            PacketThingType type = ThingTypeManager.Instance.getType(compassTypeIds[0]);
            compassTab = Shop.usesTypeToTab(type.usesType);
        }

        // The nine slots make three rows with a centred pivot. Moving down one and a half cell
        // heights plus half a tab height puts the top row just below the tabs.
        grid.transform.localPosition = new Vector3(gridPosition.x, (int)(offset - gridCellHeight * 1.5f - ScaleUtils.scaledPosition(46) / 2), 0);
        grid.maxPerLine = 3;
        grid.cellHeight = gridCellHeight;
        grid.cellWidth = gridCellWidth;
        grid.pivot = UIWidget.Pivot.Center;

        addSlot(gridObject, "a1_shop2-weapons", Shop.Tab.WEAPONS, "Weapon", PacketThingType.UsesType.WEAPON, compassTab);
        addSlot(gridObject, "a1_shop2-shields", Shop.Tab.SHIELD, "Shield", PacketThingType.UsesType.SHIELD, compassTab);
        addSlot(gridObject, "a1_shop2-pots", Shop.Tab.POTS, "Pots", PacketThingType.UsesType.BELT, compassTab);
        addSlot(gridObject, "a1_shop2-helmets", Shop.Tab.HELMET, "Helmets", PacketThingType.UsesType.HELMET, compassTab);
        addSlot(gridObject, "a1_shop2-armors", Shop.Tab.ARMOURS, "Armour", PacketThingType.UsesType.ARMOUR, compassTab);
        addSlot(gridObject, "a1_shop2-arms", Shop.Tab.GLOVES, "Hands", PacketThingType.UsesType.GLOVES, compassTab);
        addSlot(gridObject, "a1_shop2-rings", Shop.Tab.AMULETS, "Amulets_and_Rings", PacketThingType.UsesType.RING, compassTab);
        addSlot(gridObject, "a1_shop2-boots", Shop.Tab.BOOTS, "Legs", PacketThingType.UsesType.BOOTS, compassTab);
        addSlot(gridObject, "a1_shop2-amulets", Shop.Tab.MISC, "Misc", PacketThingType.UsesType.MISC, compassTab);
    }

    private void addSlot(GameObject parent, String sprite, Shop.Tab tab, String name, PacketThingType.UsesType sellUsesType, Shop.Tab? tabPointer)
    {
        // When tabPointer is null it never equals a tab, so no arrow is drawn.
        bool pointed = tabPointer == tab;
        List<SCTAdaptor> listCur;
        if (tabState == TabMode.BUY)
        {
            Shop shop = ShopManager.Instance.getShop(locationId);
            listCur = SCTAdaptor.getList(shop.get(tab));
        }
        else
        {
            // The sell list uses the character's things of the given uses type, so the Amulets
            // slot sells RING things while buying from Shop.Tab.AMULETS.
            listCur = SCTAdaptor.getList(SCTAdaptor.filterForSell(CharacterState.Instance.getThingAllByUsesType(sellUsesType)));
        }

        bool enabled = listCur.Count > 0;
        // The sprite suffix picks the look. A slot with items in Sell mode uses 1, a slot with
        // items in any other mode uses 2, and an empty slot uses 4. "a1_ch_slot-button3" is the
        // second sprite passed.
        ImageButtonControl circle = ScreenUtils.addImageSlicedButton(parent, "item", "a1_ch_slot-button" + (enabled ? tabState == TabMode.SELL ? 1 : 2 : 4), "a1_ch_slot-button3", ScaleUtils.scaledW(245), ScaleUtils.scaledPosition(115));
        UISprite logo = ScreenUtils.BAddSprite(circle, sprite, UIWidget.Pivot.Center, ScaleUtils.scaledVector(new Vector3(-58, 0, 0)));
        if (pointed)
        {
            CompassArrow.SHOP_ITEM.point(logo.gameObject, logo.gameObject);
        }
        UILabel label = ScreenUtils.BAddLabel(circle, textStyle, Localization.Get(name), UIWidget.Pivot.Bottom, ScaleUtils.scaledVector(new Vector3(58, -45, 0)), UILabel.Overflow.ResizeHeight);
        label.SetDimensions(ScaleUtils.scaledPosition(100), ScaleUtils.scaledPosition(0));
        // A badge shows how many things can be sold. For example, three sellable rings show "3" at
        // the top right of the slot.
        if (enabled && tabState == TabMode.SELL)
        {
            logo = ScreenUtils.addSprite(circle.gameObject, "nslot", "a1_ch_slot-nslot", UIWidget.Pivot.Center);
            logo.transform.localPosition = ScaleUtils.scaledVector(new Vector3(90, 32 , 0));

            label = ScreenUtils.addLabel(circle.gameObject, "nlabel", tabStyle, listCur.Count.ToString(), UIWidget.Pivot.Center);
            label.transform.localPosition = ScaleUtils.scaledVector(new Vector3(90, 32, 0));
        }
        circle.button.addClickEvent(delegate {
            // The list was captured when the grid was built. tabState is read at click time, but
            // every tab switch rebuilds the grid, so the two match.
            List<SCTAdaptor> list = listCur;

            ScreenCharacter2Thing.Instance.setData(
                list,
                null,
                0,
                tabState == TabMode.BUY ? ScreenCharacter2Thing.Mode.BUY : ScreenCharacter2Thing.Mode.SELL,
                false,
                compassTypeIds);
            ScreenCharacter2Thing.Instance.show(ScreenManager.Instance);
        });
    }

    /// <summary>
    /// The method returns the Buy tab, which is the last one created.
    /// </summary>
    private TabControl createTabs(GameObject _parent)
    {
        // Each tab is one and a half grid cells wide.
        int width = (int)(gridCellWidth * 1.5f);
        int height = ScaleUtils.scaledPosition(46);
        int gap = ScaleUtils.scaledPosition(30);

        int px = (int)((Screen.height - ScaleUtils.scaledPosition(480)) / 2.7f);
        int offset = -ScaleUtils.scaledPosition(90) - px;

        TabControl tab_container = ScreenUtils.addTab(_parent, "tab-info", 2, "sell", true, tabStyle, "a1_inset-1" , "a1_inset-1-selected", width, height, tabState == TabMode.SELL);
        TabControl tabEvent = tab_container;
        TabControl _tab = tab_container;
        EventDelegate.Add(_tab.toggle.onChange, delegate ()
     {
            // onChange fires when a toggle turns on and when it turns off. Checking both the
            // sender and value means only the tab being switched on rebuilds the grid.
            if(UIToggle.current == _tab.toggle && _tab.toggle.value)
            {
                tabSwitchToSell();
            }
        });
        ScreenUtils.addSound(tab_container.gameObject, "tab_select");
        // The Sell tab sits against the right edge, inset by gap. The Buy tab is placed one tab
        // width further left.
        tab_container.gameObject.transform.localPosition = new Vector3(ScreenUtils.screenWidth / 2 - width / 2 - gap, offset);

        tab_container = ScreenUtils.addTab(_parent, "tab-belt", 2, "Buy", true, tabStyle, "a1_inset-1", "a1_inset-1-selected", width, height, tabState == TabMode.BUY);
        tabEvent = tab_container;
        TabControl _tab2 = tab_container;
        EventDelegate.Add(_tab2.toggle.onChange, delegate ()
        {
            if(UIToggle.current == _tab2.toggle && _tab2.toggle.value)
            {
                tabSwitchToBuy();
            }
        });
        ScreenUtils.addSound(tab_container.gameObject, "tab_select");
        tab_container.gameObject.transform.localPosition = new Vector3(ScreenUtils.screenWidth / 2 - width - width / 2 - gap, offset);

        return tabEvent;
    }

    private void tabSwitchToBuy()
    {
        tabState = TabMode.BUY;
        createGrid();
    }

    private void tabSwitchToSell()
    {
        tabState = TabMode.SELL;
        createGrid();
    }

    /// <summary>
    /// Sets BONUS mode. In this mode addSlot builds the sell lists and a plain button look.
    /// </summary>
    private void tabSwitchToBonuses()
    {
        tabState = TabMode.BONUS;
        createGrid();
    }
}
