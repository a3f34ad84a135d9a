/*
 * Builds and runs the character screen, a single shared object. On each show it picks font styles
 * and layout offsets for the current screen size, then builds a footer of category buttons, an
 * Info/Inventory tab pair and a vertical scroll list inside one panel. The Info tab fills the list
 * with stat rows read from CharacterState and UserState. The Inventory tab fills it with item rows
 * for the selected footer category, loaded in pages as the user drags. Each item row's action
 * button stores the row in the selected* fields and passes wearUnwearReapair to
 * checkInFightConstrain; that method repairs, wears or removes the item, updates labels and fight
 * effects, and sends the worn ids over the network.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All screen state lives in instance fields, and show rebuilds the styles, offsets and panels each
/// time.
/// </summary>
public class ScreenCharacter : ScreenParent
{
	/// <summary>
	/// Created once on first use of the class and reached through Instance.
	/// </summary>
	private static readonly ScreenCharacter _instance = new ScreenCharacter();
	public static ScreenCharacter Instance { get{ return _instance;} }
	
	/**************************************************************
	  *Screen Parameters
	**************************************************************/
	
	private bool tabInventory = false;
	/// <summary>
	/// Index into outfitTypes, footerButtonTexts and emptyTabs for the footer category whose items
	/// fill the inventory list. 0 is the repair view, and 1..10 map to CharacterState item groups
	/// 0..9.
	/// </summary>
	private int  selectedButton = 1;
	private List<string> gifts;

	private ScreenCharacter2Scene sceneObject;
	private ScrollView stockView;
	private EmptyPanel emptyPanel;
	
	/// <summary>
	/// The three arrays are parallel: index i gives the footer icon sprite, the button caption and
	/// the localization key of the empty-list message for category i, so all three must keep the
	/// same length and order.
	/// </summary>
	private static readonly string[] outfitTypes =         {"a1_shop-repair", "a1_personage-weapon", "a1_personage-shield", "a1_personage-amulet",    "a1_personage-rings",       "a1_personage-helmet",   "a1_personage-armor",     "a1_personage-hands",       "a1_personage-legs",      "a1_personage-belt",            "a1_personage-questitem"};
	private static readonly string[] footerButtonTexts =   {"Repair",                 "Weapon",                 "Shield",                "Amulet",               "Rings",                    "Helmet",             "Armour",                 "Hands",                    "Legs",                 "Belt",                      "QuestThings"};
	private static readonly string[] emptyTabs =           {"empty_pers_repair_things", "empty_pers_weapons", "empty_pers_shields", "empty_pers_amulets", "empty_pers_rings", "empty_pers_helmets", "empty_pers_armours", "empty_pers_hand_armours", "empty_pers_leg_armours","empty_pers_belt_things", "empty_pers_quest_things"};
	/// <summary>
	/// Footer index of the repair view. That view lists worn items plus those repaired during this
	/// visit, instead of one item group.
	/// </summary>
	private static readonly int REPAIR_TAB = 0;

	private GameObject _footer;
	private UIPanel _fightEffectPanel;
	private ScreenManager _sm; 
	/// <summary>
	/// Grid row height used in the inventory tab; it is restored when switching back from Info.
	/// </summary>
	private int cellHeightThing; 
	/// <summary>
	/// Grid row height used in the Info tab, taken from the per-size bPivotX value in createStock.
	/// </summary>
	private int cellHeightInfo; 
	private ScrollView footerView;
	private FightEffectsPanel fightEffectsPanel;

	/// <summary>
	/// Slot sprite of the row whose short info is open, or null when no row is selected. It is
	/// cleared on every refill because the row it pointed to is destroyed.
	/// </summary>
	private GameObject selectedSlotGo; 
	/// <summary>
	/// Pairs each worn item shown in the list with the label of its action button, so the label can
	/// be switched back to Wear when the item stops being worn.
	/// </summary>
	private List<KeyValuePair<PacketThing, UILabel>> wearedPairs; 
	/// <summary>
	/// Set after a wear or unwear during this visit. onBackPressed then resends the worn ids, and
	/// show resets the flag.
	/// </summary>
	private bool wearedChanged = false;

	/// <summary>
	/// Row captured by the last action-button click, read later by wearUnwearReapair and its repair
	/// callback.
	/// </summary>
	private PacketThing selectedThing;
	private UILabel selectedLabel;
	private ProgressBarControl selectedProgressBar;
	
	/// <summary>
	/// Items repaired from the repair view, appended to that view's list so they stay visible after
	/// repair. Kept across a trip to ScreenShopItem and cleared when the screen is shown from
	/// anywhere else.
	/// </summary>
	private List<PacketThing> wornThings = new List<PacketThing>(); 
	
	/// <summary>
	/// When true, refillThingsPanel clears the list and rebuilds the inventory rows. A false value
	/// skips one clear and one rebuild and then turns itself back on.
	/// </summary>
	private bool refill = true;  
	
	private Style tabStyle;
	
	private Style footterStyle;
	private Style infoItemLeftStyle;
	private Style infoItemRightStyle;
	
	private Style capacityStyle;
	private Style fightEffectStyle;

	private Style outfitItemInfoStyle;
	private Style outfitItemNameStyle;
	private Style outfitItemBarStyle;
	private Style outfitItemLevelStyle;
	
	private Style outfitItemWearStyle; 

	/// <summary>
	/// Per-size offsets for item rows, built in show before create so the rows can use them.
	/// </summary>
	private Coords coord;
	
	/// <summary>
	/// Rows added by each page after the first; the first page loads twice this many. Example: 20
	/// items load 8 rows, then 4 per later page.
	/// </summary>
	private int ITEMS_PER_PAGE = 4; 
	/// <summary>
	/// True while a page load is running, so drag events cannot start a second one; action clears
	/// it when its page is done.
	/// </summary>
	private bool requestSend = false;
	/// <summary>
	/// Last scroll position of the inventory list. It is kept across rebuilds so createStock can
	/// load enough rows and restore the position.
	/// </summary>
	private float? scrollBarValue = null;
	
	/// <summary>
	/// Loads the next page starting at curIndex; createOutfitSlots rebinds it whenever it picks a
	/// new item list.
	/// </summary>
	private OnAction action;
	/// <summary>
	/// Index of the first item not yet shown.
	/// </summary>
	private int curIndex = 0;
	/// <summary>
	/// Number of items the next page load adds.
	/// </summary>
	private int count = 0;
	/// <summary>
	/// Whether items remain beyond curIndex; nextPageRequest does nothing while this is false.
	/// </summary>
	private bool hasMore = false;

	private delegate void OnAction();

	public ScreenCharacter ()
	{
	}
	
	/**************************************************************
	  *Methods
	**************************************************************/

	public void setGifts(List<string> gifts) {
        // The parameter shadows the field, so the assignment below replaces only the parameter. A
        // null or empty list becomes 36 copies of one fixed sprite name, and the field is set only
        // at the end.
        if (gifts == null || gifts.Count == 0) {
            gifts = new List<string>();
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
            gifts.Add("gifts_14_12");
        }

		this.gifts = gifts;
	}
	
	/// <summary>
	/// Styles must be set before create, because every label created there reads them.
	/// </summary>
	public override void show (ScreenManager _sm)
	{	
		screenName = Localization.Get ("screenMyCharacter");
		// wornThings survives only a return from the item detail screen; any other entry starts
		// the repair list fresh.
		if (ScreenManager.Instance.getCurrentScreen () != ScreenShopItem.Instance) {
				wornThings.Clear ();
		}
		
		base.show(_sm);
		
		// Coords depends only on the size class and is computed here, before any row is built.
		coord = new Coords (_sm.gSize);
		
		// G480 uses smaller font sizes than the other branch, while colours and outline effects
		// are the same in both branches.
		if (_sm.gSize == GSize.G480) {
            tabStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            footterStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            capacityStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);

            infoItemLeftStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            infoItemRightStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);

            outfitItemInfoStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            outfitItemNameStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            outfitItemBarStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 12, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            outfitItemLevelStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "000000");

            outfitItemWearStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);

            fightEffectStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);

            
        
		} else {

            tabStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            footterStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            capacityStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			
            infoItemLeftStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            infoItemRightStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);

            outfitItemInfoStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            outfitItemNameStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            outfitItemBarStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 12, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            outfitItemLevelStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "000000");

            outfitItemWearStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);

            fightEffectStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
                  
        }

        create(_sm);

                wearedChanged = false;
		}

    /// <summary>
    /// Creates the screen panel and its children: the footer with category buttons and capacity bar
    /// first, then the tabs and stock list. Inventory is the opening tab, so the first fill shows
    /// items for selectedButton.
    /// </summary>
    private void create(ScreenManager _sm)
    {
        this._sm = _sm;

        UIPanel parent = _sm._panel;
        UIPanel panel = ScreenUtils.addPanel(parent.gameObject, "characterPanel", -1);
        panel.depth = 1;

        panelScreen = panel;
                tabInventory = true;

        createFooterPanel(_sm, panel.gameObject);
        createStock(_sm, panel.gameObject);

		if (sceneObject == null) {
                        ScreenCharacter2Scene.create();
				}
    }
	
	/// <summary>
	/// Draws one row of strike icons for each entry in UserState.Blows inside a child panel offset
	/// by a size-dependent delta.
	/// </summary>
	private void createBlowsPanel(ScreenManager sm, GameObject parent) 
	{
				int delta;
				if (sm.gSize == GSize.G480) {
						delta = - ScaleUtils.scaledPosition(45);
				}
				else {
						delta = - ScaleUtils.scaledPosition(70);
				}

                UIPanel strikeComboPanel = NGUITools.AddChild<UIPanel>(parent);
                strikeComboPanel.name = "comboPanel";
        ScreenUtils.setPosition(strikeComboPanel.gameObject, UIWidget.Pivot.TopLeft, new Vector3(0, delta));

		// Each inner list is one row, and each int in it selects one icon sprite.
		List<List<int>> blows = UserState.Instance.Blows;
		
		// Rows are walked from last to first, and y drops by one row height per row. With 3
		// entries the last lands at y=0 and the first at y=-2 rows.
		int y = 0;
		
		UIAtlas atlas = LocationSizeSetup.Instance.getAtlas ("a1_strike-straight");
		UISpriteData spriteData = atlas.GetSprite("a1_strike-straight");
		
		// Row height and icon width come from the straight-strike sprite, and the layout uses that
		// size for every icon.
		int lastLineHeight = ScaleUtils.scaledPosition (spriteData.height);
		int btnWidth = ScaleUtils.scaledPosition (spriteData.width);
		
		//last line in the first
		for (int i = blows.Count-1; i >= 0 ; i--) {
				int x = 0;
						
				List<int> blow = blows[i];
				foreach (int c in blow) {
						string imgName = "a1_strike-straight";
							
						// Code 3 maps to the down sprite and 1 to the up sprite; any other value
						// gets the straight sprite.
						if (c == 3) {
								imgName = "a1_strike-down";
						} else if (c == 1) {
								imgName = "a1_strike-up";
						}
					
						UISprite sprite = ScreenUtils.addSprite (strikeComboPanel.gameObject, "combo", imgName, UIWidget.Pivot.TopLeft);
						sprite.gameObject.transform.localPosition = new Vector3(x, y, 0);
                        x += btnWidth;
				}

                y -= lastLineHeight;
		}
	}
	
	/// <summary>
	/// Adds the inventory fill bar showing bagCount / bagCapacity. The caption sits centred above
	/// the bar on G480 and to its left on larger sizes.
	/// </summary>
	private void createCapacity (ScreenManager _sm, GameObject _parent)
	{
		int capacityX;
		int capacityY;
		UIWidget.Pivot labelPivot;
		int barPivotX;
		int barPivotY;
		Vector3 parentPivot;
		
		if (_sm.gSize == GSize.G480) {
            capacityX = ScaleUtils.scaledPosition(0);
            capacityY = ScaleUtils.scaledPosition(17);
            labelPivot = UIWidget.Pivot.Center;

            barPivotX = ScaleUtils.scaledPosition(88);
            barPivotY = ScaleUtils.scaledPosition(10);
            parentPivot = ScaleUtils.scaledVector(new Vector3(80, 70));
		} else {
		
            capacityX = - ScaleUtils.scaledPosition(75);
            capacityY = 0;
            labelPivot = UIWidget.Pivot.Right;

            barPivotX = ScaleUtils.scaledPosition(128);
            barPivotY = ScaleUtils.scaledPosition(26);
            parentPivot = ScaleUtils.scaledVector(new Vector3(175, 90));
		}
		
        CharacterState pers = CharacterState.Instance;
		
		// The fill is the ratio as a float. Example: 12 of 40 slots gives 0.3 and the text "12 /
		// 40".
		ProgressBarControl progressBarControl = ScreenUtils.addProgressBar (
            _parent, "a1_progressbar-border-thin-big", barPivotX, barPivotY, 1, 
			"a1_progressbar-bag", UIProgressBar.FillDirection.LeftToRight, 
			(float)pers.bagCount / pers.bagCapacity, capacityStyle, 
			pers.bagCount + " / " + pers.bagCapacity);
		
		UILabel capacityLabel = ScreenUtils.addLabelLocalized (progressBarControl.gameObject, "capacity-name", capacityStyle, "Inventory", labelPivot);
		capacityLabel.transform.localPosition = new Vector3 (capacityX, capacityY);
        // The bar is positioned last, after the label is attached, so the whole group is anchored
        // bottom-left at the per-size offset.
        ScreenUtils.setPosition(progressBarControl.gameObject, UIWidget.Pivot.BottomLeft, parentPivot);		
	}
	
	/// <summary>
	/// Builds the bottom bar: two corner sprites at the screen edges and a horizontal scroll view
	/// of category buttons between them. The capacity bar goes to the parent rather than the
	/// footer, so hiding the footer on the Info tab leaves it visible.
	/// </summary>
	private void createFooterPanel (ScreenManager _sm, GameObject parent) 
	{
        int footerPivotY;
        int delta;
		if (_sm.gSize == GSize.G480) {
            footerPivotY = ScaleUtils.scaledPosition(15);
		} else {
            footerPivotY = ScaleUtils.scaledPosition(19);
		}

        // This is half the screen width to the left of the centred parent, so the corners sit at
        // x=-width/2 and x=+width/2.
        delta = -ScreenUtils.screenWidth / 2;

        _footer = NGUITools.AddChild(parent);
        _footer.name = "Footer";

        createCapacity(_sm, parent);

		//bottom left corner
        UISprite cornerLeft = ScreenUtils.addSprite(_footer, "a1_corner-left", "a1_corner-left", UIWidget.Pivot.BottomLeft, 2);
        cornerLeft.transform.localPosition = new Vector3(delta, -ScreenUtils.screenHeight + footerPivotY);

		//bottom right corner
        UISprite cornerRight = ScreenUtils.addSprite(_footer, "a1_corner-right", "a1_corner-right", UIWidget.Pivot.BottomRight, 2);
        cornerRight.transform.localPosition = new Vector3(-delta, -ScreenUtils.screenHeight + footerPivotY);
		
		int cellWidth, cellHeight;
		if (_sm.gSize == GSize.G480) {
            cellWidth = ScaleUtils.scaledPosition(80);
            cellHeight = ScaleUtils.scaledPosition(44);
		} else {
            cellWidth = ScaleUtils.scaledPosition(134);
            cellHeight = ScaleUtils.scaledPosition(48);
		}
			
        // The border keeps the scroll view clear of the corner sprites: their height plus the
        // footer offset from the bottom, and their width on each side.
        Vector4 cornerSideBorder = new Vector4(cornerRight.height + footerPivotY, cornerRight.width, 0, -cornerRight.width);
        footerView = ScreenUtils.addScrollView(_footer, parent.transform, cornerSideBorder, new Vector4(0, 0, 0, 1),
            1, cellWidth, cellHeight, 0, 
            UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Horizontal, null , null, UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
					
		footerButtons();	
	}
	
	private void createGiftsPanel (ScreenManager _sm, GameObject parent)
	{
	}
	
	private void giftButtons (GameObject _parent, GSize gSize)
	{
		if (gifts == null) {
			return;
		}
	
		for (int i = 0; i < gifts.Count; i++) {
			GameObject event2 = ScreenUtils.addSprite (_parent, "gift-" + i, gifts [i], UIWidget.Pivot.Center).gameObject;
			NGUITools.AddWidgetCollider(event2.gameObject);
		}
	}

	
	/// <summary>
	/// Builds the tabs, the background and the vertical item list, wires paging and scroll
	/// tracking, then fills the list for the current tab without resetting the page size.
	/// </summary>
	private void createStock (ScreenManager _sm, GameObject parent)
	{
        int cellHeight;
        int bPivotX;
        Vector4 anchors;
		if (_sm.gSize == GSize.G480) {
            cellHeight = ScaleUtils.scaledPosition(56);
            bPivotX = ScaleUtils.scaledPosition(20);
            anchors = ScaleUtils.scaledVector(new Vector4(-86, -310, 59, -15));
		} else {
            cellHeight = ScaleUtils.scaledPosition(91);
            bPivotX = ScaleUtils.scaledPosition(28);
            anchors = ScaleUtils.scaledVector(new Vector4(-133, -480, 71, -30));
		}

        createTabs(parent);

        UISprite backGround = ScreenUtils.addSlicedSprite(parent, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        AnchorsUtils.unified(backGround, parent.transform, anchors, new Vector4(1, 1, 0, 1));

        NGUITools.AddWidgetCollider(backGround.gameObject);

        Vector4 borderInside = new Vector4(-ScreenUtils.topLeft.y, 0);
        stockView = ScreenUtils.addScrollView(parent, backGround.transform, borderInside, 2, backGround.width, cellHeight, 1,
            UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical, 
            "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Right);
		
		// Visible range reported by the drag adapter. Both delegates below capture these locals,
		// so the latest range reaches nextPageRequest when a drag ends.
		int firstEl = 0;
		int lastEl = 0;
		
		UIDragAdapter adapter = stockView.grid.gameObject.AddComponent<UIDragAdapter>();
		adapter.getPosition = delegate (int first, int last) { 
										// The range is only tracked on the inventory tab, because
										// Info rows do not page.
										if (tabInventory) {
                                                firstEl = first;
                                                lastEl = last;
												           }
								 };

		stockView.scrollView.onDragFinished = delegate() { 
										nextPageRequest(firstEl, lastEl);	 
								};



		// Restores scroll depth: with a saved value, the first page covers that fraction of the
		// previously loaded items plus 8. Example: curIndex 20 and value 0.5 give count 10+8=18.
		float barValur = scrollBarValue == null ? 0 : (float)scrollBarValue;
		if (barValur > 0) {
			count = (int) (curIndex * barValur) + 2 * ITEMS_PER_PAGE;
		} else {
			count = 2 * ITEMS_PER_PAGE;   
		}
				
		// Keeps scrollBarValue in step with the bar on every change.
		EventDelegate.Add( stockView.scrollBar.onChange, new EventDelegate.Callback(onChange) ); 
		
		// After a list reset, this puts the bar back at the saved value. barValur is then zeroed,
		// so later resets use 0 instead.
		stockView.onReset = delegate() {
				if (tabInventory) {
					stockView.scrollBar.value = barValur;
					scrollBarValue = barValur;
					barValur = 0;
				}
		};

		cellHeightThing = cellHeight;
		cellHeightInfo = bPivotX;
		
		// Message panel over the background, shown when a category has no items; createOutfitSlots
		// sets its text per category.
		emptyPanel = new EmptyPanel(backGround.gameObject, string.Empty, tabStyle, backGround.gameObject);
		emptyPanel.setVisible(false);
		
		// Passing false keeps the count computed above instead of the default 8.
		refillThingsPanel(false);
	}
			
	/// <summary>
	/// Loads another page when the last visible row plus one page reaches past what is loaded.
	/// Example: last 5, count 4, curIndex 8 gives 9 &gt; 8, so rows 8..11 are added. requestSend
	/// blocks re-entry until action clears it.
	/// </summary>
	private void nextPageRequest(int first, int last) { 
		if (tabInventory && hasMore && (last + count > curIndex) && !requestSend) {
				requestSend = true;
				action();
			}
	}
	
	/// <summary>
	/// Only the inventory tab's position is remembered; scrolling on Info leaves the saved value
	/// untouched.
	/// </summary>
	private void onChange() { 
		if (tabInventory) {
			scrollBarValue = stockView.scrollBar.value;
		}
	}
	
	/// <summary>
	/// Adds the Info and Inventory toggles in group 2 near the right edge, with Inventory one tab
	/// width left of Info. The initial selection follows tabInventory.
	/// </summary>
	private void createTabs (GameObject _parent)
	{
		int width;
		int tabPivot;
		int splitPivot;
		int footerBtnPivot;
		
		if (_sm.gSize == GSize.G480) {
            width = ScaleUtils.scaledPosition(90);
            tabPivot = ScaleUtils.scaledPosition(32);
            splitPivot = ScaleUtils.scaledPosition(15);
            footerBtnPivot = -ScaleUtils.scaledPosition(70);
		} else {
            width = ScaleUtils.scaledPosition(129);
            tabPivot = ScaleUtils.scaledPosition(46);
            splitPivot = ScaleUtils.scaledPosition(30);
            footerBtnPivot = -ScaleUtils.scaledPosition(110);
		}

        TabControl tabInfo = ScreenUtils.addTab(_parent, "tab-info", 2, "Info", true, tabStyle,
            "a1_inset-1", "a1_inset-1-selected",
            width, tabPivot, !tabInventory);
		
		EventDelegate.Add(tabInfo.toggle.onChange, delegate() 
		                  {
								// onChange fires for toggles in the group as the selection moves.
								// The current check and the value test run the switch only for the
								// toggle that became selected, while diff labels are hidden
								// whenever this toggle's own handler runs.
								if (UIToggle.current == tabInfo.toggle) { 
					                      if (tabInfo.toggle.value)
						                  {
						                          tabInventory = false;
						                          
						                          tabSwitchToInfo();
						                  }
						         fightEffectsPanel.hideDiffLabels();
							}
		                  });

        ScreenUtils.addSound(tabInfo.gameObject, "tab_select");

		// Right edge minus half a tab and the gap, so the tab's centre sits splitPivot plus half
		// its width in from the edge.
		tabInfo.gameObject.transform.localPosition = new Vector3 (ScreenUtils.screenWidth / 2 - width/2 - splitPivot, footerBtnPivot);

        TabControl tabInventory2 = ScreenUtils.addTab(_parent, "tab-inventory", 2, "Inventory", true, tabStyle,
            "a1_inset-1", "a1_inset-1-selected",
            width, tabPivot, tabInventory);

		EventDelegate.Add(tabInventory2.toggle.onChange, delegate() { 
								if (UIToggle.current == tabInventory2.toggle) {	
					                      if (tabInventory2.toggle.value) 
					                      {
					                          tabInventory = true;
						                      
					                          tabSwitchToInventory();
					                      }
						fightEffectsPanel.hideDiffLabels();
							}
		                  });

        ScreenUtils.addSound(tabInventory2.gameObject, "tab_select");

        tabInventory2.gameObject.transform.localPosition = new Vector3(ScreenUtils.screenWidth / 2 - width - width/2 - splitPivot, footerBtnPivot);
	}
		
	/// <summary>
	/// Hides the footer and sets the grid to the short info row height before rebuilding, because
	/// UIGrid uses cellHeight when it repositions.
	/// </summary>
	private void tabSwitchToInfo ()
	{
		Debug.Log ("tabSwitchToInfo");
		NGUITools.SetActive(_footer, false);
		if (footerView != null) {
			NGUITools.SetActive(footerView.panel.gameObject, false);
		}
		stockView.grid.cellHeight = cellHeightInfo;
		
			refillThingsPanel(true);
	}
	
	/// <summary>
	/// Shows the footer and restores the item row height before refilling, reversing
	/// tabSwitchToInfo.
	/// </summary>
	private void tabSwitchToInventory ()
	{
		Debug.Log ("tabSwitchToInventory");
	
		NGUITools.SetActive(_footer, true);
		if (footerView != null) {
			NGUITools.SetActive(footerView.panel.gameObject, true);
		}

		stockView.grid.cellHeight = cellHeightThing;

			refillThingsPanel(true);
	}
		
	/// <summary>
	/// Creates one toggle per category in group 1, and the one at selectedButton starts selected.
	/// Selecting another category refills the list from the first page.
	/// </summary>
	private void footerButtons ()
	{
		for (int i = 0; i < outfitTypes.Length; i++) {
            TabControl tabButton = ScreenUtils.addTab(footerView.grid.gameObject, "button-" + outfitTypes[i],
				1, footerButtonTexts[i], true, footterStyle,
				"a1_button-1", "a1_button-1-selected",
				(int)footerView.grid.cellWidth, (int)footerView.grid.cellHeight, i == selectedButton);

            ScreenUtils.addSound(tabButton.gameObject, "button_click");
            ScreenUtils.addSprite(tabButton.gameObject, "type", outfitTypes[i], UIWidget.Pivot.Center, 2);
			// The loop index and tab are copied so each delegate keeps its own button; capturing i
			// directly would give every handler the loop's final value.
			int id = i;
			TabControl curTab = tabButton;
			EventDelegate.Add(curTab.toggle.onChange, delegate() {
				if (UIToggle.current == curTab.toggle) {
					if (curTab.toggle.value) {
						selectedButton = id;
						refillThingsPanel(true);
						fightEffectsPanel.hideDiffLabels();
				              }
				}
			});

			// The caption is top-pivoted at the lower half of the button sprite, so it sits under
			// the icon.
			tabButton.label.pivot = UIWidget.Pivot.Top;
			tabButton.label.transform.localPosition = new Vector3(0, -tabButton.sprite.height / 2);

            footerView.addDragScrollView(tabButton.gameObject);
		}

        footerView.reposition();
	}
	
	/// <summary>
	/// Rebuilds the list for the current tab. reset=true restores the first-page size to 8, and
	/// false keeps the count the caller set. Any previous selection is dropped because its row is
	/// about to be destroyed.
	/// </summary>
	private void refillThingsPanel (bool reset)
	{
		if (reset) {
			count = 2 * ITEMS_PER_PAGE;
		}
		selectedSlotGo = null;
		
		if (refill) {
			stockView.clearAll();
		
			// forcing to clear items so that no item labels remain
			stockView.grid.transform.localPosition = new Vector3(- 1200, - 1000);
		}
		
		// The fight-effect panel is shown only on the inventory tab; Info hides it along with the
		// empty message.
		if (tabInventory) {		

			if (refill) {
				createOutfitSlots();
			} else {
				refill = true;
			}
		
			createFightEffects(_sm, panelScreen);
		} else {
			createInfoSlots();		
			if (_fightEffectPanel != null) {
				NGUITools.SetActive(_fightEffectPanel.gameObject, false);
			}

			emptyPanel.setVisible(false);
		}
	}
	
	/// <summary>
	/// Adds one row per stat in display order, then repositions the grid and adds a drag collider
	/// so the whole list scrolls.
	/// </summary>
	private void createInfoSlots () 
	{
        GameObject parent = stockView.grid.gameObject;

        CharacterState pers = CharacterState.Instance;
        UserState user = UserState.Instance;
		
		// race
		createInfoItem(parent, null, "Race:", pers.racename);
		
		// rank
        createInfoItem(parent, null, "Reputation:", user.Rank);
		
		// glory
        createInfoItem(parent, null, "Glory:", user.Glory);

		// voices
        createInfoItem(parent, null, "voices", user.Ratio);

        // Progress within the current level. Example: Experience 150, min 100, max 300 gives
        // 50*100/200 = 25, shown as "150/300 (25%)". The cast truncates toward zero.
        int experience = (int)((user.Experience - user.ExperienceMin) * 100f / (user.ExperienceMax - user.ExperienceMin));
        String experienceValue = user.Experience + "/" + user.ExperienceMax + " (" + experience + "%)";
        createInfoItem(parent, null, "Experience:", experienceValue);
		
		createInfoItem(parent, null, "Endurance:", pers.getEndurance() + "/" + pers.getEnduranceMax());
		
		createInfoItem(parent, null, "TournamentRate:", pers.tournament);	

        // Combat stat rows carry the matching fight-effect icon; the other rows pass null and get
        // no icon.
        String sprite = "a1_fight-effect-health";
        createInfoItem(parent, sprite, "Health:", pers.hitmax.ToString());

        sprite = "a1_fight-effect-damage";
        createInfoItem(parent, sprite, "Damage:", pers.lossesMin + ".." + pers.lossesMax);

        sprite = "a1_fight-effect-accuracy";
        createInfoItem(parent, sprite, "Accuracy:", (pers.attackMin + ".." + pers.attackMax));

        sprite = "a1_fight-effect-armour";
        createInfoItem(parent, sprite, "Armour:", pers.absorbent.ToString());

        sprite = "a1_fight-effect-dodge";
        createInfoItem(parent, sprite, "Dodge:", (pers.protectionMin + ".." + pers.protectionMax));

        sprite = "a1_fight-effect-stunning";
        createInfoItem(parent, sprite, "Stunning:", (pers.critMin + ".." + pers.critMax));

        sprite = "a1_fight-effect-block";
        createInfoItem(parent, sprite, "Block:", pers.block.ToString());

        createInfoItem(parent, null, "WinBot:", pers.winbot);
        createInfoItem(parent, null, "WinPlayer:", pers.winplayer);

        createInfoItem(parent, null, "GameAge:", pers.age);

        stockView.reposition();
        stockView.addDragCollider();
	}
	
	/// <summary>
	/// Lays out one stat row: an optional icon at the left, the localized caption after it, and the
	/// raw value starting at the cell's horizontal midpoint.
	/// </summary>
	private void createInfoItem (GameObject _parent, string _spriteName, string _labelLeft, string _labelRight) 
	{
        GameObject child = NGUITools.AddChild(_parent);
        child.name = "gridInfo";

        int labelLeftPivot = (int)stockView.grid.cellWidth / 2;

        //left sprite
        if (_spriteName != null) {

            UISprite ico = ScreenUtils.addSprite(child, "ico", _spriteName, UIWidget.Pivot.Left);

            // left label with localization
            UILabel fastForceText = ScreenUtils.addLabelLocalized(child, "labelLeft", infoItemLeftStyle, _labelLeft,
                UIWidget.Pivot.Left, labelLeftPivot, 0, 1);
            // With an icon present, the caption is shifted right by the icon width so the two do
            // not overlap.
            fastForceText.transform.localPosition = new Vector3(ico.width, 0);
        } else {

            // left label with localization
            UILabel fastForceText = ScreenUtils.addLabelLocalized(child, "labelLeft", infoItemLeftStyle, _labelLeft,
                UIWidget.Pivot.Left, labelLeftPivot, 0, 1);
        }
			
		// right label without localization
        UILabel fastForceValue = ScreenUtils.addLabel(child, "labelRight", infoItemRightStyle, _labelRight,
            UIWidget.Pivot.Left, 1);

        fastForceValue.transform.localPosition = new Vector3(stockView.grid.cellWidth / 2, 0);
	}
	
	/// <summary>
	/// Builds the fight-effect panel only on the first call; later calls just reactivate the
	/// existing panel and return.
	/// </summary>
	private void createFightEffects (ScreenManager _sm, UIPanel uipanel) 
	{
		if (_fightEffectPanel == null) {
            _fightEffectPanel = ScreenUtils.addPanel(uipanel.gameObject, "fightEffects", -1);
        } else {

			NGUITools.SetActive(_fightEffectPanel.gameObject, true);
			return;
		
		}
		
		// fight effects
		
		int labelLeftPivotX, labelRightPivotX, labelPivotY, 
            boxWidth, upDiff, boxHeight, lineHeight;
		float rightMulti;
		
		if (_sm.gSize == GSize.G480) {
            labelLeftPivotX = ScaleUtils.scaledPosition(10);
            labelRightPivotX = ScaleUtils.scaledPosition(94);
            labelPivotY = -ScaleUtils.scaledPosition(18);

            boxWidth = ScaleUtils.scaledPosition(140);
            // Room for eight label rows above the bottom pivot: eight times the per-row offset.
            upDiff = - labelPivotY * 8;
            boxHeight = ScaleUtils.scaledPosition(138);
            lineHeight = ScaleUtils.scaledPosition(19);

            rightMulti = 6.4f;
		} else {
            labelLeftPivotX = ScaleUtils.scaledPosition(18);
            labelRightPivotX = ScaleUtils.scaledPosition(110);
            labelPivotY = -ScaleUtils.scaledPosition(26);

            boxWidth = ScaleUtils.scaledPosition(233);
            upDiff = -labelPivotY * 8;
            boxHeight = ScaleUtils.scaledPosition(230);
            lineHeight = ScaleUtils.scaledPosition(26);

            rightMulti = 7.7f;
		}

        fightEffectsPanel = new FightEffectsPanel(uipanel.gameObject, fightEffectStyle,
            labelLeftPivotX, labelRightPivotX, boxWidth, upDiff, UIWidget.Pivot.BottomLeft, rightMulti, labelPivotY, boxHeight, lineHeight,
            true, true);
	}
	
	/// <summary>
	/// Chooses the item list for the selected category. An empty list shows the category's message;
	/// otherwise action is bound to page through the list and the first page loads with the current
	/// count.
	/// </summary>
	private void createOutfitSlots ()
	{
		List<PacketThing> things;
		
		if (selectedButton == REPAIR_TAB) {
            // The repair view shows worn items followed by the items repaired during this visit.
            things = CharacterState.Instance.getWornThings();
            things.AddRange(wornThings);
        } else {
            // Footer index 1..10 maps to group 0..9, because index 0 is the repair view.
            things = CharacterState.Instance.getThings(selectedButton - 1);            
		}
		
		if (things == null || things.Count == 0) {                     
			hasMore = false;
			string emptyText = Localization.Get (emptyTabs [selectedButton]);
			emptyPanel.setText(emptyText);
			emptyPanel.setVisible(true);
		} else {
            // paging
            curIndex = 0;
            hasMore = true;
            
		    // A fresh list for each category, so only rows built from here on register their worn
		    // labels.
		    wearedPairs = new List<KeyValuePair<PacketThing, UILabel>>();

            // action reads curIndex and count when it runs, so each call continues from where the
            // last page stopped.
            action = delegate()
            {
                createOutfitSlots(things, curIndex, count);
                requestSend = false;
            };
            action();
	
			emptyPanel.setVisible(false);
		
			// After the first page, each later page adds ITEMS_PER_PAGE rows.
			count = ITEMS_PER_PAGE;
		}
	}
	
	/// <summary>
	/// Adds rows for things[start .. start+count-1], clamped to the list end, and moves curIndex
	/// past them. Example: 10 items, start 8, count 4 adds rows 8 and 9, sets curIndex to 10 and
	/// hasMore to false.
	/// </summary>
	private void createOutfitSlots (List<PacketThing> things, int start, int count)
	{
		int end = start + count;
		curIndex = end < things.Count ? end : things.Count; 
		
		for (int i = start; i < end && i < things.Count; i++) {
				PacketThing _thing = things [i];
				createOutfitItemButton(_thing);
		}
		
		// The first page uses the full reset. Later pages only reposition the grid and refresh the
		// scrollbars, so the scroll position is kept.
		if (start == 0) {
                stockView.reposition();
        } else {
            stockView.grid.Reposition();
            stockView.scrollView.UpdateScrollbars(true);
        }


		hasMore = curIndex < things.Count;
	}

	private void createOutfitItemButton (PacketThing _thing)
	{
        GameObject button = NGUITools.AddChild(stockView.grid.gameObject);
        button.name = "item";

        createOutfitItemButton(button, _thing);
	}
	
	/// <summary>
	/// Builds one item row from two children. The left info tile holds a frame, slot, image and
	/// "Info" caption and opens the item screen. The right panel holds the name, bar, style, level,
	/// quantity and action button. Both children register as drag areas, so the list still scrolls
	/// when dragged from them.
	/// </summary>
	public void createOutfitItemButton(GameObject button, PacketThing _thing)
	{
        PacketThingType type = ThingTypeManager.Instance.getType(_thing.typeId);

        GameObject info = NGUITools.AddChild(button);
        info.name = "info";
        info.transform.localPosition = new Vector3(coord.x1, 0, 0);

        GameObject infoSprite = ScreenUtils.addSlicedSprite(info, "item", "a1_button-scale",
          coord.w, coord.h, UIWidget.Pivot.Center).gameObject;

        infoSprite = ScreenUtils.addSprite(info, "item", "a1_item-slot", UIWidget.Pivot.Center, 1).gameObject;
        infoSprite.transform.localPosition = new Vector3(0, coord.y1);

        UILabel infoLabel = ScreenUtils.addLabelLocalized(info, "item", outfitItemInfoStyle, "Info", UIWidget.Pivot.Top);
        infoLabel.transform.localPosition = new Vector3(0, coord.y2);
			
		// The item image is added only when the type names one; its sprite name is that value with
		// an "a4_" prefix.
		if (type.shopItem != null && type.shopItem.Length > 0)	{
            infoSprite = ScreenUtils.addSprite(info, "item-image", "a4_" +  type.shopItem, UIWidget.Pivot.Center, 2).gameObject;
            infoSprite.transform.localPosition = new Vector3(0, coord.y1, -2);
		}

        OnClickAction oca = info.AddComponent<OnClickAction>();
        oca.action = delegate()
        {
            ScreenShopItem.show(_thing, _thing.getThingType(), null);
        };

        stockView.addDragScrollView(info);
			
        GameObject panel = NGUITools.AddChild(button);
        panel.name = "button";
        panel.transform.localPosition = new Vector3(coord.x2, 0, 0);
			
		bool wearable = CharacterState.Instance.isThingWeared (_thing);
			
        UISprite slot = ScreenUtils.addSlicedSprite(panel, "sprite", "a1_slot", coord.slotWidth, coord.slotHeight, UIWidget.Pivot.Center);
        var slotGo = slot.gameObject;

		// Name
        UILabel nameText = ScreenUtils.addLabel(panel, "label", outfitItemNameStyle, type.name, UIWidget.Pivot.TopLeft);
        nameText.transform.localPosition = new Vector3(coord.x3, coord.y3);
			
		// Durability
		int durCur = type.durabilityMax;
		int durMax = type.initValue;

        ProgressBarControl pbc = null;
			
       	if (durCur > 0) {
            pbc = ScreenUtils.addProgressBar(panel, "a1_progressbar-border-thin-small", coord.barWidth, coord.barHeight, 2, "a1_progressbar-durability", 
                UIProgressBar.FillDirection.LeftToRight, 1.0f *_thing.durabilityCurrent / durCur, 
                outfitItemBarStyle, _thing.durabilityCurrent + " / " + durCur);
            pbc.gameObject.transform.localPosition = new Vector3(coord.x4, coord.y4);
        } else if (durMax > 0) {
            pbc = ScreenUtils.addProgressBar(panel, "a1_progressbar-border-thin-small", coord.barWidth, coord.barHeight, 2, "a1_progressbar-durability", 
                UIProgressBar.FillDirection.LeftToRight, 1.0f * _thing.value / durMax, 
                outfitItemBarStyle, _thing.value + " / " + durMax);
            pbc.gameObject.transform.localPosition = new Vector3(coord.x4, coord.y4);
        }

		//level
        nameText = ScreenUtils.addLabel(panel, "label", outfitItemLevelStyle,
            FormatUtils.formatStyle(type.style, type.color), UIWidget.Pivot.TopLeft);
        nameText.transform.localPosition = new Vector3(coord.x3, coord.y6);

        if (type.level > 0) {
            String levelValue = FormatUtils.localizeFormat("character_level1", type.level);
            nameText = ScreenUtils.addLabel(panel, "label", outfitItemLevelStyle, levelValue, UIWidget.Pivot.TopLeft);
            nameText.transform.localPosition = new Vector3(coord.x6, coord.y6);
        }

        if (_thing.numSameThings > 0) {
            String quantityText = FormatUtils.localizeFormat("quantity_format", _thing.numSameThings);
            nameText = ScreenUtils.addLabel(panel, "quantity", outfitItemLevelStyle, 
                quantityText, UIWidget.Pivot.Left);
            nameText.transform.localPosition = new Vector3(coord.x3, coord.y4);
        }
			
			
		// Weared
        if (!type.isQuestType()) {
			String text;
            // && binds tighter than ||, so this means repair when the item is broken (0 durability
            // with a positive max) or when on the repair view below max. Otherwise the label
            // follows the worn state.
            if (_thing.durabilityCurrent == 0 && type.durabilityMax > 0 || selectedButton == REPAIR_TAB 
                && _thing.durabilityCurrent < type.durabilityMax) {
                    text = Localization.Get ("repair");
			} else if (wearable) {
                    text = Localization.Get ("Unwear");
            } else {
                    text = Localization.Get ("Wear");
			}


            ImageButton2Control imb2c = ScreenUtils.addImageButton2Sprite(panel, "action", "a1_character_wear", "a1_character_unwear", UIWidget.Pivot.Center,
                null, outfitItemWearStyle, text, false, UIWidget.Pivot.Center, Vector3.zero);
            imb2c.gameObject.transform.localPosition = new Vector3(coord.x5, 0, -1);
            // The click stores this row in the selection fields and hands wearUnwearReapair to
            // checkInFightConstrain.
            imb2c.button.addClickEvent(delegate()
            {
                selectedThing = _thing;
                selectedLabel = imb2c.label;
                selectedProgressBar = pbc;
                checkInFightConstrain(wearUnwearReapair);
            });

			// Rows whose level is above the user's level are drawn disabled.
			if (UserState.Instance.Level < type.level) {
                imb2c.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
			}

			// Worn rows are registered so that a later unwear can flip their label back to Wear.
			if (wearable) {
				addWearedPair (_thing, imb2c.label);
			}
		}
			
		// short info
        OnClickAction button2Action = panel.AddComponent<OnClickAction>();
        // Clicking toggles the row's selection. A new row gets the selected slot sprite, shows
        // stat differences if it is neither worn nor a quest item, and previews its armour.
        // Clicking the selected row again clears all three.
        button2Action.action = delegate() {
            if (selectedSlotGo != null) {
                setSpriteName(selectedSlotGo, "a1_slot");
            }
            if (selectedSlotGo != slotGo) {
                selectedSlotGo = slotGo;
                setSpriteName(slotGo, "a1_slot-selected");
                if (!CharacterState.Instance.isThingWeared(_thing) && !type.isQuestType()) {
                    fightEffectsPanel.updateDiffLabels(type);
                } else {
                    fightEffectsPanel.hideDiffLabels();
                }

                showModelArmour(type);
            } else {
                selectedSlotGo = null;
                fightEffectsPanel.hideDiffLabels();
                showModelArmour(null);
            }
        };

        stockView.addDragScrollView(panel);
	}
	
	private void addWearedPair (PacketThing thing, UILabel label) 
	
	{
		wearedPairs.Add(new KeyValuePair<PacketThing, UILabel>(thing, label) );
	}
	
	/// <summary>
	/// Finds the first registered pair whose item is no longer worn, sets its label to Wear and
	/// removes the pair. The loop stops there, so each call changes at most one label.
	/// </summary>
	public void updateWearedPairs (CharacterState pers) 
	{
		for(int i = 0; i < wearedPairs.Count; i++) {
		
			var pair = wearedPairs[i];
		
			if (!pers.isThingWeared(pair.Key)) {
				pair.Value.text = Localization.Get ("Wear");
				wearedPairs.RemoveAt(i);
				break;
			}
		}
	}
	
	private void setSpriteName(GameObject slotGo, String spriteName)
	{
        UISprite slotSprite = slotGo.GetComponent<UISprite>();
		slotSprite.spriteName = spriteName;
	}
	
	/// <summary>
	/// Stops coroutines and destroys the 3D model. If anything was worn or removed during this
	/// visit, it sends the worn ids, then runs the base handling.
	/// </summary>
	public override void onBackPressed ()
	{
		ScreenManager.Instance.StopAllCoroutines();
		if (object3d != null) {
			GameObject.Destroy(object3d);
			object3d = null;
		}
		
		if (wearedChanged) {
			NetworkManagerAsync.instance.sendThingWeared(CharacterState.Instance.getWearedIds());
		}
		
		base.onBackPressed();
	}
	
   	/// <summary>
   	/// Acts on the row captured by the last button click. Repair cases open the repair dialog,
   	/// whose callback refreshes the bar and, on the repair view, the label and wornThings.
   	/// Otherwise it toggles the worn state, updates labels, sends the worn ids, refreshes fight
   	/// effects and max health, and marks the visit as changed.
   	/// </summary>
   	private void wearUnwearReapair ()
   	{
		PacketThingType type = ThingTypeManager.Instance.getType(selectedThing.typeId);
		int durability = type.durabilityMax;
		
		if (selectedThing.durabilityCurrent == 0 && type.durabilityMax > 0 || selectedButton == REPAIR_TAB && 
			selectedThing.durabilityCurrent < type.durabilityMax) {
                ScreenMsgBox.showRepairDialog(selectedThing, 
					type,
                    delegate {
						// Runs after the dialog's repair and reads durabilityCurrent again, e.g.
						// 60 of 60 fills the bar to 1.0.
						selectedProgressBar.slider.value = 1.0f * selectedThing.durabilityCurrent / durability;
						selectedProgressBar.label.text = selectedThing.durabilityCurrent + " / " + durability;
						if (selectedButton == REPAIR_TAB) {
							bool wearable = CharacterState.Instance.isThingWeared (selectedThing);
							if (wearable) {
                                selectedLabel.text = Localization.Get("Unwear");
							} else {
                                selectedLabel.text = Localization.Get("Wear");
							}
							
							// Keeps the repaired item in the repair view's list when that list is
							// rebuilt.
							wornThings.Add(selectedThing);
						}

                    } );
		} else {
			
		CharacterState pers = CharacterState.Instance;
			// state changed
		if (pers.isThingWeared (selectedThing)) {
			// After unwearing, updateWearedPairs finds the first registered pair that is no longer
			// worn and relabels it Wear.
			pers.unwear (selectedThing);
			
			updateWearedPairs(pers);
			
			if (selectedSlotGo != null){
                setSpriteName(selectedSlotGo, "a1_slot");
			    selectedSlotGo = null;
			}

                NetworkManagerAsync.instance.sendThingWeared(CharacterState.Instance.getWearedIds());
		} else {
			// If wearing displaces another registered item, updateWearedPairs resets that item's
			// label before this row's label is registered.
			pers.wear (selectedThing);
			
            selectedLabel.text = Localization.Get("Unwear");
				
			if (selectedSlotGo != null) {
                setSpriteName(selectedSlotGo, "a1_slot");
				selectedSlotGo = null;
			}
			
                updateWearedPairs(pers);
                addWearedPair(selectedThing, selectedLabel);

                NetworkManagerAsync.instance.sendThingWeared(CharacterState.Instance.getWearedIds());
            }
			
			fightEffectsPanel.updateFightEffects ();

            fightEffectsPanel.hideDiffLabels();
            showModelArmour(null);

			// Wearing or removing an item can change hitmax, so max health is copied into
			// UserState and the shared display is refreshed.
			UserState.Instance.HealthMax = CharacterState.Instance.hitmax;
			ScreenParent.updateHealthMax ();

			fightEffectsPanel.hideDiffLabels();
			wearedChanged = true;
		}
   	}
   	
	/// <summary>
	/// Makes the next build open on the repair view. Call it before show, because footerButtons and
	/// createOutfitSlots read selectedButton.
	/// </summary>
	public void startFromRepair() 
	{
  		selectedButton = REPAIR_TAB;
   	}

	public override void hide (ScreenManager sm)
	{
			base.hide(sm);
			SceneObject.destroy();
	}

	/// <summary>
	/// Offsets for item rows per size class: slot and bar sizes, info tile size (w, h), and the x/y
	/// positions used in createOutfitItemButton. Every value passes through
	/// ScaleUtils.scaledPosition.
	/// </summary>
	private struct Coords
	{
		public int slotWidth, slotHeight, barWidth, barHeight, w, h;
		public int y1, y2, y3, y4, y6;
		public int x1, x2, x3, x4, x5, x6;
		
		public Coords (GSize gSize) 
		{
				if (gSize == GSize.G480) {
						slotWidth = ScaleUtils.scaledPosition (243);
						slotHeight = ScaleUtils.scaledPosition (58);
						barWidth = ScaleUtils.scaledPosition (88);
						barHeight = ScaleUtils.scaledPosition (12);

						w = ScaleUtils.scaledPosition (50);
						h = ScaleUtils.scaledPosition (58);
									
						y1 = ScaleUtils.scaledPosition(5);
						y2 = - ScaleUtils.scaledPosition(13);
						
						x1 = - ScaleUtils.scaledPosition(122);
						x2 = ScaleUtils.scaledPosition(25);

						y3 = ScaleUtils.scaledPosition(22);
						y4 = ScaleUtils.scaledPosition(0);
						y6 = - ScaleUtils.scaledPosition(8);

						x3 = - ScaleUtils.scaledPosition(112);
						x4 = - ScaleUtils.scaledPosition(68);
						x5 = ScaleUtils.scaledPosition(76);
						x6 = - ScaleUtils.scaledPosition(30);
				} else {
						slotWidth = ScaleUtils.scaledPosition (375);
						slotHeight = ScaleUtils.scaledPosition (92);
						barWidth = ScaleUtils.scaledPosition (119);
						barHeight = ScaleUtils.scaledPosition (18);

						w = ScaleUtils.scaledPosition (73);
						h = ScaleUtils.scaledPosition (92);

						y1 = ScaleUtils.scaledPosition(6);
						y2 = - ScaleUtils.scaledPosition(25);
						
						x1 = - ScaleUtils.scaledPosition(220);
						x2 = ScaleUtils.scaledPosition(5);

                        y3 = ScaleUtils.scaledPosition(37);
						y4 = ScaleUtils.scaledPosition(6);
						y6 = - ScaleUtils.scaledPosition(6);

						x3 = - ScaleUtils.scaledPosition(168);
						x4 = - ScaleUtils.scaledPosition(108);
						x5 = ScaleUtils.scaledPosition(120);
						x6 = - ScaleUtils.scaledPosition(40);
                }
                
		}
	}
	
	
}
