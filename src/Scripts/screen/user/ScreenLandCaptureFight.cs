/*
 * Shows the detailed result of a fight over a land as two scrollable lists through one shared
 * instance: defenders on the left and attackers on the right. The static show(PacketLand) stores
 * the land and its fightId on that instance and then runs the instance show. The instance show
 * picks text styles by screen size, builds the layout with create, and only then calls
 * sendRefreshCommand, because that call clears the scroll views and shows the wait panel that
 * create makes. sendRefreshCommand requests the fight details by fightId. setDetails hides the
 * wait panel and fills the left list from items1 and the right list from items2. The refresh
 * button repeats the request.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenLandCaptureFight : ScreenParent
{
	/// <summary>
	/// Lists built by createDragPanel. The left one is filled from items1 under the defense title
	/// and the right one from items2 under the attack title. Both stay null until create has run.
	/// </summary>
	private ScrollView leftScrollControl;
	private ScrollView rightScrollControl;

	private Style style;
	private Style nameStyle;
	private Style titleStyle;
	private Style buttonStyle;

	/// <summary>
	/// Copied from land.fightId by the static show and sent with every details request. The refresh
	/// button reuses it, so it refers to the last land passed to show.
	/// </summary>
	private long fightId;
	private PacketLand land;

	public ScreenLandCaptureFight()
	{
	}

	private static readonly ScreenLandCaptureFight _instance = new ScreenLandCaptureFight();

	public static ScreenLandCaptureFight Instance
	{
		get
		{
			return _instance;
		}
	}

	public override void show(ScreenManager _sm)
	{
		base.show(_sm);

		// G480 uses smaller font sizes (14/18/14/20) than other sizes (18/24/18/26). All four
		// styles share the font, the outline effect and the black outline colour.
		if (_sm.gSize == GSize.G480)
		{
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			nameStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		else
		{
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			nameStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
		}

		// Layout must exist before the request, since sendRefreshCommand clears the scroll views
		// and shows the wait panel that create builds.
		create(_sm);
		sendRefreshCommand();
	}

	public static void show(PacketLand land)
	{
		// The instance is shared, so each call overwrites these fields and the previous land and
		// fight id are replaced.
		Instance.land = land;
		Instance.fightId = land.fightId;
		Instance.show(ScreenManager.Instance);
	}

	public void sendRefreshCommand()
	{
		// The null checks let this run before create. On a later refresh they drop the old rows,
		// so the lists stay empty until setDetails refills them.
		if (leftScrollControl != null)
		{
			leftScrollControl.clearAll();
		}
		if (rightScrollControl != null)
		{
			rightScrollControl.clearAll();
		}

		// Hidden again in setDetails once the details are passed in.
		WaitPanel.setVisi(true);
		NetworkManagerAsync.instance.sendFightDetailsRequest(fightId, PacketFightDetailingRequest.Type.LAND);
	}

	private void create(ScreenManager _sm)
	{
		UIPanel parent = _sm._panel;
		GSize gSize = _sm.gSize;

		// Everything the screen builds hangs under this child panel, which is kept in panelScreen.
		UIPanel _parent = ScreenUtils.addPanel(parent.gameObject, "panel");
		panelScreen = _parent;

		leftScrollControl = createDragPanel(_parent.gameObject, gSize, true);
		rightScrollControl = createDragPanel(_parent.gameObject, gSize, false);

		createButtons(_sm, _parent.gameObject);

		GameObject gameObject = NGUITools.AddChild(_parent.gameObject);
		gameObject.name = "wait";
		ScreenUtils.setPosition(gameObject, UIWidget.Pivot.Center);
		WaitPanel.create(gameObject, style);
	}

	/// <summary>
	/// Builds one half of the screen and returns its scroll view. The half holds a background
	/// stretched by anchors over the left or right share of the parent, a title and clan name above
	/// it, three column titles, a delimiter, and a vertical list whose grid cells are bg.width wide
	/// and yOffset tall.
	/// </summary>
	private ScrollView createDragPanel(GameObject _parent, GSize gSize, bool left)
	{
		int yOffset;
		int dragPanelBottomPadding;
		// offset left border
		int clipLeftPadding;
		// offset right border
		int clipRightPadding;
		int sizeY;
		int widthDif;
		int delimiterYOffset;
		Vector4 halfLineMargin;

		// Every measure passes through ScaleUtils.scaledPosition or scaledVector; the branches
		// only choose the base numbers for G480 or other sizes.
		if (gSize == GSize.G480)
		{
			yOffset = ScaleUtils.scaledPosition(27);
			dragPanelBottomPadding = -ScaleUtils.scaledPosition(28);
			clipLeftPadding = ScaleUtils.scaledPosition(42);
			clipRightPadding = ScaleUtils.scaledPosition(205);
			sizeY = ScaleUtils.scaledPosition(120);
			widthDif = ScaleUtils.scaledPosition(4);

			delimiterYOffset = -ScaleUtils.scaledPosition(24);
			// The left and right margins differ only in the second and fourth components, which
			// are swapped and negated (15, -2 against 2, -15 on G480), so the two halves mirror
			// each other.
			halfLineMargin = left ? ScaleUtils.scaledVector(new Vector4(-71, 15, 73, -2))
				: ScaleUtils.scaledVector(new Vector4(-71, 2, 73, -15));
		}
		else
		{
			yOffset = ScaleUtils.scaledPosition(40);
			dragPanelBottomPadding = -ScaleUtils.scaledPosition(45);
			clipLeftPadding = ScaleUtils.scaledPosition(52);
			clipRightPadding = ScaleUtils.scaledPosition(340);
			sizeY = ScaleUtils.scaledPosition(180);
			widthDif = ScaleUtils.scaledPosition(6);

			delimiterYOffset = -ScaleUtils.scaledPosition(30);
			halfLineMargin = left ? ScaleUtils.scaledVector(new Vector4(-100, 30, 105, -5))
				: ScaleUtils.scaledVector(new Vector4(-100, 5, 105, -30));
		}

		// The pivot vectors differ only in their second and fourth components: 0 to 0.5 for the
		// left half and 0.5 to 1 for the right. This puts each background on its own part of the
		// parent.
		Vector4 pivot = left ? new Vector4(1f, 0f, 0f, 0.5f) :
			new Vector4(1f, 0.5f, 0f, 1f);

		UISprite field = ScreenUtils.addSlicedSprite(_parent, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
		UISprite bg = field;

		// Resize sprite
		AnchorsUtils.unified(bg, _parent.transform, halfLineMargin, pivot);

		// Addition for processing press to scroll view
		NGUITools.AddWidgetCollider(field.gameObject);

		// Scroll
		ScrollView scrollControl = ScreenUtils.addScrollView(
				left: _parent,
				leftAlign: field.transform,
				leftOffset: new Vector4(dragPanelBottomPadding, 0f),
				depth: 1,
				gridWidth: bg.width,
				gridHeight: yOffset,
				columns: 1,
				arrangement: UIGrid.Arrangement.Horizontal,
				movement: UIScrollView.Movement.Vertical,
				atlasName: "a1_scroll",
				handleName: "a1_scroll-handler",
				fillDirection: UIProgressBar.FillDirection.TopToBottom,
				side: left ? UIAnchor.Side.Left : UIAnchor.Side.Right);

		UILabel label;
		// The left half is headed as the defense with land.name, and the right half as the attack
		// with land.attackName.
		if (left)
		{
			label = ScreenUtils.addLabel(_parent, "item", titleStyle, Localization.Get("defense"), UIWidget.Pivot.BottomLeft);
			ScreenUtils.addAnchorWithPixelOffset(label.gameObject, field.gameObject, Vector2.zero, UIAnchor.Side.TopLeft);

			label = ScreenUtils.addLabel(_parent, "item", nameStyle, land.name, UIWidget.Pivot.Bottom, 1);
			ScreenUtils.addAnchorWithPixelOffset(label.gameObject, field.gameObject, Vector2.zero, UIAnchor.Side.Top);
		}
		else
		{
			label = ScreenUtils.addLabel(_parent, "item", titleStyle, Localization.Get("attack"), UIWidget.Pivot.BottomLeft);
			ScreenUtils.addAnchorWithPixelOffset(label.gameObject, field.gameObject, Vector2.zero, UIAnchor.Side.TopLeft);

			label = ScreenUtils.addLabel(_parent, "item", nameStyle, land.attackName, UIWidget.Pivot.Bottom, 1);
			ScreenUtils.addAnchorWithPixelOffset(label.gameObject, field.gameObject, Vector2.zero, UIAnchor.Side.Top);
		}

		// Titles
		label = ScreenUtils.addLabel(_parent, "item", titleStyle, Localization.Get("name"), UIWidget.Pivot.TopLeft, 2);
		// The name title sits clipLeftPadding right of the background's top-left corner and half
		// its own height below it. The level and health titles below follow the same pattern with
		// sizeY and clipRightPadding as their x offsets.
		ScreenUtils.addAnchorWithPixelOffset(label.gameObject, field.gameObject,
			new Vector2(clipLeftPadding, -(label.localSize.y / 2)), UIAnchor.Side.TopLeft);

		label = ScreenUtils.addLabel(_parent, "item", titleStyle, Localization.Get("level"), UIWidget.Pivot.TopLeft, 2);
		ScreenUtils.addAnchorWithPixelOffset(label.gameObject, field.gameObject,
			new Vector2(sizeY, -(label.localSize.y / 2)), UIAnchor.Side.TopLeft);

		label = ScreenUtils.addLabel(_parent, "item", titleStyle, Localization.Get("health"), UIWidget.Pivot.TopRight, 2);
		ScreenUtils.addAnchorWithPixelOffset(label.gameObject, field.gameObject,
			new Vector2(clipRightPadding, -(label.localSize.y / 2)), UIAnchor.Side.TopLeft);

		// The delimiter is as wide as the background and widthDif tall, and it sits
		// delimiterYOffset below the top edge, under the titles.
		UISprite delimiter = ScreenUtils.addSlicedSprite(_parent, "a1_delimiter", "a1_delimiter", field.width, widthDif,
			UIWidget.Pivot.Top, 2);
		GameObject delimiterGO = delimiter.gameObject;
		ScreenUtils.addAnchorWithPixelOffset(delimiterGO, field.gameObject, new Vector2(0, delimiterYOffset), UIAnchor.Side.Top);

		return scrollControl;
	}

	private void createButtons(ScreenManager _sm, GameObject _parent)
	{
		// in pixels
		int width;
		int height;
		int xOffset;
		int yOffset;

		GSize gSize = _sm.gSize;

		if (gSize == GSize.G480)
		{
			width = ScaleUtils.scaledPosition(110);
			height = ScaleUtils.scaledPosition(43);
			xOffset = ScaleUtils.scaledPosition(70);
			yOffset = ScaleUtils.scaledPosition(47);
		}
		else
		{
			width = ScaleUtils.scaledPosition(166);
			height = ScaleUtils.scaledPosition(64);
			xOffset = ScaleUtils.scaledPosition(116);
			yOffset = ScaleUtils.scaledPosition(68);
		}

		ImageButtonControl refreshButton = ScreenUtils.addImageSlicedButton(_parent, "refresh", "a1_button-scale", "a1_button-scale-selected",
			width, height,
			buttonStyle, "refresh", UIWidget.Pivot.Center, Vector3.zero);
		ScreenUtils.setPosition(refreshButton.gameObject, UIWidget.Pivot.BottomLeft, new Vector3(xOffset, yOffset, 0f));

		// Clicking refresh runs sendRefreshCommand with the stored fightId, which clears both
		// lists and requests the details again.
		refreshButton.button.addClickEvent(sendRefreshCommand);
	}

	/// <summary>
	/// Fills both lists from a details packet: items1 goes to the left (defense) list and items2 to
	/// the right (attack) list. Both scroll views are dereferenced here, so create must have run
	/// first.
	/// </summary>
	public void setDetails(PacketFightDetailing details)
	{
		WaitPanel.setVisi(false);

		updateScrollControl(leftScrollControl, details.items1);
		updateScrollControl(rightScrollControl, details.items2);
	}

	private void updateScrollControl(ScrollView scrollControl, List<PacketFightDetailingItem> fighters)
	{
		// Clearing first keeps repeated setDetails calls from stacking rows.
		scrollControl.clearAll();

		ScreenManager _sm = ScreenManager.Instance;

		addContent(scrollControl, _sm.gSize, fighters);
	}

	private void addContent(ScrollView sac, GSize gSize, List<PacketFightDetailingItem> fighters)
	{
		int w;
		int h;
		int x1;
		int x2;
		int x3;

		// Sets the row sprite width w and row height h, plus x positions inside each row for the
		// name (x1, left of centre), the hit count (x2) and the skull (x3).
		if (gSize == GSize.G480)
		{
			w = ScaleUtils.scaledPosition(216);
			h = ScaleUtils.scaledPosition(20);
			x1 = -ScaleUtils.scaledPosition(79);
			x2 = ScaleUtils.scaledPosition(85);
			x3 = ScaleUtils.scaledPosition(105);
		}
		else
		{
			w = ScaleUtils.scaledPosition(357);
			h = ScaleUtils.scaledPosition(25);
			x1 = -ScaleUtils.scaledPosition(148);
			x2 = ScaleUtils.scaledPosition(140);
			x3 = ScaleUtils.scaledPosition(170);
		}

		addFighter(sac, w, h, x1, x2, x3, fighters);
	}
	/// <summary>
	/// Adds one row per fighter in list order. Each row is registered with the scroll view so a
	/// drag on it scrolls the list, and reposition lays out the grid once after all rows exist. An
	/// empty list leaves an empty, repositioned grid.
	/// </summary>
	private void addFighter(ScrollView sac, int w, int h, int x1, int x2, int x3, List<PacketFightDetailingItem> fighters)
	{
		GameObject gridGO = sac.grid.gameObject;

		foreach (PacketFightDetailingItem fighter in fighters)
		{
			GameObject fighterGO = addFighter(gridGO, w, h, x1, x2, x3, fighter);
			sac.addDragScrollView(fighterGO);
		}

		sac.reposition();
	}

	private GameObject addFighter(GameObject parent, int w, int h, int nameX, int healthX, int deathX, PacketFightDetailingItem fighter)
	{
		// A fighter counts as dead only when hits is exactly 0. For example, hits 0 shows a red 0
		// plus a skull, while hits 3 shows a plain 3 and no skull.
		bool dead = fighter.hits == 0;

		GameObject item = NGUITools.AddChild(parent);
		item.name = "item";

		// The row background is drawn at depth -1, behind the row's labels.
		ScreenUtils.addSlicedSprite(item, "item", "a1_fight-result-line", w, h, UIWidget.Pivot.Center, -1);

		UILabel label;
		label = ScreenUtils.addLabel(item, "label0", style, fighter.name, UIWidget.Pivot.Left);
		label.transform.localPosition = new Vector3(nameX, 0f, -1);

		// raceMarker may return null, in which case the race sprite is skipped and the name label
		// stands alone.
		string race = FormatUtils.raceMarker(fighter.race);

		GameObject raceGO;
		if (race != null)
		{
			// The race sprite is anchored to the name label's left side, so it sits just before
			// the name.
			raceGO = ScreenUtils.addSprite(item, "race", race, UIWidget.Pivot.Right, 1).gameObject;
			ScreenUtils.addAnchor(raceGO.gameObject, label.gameObject, Vector2.zero, UIAnchor.Side.Left);
		}

		string text = fighter.hits.ToString();
		if (dead)
		{
			// formatColor with 0xFF0000 colours the zero hit count red.
			text = FormatUtils.formatColor(text, 0xFF0000);
		}
		label = ScreenUtils.addLabel(item, "label1", style, text, UIWidget.Pivot.Right);
		label.transform.localPosition = new Vector3(healthX, 0f, -1);

		if (dead)
		{
			raceGO = ScreenUtils.addSprite(item, "item", "a1_fight-result-skull", UIWidget.Pivot.Right, 1).gameObject;
			// The skull reuses the raceGO variable and is placed at deathX on the row's centre
			// line.
			raceGO.transform.localPosition = new Vector3(deathX, 0f, 0f);
		}

		return item;
	}
}
