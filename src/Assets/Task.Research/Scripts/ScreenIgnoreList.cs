/*
 * Shows the user's ignore list as a scrolling list of name buttons on a background sheet, and
 * pressing a name opens that user's character screen. show sets the title, runs the base show,
 * picks text styles by screen size and calls create. create builds the sheet, the title, a
 * hidden-or-shown empty label and the scroll view, then calls addContent. addContent adds one row
 * per entry of UserState.Instance.IgnoreList and shows the empty label only when that list has no
 * entries.
 */
using UnityEngine;


public class ScreenIgnoreList : ScreenParent {

	private static readonly ScreenIgnoreList _instance = new ScreenIgnoreList();

	public static ScreenIgnoreList Instance { get { return _instance; } } 

	/// <summary>
	/// Created with empty text by create; addContent sets the message and decides whether the label
	/// is visible.
	/// </summary>
	private UILabel emptyLabel;
	private ScrollView view;
	private Style titleStyle;
	private Style textStyle;

	public ScreenIgnoreList () {
	}

	public override void show (ScreenManager _sm) {
		screenName = Localization.Get("Chat");
		base.show (_sm);
		
		// The styles are set after base.show but before create, because create and addContent read
		// them.
		if (_sm.gSize == GSize.G480) {
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		} else {
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		create(_sm);
	}
	
	private void create (ScreenManager _sm) {
		UIPanel parent = _sm._panel;
		GSize size = _sm.gSize;
		
		int scrollWidth, buttonHeight;
		Vector4 topOffset;
		// Row width and height for the scroll grid, plus the inset of the background sheet inside
		// the panel, for each screen class.
		if (size == GSize.G480) {
			scrollWidth = ScaleUtils.scaledPosition(227);
			buttonHeight = ScaleUtils.scaledPosition(38);
			topOffset = ScaleUtils.scaledVector (new Vector4(-55f, 15f, 20f, -15f));
		} else {
			scrollWidth = ScaleUtils.scaledPosition(368);
			buttonHeight = ScaleUtils.scaledPosition(42);
			topOffset = ScaleUtils.scaledVector(new Vector4(-77f, 30f, 30f, -30f));
		}
		
		UIPanel panel = ScreenUtils.addPanel(parent.gameObject, "panel", -1);
		this.panelScreen = panel;

		UISprite paper = ScreenUtils.addSlicedSprite (panel.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
		UISprite sprite = paper;
		AnchorsUtils.unified (sprite, panel.transform, topOffset);
		
		// The collider makes the sheet take input over its area.
		NGUITools.AddWidgetCollider(paper.gameObject);
		
		UILabel titleLabel = ScreenUtils.addLabelLocalized (paper.gameObject, "item", titleStyle, "ignoreList", UIWidget.Pivot.Top, 2);

		// The title is pinned to the top of the sheet, and its lower edge sits one label height
		// below the top inset.
		AnchorsUtils.unified (titleLabel, paper.transform, new Vector4(-ScreenUtils.topLeft.y, 0f, -ScreenUtils.topLeft.y - titleLabel.height), new Vector4(1f, 0f, 1f, 1f));

		emptyLabel = ScreenUtils.addLabel(paper.gameObject, "empty", textStyle, string.Empty, UIWidget.Pivot.Center, 2);
		
		// The scroll view starts below the title, at the top inset plus the title height, so the
		// rows do not overlap it.
		view = ScreenUtils.addScrollView(panel.gameObject, paper.transform, new Vector4(-ScreenUtils.topLeft.y - titleLabel.height, 0f), 1, scrollWidth, buttonHeight, 2, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
		
		addContent ();
		
	}

	private void addContent () {
		foreach (PacketIgnoreListItem item in UserState.Instance.IgnoreList) {
			// Each row is a sliced line button the size of one grid cell, and its label shows the
			// ignored user's name.
			ImageButtonControl itemButton = ScreenUtils.addImageSlicedButton(view.grid.gameObject, "item", "a1_line", "a1_line-selected", (int)(view.grid.cellWidth), (int)view.grid.cellHeight);
			UILabel label = ScreenUtils.addLabel(itemButton.gameObject, "label", textStyle, item.userName, UIWidget.Pivot.Center);
			itemButton.label = label;
			
			// The row's entry is copied so the click handler opens the user id of this row.
			PacketIgnoreListItem localIgnoreItem = item;
			itemButton.button.addScaleEvent(delegate () {
				ScreenUserCharacter.show(localIgnoreItem.userId);
			});
			view.addDragScrollView(itemButton.gameObject);
		}
		
		// Called once all rows exist, so the grid places them together.
		view.reposition();
		
		// The empty-state text is shown only for an empty list; otherwise the label stays hidden
		// behind the rows.
		if (UserState.Instance.IgnoreList.Count == 0) {
			emptyLabel.text = Localization.Get("empty_ignore_list");
			NGUITools.SetActive(emptyLabel.gameObject, true);
		} else {
			NGUITools.SetActive(emptyLabel.gameObject, false);
		}
	}
}
