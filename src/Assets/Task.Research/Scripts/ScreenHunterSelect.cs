/*
 * Builds the screen that lists the monsters of the current location as a scrolling grid of
 * buttons, each of which opens that bot's own screen. show picks font styles by screen size,
 * stores the location's monster list in items, runs the base show, then calls create. create lays
 * out the panel and scroll view, an empty-state label and a fixed button that opens the current
 * fights screen, then hands off to createButtonHunterList to fill the grid. items must be stored
 * before create runs, because the grid loop indexes it up to the count that show passes in, which
 * is items.Count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class ScreenHunterSelect : ScreenParent {

	/// <summary>
	/// Single shared instance built when the type initializes. Its fields are overwritten on every
	/// show, so nothing from an earlier showing is kept on purpose.
	/// </summary>
	private static readonly ScreenHunterSelect _instance = new ScreenHunterSelect();

	public static ScreenHunterSelect Instance { get { return _instance; } }
	public ScreenHunterSelect () {
	}

	/// <summary>
	/// Monster list of the current location, captured in show. createButtonHunterList reads it by
	/// index, so its order is the order of the buttons in the grid.
	/// </summary>
	private List<PacketHunterBotItem> items;
	private ScrollView view;
	private Style textStyle;
	private Style contentStyle;
	
	override public void show (ScreenManager _sm) {
		screenName = Localization.Get("Hunter");
		// G480 screens get smaller text, 16 and 20 points, against 24 and 26 points on other
		// sizes; the colours and outline are the same in both branches.
		if (_sm.gSize == GSize.G480) {
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			contentStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "E6C045", UILabel.Effect.Outline, Color.black, Vector2.one);
		} else {
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			contentStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "E6C045", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		// This has to come before create, because createButtonHunterList reads items[i] for every
		// i below the count passed here.
		items = ScreenParent.getLocation().Monsters;
		base.show(_sm);
		create(_sm, items.Count);
	}
	
	private void create (ScreenManager _sm, int _buttonCount) {
		UIPanel parent = _sm._panel;
		GSize size = _sm.gSize;
		
		// Layout sizes for the two screen classes, all run through ScaleUtils. scrollWidth and
		// buttonHeight become the grid cell size, and later buttons read them back from
		// view.grid.cellWidth and view.grid.cellHeight.
		int scrollWidth, buttonHeight, iconInset, parentOffset;
		Vector4 topOffset, labelOffset;
		if (size == GSize.G480) {
			// scrollWidth is half the screen width minus a scaled margin. For example, a
			// screenWidth of 800 gives 400 minus the scaled value of 15.
			scrollWidth = ScreenUtils.screenWidth / 2 - ScaleUtils.scaledPosition(15);
			buttonHeight = ScaleUtils.scaledPosition(77);
			iconInset = ScaleUtils.scaledPosition(31);
			parentOffset = -ScaleUtils.scaledPosition(95);
			topOffset = ScaleUtils.scaledVector(new Vector4(-55f, 15f, 85f, -15f));
			labelOffset = ScaleUtils.scaledVector(new Vector4(0f, -110f, -60f, 110f));
		} else {
			scrollWidth = ScreenUtils.screenWidth / 2 - ScaleUtils.scaledPosition(30);
			buttonHeight = ScaleUtils.scaledPosition(115);
			iconInset = ScaleUtils.scaledPosition(26);
			parentOffset = -ScaleUtils.scaledPosition(130);
			topOffset = ScaleUtils.scaledVector(new Vector4(-81f, 30f, 95f, -30f));
			labelOffset = ScaleUtils.scaledVector(new Vector4(0f, -140f, -65f, 140f));
		}

		UIPanel panel = ScreenUtils.addPanel(parent.gameObject, "hunterSelectPanel", -1);
		this.panelScreen = panel;
		view = ScreenUtils.addScrollView(panel.gameObject, panel.transform, topOffset, 1, scrollWidth, buttonHeight, 2, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);

		// With no bots, a localized message is centred on the scroll view's panel. The hunts
		// button below is still built, and the grid loop simply runs zero times.
		if (_buttonCount <= 0) {
			UILabel empty = ScreenUtils.addLabelLocalized(panel.gameObject, "empty", contentStyle, "There_is_no_bots_in_this_location", UIWidget.Pivot.Center);
			ScreenUtils.addAnchor(empty.gameObject, view.panel.gameObject, Vector2.zero, UIAnchor.Side.Center);
		}
		
		ImageButtonControl huntsButton = ScreenUtils.addImageSlicedButton(panel.gameObject, "hunts", "a1_button-scale", "a1_button-scale-selected", 2, 2, textStyle, "curFights", UIWidget.Pivot.Center, new Vector3(iconInset, 0f));
		UISprite icon = ScreenUtils.addSprite(huntsButton.gameObject, "icon", "a1_fight-hurd", UIWidget.Pivot.Left, 1);
		icon.transform.localPosition = new Vector3(parentOffset, 0f, 0f);

		// requestDuel is cleared before the current fights screen is shown, so a value left by
		// another caller is not carried into this opening.
		huntsButton.button.addClickEvent(delegate() {
			ScreenCurrentFights.Instance.requestDuel = false;
			ScreenCurrentFights.Instance.show(ScreenManager.Instance);
		});

		// In the school state the hunts button is greyed out. The icon takes its colour from the
		// button sprite after disableFull has run, so the icon matches the disabled tint.
		if (UserState.Instance.isSchool()) {
			huntsButton.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
			UISprite sprite = icon;
			sprite.color = huntsButton.uisprite.color;
		}

		// Places the hunts button relative to the scroll view's panel, using labelOffset, which
		// differs by screen size.
		AnchorsUtils.unified(huntsButton.uisprite, this.view.panel.transform, labelOffset, new Vector4 (0.0f, 0.5f, 0.0f, 0.5f));

		// Ids of MOB compass pointers for this location. Any bot whose monsterId is in this list
		// gets a compass arrow on its button.
		List<int> compassMobIds = Compass.Instance.getPointerIdsByType (getLocationId (), PacketCompassPointer.Type.MOB);

		createButtonHunterList(_sm, size, compassMobIds, _buttonCount);
	}
	
	/// <summary>
	/// Adds one button per entry, in the order of items. _buttonCount must not be larger than
	/// items.Count.
	/// </summary>
	private void createButtonHunterList(ScreenManager _sm, GSize size, List<int> compassMobIds, int _buttonCount) {
		int localItemParentOffset, localLevelInset, localItemParentOffsetY, localLabelOffset;
		if (size == GSize.G480) {
			localItemParentOffset = -ScaleUtils.scaledPosition(95);
			localLevelInset = ScaleUtils.scaledPosition(32);
			localItemParentOffsetY = -ScaleUtils.scaledPosition(13);
			localLabelOffset = ScaleUtils.scaledPosition(10);
		} else {
			localItemParentOffset = -ScaleUtils.scaledPosition(165);
			localLevelInset = ScaleUtils.scaledPosition(55);
			localItemParentOffsetY = -ScaleUtils.scaledPosition(18);
			localLabelOffset = ScaleUtils.scaledPosition(21);
		}


		// _item is declared inside the loop, so each click handler keeps its own bot rather than
		// the last one.
		for (int i = 0; i < _buttonCount; i++) {
			PacketHunterBotItem _item = items[i];

			// The localized level text is the button's own label. The bot's name goes on a
			// separate label, raised by localLabelOffset.
			string localLevelText = FormatUtils.localizeFormat("character_level1", _item.level);
			ImageButtonControl hunterButton = ScreenUtils.addImageSlicedButton(view.grid.gameObject, "button", "a1_button-scale", "a1_button-scale-selected", (int)view.grid.cellWidth, (int)view.grid.cellHeight, textStyle, localLevelText, false, UIWidget.Pivot.Center, new Vector3(localLevelInset, localItemParentOffsetY), true);


			// Starts with a placeholder sprite; setIco below swaps in the real atlas and sprite
			// and resizes it.
			UISprite iconSprite = ScreenUtils.addSprite(hunterButton.gameObject, "ico", "a2_spacer", UIWidget.Pivot.Left, 1);
			iconSprite.transform.localPosition = new Vector3(localItemParentOffset, 0);

			UISprite icon = iconSprite;
			UILabel nameLabel = ScreenUtils.addLabel(hunterButton.gameObject, "label", textStyle, _item.name, UIWidget.Pivot.Center);
			nameLabel.transform.localPosition = new Vector3 (localLevelInset, localLabelOffset);

			// A press opens ScreenHunterBot for this location and this bot, on the same
			// ScreenManager that built the list.
			hunterButton.button.addScaleEvent(delegate() {
				ScreenHunterBot.Instance.setBot (getLocationId(), _item);
				ScreenHunterBot.Instance.show (_sm);
			});

			// The icon index is imageId minus 4; for example, imageId 7 reads heroesIcons[3]. An
			// imageId below 4 gives a negative index, and the indexer throws.
			setIco(icon, ScreenManager.Instance.heroesIcons[_item.imageId - 4]);

			// monsterId is cast to int to match the type of the compass id list.
			if (compassMobIds.Contains ((int)_item.monsterId)) {
				CompassArrow.HUNTER_BOT.point(hunterButton.gameObject, icon.gameObject);
			}

			// Lets a drag that starts on a button scroll the view instead of being swallowed by
			// the button.
			view.addDragScrollView (hunterButton.gameObject);
		}

		// Runs once after every button is added, so the grid lays out all cells in a single pass.
		view.reposition();
	}

	/// <summary>
	/// Adds the "a1_" prefix to the name, for example "x" becomes "a1_x". It then takes the atlas
	/// that LocationSizeSetup returns for that name and sizes the sprite to the atlas entry's width
	/// and height, scaled by ScaleUtils.
	/// </summary>
	private void setIco(UISprite spriteIco, string _spriteName) {
		_spriteName = "a1_" + _spriteName;
		UIAtlas atlas = LocationSizeSetup.Instance.getAtlas(_spriteName);
		spriteIco.atlas = atlas;
		spriteIco.spriteName = _spriteName;
		
		UISpriteData sprite = spriteIco.GetAtlasSprite();
		spriteIco.width = ScaleUtils.scaledPosition(sprite.width);
		spriteIco.height = ScaleUtils.scaledPosition(sprite.height);
	}
}
