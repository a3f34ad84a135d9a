/*
 * Shows capture information for the current location on two background sheets. The upper sheet
 * carries a "Capture_rules" title and a scroll view holding one localized text block. The lower
 * sheet, built by the public static fillClan, shows the location name, the owning clan, the
 * capture awards and the capture day. Callers use the static show(PacketLand), which stores the
 * packet in landStatus before the instance show builds the screen. fillClan reads fields of that
 * packet, so it must be stored first. The location name and the award amounts come from
 * ScreenParent.getLocation(), while the owner and the day come from the packet.
 */
using System;
using UnityEngine;


public class ScreenLand : ScreenParent {

	private static readonly ScreenLand _instance = new ScreenLand();

	public static ScreenLand Instance { get { return _instance; } }

	private ScrollView view;
	/// <summary>
	/// style is used for titles and the day line, style1 for the award lines, style2 for the clan
	/// button, and textStyle for the scroll text.
	/// </summary>
	private Style style, style1, style2, textStyle;
	
	public ScreenLand () {
	}

	/// <summary>
	/// Set only by the static show. The instance show reuses whatever packet was stored last.
	/// </summary>
	private PacketLand landStatus;

	override public void show (ScreenManager _sm) {
		screenName = Localization.Get("land");
		base.show(_sm);
		if (_sm.gSize == GSize.G480) {
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			style1 = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			style2 = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		}else {
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			style1 = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			style2 = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		create(_sm);
	}

	/// <summary>
	/// Stores the packet before showing, because create passes landStatus straight to fillClan.
	/// </summary>
	public static void show (PacketLand land) {
		Instance.landStatus = land;
		Instance.show(ScreenManager.Instance);
	}
	
	private void create (ScreenManager _sm) {
		UIPanel parent = _sm._panel;
		GSize size = _sm.gSize;
		
		Vector4 topOffset;
		if (size == GSize.G480) {
			topOffset = ScaleUtils.scaledVector(new Vector4(-73f, 2f, 67f, -15f));
		} else {
			topOffset = ScaleUtils.scaledVector(new Vector4(-102f, 5f, 98f, -30f));
		}

		UIPanel panel = ScreenUtils.addPanel(parent.gameObject, "panel", -1);
		this.panelScreen = panel;
		UISprite paper = ScreenUtils.addSlicedSprite (panel.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
		UISprite sprite = paper;
		// The sheet is placed with scaled pixel insets, topOffset, together with a relative anchor
		// vector. fillClan uses its own insets and relative vector for its sheet.
		AnchorsUtils.unified (sprite, panel.transform, topOffset, new Vector4(1.0f, 0.5f, 0f, 1.0f));
				
		NGUITools.AddWidgetCollider(paper.gameObject);

		UILabel titleLabel = ScreenUtils.addLabelLocalized (panel.gameObject, "item", style, "Capture_rules", UIWidget.Pivot.Bottom, 1);
		// The title sits on top of the sheet, anchored to the sheet's top side.
		ScreenUtils.addAnchor (titleLabel.gameObject, paper.gameObject, Vector2.zero, UIAnchor.Side.Top, false);
		
		// The scroll view is laid out as a single-column table that grows downward, inset from the
		// top of the sheet.
		view = ScreenUtils.addScrollView(panel.gameObject, paper.transform, new Vector4(-ScreenUtils.topLeft.y, 0f), 1, 1, UITable.Direction.Down, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Right);
		
		addContent ();

		// The clan sheet is added to the same panel as the rules sheet and uses the styles chosen
		// in show.
		fillClan (panel.gameObject, style, style1, style2, landStatus);
	}
	
	private void addContent () {
		GameObject hScroll = view.table.gameObject;
		
		GameObject title = NGUITools.AddChild(hScroll.gameObject);
		title.name = "item";
		
		String c = "Duels_list";
		// The text width is the width of the scroll panel's final clip region, its z component, so
		// the localized text wraps inside the visible area.
		UILabel label = ScreenUtils.addLabelLocalized(title, "title", textStyle, c, UIWidget.Pivot.TopLeft, (int)view.panel.finalClipRegion.z, 0, 1);
		view.addDragScrollView (label.gameObject);		
		view.reposition();
	}

	private void addButtons(GameObject _parent, GSize gSize, GameObject anchor) {
		Vector4 topOffset;
		if (gSize == GSize.G480) {
			topOffset = ScaleUtils.scaledVector(new Vector4(0f, 0f, -45f, 190f));
		} else {
			topOffset = ScaleUtils.scaledVector(new Vector4(0f, 0f, -65f, 290f));
		}

		ImageButtonControl buttonBot = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", 2, 2, style, "Registration", UIWidget.Pivot.Center, Vector3.zero);
		AnchorsUtils.unified (buttonBot.uisprite, anchor.transform, topOffset, new Vector4(0f, 0f, 0f, 0f));
	}

	/// <summary>
	/// Builds the owner and award sheet under _parent. It reads the screen size from
	/// ScreenManager.Instance rather than taking it as an argument, and land must not be null.
	/// </summary>
	public static void fillClan(GameObject _parent, Style style, Style style1, Style style2, PacketLand land) {
		
		GSize size = ScreenManager.Instance.gSize;

		int clanButtonWidth, clanButtonHeight;
		Vector4 topOffset;
		if (size == GSize.G480) {
			clanButtonWidth = ScaleUtils.scaledPosition(204);
			clanButtonHeight = ScaleUtils.scaledPosition(32);
			topOffset = ScaleUtils.scaledVector(new Vector4(-73f, 15f, 67f, -2f));
		} else {
			clanButtonWidth = ScaleUtils.scaledPosition(314);
			clanButtonHeight = ScaleUtils.scaledPosition(40);
			topOffset = ScaleUtils.scaledVector(new Vector4(-102f, 30f, 98f, -5f));
		}

		// The name and the award amounts shown below come from this location, not from the packet.
		Location loc = ScreenParent.getLocation();

		UISprite paper = ScreenUtils.addSlicedSprite (_parent, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
		UISprite sprite = paper;
		AnchorsUtils.unified (sprite, _parent.transform, topOffset, new Vector4(1.0f, 0.0f, 0f, 0.5f));
		
		NGUITools.AddWidgetCollider(paper.gameObject);
		
		GameObject parent = paper.gameObject;
		UILabel label_top = ScreenUtils.addLabel(parent, "item", style, loc.Name, UIWidget.Pivot.Bottom, 2);
		ScreenUtils.addAnchor(label_top.gameObject, parent, Vector2.zero, UIAnchor.Side.Top);


		// A clan value of 0 means there is no owner section: no "Owner" label and no clan button.
		if (land.clan != 0) {
			// label_top is reassigned here, so when there is an owner, the award line below
			// anchors under the "Owner" label instead of under the location name.
			label_top = ScreenUtils.addLabelLocalized(parent, "item", style, "Owner", UIWidget.Pivot.Top, 2);
			ScreenUtils.addAnchor(label_top.gameObject, parent, new Vector2(0.0f, -0.1f), UIAnchor.Side.Top);
			
			ImageButtonControl clanButton = ScreenUtils.addImageSlicedButton(parent, "name", "a1_button-scale", "a1_button-scale-selected", clanButtonWidth, clanButtonHeight, style2, land.name, false, UIWidget.Pivot.Center, Vector3.zero);
			clanButton.uisprite.depth = 2;
			clanButton.label.depth = 3;
			ScreenUtils.addAnchor(clanButton.gameObject, label_top.gameObject, new Vector2(0.0f, -1.45f), UIAnchor.Side.Bottom);
			
			// The click handler keeps land and opens that clan's screen with land.clan.
			clanButton.button.addClickEvent(delegate () {
				ScreenClanAnother.show(land.clan);
			});
		}
		
		// The capture award is formatted as money and placed into the localized "land_award" text.
		String award = FormatUtils.localizeFormat("land_award", FormatUtils.formatMoney(0, loc.CaptureAward));
		
		UILabel label_middle = ScreenUtils.addLabel(parent, "item", style1, award, UIWidget.Pivot.Top, 2);
		ScreenUtils.addAnchor(label_middle.gameObject, label_top.gameObject, new Vector2(0.0f, -2.7f), UIAnchor.Side.Bottom);

		String awardClan = FormatUtils.localizeFormat("land_clan_award", FormatUtils.formatMoney(0, loc.CaptureAwardClan));
		// label_top is reused again for the clan award line, and the day label below anchors to
		// it.
		label_top = ScreenUtils.addLabel(parent, "item", style1, awardClan, UIWidget.Pivot.Top, 2);
		ScreenUtils.addAnchor(label_top.gameObject, label_middle.gameObject, new Vector2(0.0f, -0.3f), UIAnchor.Side.Bottom);
		
		// The capture day comes from the packet's day, formatted by FormatUtils.formatCaptureDay.
		string captureDay = FormatUtils.formatCaptureDay(land.day);
		label_middle = ScreenUtils.addLabel(parent, "item", style, captureDay, UIWidget.Pivot.Top, 2);
		ScreenUtils.addAnchor(label_middle.gameObject, label_top.gameObject, new Vector2(0.0f, -1.25f), UIAnchor.Side.Bottom);
	}
}
