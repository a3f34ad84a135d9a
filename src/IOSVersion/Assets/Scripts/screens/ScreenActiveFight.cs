using UnityEngine;

public class ScreenActiveFight : ScreenParent
{
	private static readonly ScreenActiveFight _instance = new ScreenActiveFight();

	public const long CURRENT_FIGHT_ID = 0L;

	private ScrollView leftView;

	private ScrollView rightView;

	private long fightId;

	private bool duel;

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
		sendRefreshCommand();
	}

	public static void show(long fightId, bool duel)
	{
		Instance.fightId = fightId;
		Instance.duel = duel;
		Instance.show(ScreenManager.Instance);
	}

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
		NetworkManagerAsync.instance.sendFightDetailsRequest(fightId, duel);
	}

	private void create(ScreenManager _sm)
	{
		UIPanel panel = _sm._panel;
		GSize gSize = _sm.gSize;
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

	public ScrollView createDragPanel(GameObject _parent, GSize gSize, UIAnchor.Side side)
	{
		int num;
		Vector4 v;
		int num2;
		int num3;
		if (gSize == GSize.G480)
		{
			num = ScaleUtils.scaledPosition(20);
			v = ((side == UIAnchor.Side.Left) ? ScaleUtils.scaledVector(new Vector4(-55f, 15f, 75f, 235f)) : ScaleUtils.scaledVector(new Vector4(-55f, -235f, 75f, -15f)));
			num2 = ScaleUtils.scaledPosition(30);
			num3 = -ScaleUtils.scaledPosition(15);
		}
		else
		{
			num = ScaleUtils.scaledPosition(28);
			v = ((side == UIAnchor.Side.Left) ? ScaleUtils.scaledVector(new Vector4(-77f, 30f, 103f, 394f)) : ScaleUtils.scaledVector(new Vector4(-77f, -394f, 103f, -30f)));
			num2 = ScaleUtils.scaledPosition(78);
			num3 = -ScaleUtils.scaledPosition(26);
		}
		Vector4 v2 = ((side == UIAnchor.Side.Left) ? new Vector4(1f, 0f, 0f, 0f) : new Vector4(1f, 1f, 0f, 1f));
		UIWidget bg = ScreenUtils.addSlicedSprite(_parent, (side == UIAnchor.Side.Left) ? "bg-left" : "bg-right", "a1_fight_result_table", 2, 2, UIWidget.Pivot.Center);
		AnchorsUtils.unified(bg, _parent.transform, v, v2);
		NGUITools.AddWidgetCollider(bg.gameObject);
		UILabel uILabel = ScreenUtils.addLabelLocalized(bg.gameObject, "item", style, "name", UIWidget.Pivot.Top, 1);
		AnchorsUtils.unified(uILabel, bg.transform, new Vector4(0f, num2, 0f - uILabel.height, num2 + uILabel.width), new Vector4(1f, 0f, 1f, 0f));
		uILabel = ScreenUtils.addLabelLocalized(bg.gameObject, "item", style, "health", UIWidget.Pivot.Top, 1);
		AnchorsUtils.unified(uILabel, bg.transform, new Vector4(0f, num3 - uILabel.width, 0f - uILabel.height, num3), new Vector4(1f, 1f, 1f, 1f));
		return ScreenUtils.addScrollView(_parent, bg.transform, new Vector4(0f - (float)uILabel.height, 0f), 1, bg.width, num, 1, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, side);
	}

	private void addContent(ScrollView view, GSize gSize, System.Collections.Generic.List<PacketFightDetailingItem> fighters)
	{
		int xOffset;
		int x;
		int x2;
		if (gSize == GSize.G480)
		{
			xOffset = -ScaleUtils.scaledPosition(99);
			x = ScaleUtils.scaledPosition(85);
			x2 = ScaleUtils.scaledPosition(105);
		}
		else
		{
			xOffset = -ScaleUtils.scaledPosition(148);
			x = ScaleUtils.scaledPosition(140);
			x2 = ScaleUtils.scaledPosition(170);
		}
		GameObject gameObject = view.grid.gameObject;
		foreach (PacketFightDetailingItem fighter in fighters)
		{
			bool flag = fighter.hits == 0;
			GameObject gameObject2 = NGUITools.AddChild(gameObject);
			gameObject2.name = "item";
			ScreenUtils.addSlicedSprite(gameObject2, "item", "a1_fight-result-line", (int)view.grid.cellWidth, (int)view.grid.cellHeight);
			UILabel uILabel = ScreenUtils.addLabel(gameObject2, "label0", style, fighter.name, UIWidget.Pivot.Left);
			uILabel.transform.localPosition = new Vector3(xOffset, 0f);
			string text = FormatUtils.raceMarker(fighter.race);
			if (text != null)
			{
				GameObject obj = ScreenUtils.addSprite(gameObject2, "race", text, UIWidget.Pivot.Right, 1).gameObject;
				ScreenUtils.addAnchor(obj.gameObject, uILabel.gameObject, Vector2.zero, UIAnchor.Side.Left);
			}
			string text2 = fighter.hits.ToString();
			if (flag)
			{
				text2 = FormatUtils.formatColor(text2, 16711680);
			}
			uILabel = ScreenUtils.addLabel(gameObject2, "label1", style, text2, UIWidget.Pivot.Right);
			uILabel.transform.localPosition = new Vector3(x, 0f);
			if (flag)
			{
				GameObject gameObject3 = ScreenUtils.addSprite(gameObject2, "item", "a1_fight-result-skull", UIWidget.Pivot.Right, 1).gameObject;
				gameObject3.transform.localPosition = new Vector3(x2, 0f);
			}
			view.addDragScrollView(gameObject2);
		}
		view.reposition();
	}

	private void createButtons(ScreenManager _sm, GameObject _parent)
	{
		int num;
		int num2;
		int xOffset;
		int num3;
		int num4;
		GSize gSize = _sm.gSize;
		if (gSize == GSize.G480)
		{
			num = ScaleUtils.scaledPosition(110);
			num2 = ScaleUtils.scaledPosition(43);
			xOffset = ScaleUtils.scaledPosition(70);
			num3 = ScaleUtils.scaledPosition(47);
			num4 = ScaleUtils.scaledPosition(200);
		}
		else
		{
			num = ScaleUtils.scaledPosition(166);
			num2 = ScaleUtils.scaledPosition(64);
			xOffset = ScaleUtils.scaledPosition(116);
			num3 = ScaleUtils.scaledPosition(68);
			num4 = ScaleUtils.scaledPosition(300);
		}
		ImageButtonControl imageButtonControl = ScreenUtils.addImageSlicedButton(_parent, "refresh", "a1_button-scale", "a1_button-scale-selected", num, num2, buttonStyle, "refresh", UIWidget.Pivot.Center, Vector3.zero);
		ScreenUtils.setPosition(imageButtonControl.gameObject, UIWidget.Pivot.BottomLeft, new Vector3(xOffset, num3));
		imageButtonControl.button.addClickEvent(sendRefreshCommand);
		if (fightId != 0)
		{
			imageButtonControl = ScreenUtils.addImageSlicedButton(_parent, "joinFight", "a1_button-scale", "a1_button-scale-selected", num, num2, buttonStyle, "joinFight", UIWidget.Pivot.Center, Vector3.zero);
			ScreenUtils.setPosition(imageButtonControl.gameObject, UIWidget.Pivot.BottomLeft, new Vector3(num4, num3));
			imageButtonControl.button.addClickEvent(delegate
			{
				checkFightConstrains(joinFight);
			});
		}
	}

	private void joinFight()
	{
		NetworkManagerAsync.instance.sendFightJoin(fightId);
		ScreenParent.screenLock(ScreenManager.Instance);
	}

	public void setDetails(PacketFightDetailing details)
	{
		WaitPanel.setVisi(false);
		updateScrollControl(leftView, details.items1);
		updateScrollControl(rightView, details.items2);
	}

	private void updateScrollControl(ScrollView scrollControl, System.Collections.Generic.List<PacketFightDetailingItem> fighters)
	{
		scrollControl.clearAll();
		ScreenManager instance = ScreenManager.Instance;
		addContent(scrollControl, instance.gSize, fighters);
	}

	public void fightJoinError()
	{
		ScreenParent.screenUnlock();
	}
}
