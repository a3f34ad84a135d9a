/*
 * Builds and runs the clan screen: a singleton that creates its widgets once per show and then
 * rebuilds only the content area whenever a tab changes. show picks font styles for the small
 * (G480) or large layout and calls create, which builds the frame and the fixed buttons through
 * createButtons, then fills the content through filter. filter clears the children of the
 * background sprite and any previous scroll view, then calls one of fillLand, fillLst or
 * fillTotem, or builds the treasury labels inline. Clan data is read from ClanManager and updated
 * locally before each network request, so the rebuilt widgets show the change at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenClan : ScreenParent
{
	/// <summary>
	/// Tab order matches the indexes of the buttons array (LAND 0, LIST 1, TREASURY 2, TOTEM 3),
	/// because setFilterActive is called with the enum cast to int.
	/// </summary>
	private enum Tab
	{
		LAND,
		LIST,
		TREASURY,
		TOTEM
	}

	/// <summary>
	/// Links one foreman toggle in the member list to its two icon objects and to the member it
	/// assigns, so the toggles can be dimmed or restored as a group when the master limit is
	/// reached or left.
	/// </summary>
	private struct ForemanTab
	{
		public TabControl control;

		public GameObject spriteGo;

		public GameObject spriteActiveGo;

		public PacketClanUser member;
	}

	/// <summary>
	/// Tab whose content filter builds next; static show resets it to LIST, and showTab changes it.
	/// </summary>
	private Tab activeTab;

	/// <summary>
	/// Scroll view for the current tab; null on the treasury tab and after hide, which tells filter
	/// there is nothing to destroy.
	/// </summary>
	private ScrollView view;

	/// <summary>
	/// Content frame; each tab's widgets are created under it, so destroying its children clears
	/// the previous tab.
	/// </summary>
	private UISprite background;

	private Style style;

	private Style locationStyle;

	private Style titleStyle;

	private Style buttonLeftStyle;

	private Style buttonBottomStyle;

	private Style buttonRatingStyle;

	/// <summary>
	/// Tab buttons in Tab enum order, filled by createButtons and restyled by setFilterActive.
	/// </summary>
	private ImageButtonControl[] buttons = new ImageButtonControl[4];

	private ClanManager clan;

	private ImageButtonControl leaveButton;

	private ImageButtonControl cancelLeaveButton;

	/// <summary>
	/// Number of members with MASTER status, counted in fillLst and kept current by the foreman
	/// toggle handler so it can be compared with clan.MaxMastersCount.
	/// </summary>
	private int foremanCount;

	/// <summary>
	/// Foreman toggles of the current member list; recreated by every fillLst call.
	/// </summary>
	private List<ForemanTab> foremanTabs;

	private UILabel purseLabel;

	private ImageButtonControl purseButton;

	private ImageButtonControl buyTotemButton;

	/// <summary>
	/// The single instance that the static show and other screens use.
	/// </summary>
	private static readonly ScreenClan _instance = new ScreenClan();

	public static ScreenClan Instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// Styles must be assigned before create runs, because create and filter pass them to every
	/// label they build; the large layout uses bigger font sizes for the same roles.
	/// </summary>
	public override void show(ScreenManager _sm)
	{
		screenName = Localization.Get("Clan");
		base.show(_sm);
		if (_sm.gSize == GSize.G480)
		{
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonLeftStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonBottomStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonRatingStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			locationStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		else
		{
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonLeftStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonBottomStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonRatingStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			locationStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		create(_sm);
	}

	/// <summary>
	/// Opens the screen on the member list. A nonzero LeaveServerTimestamp means a leave request is
	/// pending, so the dialog about the delayed leave is shown after the screen is up, with the
	/// stored timestamp converted first.
	/// </summary>
	public static void show()
	{
		Instance.activeTab = Tab.LIST;
		Instance.show(ScreenManager.Instance);
		long leaveServerTimestamp = Instance.clan.LeaveServerTimestamp;
		if (leaveServerTimestamp != 0L)
		{
			ScreenMsgBox.showDelayedClanLeftDialog(TimeConverter.fromJavaTimestamp(leaveServerTimestamp));
		}
	}

	/// <summary>
	/// Clearing view keeps the next filter call from destroying a scroll view that belonged to the
	/// screen just hidden.
	/// </summary>
	public override void hide(ScreenManager sm)
	{
		base.hide(sm);
		view = null;
	}

	public override void onBackPressed()
	{
		ScreenLocation.Instance.show(ScreenManager.Instance);
	}

	/// <summary>
	/// Builds the frame once per show: panel, help button, clan name and background. The background
	/// must exist before createButtons and filter run, since filter anchors all tab content to it.
	/// sizeOffset holds the background's edge offsets for the chosen screen size.
	/// </summary>
	private void create(ScreenManager _sm)
	{
		UIPanel panel = _sm._panel;
		GSize gSize = _sm.gSize;
		clan = ClanManager.Instance;
		int clanNameY;
		int helpX;
		int helpY;
		Vector4 sizeOffset;
		if (gSize == GSize.G480)
		{
			clanNameY = -ScaleUtils.scaledPosition(45);
			helpX = ScaleUtils.scaledPosition(33);
			helpY = -ScaleUtils.scaledPosition(60);
			sizeOffset = ScaleUtils.scaledVector(new Vector4(-83f, 150f, 67f, -15f));
		}
		else
		{
			clanNameY = -ScaleUtils.scaledPosition(90);
			helpX = ScaleUtils.scaledPosition(31);
			helpY = -ScaleUtils.scaledPosition(78);
			sizeOffset = ScaleUtils.scaledVector(new Vector4(-113f, 220f, 111f, -30f));
		}
		UIPanel screenPanel = ScreenUtils.addPanel(panel.gameObject, "panel");
		screenPanel.depth = 1;
		panelScreen = screenPanel;
		ImageButton2Control helpButton = ScreenUtils.addImageButton2Sprite(screenPanel.gameObject, "help", "a1_help-bg", "a1_help-bg-selected", "a1_help-icon", Vector3.zero);
		helpButton.sprite.depth = 1;
		helpButton.sprite2.depth = 2;
		ScreenUtils.setPosition(helpButton.gameObject, UIWidget.Pivot.TopLeft, new Vector3(helpX, helpY));
		// The help button opens the support page for clans.
		helpButton.button.addClickEvent(delegate
		{
			ScreenSupportItem.Instance.setContent("Clans", "support_clan");
			ScreenSupportItem.Instance.show(_sm);
		});
		UILabel clanNameLabel = ScreenUtils.addLabel(screenPanel.gameObject, "clanName", titleStyle, clan.Name, UIWidget.Pivot.Center);
		clanNameLabel.transform.localPosition = new Vector3(0f, clanNameY);
		// The collider on the background stops clicks from reaching widgets behind the panel.
		UISprite sprite = background = ScreenUtils.addSlicedSprite(panelScreen.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
		AnchorsUtils.unified(sprite, panelScreen.transform, sizeOffset);
		NGUITools.AddWidgetCollider(sprite.gameObject);
		createButtons(screenPanel.gameObject, gSize);
		filter(gSize);
	}

	/// <summary>
	/// Places the fixed controls: the rating button at the top right, the column of tab buttons
	/// plus the buy-totem button on the left, and a row of bottom-right buttons (leave or cancel
	/// leave, robberies, chat). Ends by highlighting the active tab button.
	/// </summary>
	private void createButtons(GameObject _parent, GSize gSize)
	{
		int buttonWidth;
		int buttonHeight;
		int rightMargin;
		int bottomMargin;
		int ratingButtonWidth;
		int ratingButtonHeight;
		Vector3 offset;
		Vector3 ratingOffset;
		if (gSize == GSize.G480)
		{
			buttonWidth = ScaleUtils.scaledPosition(132);
			buttonHeight = ScaleUtils.scaledPosition(42);
			rightMargin = ScaleUtils.scaledPosition(70);
			bottomMargin = ScaleUtils.scaledPosition(40);
			ratingButtonWidth = ScaleUtils.scaledPosition(127);
			ratingButtonHeight = ScaleUtils.scaledPosition(31);
			offset = ScaleUtils.scaledVector(new Vector3(81f, -90f));
			ratingOffset = ScaleUtils.scaledVector(new Vector3(-78f, -68f));
		}
		else
		{
			buttonWidth = ScaleUtils.scaledPosition(185);
			buttonHeight = ScaleUtils.scaledPosition(64);
			rightMargin = ScaleUtils.scaledPosition(123);
			bottomMargin = ScaleUtils.scaledPosition(70);
			ratingButtonWidth = ScaleUtils.scaledPosition(197);
			ratingButtonHeight = ScaleUtils.scaledPosition(38);
			offset = ScaleUtils.scaledVector(new Vector3(122f, -110f));
			ratingOffset = ScaleUtils.scaledVector(new Vector3(-130f, -94f));
		}
		// The rating button shows the clan rating and opens the top list at this clan.
		ImageButtonControl imageButtonControl = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", ratingButtonWidth, ratingButtonHeight, buttonRatingStyle, FormatUtils.localizeFormat("rating_format", clan.Rating), false);
		imageButtonControl.uisprite.depth = 2;
		imageButtonControl.label.depth = 3;
		ScreenUtils.addAnchorWithPixelOffset(imageButtonControl.gameObject, null, ratingOffset, UIAnchor.Side.TopRight);
		imageButtonControl.button.addClickEvent(delegate
		{
			ScreenTop.showMyClan();
		});
		// The tab buttons hang under an anchored holder and an offset child, so the whole column
		// moves together.
		GameObject buttonsGo = NGUITools.AddChild(_parent);
		buttonsGo.name = "buttons";
		ScreenUtils.addAnchor(buttonsGo, null);
		GameObject offsetGo = NGUITools.AddChild(buttonsGo);
		offsetGo.name = "Offset";
		offsetGo.transform.localPosition = offset;
		// The first button's centre is half a button height below the offset, and each later
		// button sits one full height lower. With a large layout height of 64 before scaling, the
		// centres fall at -32, -96, -160, -224 and -288 for the totem purchase button.
		int buttonY = -buttonHeight / 2;
		imageButtonControl = ScreenUtils.addImageSlicedButton(offsetGo, "item", "a1_button-scale", "a1_button-scale-selected", buttonWidth, buttonHeight, buttonLeftStyle, "property");
		imageButtonControl.gameObject.transform.localPosition = new Vector3(0f, buttonY);
		buttons[0] = imageButtonControl;
		imageButtonControl.button.addClickEvent(delegate
		{
			showTab(Tab.LAND);
		});
		buttonY -= buttonHeight;
		imageButtonControl = ScreenUtils.addImageSlicedButton(offsetGo, "item", "a1_button-scale", "a1_button-scale-selected", buttonWidth, buttonHeight, buttonLeftStyle, "list");
		imageButtonControl.gameObject.transform.localPosition = new Vector3(0f, buttonY);
		buttons[1] = imageButtonControl;
		imageButtonControl.button.addClickEvent(delegate
		{
			showTab(Tab.LIST);
		});
		buttonY -= buttonHeight;
		imageButtonControl = ScreenUtils.addImageSlicedButton(offsetGo, "item", "a1_button-scale", "a1_button-scale-selected", buttonWidth, buttonHeight, buttonLeftStyle, "treasury");
		imageButtonControl.gameObject.transform.localPosition = new Vector3(0f, buttonY);
		buttons[2] = imageButtonControl;
		imageButtonControl.button.addClickEvent(delegate
		{
			showTab(Tab.TREASURY);
		});
		buttonY -= buttonHeight;
		imageButtonControl = ScreenUtils.addImageSlicedButton(offsetGo, "item", "a1_button-scale", "a1_button-scale-selected", buttonWidth, buttonHeight, buttonLeftStyle, "totem");
		imageButtonControl.gameObject.transform.localPosition = new Vector3(0f, buttonY);
		buttons[3] = imageButtonControl;
		imageButtonControl.button.addClickEvent(delegate
		{
			showTab(Tab.TOTEM);
		});
		buttonY -= buttonHeight;
		// The buy-totem button gets its text from updateTotemButton and is shown only by filter on
		// the totem tab for the clan head.
		buyTotemButton = ScreenUtils.addImageSlicedButton(offsetGo, "item", "a1_button-scale", "a1_button-scale-selected", buttonWidth, buttonHeight, buttonLeftStyle, string.Empty, false);
		buyTotemButton.gameObject.transform.localPosition = new Vector3(0f, buttonY);
		buyTotemButton.button.addClickEvent(showBuyTotemDialog);
		// The leave and re-enter buttons share one position; updateLeaveButtons keeps exactly one
		// of them active.
		leaveButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", buttonWidth, buttonHeight, buttonBottomStyle, "leave_clan");
		ScreenUtils.setPosition(leaveButton.gameObject, UIWidget.Pivot.BottomRight, new Vector3(-rightMargin, bottomMargin));
		leaveButton.button.addClickEvent(delegate
		{
			ScreenMsgBox.showLeaveClanDialog(clanLeft);
		});
		cancelLeaveButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", buttonWidth, buttonHeight, buttonBottomStyle, "reenter_clan");
		ScreenUtils.setPosition(cancelLeaveButton.gameObject, UIWidget.Pivot.BottomRight, new Vector3(-rightMargin, bottomMargin));
		cancelLeaveButton.button.addClickEvent(clanLeftCancel);
		updateLeaveButtons();
		// Each further bottom button is shifted left by one more button width from the right
		// margin, so robberies sits one width left of leave and chat two widths left.
		int leftShift = buttonWidth;
		imageButtonControl = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", buttonWidth, buttonHeight, buttonBottomStyle, "Robberies");
		ScreenUtils.setPosition(imageButtonControl.gameObject, UIWidget.Pivot.BottomRight, new Vector3(-rightMargin - leftShift, bottomMargin));
		imageButtonControl.button.addClickEvent(delegate
		{
			// The robbery screen opens through checkInTournamentAndFightConstrain, which receives
			// showRobberyScreen as the action to run.
			checkInTournamentAndFightConstrain(showRobberyScreen);
		});
		leftShift += buttonWidth;
		imageButtonControl = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", buttonWidth, buttonHeight, buttonBottomStyle, "Chat");
		ScreenUtils.setPosition(imageButtonControl.gameObject, UIWidget.Pivot.BottomRight, new Vector3(-rightMargin - leftShift, bottomMargin));
		imageButtonControl.button.addClickEvent(ScreenChat.showClan);
		// The chat icon is anchored to the left side of the chat button's label so it follows the
		// label's text.
		GameObject chatIcon = ScreenUtils.addSprite(imageButtonControl.gameObject, "a2_chat", "a1_button-chat", UIWidget.Pivot.Right, 2).gameObject;
		ScreenUtils.addAnchor(chatIcon, imageButtonControl.label.gameObject, Vector2.zero, UIAnchor.Side.Left);
		// Marks the tab button that matches activeTab right after the buttons exist; filter does
		// not do this itself.
		setFilterActive((int)activeTab);
	}

	private void showRobberyScreen()
	{
		ScreenClanRobbery.Instance.show(ScreenManager.Instance);
	}

	/// <summary>
	/// Runs after the leave dialog is confirmed: the local clan id is cleared, the previous screen
	/// is shown, and the leave request is sent with false.
	/// </summary>
	private void clanLeft()
	{
		clan.Id = 0;
		ScreenManager.Instance.showPreviousScreen();
		NetworkManagerAsync.instance.sendClanLeave(false);
	}

	/// <summary>
	/// Cancels a pending leave: clearing the timestamp brings back the leave button through
	/// updateLeaveButtons, and the request is sent with true.
	/// </summary>
	private void clanLeftCancel()
	{
		clan.LeaveServerTimestamp = 0L;
		updateLeaveButtons();
		NetworkManagerAsync.instance.sendClanLeave(true);
	}

	/// <summary>
	/// A zero timestamp means no leave is pending, so the leave button shows; any other value shows
	/// the re-enter button instead.
	/// </summary>
	private void updateLeaveButtons()
	{
		bool canLeave = clan.LeaveServerTimestamp == 0L;
		NGUITools.SetActive(leaveButton.gameObject, canLeave);
		NGUITools.SetActive(cancelLeaveButton.gameObject, !canLeave);
	}

	/// <summary>
	/// The order matters: activeTab must be set before filter reads it, and setFilterActive
	/// restyles the buttons to match.
	/// </summary>
	private void showTab(Tab tab)
	{
		activeTab = tab;
		setFilterActive((int)activeTab);
		filter(ScreenManager.Instance.gSize);
	}

	/// <summary>
	/// The chosen button loses its collider so it cannot be pressed again and shows the selected
	/// sprite; every other button is reset to clickable and normal. cur is a Tab value cast to int.
	/// </summary>
	private void setFilterActive(int cur)
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			ImageButtonControl imageButtonControl = buttons[i];
			if (i == cur)
			{
				imageButtonControl.gameObject.GetComponent<BoxCollider>().enabled = false;
				imageButtonControl.uisprite.spriteName = "a1_button-scale-selected";
			}
			else
			{
				imageButtonControl.gameObject.GetComponent<BoxCollider>().enabled = true;
				imageButtonControl.uisprite.spriteName = "a1_button-scale";
			}
		}
	}

	/// <summary>
	/// Rebuilds the content area for activeTab. The old content is removed first: every child of
	/// background, and the old scroll view's panel and scroll bar. The treasury tab gets no scroll
	/// view, so view stays null while it is shown.
	/// </summary>
	private void filter(GSize gSize)
	{
		// Buying totems is offered only on the totem tab and only when the user is the clan head;
		// the label is updated before the button is shown.
		if (activeTab == Tab.TOTEM && clan.UserStatus == PacketClanUser.Status.HEAD)
		{
			updateTotemButton();
			NGUITools.SetActive(buyTotemButton.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(buyTotemButton.gameObject, false);
		}
		if (background != null)
		{
			// Children are removed one at a time from index 0 until none remain, which clears the
			// previous tab's items, headers and the empty-list panel.
			while (background.transform.childCount > 0)
			{
				NGUITools.Destroy(background.transform.GetChild(0).gameObject);
			}
		}
		if (view != null)
		{
			NGUITools.Destroy(view.panel.gameObject);
			NGUITools.Destroy(view.scrollBar.gameObject);
			view = null;
		}
		Vector2 padding;
		if (gSize == GSize.G480)
		{
			padding = ScaleUtils.scaledVector(new Vector2(100f, 0f));
		}
		else
		{
			padding = ScaleUtils.scaledVector(new Vector2(210f, 0f));
		}
		// The list and totem tabs put column headers above the table, so their scroll view starts
		// headerHeight lower than the land tab's, which has no header.
		if (activeTab != Tab.TREASURY)
		{
			int headerHeight = 0;
			switch (activeTab)
			{
			case Tab.LIST:
				if (gSize == GSize.G480)
				{
					headerHeight = ScaleUtils.scaledPosition(20);
				}
				else
				{
					headerHeight = ScaleUtils.scaledPosition(28);
				}
				break;
			case Tab.TOTEM:
				if (gSize == GSize.G480)
				{
					headerHeight = ScaleUtils.scaledPosition(20);
				}
				else
				{
					headerHeight = ScaleUtils.scaledPosition(28);
				}
				break;
			}
			view = ScreenUtils.addScrollView(panelScreen.gameObject, background.transform, new Vector4(0f - ScreenUtils.topLeft.y - headerHeight, 0f), 2, 1, UITable.Direction.Down, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Right);
			view.table.padding = padding;
		}
		// Holds this tab's non-scrolling widgets (headers, treasury labels, empty notice) under
		// the background, so the next filter call removes them with the other children.
		GameObject parent = NGUITools.AddChild(background.gameObject);
		parent.name = "item";
		switch (activeTab)
		{
		case Tab.LAND:
		{
			view.table.columns = 2;
			if (gSize == GSize.G480)
			{
				padding = ScaleUtils.scaledVector(new Vector2(210f, 0f));
			}
			else
			{
				padding = ScaleUtils.scaledVector(new Vector2(210f, 0f));
			}
			view.table.padding = padding;
			// With no lands, a notice is shown instead of the table.
			if (clan.Lands.Count == 0)
			{
				new EmptyPanel(parent, Localization.Get("empty_clan_lands"), style, background.gameObject);
			}
			else
			{
				fillLand(gSize);
			}
			break;
		}
		case Tab.LIST:
		{
			// Header positions for the member list: name and champion headers are offset from the
			// background's top-left, and the rating header from its top-right.
			int nameX;
			int championX;
			int ratingX;
			int delimiterHeight;
			if (gSize == GSize.G480)
			{
				nameX = ScaleUtils.scaledPosition(15);
				championX = ScaleUtils.scaledPosition(175);
				ratingX = -ScaleUtils.scaledPosition(0);
				delimiterHeight = ScaleUtils.scaledPosition(5);
			}
			else
			{
				nameX = ScaleUtils.scaledPosition(50);
				championX = ScaleUtils.scaledPosition(330);
				ratingX = -ScaleUtils.scaledPosition(10);
				delimiterHeight = ScaleUtils.scaledPosition(6);
			}
			view.table.columns = 1;
			view.table.padding = Vector2.zero;
			UILabel label = ScreenUtils.addLabelLocalized(parent, "name", titleStyle, "name", UIWidget.Pivot.TopLeft, 2);
			ScreenUtils.addAnchorWithPixelOffset(label.gameObject, background.gameObject, new Vector2(nameX, 0f - ScreenUtils.topLeft.y), UIAnchor.Side.TopLeft);
			label = ScreenUtils.addLabel(parent, "name", titleStyle, Localization.Get("champion"), UIWidget.Pivot.TopLeft, 2);
			ScreenUtils.addAnchorWithPixelOffset(label.gameObject, background.gameObject, new Vector2(championX, 0f - ScreenUtils.topLeft.y), UIAnchor.Side.TopLeft);
			label = ScreenUtils.addLabelLocalized(parent, "rating", titleStyle, "Raiting", UIWidget.Pivot.TopRight, 2);
			ScreenUtils.addAnchorWithPixelOffset(label.gameObject, background.gameObject, new Vector2(ratingX, 0f - ScreenUtils.topLeft.y), UIAnchor.Side.TopRight);
			// The delimiter spans the clip width of the view and is placed under the last header
			// label, which is the rating label at this point.
			GameObject delimiter = ScreenUtils.addSlicedSprite(parent, "a1_delimiter", "a1_delimiter", (int)view.panel.finalClipRegion.z, delimiterHeight, UIWidget.Pivot.Top, 2).gameObject;
			ScreenUtils.addAnchorWithPixelOffset(delimiter, background.gameObject, new Vector2(0f, 0f - ScreenUtils.topLeft.y - label.localSize.y), UIAnchor.Side.Top);
			fillLst(gSize);
			break;
		}
		case Tab.TREASURY:
		{
			// The treasury tab has no scroll view; its labels are chained by anchors. The purse
			// label sits at a fixed offset from the background's top, the fee label under it, and
			// the income label under the fee label.
			int purseX;
			int purseY;
			int purseButtonHeight;
			if (gSize == GSize.G480)
			{
				purseButtonHeight = ScaleUtils.scaledPosition(37);
				purseX = -ScaleUtils.scaledPosition(145);
				purseY = -ScaleUtils.scaledPosition(20);
			}
			else
			{
				purseButtonHeight = ScaleUtils.scaledPosition(37);
				purseX = -ScaleUtils.scaledPosition(245);
				purseY = -ScaleUtils.scaledPosition(40);
			}
			// purseLabel is kept in a field so addToTreasury can refresh the sum without
			// rebuilding the tab.
			UILabel label = purseLabel = ScreenUtils.addLabel(parent, "item", style, string.Empty, UIWidget.Pivot.Left);
			updatePurseLabel();
			ScreenUtils.addAnchorWithPixelOffset(label.gameObject, background.gameObject, new Vector2(purseX, purseY), UIAnchor.Side.Top);
			label = ScreenUtils.addLabel(parent, "item", style, FormatUtils.localizeFormat("clan_purse_fee_format", FormatUtils.formatGold(clan.TotemFeePrice)), UIWidget.Pivot.TopLeft);
			ScreenUtils.addAnchorWithPixelOffset(label.gameObject, purseLabel.gameObject, Vector2.zero, UIAnchor.Side.BottomLeft);
			UILabel gainLabel = ScreenUtils.addLabel(parent, "item", style, FormatUtils.localizeFormat("property_gain_format", FormatUtils.formatGold(clan.Rent)), UIWidget.Pivot.TopLeft);
			ScreenUtils.addAnchorWithPixelOffset(gainLabel.gameObject, label.gameObject, Vector2.zero, UIAnchor.Side.BottomLeft);
			// The add button is as wide as the background and centred on it; it opens a dialog
			// that passes the entered text to addToTreasury.
			purseButton = ScreenUtils.addImageSlicedButton(parent, "item", "a1_line", "a1_line-selected", background.width, purseButtonHeight, style, "add_to_treasury");
			purseButton.uisprite.depth = 2;
			purseButton.label.depth = 3;
			ScreenUtils.addAnchorWithPixelOffset(purseButton.gameObject, background.gameObject, Vector2.zero, UIAnchor.Side.Center);
			purseButton.button.addClickEvent(delegate
			{
				ScreenMsgBox.showFillUpTreasuryDialog(addToTreasury);
			});
			updatePurseButton();
			break;
		}
		// Totem rows use one column with a small padding; the view's clip width is passed on so
		// fillTotem can split each row into equal columns.
		case Tab.TOTEM:
			view.table.columns = 1;
			if (gSize == GSize.G480)
			{
				padding = ScaleUtils.scaledVector(new Vector2(12f, 2f));
			}
			else
			{
				padding = ScaleUtils.scaledVector(new Vector2(22f, 2f));
			}
			view.table.padding = padding;
			fillTotem(gSize, parent, (int)view.panel.finalClipRegion.z, background.gameObject);
			break;
		}
	}

	/// <summary>
	/// Adds gold from the user to the clan purse. The text must parse as an int greater than zero
	/// and no larger than the user's gold, converted with FormatUtils.gold; anything else,
	/// including empty text, shows the invalid-sum dialog with the user's gold. For example, with
	/// 50 gold, "20" passes and "60", "0" or "abc" fail. The money, purse, label and button are
	/// updated locally before the payment is sent.
	/// </summary>
	private void addToTreasury(string goldStr)
	{
		int userGold = FormatUtils.gold(UserState.Instance.MoneyGame);
		int gold;
		if (int.TryParse(goldStr, out gold) && gold > 0 && gold <= userGold)
		{
			UserState.Instance.minusMoney(0, FormatUtils.fromGold(gold));
			ScreenParent.updateMoney();
			clan.Purse += FormatUtils.fromGold(gold);
			updatePurseLabel();
			updatePurseButton();
			NetworkManagerAsync.instance.sendClanPursePay(gold);
		}
		else
		{
			ScreenMsgBox.showNotValidPurseSumDialog(userGold);
		}
	}

	/// <summary>
	/// Shows the current purse in gold with the localized purse format.
	/// </summary>
	private void updatePurseLabel()
	{
		purseLabel.text = FormatUtils.localizeFormat("clan_purse_format", FormatUtils.formatGold(clan.Purse));
	}

	/// <summary>
	/// Disables the add button when the user has no gold. Nothing re-enables it here; the button is
	/// created again each time the treasury tab is built.
	/// </summary>
	private void updatePurseButton()
	{
		int userGold = FormatUtils.gold(UserState.Instance.MoneyGame);
		if (userGold == 0)
		{
			disable(purseButton);
		}
	}

	/// <summary>
	/// Fills the member list with one clickable row per member, in clan.Members order. The count of
	/// masters is rebuilt on each pass. The clan head's row is tinted yellow. Each row shows
	/// "place. name[level]" on the left, the ratio on the right and an online or offline icon. A
	/// foreman toggle is added when the user may assign masters, except on the user's own row;
	/// otherwise a plain foreman icon marks existing masters.
	/// </summary>
	private void fillLst(GSize gSize)
	{
		int rowHeight;
		Vector3 labelOffset;
		int foremanWidth;
		int foremanHeight;
		int foremanX;
		int nameWidth;
		int onlineIconX;
		if (gSize == GSize.G480)
		{
			rowHeight = ScaleUtils.scaledPosition(37);
			labelOffset = ScaleUtils.scaledVector(new Vector3(144f, 0f));
			foremanWidth = ScaleUtils.scaledPosition(65);
			foremanHeight = ScaleUtils.scaledPosition(40);
			foremanX = ScaleUtils.scaledPosition(55);
			nameWidth = ScaleUtils.scaledPosition(140);
			onlineIconX = ScaleUtils.scaledPosition(30);
		}
		else
		{
			rowHeight = ScaleUtils.scaledPosition(37);
			labelOffset = ScaleUtils.scaledVector(new Vector3(253f, 0f));
			foremanWidth = ScaleUtils.scaledPosition(75);
			foremanHeight = ScaleUtils.scaledPosition(40);
			foremanX = ScaleUtils.scaledPosition(100);
			nameWidth = ScaleUtils.scaledPosition(270);
			onlineIconX = ScaleUtils.scaledPosition(65);
		}
		foremanCount = 0;
		foremanTabs = new List<ForemanTab>();
		GameObject table = view.table.gameObject;
		// localMember is declared inside the loop, so each click and toggle handler captures its
		// own member and not the last one in the list.
		using (List<PacketClanUser>.Enumerator enumerator = clan.Members.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PacketClanUser localMember = enumerator.Current;
				bool isHead = localMember.status == PacketClanUser.Status.HEAD;
				bool isMaster = localMember.status == PacketClanUser.Status.MASTER;
				if (isMaster)
				{
					foremanCount++;
				}
				string memberEntry = formatMemberEntry(localMember);
				// Each row is as wide as the view's clip region; its label is set as the button's
				// label so it takes part in the button's states.
				ImageButtonControl imageButtonControl = ScreenUtils.addImageSlicedButton(table, "item", "a1_line", "a1_line-selected", (int)view.panel.finalClipRegion.z, rowHeight, true);
				imageButtonControl.uisprite.depth = 1;
				UILabel label = ScreenUtils.addLabel(imageButtonControl.gameObject, "label", style, memberEntry, UIWidget.Pivot.Left, nameWidth, 1, UILabel.Overflow.ClampContent, 2);
				imageButtonControl.label = label;
				imageButtonControl.label.depth = 2;
				label.transform.localPosition = -labelOffset;
				if (isHead)
				{
					imageButtonControl.uisprite.color = Color.yellow;
				}
				label = ScreenUtils.addLabel(imageButtonControl.gameObject, "ratio", style, localMember.ratio.ToString(), UIWidget.Pivot.Right);
				label.depth = 2;
				label.transform.localPosition = labelOffset;
				GameObject icon;
				if (UserState.Instance.isOnline(localMember.id))
				{
					icon = ScreenUtils.addSprite(imageButtonControl.gameObject, "item", "a1_online-icon", UIWidget.Pivot.Right, 1).gameObject;
				}
				else
				{
					icon = ScreenUtils.addSprite(imageButtonControl.gameObject, "item", "a1_offline-icon", UIWidget.Pivot.Right, 1).gameObject;
				}
				icon.transform.localPosition = new Vector3(onlineIconX, 0f, 0f);
				if (clan.CanAssignMaster && UserState.Instance.Id != localMember.id)
				{
					// The toggle starts on for members who are already masters.
					TabControl tabControl = ScreenUtils.addTab(imageButtonControl.gameObject, "foreman", 0, null, false, null, "a1_button-scale", "a1_button-scale-selected1", foremanWidth, foremanHeight, isMaster);
					tabControl.sprite.depth = 2;
					tabControl.activeSprite.depth = 3;
					tabControl.gameObject.transform.localPosition = new Vector3(foremanX, 0f, 0f);
					GameObject spriteGo = ScreenUtils.addSprite(tabControl.sprite.gameObject, "foreman", "a1_foreman_icon", UIWidget.Pivot.Center, 4).gameObject;
					GameObject spriteActiveGo = ScreenUtils.addSprite(tabControl.activeSprite.gameObject, "foreman", "a1_foreman_icon", UIWidget.Pivot.Center, 4).gameObject;
					ForemanTab foremanTab = new ForemanTab
					{
						control = tabControl,
						spriteGo = spriteGo,
						spriteActiveGo = spriteActiveGo,
						member = localMember
					};
					foremanTabs.Add(foremanTab);
					TabControl t = tabControl;
					// The handler runs only for the toggle that raised the change. A change that
					// matches the member's current status is ignored, such as the toggle being set
					// to match an existing master.
					EventDelegate.Add(t.toggle.onChange, delegate
					{
						if (UIToggle.current == t.toggle)
						{
							bool value = t.toggle.value;
							if (localMember.status == PacketClanUser.Status.MASTER && value)
							{
								return;
							}
							if (localMember.status != PacketClanUser.Status.MASTER && !value)
							{
								return;
							}
							// Switching on works only while the count is below the limit. With
							// MaxMastersCount 3 and two masters, turning a third on raises the
							// count to 3, and the other non-master toggles are disabled. Turning
							// one off drops it to 2, which equals 3 - 1, so they are enabled
							// again.
							if (value)
							{
								if (foremanCount < clan.MaxMastersCount)
								{
									foremanTab.member.status = PacketClanUser.Status.MASTER;
									NetworkManagerAsync.instance.sendClanAssign(localMember.id, PacketClanAssign.AssignType.SET_MASTER);
									foremanCount++;
									if (foremanCount == clan.MaxMastersCount)
									{
										disableForemanTabs();
									}
								}
							}
							else
							{
								foremanTab.member.status = PacketClanUser.Status.MEMBER;
								NetworkManagerAsync.instance.sendClanAssign(localMember.id, PacketClanAssign.AssignType.UNSET_MASTER);
								foremanCount--;
								if (foremanCount == clan.MaxMastersCount - 1)
								{
									enableForemanTabs();
								}
							}
						}
					});
				}
				else if (isMaster)
				{
					icon = ScreenUtils.addSprite(imageButtonControl.gameObject, "foreman", "a1_foreman_icon", UIWidget.Pivot.Center, 4).gameObject;
					icon.transform.localPosition = new Vector3(foremanX, 0f, 0f);
				}
				imageButtonControl.button.addClickEvent(delegate
				{
					ScreenUserCharacter.show(localMember.id);
				});
				// Registering each row with the scroll view lets a drag that starts on the row
				// scroll the list.
				view.addDragScrollView(imageButtonControl.gameObject);
			}
		}
		// After layout, the toggles are disabled if the clan already has the maximum number of
		// masters.
		view.reposition();
		if (foremanCount == clan.MaxMastersCount)
		{
			disableForemanTabs();
		}
	}

	/// <summary>
	/// Only toggles of non-masters are dimmed; masters keep theirs active so they can still be
	/// switched off.
	/// </summary>
	private void disableForemanTabs()
	{
		foreach (ForemanTab foremanTab in foremanTabs)
		{
			if (foremanTab.member.status != PacketClanUser.Status.MASTER)
			{
				disable(foremanTab);
			}
		}
	}

	/// <summary>
	/// The opposite of disableForemanTabs: restores toggles for non-masters when a master slot is
	/// free again.
	/// </summary>
	private void enableForemanTabs()
	{
		foreach (ForemanTab foremanTab in foremanTabs)
		{
			if (foremanTab.member.status != PacketClanUser.Status.MASTER)
			{
				enable(foremanTab);
			}
		}
	}

	/// <summary>
	/// Dims the toggle and both of its foreman icons with the shared disabled colour and alpha.
	/// </summary>
	private void disable(ForemanTab tab)
	{
		tab.control.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
		UISprite sprite = tab.spriteGo.GetComponent<UISprite>();
		sprite.color = ScreenUtils.DISABLE_COLOR;
		sprite.alpha = DISABLE_ALPHA;
		UISprite activeSprite = tab.spriteActiveGo.GetComponent<UISprite>();
		activeSprite.color = ScreenUtils.DISABLE_COLOR;
		activeSprite.alpha = DISABLE_ALPHA;
	}

	/// <summary>
	/// Restores the toggle and sets both icons back to white at full alpha, undoing disable.
	/// </summary>
	private void enable(ForemanTab tab)
	{
		tab.control.enable();
		UISprite sprite = tab.spriteGo.GetComponent<UISprite>();
		sprite.color = Color.white;
		sprite.alpha = 1f;
		UISprite activeSprite = tab.spriteActiveGo.GetComponent<UISprite>();
		activeSprite.color = Color.white;
		activeSprite.alpha = 1f;
	}

	/// <summary>
	/// For example, place 3, name Bob and level 12 give "3. Bob[12]".
	/// </summary>
	private string formatMemberEntry(PacketClanUser member)
	{
		return string.Format("{0}. {1}[{2}]", member.place, member.name, member.level);
	}

	/// <summary>
	/// Fills the land tab with one block per clan land. Each block is a parent item with lines
	/// spaced by lineStep: the location name at 0, then a state line, revenue at 2 steps, personal
	/// revenue at 3 and a delimiter at 4. With lineStep -20 before scaling, these sit at 0, -20,
	/// -40, -60 and -80. Left texts start at minus half the view width and right values end at plus
	/// half. Padding is reset here and only the large layout adds vertical padding.
	/// </summary>
	private void fillLand(GSize gSize)
	{
		GameObject table = view.table.gameObject;
		view.table.columns = 1;
		view.table.padding = Vector2.zero;
		int viewWidth;
		int delimiterHeight;
		int lineStep;
		if (gSize == GSize.G480)
		{
			delimiterHeight = ScaleUtils.scaledPosition(5);
			lineStep = -ScaleUtils.scaledPosition(20);
		}
		else
		{
			delimiterHeight = ScaleUtils.scaledPosition(6);
			view.table.padding = ScaleUtils.scaledVector(new Vector2(0f, 2f));
			lineStep = -ScaleUtils.scaledPosition(20);
		}
		viewWidth = (int)view.panel.finalClipRegion.z;
		using (List<PacketLandOwn>.Enumerator enumerator = clan.Lands.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PacketLandOwn land = enumerator.Current;
				// The location's name and capture awards come from LocationManager by the land's
				// id.
				Location location = LocationManager.Instance.getLocation(land.id);
				GameObject parentItem = NGUITools.AddChild(table);
				parentItem.name = "parentItem";
				GameObject item = NGUITools.AddChild(parentItem);
				item.name = "item";
				UILabel label = ScreenUtils.addLabel(item, "item", locationStyle, location.Name, UIWidget.Pivot.Center);
				// An idle land shows the next fight day on the step-one line. Defence and capture
				// states instead put an icon beside the name on the first line, with the name
				// anchored to the icon's left and the opposing clan's text to its right.
				if (land.state == PacketLandOwn.State.NONE)
				{
					item = NGUITools.AddChild(parentItem);
					label = ScreenUtils.addLabel(item, "item", style, Localization.Get("next_fight"), UIWidget.Pivot.Left);
					label.transform.localPosition = new Vector3(-viewWidth / 2, lineStep, 0f);
					label = ScreenUtils.addLabel(item, "item", style, FormatUtils.formatCaptureDay(land.day), UIWidget.Pivot.Right);
					label.transform.localPosition = new Vector3(viewWidth / 2, lineStep, 0f);
				}
				else if (land.state == PacketLandOwn.State.DEFENCE)
				{
					GameObject defenceIcon = ScreenUtils.addSprite(item, "item", "a1_protection-icon", UIWidget.Pivot.Center).gameObject;
					// The offset of minus half the label width pulls the centred name label fully
					// to the left of the icon.
					ScreenUtils.addAnchorWithPixelOffset(label.gameObject, defenceIcon, new Vector2((0f - label.localSize.x) / 2f, 0f), UIAnchor.Side.Left);
					label = ScreenUtils.addLabel(item, "item", locationStyle, FormatUtils.localizeFormat("defence_from", land.attackClanName), UIWidget.Pivot.Left);
					ScreenUtils.addAnchorWithPixelOffset(label.gameObject, defenceIcon, new Vector2(0f, 0f), UIAnchor.Side.Right);
				}
				else if (land.state == PacketLandOwn.State.TRY_CAPTURE)
				{
					GameObject attackIcon = ScreenUtils.addSprite(item, "item", "a1_attack_icon", UIWidget.Pivot.Center).gameObject;
					ScreenUtils.addAnchorWithPixelOffset(label.gameObject, attackIcon, new Vector2((0f - label.localSize.x) / 2f, 0f), UIAnchor.Side.Left);
					label = ScreenUtils.addLabel(item, "item", locationStyle, FormatUtils.localizeFormat("attack_to", land.attackClanName), UIWidget.Pivot.Left);
					ScreenUtils.addAnchorWithPixelOffset(label.gameObject, attackIcon, Vector2.zero, UIAnchor.Side.Right);
				}
				item = NGUITools.AddChild(parentItem);
				label = ScreenUtils.addLabel(item, "item", style, Localization.Get("revenue"), UIWidget.Pivot.Left);
				label.transform.localPosition = new Vector3(-viewWidth / 2, lineStep * 2, 0f);
				// Both revenue values are formatted with a first argument of 0 and the location's
				// clan award or personal award.
				label = ScreenUtils.addLabel(item, "item", style, FormatUtils.formatMoney(0, location.CaptureAwardClan), UIWidget.Pivot.Right);
				label.transform.localPosition = new Vector3(viewWidth / 2, lineStep * 2, 0f);
				item = NGUITools.AddChild(parentItem);
				label = ScreenUtils.addLabel(item, "item", style, Localization.Get("personal_revenue"), UIWidget.Pivot.Left);
				label.transform.localPosition = new Vector3(-viewWidth / 2, lineStep * 3, 0f);
				label = ScreenUtils.addLabel(item, "item", style, FormatUtils.formatMoney(0, location.CaptureAward), UIWidget.Pivot.Right);
				label.transform.localPosition = new Vector3(viewWidth / 2, lineStep * 3, 0f);
				item = ScreenUtils.addSlicedSprite(parentItem, "a1_delimiter", "a1_delimiter", viewWidth, delimiterHeight, UIWidget.Pivot.Center, 1).gameObject;
				item.transform.localPosition = new Vector3(0f, lineStep * 4, 0f);
				view.addDragScrollView(parentItem);
			}
		}
		view.reposition();
	}

	/// <summary>
	/// Builds the totem table: one row per entry in clan.TotemsTable, split into tenths of the
	/// width w. Each row holds the level number, seven bonus values and the rating, at multiples of
	/// w/10 from the row's left pivot. For w = 600, the columns sit at 60, 120 and so on up to 540.
	/// Header labels and icons are added after the rows under title and anchored to bg, so they are
	/// not scrolled.
	/// </summary>
	private void fillTotem(GSize gSize, GameObject title, float w, GameObject bg)
	{
		UILabel label = null;
		GameObject table = view.table.gameObject;
		int rowHeight;
		if (gSize == GSize.G480)
		{
			rowHeight = ScaleUtils.scaledPosition(32);
		}
		else
		{
			rowHeight = ScaleUtils.scaledPosition(32);
		}
		int headerY = -(int)ScreenUtils.topLeft.y;
		float columnWidth;
		for (int i = 0; i < clan.TotemsTable.Count; i++)
		{
			ClanManager.Totem totem = clan.TotemsTable[i];
			PacketThingType type = totem.type;
			columnWidth = w / 10f;
			float columnX = columnWidth;
			string spriteName;
			// Row sprite: levels above the clan's current totem are inactive, the level matching
			// UserTotemIndex is marked actual, and the rest are active. The first test wins, so a
			// UserTotemIndex above TotemIndex still shows inactive.
			if (i > clan.TotemIndex)
			{
				spriteName = "a1_clan-noactive";
			}
			else if (i == clan.UserTotemIndex)
			{
				spriteName = "a1_clan-actual";
			}
			else
			{
				spriteName = "a1_clan-active";
			}
			GameObject item = NGUITools.AddChild(table);
			item.name = "item";
			ScreenUtils.addSlicedSprite(item, "a1_bg", spriteName, (int)w, rowHeight, UIWidget.Pivot.Left);
			label = ScreenUtils.addLabel(item, "item", style, (i + 1).ToString(), UIWidget.Pivot.Center, 1);
			label.transform.localPosition = new Vector3(columnX, 0f, 0f);
			columnX += columnWidth;
			// The row after the current totem gets a plus button for the clan head, which opens
			// the same purchase dialog as the side button.
			if (i == clan.TotemIndex + 1 && clan.UserStatus == PacketClanUser.Status.HEAD)
			{
				ButtonBuilder.Button button = ButtonBuilder.setSimpleButtonParams(item, "a1_plus", "a1_plus", Vector3.zero, showBuyTotemDialog, 2, UIWidget.Pivot.Left, false);
				ScreenUtils.addAnchor(button.target, label.gameObject, new Vector2(0.45f, 0f), UIAnchor.Side.Right);
			}
			label = ScreenUtils.addLabel(item, "item", style, type.bonusAttack.ToString(), UIWidget.Pivot.Center, 1);
			label.transform.localPosition = new Vector3(columnX, 0f);
			columnX += columnWidth;
			label = ScreenUtils.addLabel(item, "item", style, type.bonusLosses.ToString(), UIWidget.Pivot.Center, 1);
			label.transform.localPosition = new Vector3(columnX, 0f);
			columnX += columnWidth;
			label = ScreenUtils.addLabel(item, "item", style, type.bonusBlock.ToString(), UIWidget.Pivot.Center, 1);
			label.transform.localPosition = new Vector3(columnX, 0f);
			columnX += columnWidth;
			label = ScreenUtils.addLabel(item, "item", style, type.bonusCriticalStunning.ToString(), UIWidget.Pivot.Center, 1);
			label.transform.localPosition = new Vector3(columnX, 0f);
			columnX += columnWidth;
			label = ScreenUtils.addLabel(item, "item", style, type.bonusProtection.ToString(), UIWidget.Pivot.Center, 1);
			label.transform.localPosition = new Vector3(columnX, 0f);
			columnX += columnWidth;
			label = ScreenUtils.addLabel(item, "item", style, type.bonusAbsorbentLosses.ToString(), UIWidget.Pivot.Center, 1);
			label.transform.localPosition = new Vector3(columnX, 0f);
			columnX += columnWidth;
			label = ScreenUtils.addLabel(item, "item", style, type.bonusHitMax.ToString(), UIWidget.Pivot.Center, 1);
			label.transform.localPosition = new Vector3(columnX, 0f);
			columnX += columnWidth;
			label = ScreenUtils.addLabel(item, "item", style, totem.rating.ToString(), UIWidget.Pivot.Center, 1);
			label.transform.localPosition = new Vector3(columnX, 0f);
			columnX += columnWidth;
			view.addDragScrollView(item);
		}
		view.reposition();
		// Header columns are slightly wider than the row columns, by 0.3 of the location pixel
		// size, to line up with the row labels.
		columnWidth = w / 10f + 0.3f * LocationSizeSetup.Instance.pixelSize;
		// Headers are anchored to the top centre of bg, so positions are shifted by half the
		// width. For w = 600 and columnWidth 60, the level header sits at -240.
		float headerX = columnWidth - w / 2f;
		label = ScreenUtils.addLabelLocalized(title, "item", style, "level", UIWidget.Pivot.Top, 1);
		ScreenUtils.addAnchorWithPixelOffset(label.gameObject, bg, new Vector2(headerX, headerY), UIAnchor.Side.Top);
		headerX += columnWidth;
		// The seven icons follow the same order as the bonus columns in each row: attack, losses,
		// block, critical stunning, protection, absorbed losses and max hit.
		GameObject icon = ScreenUtils.addSprite(title, "item", "a1_fight-effect-accuracy", UIWidget.Pivot.Top, 1).gameObject;
		ScreenUtils.addAnchorWithPixelOffset(icon, bg, new Vector2(headerX, headerY), UIAnchor.Side.Top);
		headerX += columnWidth;
		icon = ScreenUtils.addSprite(title, "item", "a1_fight-effect-damage", UIWidget.Pivot.Top, 1).gameObject;
		ScreenUtils.addAnchorWithPixelOffset(icon, bg, new Vector2(headerX, headerY), UIAnchor.Side.Top);
		headerX += columnWidth;
		icon = ScreenUtils.addSprite(title, "item", "a1_fight-effect-block", UIWidget.Pivot.Top, 1).gameObject;
		ScreenUtils.addAnchorWithPixelOffset(icon, bg, new Vector2(headerX, headerY), UIAnchor.Side.Top);
		headerX += columnWidth;
		icon = ScreenUtils.addSprite(title, "item", "a1_fight-effect-stunning", UIWidget.Pivot.Top, 1).gameObject;
		ScreenUtils.addAnchorWithPixelOffset(icon, bg, new Vector2(headerX, headerY), UIAnchor.Side.Top);
		headerX += columnWidth;
		icon = ScreenUtils.addSprite(title, "item", "a1_fight-effect-dodge", UIWidget.Pivot.Top, 1).gameObject;
		ScreenUtils.addAnchorWithPixelOffset(icon, bg, new Vector2(headerX, headerY), UIAnchor.Side.Top);
		headerX += columnWidth;
		icon = ScreenUtils.addSprite(title, "item", "a1_fight-effect-armour", UIWidget.Pivot.Top, 1).gameObject;
		ScreenUtils.addAnchorWithPixelOffset(icon, bg, new Vector2(headerX, headerY), UIAnchor.Side.Top);
		headerX += columnWidth;
		icon = ScreenUtils.addSprite(title, "item", "a1_fight-effect-health", UIWidget.Pivot.Top, 1).gameObject;
		ScreenUtils.addAnchorWithPixelOffset(icon, bg, new Vector2(headerX, headerY), UIAnchor.Side.Top);
		headerX += columnWidth;
		label = ScreenUtils.addLabelLocalized(title, "item", style, "Raiting", UIWidget.Pivot.Top, 1);
		ScreenUtils.addAnchorWithPixelOffset(label.gameObject, bg, new Vector2(headerX, headerY), UIAnchor.Side.Top);
		headerX += columnWidth;
	}

	/// <summary>
	/// Does nothing when the clan already owns the last totem in the table. Otherwise the dialog
	/// gets the 1-based level number, the totem's price and fee, and the current purse, and calls
	/// buyTotem on confirm.
	/// </summary>
	private void showBuyTotemDialog()
	{
		int nextTotemIndex = clan.TotemIndex + 1;
		if (nextTotemIndex >= clan.TotemsTable.Count)
		{
			return;
		}
		ClanManager.Totem totem = clan.TotemsTable[nextTotemIndex];
		ScreenMsgBox.showBuyTotemDialog(nextTotemIndex + 1, totem.price, totem.feePrice, clan.Purse, buyTotem);
	}

	private void updateTotemButton()
	{
		// TotemIndex is 0-based and the next totem is one past it, so its 1-based number is
		// TotemIndex + 2. For example, index 2 gives a next totem numbered 4.
		int nextTotemNumber = clan.TotemIndex + 2;
		buyTotemButton.label.text = FormatUtils.localizeFormat("totem_format", nextTotemNumber);
	}

	/// <summary>
	/// Buys the next totem if its price fits in the purse, or shows the not-enough-purse dialog. On
	/// success, TotemIndex is advanced before showTab rebuilds the table, so the new row and the
	/// plus button move at once; then the purchase request is sent.
	/// </summary>
	private void buyTotem()
	{
		int nextTotemIndex = clan.TotemIndex + 1;
		if (clan.TotemsTable[nextTotemIndex].price <= clan.Purse)
		{
			clan.TotemIndex = nextTotemIndex;
			showTab(Tab.TOTEM);
			NetworkManagerAsync.instance.sendClanTotemBuy();
		}
		else
		{
			ScreenMsgBox.showNotEnoughPurseDialog();
		}
	}
}
