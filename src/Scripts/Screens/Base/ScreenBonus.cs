/*
 * Shows the daily-bonus screen: a title banner, a character picture, a "take" button and a
 * vertical scroll list with one row per reward day. The static show stores the bonus packet and
 * then runs the instance show, which picks styles by screen size and calls create, which in turn
 * calls fillBonuses. Leaving the screen by the take button, by the current day's row or by the
 * back key always sends the SUBMIT_BONUS_DAILY message-box action first. In the list, earlier
 * days, the current day and later days each get their own slot sprite, and each reward kind in a
 * row gets an icon and a value.
 */
using UnityEngine;

public class ScreenBonus : ScreenParent
{
	private static readonly ScreenBonus _instance = new ScreenBonus();
	public static ScreenBonus Instance { get { return _instance; } }

	/// <summary>
	/// Must be set before the screen is built; fillBonuses reads its items and day with no null
	/// check.
	/// </summary>
	private PacketBonusDaily bonus;

	private ScrollView view;

	private Style title;
	private Style content;

	private Style buttonStyle;

	public override void show(ScreenManager _sm)
	{
		screenName = Localization.Get("screenBonus");
		base.show(_sm);

		if (_sm.gSize == GSize.G480)
		{
			title = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			content = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		else
		{
			title = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			content = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		}

		create(_sm);
	}

	public static void show(PacketBonusDaily bonus)
	{
		Instance.bonus = bonus;
		Instance.show(ScreenManager.Instance);
	}

	/// <summary>
	/// Used by both the take button and the current-day slot, so both report the bonus as submitted
	/// before going back.
	/// </summary>
	private void toPrevScreen()
	{
        NetworkManagerAsync.instance.sendMsgBoxAction(ScreenMsgBox.SUBMIT_BONUS_DAILY, 0);
        ScreenManager.Instance.showPreviousScreen();
    }

	/// <summary>
	/// Sends the same submit action as toPrevScreen, so the server sees it however the player
	/// leaves.
	/// </summary>
	public override void onBackPressed()
	{
        NetworkManagerAsync.instance.sendMsgBoxAction(ScreenMsgBox.SUBMIT_BONUS_DAILY, 0);
        base.onBackPressed();
	}

	private void create(ScreenManager _sm)
	{
		UIPanel parentPanel = _sm._panel;
		GSize gSize = _sm.gSize;

		UIPanel main = ScreenUtils.addPanel(parentPanel.gameObject, "panel");
		panelScreen = main;

		int stringHeight;
		Vector2 stringAnchor;

		int labelDistance;

		int itemHeight;

		Vector4 contentAnchor;

		int buttonHeight;
		int buttonWidth;
		Vector3 buttonPosition;

		if (gSize == GSize.G480)
		{
			stringHeight = ScaleUtils.scaledPosition(50);

			stringAnchor = ScaleUtils.scaledVector(new Vector2(0, -52));

			labelDistance = -ScaleUtils.scaledPosition(20);

			itemHeight = ScaleUtils.scaledPosition(60);

			contentAnchor = ScaleUtils.scaledVector(new Vector4(-100, -55, 30, -15));

			buttonWidth = ScaleUtils.scaledPosition(110);
			buttonHeight = ScaleUtils.scaledPosition(32);
			buttonPosition = ScaleUtils.scaledVector(new Vector3(90, 40));
		}
		else
		{
			stringHeight = ScaleUtils.scaledPosition(89);

			stringAnchor = ScaleUtils.scaledVector(new Vector2(0, -75));

			labelDistance = -ScaleUtils.scaledPosition(38);

			itemHeight = ScaleUtils.scaledPosition(90);

			contentAnchor = ScaleUtils.scaledVector(new Vector4(-160, -130, 50, -30));

			buttonWidth = ScaleUtils.scaledPosition(166);
			buttonHeight = ScaleUtils.scaledPosition(48);
			buttonPosition = ScaleUtils.scaledVector(new Vector3(130, 60));
		}

		GameObject stringParent = ScreenUtils.addSlicedSprite(panelScreen.gameObject, "a1_string", "a1_string", ScreenUtils.screenWidth, stringHeight, UIWidget.Pivot.Top, 1).gameObject;
		ScreenUtils.addAnchorWithPixelOffset(stringParent, null, stringAnchor, UIAnchor.Side.Top);

		UILabel label = ScreenUtils.addLabelLocalized(stringParent, "label", title, "bonus", UIWidget.Pivot.Center, 2);
		label.transform.localPosition = new Vector3(0, labelDistance);

		// The picture is first anchored to the left side with a bottom pivot. It is then anchored
		// a second time to the take button further down.
		UITexture girlSprite = ScreenUtils.addTexturePixelSize(panelScreen.gameObject, "girl", ScreenUtils.getTextureIconPath(_sm.gSize), "a3_girl");
		girlSprite.depth = 2;
		girlSprite.pivot = UIWidget.Pivot.Bottom;
		ScreenUtils.addAnchor(girlSprite.gameObject, null, Vector2.zero, UIAnchor.Side.Left);

		ImageButtonControl takeButton = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, "item",
			"a1_button-scale", "a1_button-scale-selected",
			buttonWidth, buttonHeight,
			buttonStyle, "take_bonus", UIWidget.Pivot.Center, Vector3.zero
		);
        // Depths above the picture's depth of 2 keep the button drawn over the picture.
        takeButton.uisprite.depth = 5;
        takeButton.label.depth = 6;
		ScreenUtils.setPosition(takeButton.gameObject, UIWidget.Pivot.BottomLeft, buttonPosition);
		takeButton.button.addClickEvent(new EventDelegate.Callback(toPrevScreen));

		ScreenUtils.addAnchor(girlSprite.gameObject, takeButton.gameObject, Vector2.zero, UIAnchor.Side.Bottom);

		GameObject content = panelScreen.gameObject;

		// The initial 2x2 size is a placeholder; AnchorsUtils.unified stretches the sprite to the
		// content area using contentAnchor.
		UISprite sprite = ScreenUtils.addSlicedSprite(content, "a1_bg", "a1_fight_result_table", 2, 2, UIWidget.Pivot.Center, 1);
		UISprite child = sprite;
		AnchorsUtils.unified(child, content.transform, contentAnchor, new Vector4(1.0f, 0.5f, 0, 1.0f));

		// The collider lets the background receive drag input for the scroll view created next.
		NGUITools.AddWidgetCollider(sprite.gameObject);
		// Single-column grid: each cell is as wide as the background sprite and itemHeight tall.
		view = ScreenUtils.addScrollView(content, sprite.transform, new Vector4(-ScreenUtils.topLeft.y, 0), 2,
			child.width, itemHeight,
			1, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical,
			"a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Right
		);

		fillBonuses(gSize);
	}

	/// <summary>
	/// Fills the scroll grid with one slot for each bonus item, then repositions it and sets the
	/// scroll bar to the current day when the view resets.
	/// </summary>
	private void fillBonuses(GSize gSize)
	{
		Vector2 anchor1, anchor2;
		if (gSize == GSize.G480)
		{
			anchor1 = Vector2.zero;
			anchor2 = ScaleUtils.scaledVector(new Vector2(1, 0));
		}
		else
		{
			anchor1 = ScaleUtils.scaledVector(new Vector2(14, 0));
			anchor2 = ScaleUtils.scaledVector(new Vector2(4, 0));
		}

		GameObject grid = view.grid.gameObject;
		for (int i = 0; i < bonus.items.Count; i++)
		{
			BonusDailyRewardItem item = bonus.items[i];

			GameObject slot;
			string slotSpriteName;
			string signSpriteName;

			// Only the current day's slot is a button, and clicking it submits like the take
			// button. Earlier days are green and later days plain, and both show the quest-yes
			// sign instead of the bonus sign.
			if (item.dayNumber == bonus.day)
			{
				slotSpriteName = "a1_slot-gold";
				signSpriteName = "a1_bonus";
				ImageButtonControl control = ScreenUtils.addImageSlicedButton(grid, "cur", slotSpriteName, slotSpriteName,
					(int)view.grid.cellWidth, (int)view.grid.cellHeight);
				slot = control.uisprite.gameObject;
                control.button.addClickEvent(new EventDelegate.Callback(toPrevScreen));
			}
			else
			{
				if (item.dayNumber < bonus.day)
				{
					slotSpriteName = "a1_slot-green";
				}
				else
				{
					slotSpriteName = "a1_slot";
				}

				signSpriteName = "a1_quest-yes";
				slot = ScreenUtils.addSlicedSprite(grid, "a1_bg", slotSpriteName,
					(int)view.grid.cellWidth, (int)view.grid.cellHeight, UIWidget.Pivot.Center).gameObject;
			}

			GameObject signSprite = ScreenUtils.addSprite(slot, "sprite", signSpriteName, UIWidget.Pivot.Left, 2).gameObject;
			ScreenUtils.addAnchorWithPixelOffset(signSprite, slot, anchor1, UIAnchor.Side.Left).Anchor();


			UILabel label = ScreenUtils.addLabel(slot, "label", content, Localization.Get("day") + " " + item.dayNumber + " : ", UIWidget.Pivot.Left, 2);
			ScreenUtils.addAnchorWithPixelOffset(label.gameObject, signSprite, anchor1, UIAnchor.Side.Right).Anchor();

			// pos starts at the right edge of the "day N : " label. The space from there to the
			// cell's centre is split evenly among the reward kinds. For example, pos 100 in a
			// 400-wide cell gives dx 100; with two kinds, distance is 50 and the icons sit at 100
			// and 150.
			float pos = label.transform.localPosition.x + label.localSize.x;
			float dx = -pos + view.grid.cellWidth / 2;
			int distance = (int) (dx / count(item));

			UISprite valueSprite;

			// Icons are placed in a fixed order: money, real money, experience, reputation. For
			// money, only the largest non-zero denomination from convertMoney is shown, with its
			// own count.
			if (item.money > 0)
			{
				int gold, silver, bronze;
				FormatUtils.convertMoney(item.money, out gold, out silver, out bronze);

				int temp = 0;
				string moneySpriteName;
				if (gold > 0)
				{
					temp = gold;
					moneySpriteName = "a1_gold";
				}
				else if (silver > 0)
				{
					temp = silver;
					moneySpriteName = "a1_silver";
				}
				else
				{
					temp = bronze;
					moneySpriteName = "a1_bronze";
				}
					
				valueSprite = ScreenUtils.addSprite(slot, "sprite", moneySpriteName, UIWidget.Pivot.Left, 2);
				// Each value label is anchored to the right of its icon, so only the icons need
				// positions from pos.
				valueSprite.transform.localPosition = new Vector3(pos, 0);
				pos += distance;

				label = ScreenUtils.addLabel(slot, "label", content, temp.ToString(), UIWidget.Pivot.Left, 2);
				ScreenUtils.addAnchorWithPixelOffset(label.gameObject, valueSprite.gameObject, anchor2, UIAnchor.Side.Right);
			}

			if (item.moneyReal > 0)
			{
				valueSprite = ScreenUtils.addSprite(slot, "sprite", "a1_plat", UIWidget.Pivot.Left, 2);
				valueSprite.transform.localPosition = new Vector3(pos, 0);
				pos += distance;

				label = ScreenUtils.addLabel(slot, "label", content, item.moneyReal.ToString(), UIWidget.Pivot.Left, 2);
				ScreenUtils.addAnchorWithPixelOffset(label.gameObject, valueSprite.gameObject, anchor2, UIAnchor.Side.Right);
			}

			if (item.experience > 0)
			{
				valueSprite = ScreenUtils.addSprite(slot, "sprite", "a1_Exp-icon", UIWidget.Pivot.Left, 2);
				valueSprite.transform.localPosition = new Vector3(pos, 0);
				pos += distance;

				label = ScreenUtils.addLabel(slot, "label", content, item.experience.ToString(), UIWidget.Pivot.Left, 2);
				ScreenUtils.addAnchorWithPixelOffset(label.gameObject, valueSprite.gameObject, anchor2, UIAnchor.Side.Right);
			}

			if (item.reputation > 0)
			{
				valueSprite = ScreenUtils.addSprite(slot, "sprite", "a1_Raiting-icon", UIWidget.Pivot.Left, 2);
				valueSprite.transform.localPosition = new Vector3(pos, 0);
				pos += distance;

				label = ScreenUtils.addLabel(slot, "label", content, item.reputation.ToString(), UIWidget.Pivot.Left, 2);
				ScreenUtils.addAnchorWithPixelOffset(label.gameObject, valueSprite.gameObject, anchor2, UIAnchor.Side.Right);
			}

			// Lets dragging on a slot scroll the list, not only dragging on the background.
			view.addDragScrollView(slot);
		}

		view.reposition();

		view.onReset = delegate
		{
			// Maps day to a scroll fraction. Day 1 gives 0, the last day gives 1, and day 3 of 7
			// gives 2/6, about 0.33.
			view.scrollBar.value = (float)(bonus.day - 1) / (bonus.items.Count - 1);
		};
	}

	/// <summary>
	/// Returns how many of the four reward kinds have a positive amount (0 to 4). This is the
	/// number of icons fillBonuses places, and it is used to divide the spacing.
	/// </summary>
	private int count(BonusDailyRewardItem item)
	{
		int count = 0;

		if (item.moneyReal > 0)
		{
			count++;
		}
		if (item.money > 0)
		{
			count++;
		}
		if (item.reputation > 0)
		{
			count++;
		}
		if (item.experience > 0)
		{
			count++;
		}

		return count;
	}
}
