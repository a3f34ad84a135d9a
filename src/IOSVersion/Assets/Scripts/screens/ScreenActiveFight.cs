/*
 * Shows the fighters on both sides of a fight as two scrolling tables, each row holding a name, an
 * optional race icon and a hit count. The static show(fightId, duel) stores the target on the
 * shared instance and then runs the instance show. That show picks fonts for the screen size,
 * builds the panel, both tables, a wait indicator and the buttons, then requests the fight
 * details. The reply comes back later through setDetails, which hides the wait indicator and
 * refills both tables. A join runs joinFight, which locks the screen, and fightJoinError unlocks
 * it again.
 */
using UnityEngine;

public class ScreenActiveFight : ScreenParent
{
	/// <summary>
	/// One shared instance, reached through Instance, so fightId and duel set by the static show
	/// are the values that create and sendRefreshCommand read.
	/// </summary>
	private static readonly ScreenActiveFight _instance = new ScreenActiveFight();

	public const long CURRENT_FIGHT_ID = 0L;

	private ScrollView leftView;

	private ScrollView rightView;

	/// <summary>
	/// Fight whose details are requested and joined. The join button is built only when this is
	/// nonzero.
	/// </summary>
	private long fightId;

	private bool duel;

	/// <summary>
	/// Row and header text style. It must be set before create runs, because createDragPanel,
	/// addContent and WaitPanel.create all read it.
	/// </summary>
	private Style style;

	private Style buttonStyle;

	public static ScreenActiveFight Instance
	{
		get
		{
			return _instance;
		}
	}

	public override void show(ScreenManager _sm)
	{
		screenName = Localization.Get("curFights");
		base.show(_sm);
		// Both styles are chosen here before create, since the panels and buttons built there take
		// these styles.
		if (_sm.gSize == GSize.G480)
		{
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, new Vector2(1f, 1f));
		}
		else
		{
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1f, 1f));
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, new Vector2(1f, 1f));
		}
		create(_sm);
		// Requested only after create, so the tables and wait panel that this call clears and
		// shows already exist.
		sendRefreshCommand();
	}

	/// <summary>
	/// Stores the fight on the singleton before showing it, because create decides from fightId
	/// whether to add the join button.
	/// </summary>
	public static void show(long fightId, bool duel)
	{
		Instance.fightId = fightId;
		Instance.duel = duel;
		Instance.show(ScreenManager.Instance);
	}

	/// <summary>
	/// Used both on first show and as the refresh button's handler. Both tables are emptied at once
	/// so stale rows don't stay visible while the request is pending. The null checks cover a call
	/// made before create has built the tables.
	/// </summary>
	public void sendRefreshCommand()
	{
		if (leftView != null)
		{
			leftView.clearAll();
		}
		if (rightView != null)
		{
			rightView.clearAll();
		}
		WaitPanel.setVisi(true);
		// The answer is not returned here; it arrives asynchronously and is passed to setDetails.
		NetworkManagerAsync.instance.sendFightDetailsRequest(fightId, duel);
	}

	private void create(ScreenManager _sm)
	{
		UIPanel panel = _sm._panel;
		GSize gSize = _sm.gSize;
		// Everything on this screen is parented under this panel, which is stored in panelScreen
		// for the base screen.
		UIPanel parent = ScreenUtils.addPanel(panel.gameObject, "panel");
		panelScreen = parent;
		leftView = createDragPanel(parent.gameObject, gSize, UIAnchor.Side.Left);
		rightView = createDragPanel(parent.gameObject, gSize, UIAnchor.Side.Right);
		GameObject gameObject = NGUITools.AddChild(parent.gameObject);
		gameObject.name = "wait";
		ScreenUtils.setPosition(gameObject, UIWidget.Pivot.Center);
		WaitPanel.create(gameObject, style);
		createButtons(_sm, parent.gameObject);
	}

	/// <summary>
	/// Builds one side's table: a background sprite anchored to the left or right of the parent, a
	/// "name" header near its left edge and a "health" header near its right edge, and a
	/// single-column scroll view laid over the background below the headers. The offsets for the
	/// two sides mirror each other: the left side uses 15..235 and the right side uses -235..-15 in
	/// the second and fourth components.
	/// </summary>
	public ScrollView createDragPanel(GameObject _parent, GSize gSize, UIAnchor.Side side)
	{
		int cellHeight;
		Vector4 anchorOffset;
		int nameX;
		int healthX;
		if (gSize == GSize.G480)
		{
			cellHeight = ScaleUtils.scaledPosition(20);
			anchorOffset = ((side == UIAnchor.Side.Left) ? ScaleUtils.scaledVector(new Vector4(-55f, 15f, 75f, 235f)) : ScaleUtils.scaledVector(new Vector4(-55f, -235f, 75f, -15f)));
			nameX = ScaleUtils.scaledPosition(30);
			healthX = -ScaleUtils.scaledPosition(15);
		}
		else
		{
			cellHeight = ScaleUtils.scaledPosition(28);
			anchorOffset = ((side == UIAnchor.Side.Left) ? ScaleUtils.scaledVector(new Vector4(-77f, 30f, 103f, 394f)) : ScaleUtils.scaledVector(new Vector4(-77f, -394f, 103f, -30f)));
			nameX = ScaleUtils.scaledPosition(78);
			healthX = -ScaleUtils.scaledPosition(26);
		}
		Vector4 relativeAnchor = ((side == UIAnchor.Side.Left) ? new Vector4(1f, 0f, 0f, 0f) : new Vector4(1f, 1f, 0f, 1f));
		UIWidget bg = ScreenUtils.addSlicedSprite(_parent, (side == UIAnchor.Side.Left) ? "bg-left" : "bg-right", "a1_fight_result_table", 2, 2, UIWidget.Pivot.Center);
		AnchorsUtils.unified(bg, _parent.transform, anchorOffset, relativeAnchor);
		NGUITools.AddWidgetCollider(bg.gameObject);
		UILabel titleLabel = ScreenUtils.addLabelLocalized(bg.gameObject, "item", style, "name", UIWidget.Pivot.Top, 1);
		// The name header is pinned to the top-left of the background, starting nameX in and
		// spanning the label's own width and height.
		AnchorsUtils.unified(titleLabel, bg.transform, new Vector4(0f, nameX, 0f - titleLabel.height, nameX + titleLabel.width), new Vector4(1f, 0f, 1f, 0f));
		titleLabel = ScreenUtils.addLabelLocalized(bg.gameObject, "item", style, "health", UIWidget.Pivot.Top, 1);
		// The health header is pinned to the top-right, ending healthX from the right edge, so it
		// grows leftward by its width.
		AnchorsUtils.unified(titleLabel, bg.transform, new Vector4(0f, healthX - titleLabel.width, 0f - titleLabel.height, healthX), new Vector4(1f, 1f, 1f, 1f));
		// The top offset is minus the height of the header label, so rows start below the headers.
		// Cells are the background's width and cellHeight tall, one per row.
		return ScreenUtils.addScrollView(_parent, bg.transform, new Vector4(0f - titleLabel.height, 0f), 1, bg.width, cellHeight, 1, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, side);
	}

	/// <summary>
	/// Adds one row per fighter to the view's grid, in list order, then lays the grid out. An empty
	/// list adds nothing, but reposition still runs.
	/// </summary>
	private void addContent(ScrollView view, GSize gSize, System.Collections.Generic.List<PacketFightDetailingItem> fighters)
	{
		int nameX;
		int healthX;
		int deathX;
		if (gSize == GSize.G480)
		{
			nameX = -ScaleUtils.scaledPosition(99);
			healthX = ScaleUtils.scaledPosition(85);
			deathX = ScaleUtils.scaledPosition(105);
		}
		else
		{
			nameX = -ScaleUtils.scaledPosition(148);
			healthX = ScaleUtils.scaledPosition(140);
			deathX = ScaleUtils.scaledPosition(170);
		}
		GameObject gridGo = view.grid.gameObject;
		foreach (PacketFightDetailingItem fighter in fighters)
		{
			// A fighter with zero hits is treated as dead. That changes the colour of the hit
			// count and adds a skull sprite.
			bool dead = fighter.hits == 0;
			GameObject item = NGUITools.AddChild(gridGo);
			item.name = "item";
			ScreenUtils.addSlicedSprite(item, "item", "a1_fight-result-line", (int)view.grid.cellWidth, (int)view.grid.cellHeight);
			UILabel label = ScreenUtils.addLabel(item, "label0", style, fighter.name, UIWidget.Pivot.Left);
			label.transform.localPosition = new Vector3(nameX, 0f);
			string race = FormatUtils.raceMarker(fighter.race);
			// raceMarker may return null, in which case the row has no race icon. Otherwise the
			// icon is anchored to the left side of the name label.
			if (race != null)
			{
				GameObject raceGo = ScreenUtils.addSprite(item, "race", race, UIWidget.Pivot.Right, 1).gameObject;
				ScreenUtils.addAnchor(raceGo.gameObject, label.gameObject, Vector2.zero, UIAnchor.Side.Left);
			}
			string hitsText = fighter.hits.ToString();
			if (dead)
			{
				// For a dead fighter the hit text, "0", is wrapped by formatColor with a fixed
				// colour value before it goes into the label.
				hitsText = FormatUtils.formatColor(hitsText, 16711680);
			}
			label = ScreenUtils.addLabel(item, "label1", style, hitsText, UIWidget.Pivot.Right);
			label.transform.localPosition = new Vector3(healthX, 0f);
			if (dead)
			{
				GameObject skullGo = ScreenUtils.addSprite(item, "item", "a1_fight-result-skull", UIWidget.Pivot.Right, 1).gameObject;
				skullGo.transform.localPosition = new Vector3(deathX, 0f);
			}
			// Registering each row lets drags on the row scroll the view.
			view.addDragScrollView(item);
		}
		// Called once after all rows are added, so the grid positions every child together.
		view.reposition();
	}

	/// <summary>
	/// Places a refresh button at the bottom-left and, only for a nonzero fightId, a join button at
	/// joinX on the same row. Both buttons are the same size.
	/// </summary>
	private void createButtons(ScreenManager _sm, GameObject _parent)
	{
		int width;
		int height;
		int xOffset;
		int yOffset;
		int joinX;
		GSize gSize = _sm.gSize;
		if (gSize == GSize.G480)
		{
			width = ScaleUtils.scaledPosition(110);
			height = ScaleUtils.scaledPosition(43);
			xOffset = ScaleUtils.scaledPosition(70);
			yOffset = ScaleUtils.scaledPosition(47);
			joinX = ScaleUtils.scaledPosition(200);
		}
		else
		{
			width = ScaleUtils.scaledPosition(166);
			height = ScaleUtils.scaledPosition(64);
			xOffset = ScaleUtils.scaledPosition(116);
			yOffset = ScaleUtils.scaledPosition(68);
			joinX = ScaleUtils.scaledPosition(300);
		}
		ImageButtonControl imageButtonControl = ScreenUtils.addImageSlicedButton(_parent, "refresh", "a1_button-scale", "a1_button-scale-selected", width, height, buttonStyle, "refresh", UIWidget.Pivot.Center, Vector3.zero);
		ScreenUtils.setPosition(imageButtonControl.gameObject, UIWidget.Pivot.BottomLeft, new Vector3(xOffset, yOffset));
		imageButtonControl.button.addClickEvent(sendRefreshCommand);
		if (fightId != 0)
		{
			imageButtonControl = ScreenUtils.addImageSlicedButton(_parent, "joinFight", "a1_button-scale", "a1_button-scale-selected", width, height, buttonStyle, "joinFight", UIWidget.Pivot.Center, Vector3.zero);
			ScreenUtils.setPosition(imageButtonControl.gameObject, UIWidget.Pivot.BottomLeft, new Vector3(joinX, yOffset));
			imageButtonControl.button.addClickEvent(delegate
			{
				// The join runs only if checkFightConstrains calls back with joinFight.
				checkFightConstrains(joinFight);
			});
		}
	}

	private void joinFight()
	{
		NetworkManagerAsync.instance.sendFightJoin(fightId);
		// Locks the screen until the server answers. fightJoinError is the path that unlocks it
		// here.
		ScreenParent.screenLock(ScreenManager.Instance);
	}

	/// <summary>
	/// Called with the server's reply: items1 fills the left table and items2 fills the right
	/// table.
	/// </summary>
	public void setDetails(PacketFightDetailing details)
	{
		WaitPanel.setVisi(false);
		updateScrollControl(leftView, details.items1);
		updateScrollControl(rightView, details.items2);
	}

	private void updateScrollControl(ScrollView scrollControl, System.Collections.Generic.List<PacketFightDetailingItem> fighters)
	{
		// Clearing first keeps repeated replies from stacking duplicate rows.
		scrollControl.clearAll();
		addContent(scrollControl, ScreenManager.Instance.gSize, fighters);
	}

	public void fightJoinError()
	{
		ScreenParent.screenUnlock();
	}
}
