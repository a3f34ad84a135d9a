/*
 * Shows another clan's profile. The static show(long) either sends the player to ScreenClan when
 * the id is their own clan, or stores the id, resets the tab to the member list and opens the
 * singleton. Opening builds the frame (help button, name and rating labels, background and three
 * tab buttons), locks the screen and requests clan info from the server. setClan later stores the
 * reply, fills the labels, builds the current tab and unlocks the screen. Every tab switch goes
 * through showTab, which highlights the matching button and has filter tear down the previous
 * scroll view and header before building new ones from the stored clan.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenClanAnother : ScreenParent {
	private ScrollView view;
	private UISprite background;
	private Tab activeTab;
	private long clanId;
	/// <summary>
	/// Indexed by the numeric value of Tab (LAND 0, LIST 1, TOTEM 2); setFilterActive relies on
	/// this to pick the highlighted button.
	/// </summary>
	private ImageButtonControl[] buttons = new ImageButtonControl[3];
	private Style style;
	private Style titleStyle;
	private Style buttonLeftStyle;
	private UILabel clanNameLabel;
	private UILabel ratingLabel;
	//------------------clan
	private PacketClanInfo clan;
	
	private static readonly ScreenClanAnother _instance = new ScreenClanAnother();
	public static ScreenClanAnother Instance => _instance;

	/// <summary>
	/// Styles are chosen before create because create and createButtons build their labels and
	/// buttons with them. The screen stays locked from here until setClan unlocks it.
	/// </summary>
	public override void show(ScreenManager _sm) {
		base.show(_sm);

		if (_sm.gSize == GSize.G480) {
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonLeftStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		} else {
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonLeftStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		
		create(_sm);
		screenLock(_sm);
		// The stored long id is cast to int for the request.
		NetworkManagerAsync.instance.sendClanInfoRequest((int)clanId);
	}
	
	/// <summary>
	/// Asking for your own clan goes to ScreenClan instead. Any other id always starts on the
	/// member list, whatever tab was open last time.
	/// </summary>
	public static void show(long clanId) {
		if (clanId == ClanManager.Instance.Id) {
			ScreenClan.show();
			return;
		}
		Instance.activeTab = Tab.LIST;
		Instance.clanId = clanId;
		Instance.show(ScreenManager.Instance);
	}
	
	/// <summary>
	/// Dropping the view reference keeps the next filter call from trying to destroy the scroll
	/// view objects of the previous showing.
	/// </summary>
	public override void hide(ScreenManager sm) {
		base.hide(sm);
		view = null;
	}
	
	/// <summary>
	/// Builds the parts that stay for the whole visit. Tab content is added later under background
	/// by filter.
	/// </summary>
	void create(ScreenManager _sm) {
		UIPanel _root = _sm._panel;
		GSize gSize = _sm.gSize;
		int logoOffset;
        int _delimiterWidth;
        int resetHeight;
        Vector4 _clipRegion;
        if (gSize == GSize.G480) {
	        logoOffset = -ScaleUtils.scaledPosition(65);
	        _delimiterWidth = ScaleUtils.scaledPosition(33);
	        resetHeight = -ScaleUtils.scaledPosition(60);
	        _clipRegion = ScaleUtils.scaledVector(new Vector4(-83, 150, 67, -15));
        }
        else {
	        logoOffset = -ScaleUtils.scaledPosition(90);
	        _delimiterWidth = ScaleUtils.scaledPosition(31);
	        resetHeight = -ScaleUtils.scaledPosition(78);
	        _clipRegion = ScaleUtils.scaledVector(new Vector4(-113, 220, 111, -30));
        }
        
        UIPanel panel = ScreenUtils.addPanel(_root.gameObject, "panel");
		panel.depth = 1;
		this.panelScreen = panel;
        
		// add top button
		ImageButton2Control button = ScreenUtils.addImageButton2Sprite(panel.gameObject, "help", "a1_help-bg", "a1_help-bg-selected", "a1_help-icon");
		button.sprite.depth = 1;
		button.sprite2.depth = 2;
		ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.TopLeft, new Vector3(_delimiterWidth, resetHeight));
		button.button.addClickEvent(delegate {
            ScreenSupportItem.Instance.setContent("Clans", "support_clan");
            ScreenSupportItem.Instance.show(_sm);
		});
        
		//title label
		clanNameLabel = ScreenUtils.addLabel(panel.gameObject, "clanName", titleStyle, "");
		clanNameLabel.transform.localPosition = new Vector3(0, logoOffset);

		// add background
		UISprite _sprite = ScreenUtils.addSlicedSprite(panelScreen.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        background = _sprite;
        AnchorsUtils.unified(_sprite, panelScreen.transform, _clipRegion);
        // Gives the background a collider sized to the widget.
        NGUITools.AddWidgetCollider(_sprite.gameObject);

        createButtons(panel.gameObject, gSize);
	}

	/// <summary>
	/// Lays the three tab buttons out in a column on the left, each one button height below the
	/// previous. On G480 the unscaled Y offsets are 65, 23 and -19.
	/// </summary>
	void createButtons(GameObject _parent, GSize gSize) {
		int _buttonWidth, _buttonHeight, _buttonOffsetX, _buttonOffsetY;
		Vector3 logoOffset;
		if (gSize == GSize.G480) {
			_buttonWidth = ScaleUtils.scaledPosition(132);
			_buttonHeight = ScaleUtils.scaledPosition(42);
			_buttonOffsetY = ScaleUtils.scaledPosition(65);
			_buttonOffsetX = ScaleUtils.scaledPosition(70);
			logoOffset = ScaleUtils.scaledVector(new Vector3(-78, -68));
		} else {
			_buttonWidth = ScaleUtils.scaledPosition(185);
			_buttonHeight = ScaleUtils.scaledPosition(64);
			_buttonOffsetY = ScaleUtils.scaledPosition(100);
			_buttonOffsetX = ScaleUtils.scaledPosition(123);
			logoOffset = ScaleUtils.scaledVector(new Vector3(-130, -94));
		}
		// The rating is anchored at the top right with a pixel offset; setClan fills in its text.
		ratingLabel = ScreenUtils.addLabel(_parent, "rating", titleStyle, "");
        ScreenUtils.addAnchorWithPixelOffset(ratingLabel.gameObject, null, (Vector2) logoOffset, UIAnchor.Side.TopRight);
		ImageButtonControl button;
		//land button
		button = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", _buttonWidth, _buttonHeight, buttonLeftStyle, "property");
        ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Left, new Vector3(_buttonOffsetX, _buttonOffsetY, 0));
		buttons[0] = button;
		button.button.addClickEvent(delegate { showTab(Tab.LAND); });
		disable(button);
		
		_buttonOffsetY -= _buttonHeight;
		
		//list button
		button = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", _buttonWidth, _buttonHeight, buttonLeftStyle, "list");
        ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Left, new Vector3(_buttonOffsetX, _buttonOffsetY, 0));
		buttons[1] = button;
		button.button.addClickEvent(delegate { showTab(Tab.LIST); });
		
		_buttonOffsetY -= _buttonHeight;
		
		//totem button
		button = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", _buttonWidth, _buttonHeight, buttonLeftStyle, "totem");
        ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Left, new Vector3(_buttonOffsetX, _buttonOffsetY, 0));
		buttons[2] = button;
		button.button.addClickEvent(delegate { showTab(Tab.TOTEM); });
	}

	/// <summary>
	/// Stores the tab first, because filter switches on activeTab rather than taking the tab as an
	/// argument.
	/// </summary>
	private void showTab(Tab tab) {
		activeTab = tab;
		setFilterActive((int) activeTab);
		filter(ScreenManager.Instance.gSize);
	}

	/// <summary>
	/// The button whose index equals cur loses its collider, so it can't be pressed again, and
	/// shows the selected sprite. Every other button gets its collider back and the normal sprite.
	/// </summary>
	private void setFilterActive(int cur) {
		for (int i = 0; i < buttons.Length; i++) {
			ImageButtonControl button = buttons[i];
			if (i == cur) {
				var collider = button.gameObject.GetComponent<BoxCollider>();
				collider.enabled = false;
				button.uisprite.spriteName = "a1_button-scale-selected";
				continue;
			}
			var collider2 = button.gameObject.GetComponent<BoxCollider>();
			collider2.enabled = true;
			button.uisprite.spriteName = "a1_button-scale";
		}
	}

	/// <summary>
	/// Rebuilds the content area for activeTab. It clears the old header row and scroll view,
	/// creates a new scroll view anchored to background, adds a fresh holder for the header and
	/// fills it. LAND matches neither switch, so it gets an empty view with a zero scroll offset.
	/// </summary>
	private void filter(GSize gSize) {
		// Removes each header object that the previous tab left under background.
		while (background.transform.childCount > 0) {
			NGUITools.Destroy(background.transform.GetChild(0).gameObject);
		}
		if (view != null) {
			NGUITools.Destroy(view.panel.gameObject);
			NGUITools.Destroy(view.scrollBar.gameObject);
			view = null;
		}
		
        Vector2 _tablePadding;
        if (gSize == GSize.G480) {
	        _tablePadding = ScaleUtils.scaledVector(new Vector2(100, 0));
        }
        else {
	        _tablePadding = ScaleUtils.scaledVector(new Vector2(210, 0));
        }
        // Shifts the scroll view down below the header row; LIST and TOTEM use the same value.
        int _scrollOffset = 0;
		switch (activeTab) {
			case Tab.LIST:
				if (gSize == GSize.G480) {
					_scrollOffset = ScaleUtils.scaledPosition(20);
				}
				else {
					_scrollOffset = ScaleUtils.scaledPosition(28);
				}
				break;
			case Tab.TOTEM:
				if (gSize == GSize.G480) {
					_scrollOffset = ScaleUtils.scaledPosition(20);
				}
				else {
					_scrollOffset = ScaleUtils.scaledPosition(28);
				}
				break;
		}
		view = ScreenUtils.addScrollView(panelScreen.gameObject, background.transform, new Vector4(-ScreenUtils.topLeft.y - _scrollOffset, 0), 2, 1, UITable.Direction.Down, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Right);
		view.table.padding = _tablePadding;
        
		// This tab's header items go under this holder. It is a child of background, so the next
		// switch clears it.
		GameObject _item = NGUITools.AddChild(background.gameObject);
		_item.name = "item";
		
		switch (activeTab) {
			case Tab.LIST:
				int _offsetX, _offsetY, _offsetX2;
                if (gSize == GSize.G480) {
                    _offsetX = ScaleUtils.scaledPosition(15);
                    _offsetY = -ScaleUtils.scaledPosition(15);
                    _offsetX2 = ScaleUtils.scaledPosition(5);
                }
                else {
                    _offsetX = ScaleUtils.scaledPosition(50);
                    _offsetY = -ScaleUtils.scaledPosition(20);
                    _offsetX2 = ScaleUtils.scaledPosition(6);
                }
                
				// A single column with no padding, replacing the padding set just above, so each
				// member row spans the clip width.
				view.table.columns = 1;
				view.table.padding = Vector2.zero;

				UILabel _text;
				_text = ScreenUtils.addLabelLocalized(_item, "name", titleStyle, "name", UIWidget.Pivot.TopLeft, 2);
                ScreenUtils.addAnchorWithPixelOffset(_text.gameObject, background.gameObject, new Vector2(_offsetX, -ScreenUtils.topLeft.y), UIAnchor.Side.TopLeft);

				_text = ScreenUtils.addLabelLocalized(_item, "rating", titleStyle, "Raiting", UIWidget.Pivot.TopRight, 2);
                ScreenUtils.addAnchorWithPixelOffset(_text.gameObject, background.gameObject, new Vector2(_offsetY, -ScreenUtils.topLeft.y), UIAnchor.Side.TopRight);

				// The delimiter is as wide as the view's clip region. It sits under the header,
				// shifted down by the rating label's height.
				var _delimiter = ScreenUtils.addSlicedSprite(_item, "a1_delimiter", "a1_delimiter", (int) view.panel.finalClipRegion.z, _offsetX2, UIWidget.Pivot.Top, 2).gameObject;
                ScreenUtils.addAnchorWithPixelOffset(_delimiter, background.gameObject, new Vector2(0, -ScreenUtils.topLeft.y - _text.localSize.y), UIAnchor.Side.Top);

				fillLst(gSize);
				break;
			case Tab.TOTEM:
				view.table.columns = 1;
				if (gSize == GSize.G480) {
					_tablePadding = ScaleUtils.scaledVector(new Vector2(12, 2));
				}
				else {
					_tablePadding = ScaleUtils.scaledVector(new Vector2(22, 2));
				}
				// The header holder, clip width and background are passed in so fillTotem can
				// build the column header after the rows.
				fillTotem(gSize, _item, (int) view.panel.finalClipRegion.z, background.gameObject);
				break;
		}
	}

	/// <summary>
	/// Adds one clickable row per entry of clan.list, in list order; clicking a row opens that
	/// member's character screen. Rows are added to view.table, and dragging a row scrolls the
	/// view. reposition lays the table out once all rows exist. An empty list leaves only the
	/// header.
	/// </summary>
	private void fillLst(GSize gSize) {
		int clipHeight;
        if (gSize == GSize.G480) {
	        clipHeight = ScaleUtils.scaledPosition(37);
        }
        else {
	        clipHeight = ScaleUtils.scaledPosition(37);
        }
        
		GameObject _item = view.table.gameObject;
		
		foreach (PacketClanUser localMember in this.clan.list) {
			var text = formatMemberEntry(localMember);
			var button = ScreenUtils.addImageSlicedButton(_item, "item", "a1_line", "a1_line-selected", (int) view.panel.finalClipRegion.z, clipHeight, true);
			button.uisprite.depth = 1;

			var label = ScreenUtils.addLabel(button.gameObject, "label", style, text, UIWidget.Pivot.Center, (int) view.panel.finalClipRegion.z);
			button.label = label;
			button.label.depth = 2;

			// The foreach variable is a fresh variable in each iteration, so each delegate opens
			// its own member.
			button.button.addClickEvent(delegate { ScreenUserCharacter.show(localMember.id); });

			view.addDragScrollView(button.gameObject);
		}
		view.reposition();
	}

	/// <summary>
	/// Example: place 3, name "Wolves" and ratio 120 give "3. Wolves   120", with three spaces
	/// before the ratio.
	/// </summary>
	private string formatMemberEntry(PacketClanUser member) {
		return string.Format("{0}. {1}   {2}", member.place, member.name, member.ratio);
	}
	
	/// <summary>
	/// Adds one row per entry of ClanManager.Instance.TotemsTable. Each row is split into steps of
	/// w / 10, and nine values sit on those steps: row number, seven bonuses of the totem's type,
	/// and its rating. With w = 500 the labels land at x = 50, 100, ..., 450 from the row's
	/// left-pivoted sprite. After the rows, the header (level label, seven effect icons, rating
	/// label) is placed under title and anchored to the top of bg.
	/// </summary>
	private void fillTotem(GSize gSize, GameObject title, float w, GameObject bg) {
		UILabel label = null;
		GameObject _item = view.table.gameObject;
		
        int _clipHeight;
        if (gSize == GSize.G480) {
	        _clipHeight = ScaleUtils.scaledPosition(32);
        }
        else {
	        _clipHeight = ScaleUtils.scaledPosition(32);
        }
        
		int height = -(int) ScreenUtils.topLeft.y;
		float _w = w / 10;
		float x = _w;
		List<ClanManager.Totem> table = ClanManager.Instance.TotemsTable;
		for (int i = 0; i < table.Count; i++) {
			ClanManager.Totem t = table[i];
			PacketThingType tp = t.type;
			
			// clan.totem counts from 1, so totemIndex is the zero-based row of the clan's current
			// totem; 0 gives -1.
			int totemIndex = clan.totem - 1;
			// _w and x are reset on each row so that each row starts again from the first step.
			_w = w / 10f;
			x = _w;
			string spriteName;
			// Rows before the current totem are active, its own row is actual, and later rows are
			// noactive. With clan.totem = 3, rows 0 and 1 are active, row 2 is actual and rows 3
			// onward are noactive; clan.totem = 0 marks every row noactive.
			if (i > totemIndex) {
				spriteName = "a1_clan-noactive";
			}
			else {
				spriteName = i == totemIndex ? "a1_clan-actual" : "a1_clan-active";
			}
			
			var _o = NGUITools.AddChild(_item);
			_o.name = "item";
                
			ScreenUtils.addSlicedSprite(_o, "a1_bg", spriteName, (int) w, _clipHeight, UIWidget.Pivot.Left);

			label = ScreenUtils.addLabel(_o, "item", style, (i + 1).ToString(), UIWidget.Pivot.Center, 1);
			label.transform.localPosition = new Vector3(x, 0);
			x += _w;

			label = ScreenUtils.addLabel(_o, "item", style, tp.bonusAttack.ToString(), UIWidget.Pivot.Center, 1);
			label.transform.localPosition = new Vector3(x, 0);
			x += _w;

			label = ScreenUtils.addLabel(_o, "item", style, tp.bonusLosses.ToString(), UIWidget.Pivot.Center, 1);
			label.transform.localPosition = new Vector3(x, 0);
			x += _w;

			label = ScreenUtils.addLabel(_o, "item", style, tp.bonusBlock.ToString(), UIWidget.Pivot.Center, 1);
			label.transform.localPosition = new Vector3(x, 0);
			x += _w;

			label = ScreenUtils.addLabel(_o, "item", style, tp.bonusCriticalStunning.ToString(), UIWidget.Pivot.Center, 1);
			label.transform.localPosition = new Vector3(x, 0);
			x += _w;

			label = ScreenUtils.addLabel(_o, "item", style, tp.bonusProtection.ToString(), UIWidget.Pivot.Center, 1);
			label.transform.localPosition = new Vector3(x, 0);
			x += _w;

			label = ScreenUtils.addLabel(_o, "item", style, tp.bonusAbsorbentLosses.ToString(), UIWidget.Pivot.Center, 1);
			label.transform.localPosition = new Vector3(x, 0);
			x += _w;

			label = ScreenUtils.addLabel(_o, "item", style, tp.bonusHitMax.ToString(), UIWidget.Pivot.Center, 1);
			label.transform.localPosition = new Vector3(x, 0);
			x += _w;

			label = ScreenUtils.addLabel(_o, "item", style, t.rating.ToString(), UIWidget.Pivot.Center, 1);
			label.transform.localPosition = new Vector3(x, 0);
			x += _w;
			
			view.addDragScrollView(_o);
		}
		view.reposition();
		// Header anchors are measured from bg's top centre rather than from the row's left edge,
		// so x starts half the width to the left; each step is also widened by 0.3 pixel sizes.
		// With w = 500 and pixelSize 1, _w is 50.3 and the level label sits at -199.7, about 50
		// from the left edge.
		_w = w / 10f + .3f * LocationSizeSetup.Instance.pixelSize;
		x = _w - w / 2;
		label = ScreenUtils.addLabelLocalized(title, "item", style, "level", UIWidget.Pivot.Top);
        ScreenUtils.addAnchorWithPixelOffset(label.gameObject, bg, new Vector2(x, height), UIAnchor.Side.Top);

		x += _w;
		var _v = ScreenUtils.addSprite(title, "item", "a1_fight-effect-accuracy", UIWidget.Pivot.Top).gameObject;
        ScreenUtils.addAnchorWithPixelOffset(_v, bg, new Vector2(x, height), UIAnchor.Side.Top);

		x += _w;
		_v = ScreenUtils.addSprite(title, "item", "a1_fight-effect-damage", UIWidget.Pivot.Top).gameObject;
        ScreenUtils.addAnchorWithPixelOffset(_v, bg, new Vector2(x, height), UIAnchor.Side.Top);

		x += _w;
		_v = ScreenUtils.addSprite(title, "item", "a1_fight-effect-block", UIWidget.Pivot.Top).gameObject;
        ScreenUtils.addAnchorWithPixelOffset(_v, bg, new Vector2(x, height), UIAnchor.Side.Top);

		x += _w;
		_v = ScreenUtils.addSprite(title, "item", "a1_fight-effect-stunning", UIWidget.Pivot.Top).gameObject;
        ScreenUtils.addAnchorWithPixelOffset(_v, bg, new Vector2(x, height), UIAnchor.Side.Top);

		x += _w;
		_v = ScreenUtils.addSprite(title, "item", "a1_fight-effect-dodge", UIWidget.Pivot.Top).gameObject;
        ScreenUtils.addAnchorWithPixelOffset(_v, bg, new Vector2(x, height), UIAnchor.Side.Top);

		x += _w;
		_v = ScreenUtils.addSprite(title, "item", "a1_fight-effect-armour", UIWidget.Pivot.Top).gameObject;
        ScreenUtils.addAnchorWithPixelOffset(_v, bg, new Vector2(x, height), UIAnchor.Side.Top);

		x += _w;
		_v = ScreenUtils.addSprite(title, "item", "a1_fight-effect-health", UIWidget.Pivot.Top).gameObject;
        ScreenUtils.addAnchorWithPixelOffset(_v, bg, new Vector2(x, height), UIAnchor.Side.Top);

		x += _w;
		label = ScreenUtils.addLabelLocalized(title, "item", style, "Raiting", UIWidget.Pivot.Top);
        ScreenUtils.addAnchorWithPixelOffset(label.gameObject, bg, new Vector2(x, height), UIAnchor.Side.Top);
		x += _w;
		
	}

	/// <summary>
	/// Receives the requested clan data. It stores the data, shows the name and the localized
	/// rating, rebuilds the active tab (the member list on a fresh open) and releases the lock
	/// taken in show.
	/// </summary>
	public void setClan(PacketClanInfo clan) {
		this.clan = clan;
		clanNameLabel.text = clan.name;
        
        ratingLabel.text = FormatUtils.localizeFormat("rating_format", clan.ratio);        

		showTab(activeTab);
		screenUnlock();
	}
	
	/// <summary>
	/// The values double as indices into buttons, so they must follow the order in which
	/// createButtons fills the array.
	/// </summary>
	private enum Tab {
		LAND = 0x0,
		LIST = 0x1,
		TOTEM = 0x2
	}
}
