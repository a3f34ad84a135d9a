/*
 * Shows one survival tournament: its prize, start time and level range, a two-column scrolling
 * list of players, and register and refresh buttons. The static show stores the tournament on the
 * shared instance and then builds the screen. The instance show picks fonts by screen size, create
 * lays out the widgets, fill loads the players into the scroll view, and addButtons adds the
 * buttons. Clicking register or refresh calls wait, which locks the register button and shows the
 * wait panel. refresh(newTournament) undoes that after reloading the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenTournamentSurvival : ScreenParent
{
	private ScrollView scrollLeft;
	private Style titleStyle;
	private Style textStyle;
	private Style buttonStyle;
	private PacketTournamentStateItem tournament;
	private ImageButtonControl regButton;
	private ImageButtonControl refreshButton;

	/// <summary>
	/// Created once and reused, so tournament, styles and button fields carry over from one showing
	/// to the next.
	/// </summary>
	private static readonly ScreenTournamentSurvival _instance = new ScreenTournamentSurvival();

	public static ScreenTournamentSurvival Instance
	{
		get
		{
			return _instance;
		}
	}

	public ScreenTournamentSurvival()
	{
	}

	/// <summary>
	/// The three styles must be assigned before create runs, because create, fillPlayers and
	/// addButtons read them.
	/// </summary>
	public override void show(ScreenManager _sm)
	{
		screenName = Localization.Get("survival");
		base.show(_sm);
		if (_sm.gSize == GSize.G480)
		{
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		else
		{
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		create(_sm);
	}

	/// <summary>
	/// tournament is stored before the screen is built because create reads its fields directly, so
	/// it must not be null here. With refresh set, the register button is locked and the wait panel
	/// stays up until refresh(newTournament) runs.
	/// </summary>
	public static void show(PacketTournamentStateItem tournament, bool refresh)
	{
		ScreenTournamentSurvival.Instance.tournament = tournament;
		ScreenTournamentSurvival.Instance.show(ScreenManager.Instance);
		if (refresh)
		{
			ScreenTournamentSurvival.Instance.wait();
			NetworkManagerAsync.instance.sendTournamentHeroRequest();
		}
	}

	/// <summary>
	/// A null newTournament keeps the current tournament but marks it unregistered; otherwise it is
	/// replaced. The player list is then rebuilt, and the register button is re-enabled and
	/// relabelled from the possibly changed state. The wait panel opened by wait() is closed last.
	/// </summary>
	public void refresh(PacketTournamentStateItem newTournament)
	{
		if (newTournament == null)
		{
			tournament.isRegistered = false;
		}
		else
		{
			tournament = newTournament;
		}
		scrollLeft.clearAll();
		fill();
		regButton.enableFull(onRegisterClickAction);
		string registerText = ScreenTournamentRegistration.registerString(tournament);
		regButton.label.text = registerText;
		WaitPanel.setVisi(false);
	}

	private void create(ScreenManager _sm)
	{
		UIPanel panel = _sm._panel;
		GSize gSize = _sm.gSize;
		int delimiterHeight;
		int nameOffsetX;
		int levelOffsetX;
		int delimiterY;
		int itemHeight;
		int scrollOffset;
		Vector4 pos;
		int spacing;
		int titlePadding;
		// Two layout size classes; every measure passes through ScaleUtils, so these numbers are
		// units before scaling.
		if (gSize == GSize.G480)
		{
			delimiterHeight = ScaleUtils.scaledPosition(4);
			nameOffsetX = ScaleUtils.scaledPosition(42);
			levelOffsetX = ScaleUtils.scaledPosition(205);
			delimiterY = -ScaleUtils.scaledPosition(24);
			itemHeight = ScaleUtils.scaledPosition(30);
			scrollOffset = ScaleUtils.scaledPosition(25);
			pos = ScaleUtils.scaledVector(new Vector4(-76f, 15f, 74f, -15f));
			spacing = ScaleUtils.scaledPosition(10);
			titlePadding = ScaleUtils.scaledPosition(240);
		}
		else
		{
			delimiterHeight = ScaleUtils.scaledPosition(6);
			nameOffsetX = ScaleUtils.scaledPosition(52);
			levelOffsetX = ScaleUtils.scaledPosition(340);
			delimiterY = -ScaleUtils.scaledPosition(34);
			itemHeight = ScaleUtils.scaledPosition(40);
			scrollOffset = ScaleUtils.scaledPosition(30);
			pos = ScaleUtils.scaledVector(new Vector4(-100f, 30f, 110f, -30f));
			spacing = ScaleUtils.scaledPosition(17);
			titlePadding = ScaleUtils.scaledPosition(400);
		}
		UIPanel screenPanel = ScreenUtils.addPanel(panel.gameObject, "panel", -1);
		// Stores the new panel in the inherited panelScreen field.
		panelScreen = screenPanel;
		UISprite content = ScreenUtils.addSlicedSprite(screenPanel.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
		UISprite background = content;
		AnchorsUtils.unified(background, screenPanel.transform, pos);
		NGUITools.AddWidgetCollider(content.gameObject);
		UILabel moneyLabel;
		// The prize shows real money when moneyReal is positive; otherwise it shows game money.
		if (tournament.moneyReal > 0)
		{
			UISprite moneySprite = ScreenUtils.addSprite(content.gameObject, "money", "a1_money-platinum", UIWidget.Pivot.BottomLeft);
			moneySprite.transform.localPosition = new Vector3(-content.width / 2, content.height / 2);
			moneyLabel = ScreenUtils.addLabel(content.gameObject, "money-value", buttonStyle, tournament.moneyReal.ToString(), UIWidget.Pivot.BottomLeft);
			AnchorsUtils.anchor(moneyLabel, moneyLabel.leftAnchor, moneySprite.transform, 1f, spacing);
			AnchorsUtils.anchor(moneyLabel, moneyLabel.bottomAnchor, moneySprite.transform, 0f, 0f);
			AnchorsUtils.anchor(moneyLabel, moneyLabel.topAnchor, moneySprite.transform, 1f, 0f);
		}
		else
		{
			int gold;
			int silver;
			int bronze;
			// Only the largest denomination is shown: gold if above zero, else silver if above
			// zero, else bronze, even when bronze is zero. If the split gave gold 0, silver 3 and
			// bronze 50, the label reads 3 with the silver icon.
			FormatUtils.convertMoney(tournament.moneyGame, out gold, out silver, out bronze);
			string resourceName;
			string moneyText;
			if (gold > 0)
			{
				resourceName = "a1_money-gold";
				moneyText = gold.ToString();
			}
			else if (silver <= 0)
			{
				resourceName = "a1_money-bronze";
				moneyText = bronze.ToString();
			}
			else
			{
				resourceName = "a1_money-silver";
				moneyText = silver.ToString();
			}
			UISprite moneySprite = ScreenUtils.addSprite(content.gameObject, "money", resourceName, UIWidget.Pivot.BottomLeft);
			// With a bottom-left pivot at (-width/2, height/2), the icon sits just above the
			// background's top-left corner.
			moneySprite.transform.localPosition = new Vector3(-content.width / 2, content.height / 2);
			moneyLabel = ScreenUtils.addLabel(content.gameObject, "money-value", buttonStyle, moneyText, UIWidget.Pivot.BottomLeft);
			AnchorsUtils.anchor(moneyLabel, moneyLabel.leftAnchor, moneySprite.transform, 1f, spacing);
			AnchorsUtils.anchor(moneyLabel, moneyLabel.bottomAnchor, moneySprite.transform, 0f, 0f);
			AnchorsUtils.anchor(moneyLabel, moneyLabel.topAnchor, moneySprite.transform, 1f, 0f);
		}
		string timeText = FormatUtils.localizeFormat("tournament_time", new object[] { TimeConverter.fromJavaTimestamp(tournament.timeStart) });
		// Anchored to the right of the money label, so it follows whichever prize branch ran. It
		// borrows contentStyle from the registration screen's instance.
		UILabel timeLabel = ScreenUtils.addLabel(content.gameObject, "time", ScreenTournamentRegistration.Instance.contentStyle, timeText, UIWidget.Pivot.BottomLeft);
		AnchorsUtils.anchor(timeLabel, timeLabel.leftAnchor, moneyLabel.transform, 1f, spacing);
		AnchorsUtils.anchor(timeLabel, timeLabel.bottomAnchor, moneyLabel.transform, 0f, 0f);
		AnchorsUtils.anchor(timeLabel, timeLabel.topAnchor, moneyLabel.transform, 1f, 0f);
		int width = background.width;
		// The level-range text is made titlePadding narrower than the background and anchored to
		// the background's bottom edge.
		UILabel label = ScreenUtils.addLabel(screenPanel.gameObject, "title", textStyle, ScreenTournamentRegistration.formatLevels(tournament), UIWidget.Pivot.Top, width - titlePadding, 2, 1);
		ScreenUtils.addAnchorWithPixelOffset(label.gameObject, content.gameObject, new Vector2(0f, -label.localSize.y / 2f), UIAnchor.Side.Bottom);
		label = ScreenUtils.addLabelLocalized(screenPanel.gameObject, "item", titleStyle, "participants", UIWidget.Pivot.Bottom, 1);
		ScreenUtils.addAnchor(label.gameObject, content.gameObject, Vector2.zero, UIAnchor.Side.Top);
		// Two Name/Level header pairs; the second is shifted by width / 2 so it lines up with the
		// right half of each list row.
		label = ScreenUtils.addLabel(screenPanel.gameObject, "item", titleStyle, Localization.Get("name"), UIWidget.Pivot.TopLeft, 2);
		ScreenUtils.addAnchorWithPixelOffset(label.gameObject, content.gameObject, new Vector2(nameOffsetX, -label.localSize.y / 2f), UIAnchor.Side.TopLeft);
		label = ScreenUtils.addLabel(screenPanel.gameObject, "item", titleStyle, Localization.Get("level"), UIWidget.Pivot.TopRight, 2);
		ScreenUtils.addAnchorWithPixelOffset(label.gameObject, content.gameObject, new Vector2(levelOffsetX, -label.localSize.y / 2f), UIAnchor.Side.TopLeft);
		label = ScreenUtils.addLabel(screenPanel.gameObject, "item", titleStyle, Localization.Get("name"), UIWidget.Pivot.TopLeft, 2);
		ScreenUtils.addAnchorWithPixelOffset(label.gameObject, content.gameObject, new Vector2(nameOffsetX + width / 2, -label.localSize.y / 2f), UIAnchor.Side.TopLeft);
		label = ScreenUtils.addLabel(screenPanel.gameObject, "item", titleStyle, Localization.Get("level"), UIWidget.Pivot.TopRight, 2);
		ScreenUtils.addAnchorWithPixelOffset(label.gameObject, content.gameObject, new Vector2(levelOffsetX + width / 2, -label.localSize.y / 2f), UIAnchor.Side.TopLeft);
		GameObject delimiter = ScreenUtils.addSlicedSprite(content.gameObject, "a1_delimiter", "a1_delimiter", width, delimiterHeight, UIWidget.Pivot.Top, 2).gameObject;
		ScreenUtils.addAnchorWithPixelOffset(delimiter, content.gameObject, new Vector2(0f, delimiterY), UIAnchor.Side.Top);
		// Grid cells are half the background wide and itemHeight tall, so two players share a row
		// under the two header pairs.
		scrollLeft = ScreenUtils.addScrollView(screenPanel.gameObject, content.transform, new Vector4((float)(-ScreenUtils.topLeft.y - scrollOffset), 0f), 1, background.width / 2, itemHeight, 2, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
		// The list is filled before the buttons and the wait panel are added; the wait panel
		// starts hidden.
		fill();
		addButtons(screenPanel.gameObject, gSize, content.gameObject, background.height);
		WaitPanel.create(content.gameObject, titleStyle, content.gameObject);
		WaitPanel.setVisi(false);
	}

	/// <summary>
	/// A null playersL leaves the list empty, but reposition still runs so the grid lays out
	/// whatever remains.
	/// </summary>
	private void fill()
	{
		if (tournament.playersL != null)
		{
			fillPlayers(scrollLeft, tournament.playersL);
		}
		scrollLeft.reposition();
	}

	/// <summary>
	/// Builds one clickable row per player inside the grid; rows are sized from the grid's own cell
	/// size.
	/// </summary>
	private void fillPlayers(ScrollView scroll, List<PacketTournamentPlayer> players)
	{
		int offsetX;
		if (ScreenManager.Instance.gSize == GSize.G480)
		{
			offsetX = ScaleUtils.scaledPosition(15);
		}
		else
		{
			offsetX = ScaleUtils.scaledPosition(30);
		}

		GameObject gridGo = scroll.grid.gameObject;
		foreach (PacketTournamentPlayer player in players)
		{
			// The click handler captures this per-player copy, so each row opens its own player's
			// character screen by userId.
			PacketTournamentPlayer localPlayer = player;
			ImageButtonControl imageButtonControl = ScreenUtils.addImageSlicedButton(gridGo, "item", "a1_line", "a1_line-selected", (int)scroll.grid.cellWidth, (int)scroll.grid.cellHeight, null, null, UIWidget.Pivot.Center, Vector3.zero);
			imageButtonControl.button.addScaleEvent(() => ScreenUserCharacter.showWithCheckOnSelf(localPlayer.userId));
			UILabel nameLabel = ScreenUtils.addLabel(imageButtonControl.gameObject, "name", textStyle, player.name, UIWidget.Pivot.Left);
			// The name sits offsetX in from the cell's left edge, and the race marker is anchored
			// to the name's left side. The level is set offsetX in from the cell's right edge.
			nameLabel.transform.localPosition = new Vector3(-scroll.grid.cellWidth / 2f + offsetX, 0f);
			GameObject raceGo = ScreenUtils.addSprite(imageButtonControl.gameObject, "race", FormatUtils.raceMarker(localPlayer.race), UIWidget.Pivot.Right).gameObject;
			ScreenUtils.addAnchorWithPixelOffset(raceGo, nameLabel.gameObject, Vector2.zero, UIAnchor.Side.Left);
			UILabel levelLabel = ScreenUtils.addLabel(imageButtonControl.gameObject, "level", textStyle, player.level.ToString(), UIWidget.Pivot.Right);
			levelLabel.transform.localPosition = new Vector3(scroll.grid.cellWidth / 2f - offsetX, 0f);
			// Lets a drag that starts on a row scroll the list instead of being taken by the
			// button.
			scroll.addDragScrollView(imageButtonControl.gameObject);
		}
	}

	/// <summary>
	/// The register button is anchored near the background's bottom-right corner and shifted left
	/// by half its width. Refresh mirrors it near the bottom-left. Both are pushed down by two
	/// thirds of their height. With scaled sizes of 120 by 45, the offsets are (-60, -30) and (60,
	/// -30).
	/// </summary>
	private void addButtons(GameObject _parent, GSize gSize, GameObject anchor, int offset)
	{
		int buttonWidth;
		int buttonHeight;
		if (gSize == GSize.G480)
		{
			buttonWidth = ScaleUtils.scaledPosition(120);
			buttonHeight = ScaleUtils.scaledPosition(45);
		}
		else
		{
			buttonWidth = ScaleUtils.scaledPosition(200);
			buttonHeight = ScaleUtils.scaledPosition(65);
		}

		string registerText = ScreenTournamentRegistration.registerString(tournament);
		regButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", buttonWidth, buttonHeight, buttonStyle, registerText, false, UIWidget.Pivot.Center, Vector3.zero);
		// Sprite depth 1 and label depth 2 keep each caption drawn above its button image.
		regButton.uisprite.depth = 1;
		regButton.label.depth = 2;
		ScreenUtils.addAnchorWithPixelOffset(regButton.gameObject, anchor, new Vector2(-buttonWidth / 2, -2 * buttonHeight / 3), UIAnchor.Side.BottomRight);
		regButton.button.addClickEvent(onRegisterClickAction);
		refreshButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", buttonWidth, buttonHeight, buttonStyle, "refresh", true, UIWidget.Pivot.Center, Vector3.zero);
		refreshButton.uisprite.depth = 1;
		refreshButton.label.depth = 2;
		ScreenUtils.addAnchorWithPixelOffset(refreshButton.gameObject, anchor, new Vector2(buttonWidth / 2, -2 * buttonHeight / 3), UIAnchor.Side.BottomLeft);
		refreshButton.button.addClickEvent(onRefreshClickAction);
	}

	private void onRegisterClickAction()
	{
		// Registration toggles only if the constraint check calls back; wait() then locks the
		// button until refresh runs.
		ScreenTournamentRegistration.checkTournamentRegisterConstrains(tournament, () => {
			ScreenTournamentRegistration.toggleRegister(tournament);
			wait();
		});
	}

	/// <summary>
	/// Only the network request is sent here; the list stays as it is until refresh(newTournament)
	/// rebuilds it.
	/// </summary>
	private void onRefreshClickAction()
	{
		wait();
		NetworkManagerAsync.instance.sendTournamentHeroRequest();
	}

	/// <summary>
	/// Only the register button is disabled, so refresh stays clickable while the wait panel is up.
	/// </summary>
	private void wait()
	{
		disable(regButton);
		WaitPanel.setVisi(true);
	}

	/// <summary>
	/// With no tournament in UserState, the default back handling runs; otherwise back goes to the
	/// location screen.
	/// </summary>
	public override void onBackPressed()
	{
		if (UserState.Instance.Tournament == null)
		{
			base.onBackPressed();
		}
		else
		{
			ScreenLocation.Instance.show(ScreenManager.Instance);
		}
	}

}
