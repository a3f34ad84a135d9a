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
		string str = ScreenTournamentRegistration.registerString(tournament);
		regButton.label.text = str;
		WaitPanel.setVisi(false);
	}

	private void create(ScreenManager _sm)
	{
		UIPanel panel = _sm._panel;
		GSize gSize = _sm.gSize;
		int num;
		int num1;
		int num2;
		int num3;
		int num4;
		int num5;
		Vector4 vector4;
		int num6;
		int num7;
		if (gSize == GSize.G480)
		{
			num = ScaleUtils.scaledPosition(4);
			num1 = ScaleUtils.scaledPosition(42);
			num2 = ScaleUtils.scaledPosition(205);
			num3 = -ScaleUtils.scaledPosition(24);
			num4 = ScaleUtils.scaledPosition(30);
			num5 = ScaleUtils.scaledPosition(25);
			vector4 = ScaleUtils.scaledVector(new Vector4(-76f, 15f, 74f, -15f));
			num6 = ScaleUtils.scaledPosition(10);
			num7 = ScaleUtils.scaledPosition(240);
		}
		else
		{
			num = ScaleUtils.scaledPosition(6);
			num1 = ScaleUtils.scaledPosition(52);
			num2 = ScaleUtils.scaledPosition(340);
			num3 = -ScaleUtils.scaledPosition(34);
			num4 = ScaleUtils.scaledPosition(40);
			num5 = ScaleUtils.scaledPosition(30);
			vector4 = ScaleUtils.scaledVector(new Vector4(-100f, 30f, 110f, -30f));
			num6 = ScaleUtils.scaledPosition(17);
			num7 = ScaleUtils.scaledPosition(400);
		}
		UIPanel uIPanel = ScreenUtils.addPanel(panel.gameObject, "panel", -1);
		panelScreen = uIPanel;
		UISprite uISprite = ScreenUtils.addSlicedSprite(uIPanel.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
		UISprite uISprite1 = uISprite;
		AnchorsUtils.unified(uISprite1, uIPanel.transform, vector4);
		NGUITools.AddWidgetCollider(uISprite.gameObject);
		UILabel uILabel;
		if (tournament.moneyReal > 0)
		{
			UISprite uISprite2 = ScreenUtils.addSprite(uISprite.gameObject, "money", "a1_money-platinum", UIWidget.Pivot.BottomLeft);
			uISprite2.transform.localPosition = new Vector3(-uISprite.width / 2, uISprite.height / 2);
			int num8 = tournament.moneyReal;
			uILabel = ScreenUtils.addLabel(uISprite.gameObject, "money-value", buttonStyle, num8.ToString(), UIWidget.Pivot.BottomLeft);
			AnchorsUtils.anchor(uILabel, uILabel.leftAnchor, uISprite2.transform, 1f, num6);
			AnchorsUtils.anchor(uILabel, uILabel.bottomAnchor, uISprite2.transform, 0f, 0f);
			AnchorsUtils.anchor(uILabel, uILabel.topAnchor, uISprite2.transform, 1f, 0f);
		}
		else
		{
			int num8;
			int num9;
			int num10;
			FormatUtils.convertMoney(tournament.moneyGame, out num8, out num9, out num10);
			string str;
			string str1;
			if (num8 > 0)
			{
				str = "a1_money-gold";
				str1 = num8.ToString();
			}
			else if (num9 <= 0)
			{
				str = "a1_money-bronze";
				str1 = num10.ToString();
			}
			else
			{
				str = "a1_money-silver";
				str1 = num9.ToString();
			}
			UISprite uISprite3 = ScreenUtils.addSprite(uISprite.gameObject, "money", str, UIWidget.Pivot.BottomLeft);
			uISprite3.transform.localPosition = new Vector3(-uISprite.width / 2, uISprite.height / 2);
			uILabel = ScreenUtils.addLabel(uISprite.gameObject, "money-value", buttonStyle, str1, UIWidget.Pivot.BottomLeft);
			AnchorsUtils.anchor(uILabel, uILabel.leftAnchor, uISprite3.transform, 1f, num6);
			AnchorsUtils.anchor(uILabel, uILabel.bottomAnchor, uISprite3.transform, 0f, 0f);
			AnchorsUtils.anchor(uILabel, uILabel.topAnchor, uISprite3.transform, 1f, 0f);
		}
		string str2 = FormatUtils.localizeFormat("tournament_time", new object[] { TimeConverter.fromJavaTimestamp(tournament.timeStart) });
		UILabel uILabel2 = ScreenUtils.addLabel(uISprite.gameObject, "time", ScreenTournamentRegistration.Instance.contentStyle, str2, UIWidget.Pivot.BottomLeft);
		AnchorsUtils.anchor(uILabel2, uILabel2.leftAnchor, uILabel.transform, 1f, num6);
		AnchorsUtils.anchor(uILabel2, uILabel2.bottomAnchor, uILabel.transform, 0f, 0f);
		AnchorsUtils.anchor(uILabel2, uILabel2.topAnchor, uILabel.transform, 1f, 0f);
		int width = uISprite1.width;
		UILabel uILabel3 = ScreenUtils.addLabel(uIPanel.gameObject, "title", textStyle, ScreenTournamentRegistration.formatLevels(tournament), UIWidget.Pivot.Top, width - num7, 2, 1);
		ScreenUtils.addAnchorWithPixelOffset(uILabel3.gameObject, uISprite.gameObject, new Vector2(0f, -uILabel3.localSize.y / 2f), UIAnchor.Side.Bottom);
		uILabel3 = ScreenUtils.addLabelLocalized(uIPanel.gameObject, "item", titleStyle, "participants", UIWidget.Pivot.Bottom, 1);
		ScreenUtils.addAnchor(uILabel3.gameObject, uISprite.gameObject, Vector2.zero, UIAnchor.Side.Top);
		uILabel3 = ScreenUtils.addLabel(uIPanel.gameObject, "item", titleStyle, Localization.Get("name"), UIWidget.Pivot.TopLeft, 2);
		ScreenUtils.addAnchorWithPixelOffset(uILabel3.gameObject, uISprite.gameObject, new Vector2(num1, -uILabel3.localSize.y / 2f), UIAnchor.Side.TopLeft);
		uILabel3 = ScreenUtils.addLabel(uIPanel.gameObject, "item", titleStyle, Localization.Get("level"), UIWidget.Pivot.TopRight, 2);
		ScreenUtils.addAnchorWithPixelOffset(uILabel3.gameObject, uISprite.gameObject, new Vector2(num2, -uILabel3.localSize.y / 2f), UIAnchor.Side.TopLeft);
		uILabel3 = ScreenUtils.addLabel(uIPanel.gameObject, "item", titleStyle, Localization.Get("name"), UIWidget.Pivot.TopLeft, 2);
		ScreenUtils.addAnchorWithPixelOffset(uILabel3.gameObject, uISprite.gameObject, new Vector2(num1 + width / 2, -uILabel3.localSize.y / 2f), UIAnchor.Side.TopLeft);
		uILabel3 = ScreenUtils.addLabel(uIPanel.gameObject, "item", titleStyle, Localization.Get("level"), UIWidget.Pivot.TopRight, 2);
		ScreenUtils.addAnchorWithPixelOffset(uILabel3.gameObject, uISprite.gameObject, new Vector2(num2 + width / 2, -uILabel3.localSize.y / 2f), UIAnchor.Side.TopLeft);
		GameObject gameObject = ScreenUtils.addSlicedSprite(uISprite.gameObject, "a1_delimiter", "a1_delimiter", width, num, UIWidget.Pivot.Top, 2).gameObject;
		ScreenUtils.addAnchorWithPixelOffset(gameObject, uISprite.gameObject, new Vector2(0f, num3), UIAnchor.Side.Top);
		scrollLeft = ScreenUtils.addScrollView(uIPanel.gameObject, uISprite.transform, new Vector4((float)(-ScreenUtils.topLeft.y - num5), 0f), 1, uISprite1.width / 2, num4, 2, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
		fill();
		addButtons(uIPanel.gameObject, gSize, uISprite.gameObject, uISprite1.height);
		WaitPanel.create(uISprite.gameObject, titleStyle, uISprite.gameObject);
		WaitPanel.setVisi(false);
	}

	private void fill()
	{
		if (tournament.playersL != null)
		{
			fillPlayers(scrollLeft, tournament.playersL);
		}
		scrollLeft.reposition();
	}

	private void fillPlayers(ScrollView scroll, List<PacketTournamentPlayer> players)
	{
		int num;
		if (ScreenManager.Instance.gSize == GSize.G480)
		{
			num = ScaleUtils.scaledPosition(15);
		}
		else
		{
			num = ScaleUtils.scaledPosition(30);
		}

		GameObject gameObject = scroll.grid.gameObject;
		foreach (PacketTournamentPlayer player in players)
		{
			PacketTournamentPlayer packetTournamentPlayer = player;
			ImageButtonControl imageButtonControl = ScreenUtils.addImageSlicedButton(gameObject, "item", "a1_line", "a1_line-selected", (int)scroll.grid.cellWidth, (int)scroll.grid.cellHeight, null, null, UIWidget.Pivot.Center, Vector3.zero);
			imageButtonControl.button.addScaleEvent(() => ScreenUserCharacter.showWithCheckOnSelf(packetTournamentPlayer.userId));
			UILabel uILabel = ScreenUtils.addLabel(imageButtonControl.gameObject, "name", textStyle, player.name, UIWidget.Pivot.Left);
			uILabel.transform.localPosition = new Vector3(-scroll.grid.cellWidth / 2f + num, 0f);
			GameObject gameObject1 = ScreenUtils.addSprite(imageButtonControl.gameObject, "race", FormatUtils.raceMarker(packetTournamentPlayer.race), UIWidget.Pivot.Right).gameObject;
			ScreenUtils.addAnchorWithPixelOffset(gameObject1, uILabel.gameObject, Vector2.zero, UIAnchor.Side.Left);
			UILabel uILabel1 = ScreenUtils.addLabel(imageButtonControl.gameObject, "level", textStyle, player.level.ToString(), UIWidget.Pivot.Right);
			uILabel1.transform.localPosition = new Vector3(scroll.grid.cellWidth / 2f - num, 0f);
			scroll.addDragScrollView(imageButtonControl.gameObject);
		}
	}

	private void addButtons(GameObject _parent, GSize gSize, GameObject anchor, int offset)
	{
		int num;
		int num1;
		if (gSize == GSize.G480)
		{
			num = ScaleUtils.scaledPosition(120);
			num1 = ScaleUtils.scaledPosition(45);
		}
		else
		{
			num = ScaleUtils.scaledPosition(200);
			num1 = ScaleUtils.scaledPosition(65);
		}

		string str = ScreenTournamentRegistration.registerString(tournament);
		regButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", num, num1, buttonStyle, str, false, UIWidget.Pivot.Center, Vector3.zero);
		regButton.uisprite.depth = 1;
		regButton.label.depth = 2;
		ScreenUtils.addAnchorWithPixelOffset(regButton.gameObject, anchor, new Vector2(-num / 2, -2 * num1 / 3), UIAnchor.Side.BottomRight);
		regButton.button.addClickEvent(onRegisterClickAction);
		refreshButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", num, num1, buttonStyle, "refresh", true, UIWidget.Pivot.Center, Vector3.zero);
		refreshButton.uisprite.depth = 1;
		refreshButton.label.depth = 2;
		ScreenUtils.addAnchorWithPixelOffset(refreshButton.gameObject, anchor, new Vector2(num / 2, -2 * num1 / 3), UIAnchor.Side.BottomLeft);
		refreshButton.button.addClickEvent(onRefreshClickAction);
	}

	private void onRegisterClickAction()
	{
		ScreenTournamentRegistration.checkTournamentRegisterConstrains(tournament, () => {
			ScreenTournamentRegistration.toggleRegister(tournament);
			wait();
		});
	}

	private void onRefreshClickAction()
	{
		wait();
		NetworkManagerAsync.instance.sendTournamentHeroRequest();
	}

	private void wait()
	{
		disable(regButton);
		WaitPanel.setVisi(true);
	}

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
