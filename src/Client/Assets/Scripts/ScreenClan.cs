using System.Collections.Generic;
using UnityEngine;

public class ScreenClan : ScreenParent
{
	private enum Tab
	{
		LAND,
		LIST,
		TREASURY,
		TOTEM
	}

	private struct ForemanTab
	{
		public TabControl control;

		public GameObject spriteGo;

		public GameObject spriteActiveGo;

		public PacketClanUser member;
	}

	private Tab activeTab;

	private ScrollView view;

	private UISprite background;

	private Style style;

	private Style locationStyle;

	private Style titleStyle;

	private Style buttonLeftStyle;

	private Style buttonBottomStyle;

	private Style buttonRatingStyle;

	private ImageButtonControl[] buttons = new ImageButtonControl[4];

	private ClanManager clan;

	private ImageButtonControl leaveButton;

	private ImageButtonControl cancelLeaveButton;

	private int foremanCount;

	private List<ForemanTab> foremanTabs;

	private UILabel purseLabel;

	private ImageButtonControl purseButton;

	private ImageButtonControl buyTotemButton;

	private static readonly ScreenClan _instance = new ScreenClan();

	public static ScreenClan Instance
	{
		get
		{
			return _instance;
		}
	}

	public override void show(ScreenManager _sm)
	{
		screenName = Localization.Get("Clan");
		base.show(_sm);
		if (_sm.gSize == GSize.G480)
		{
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonLeftStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonBottomStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonRatingStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			locationStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		else
		{
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonLeftStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonBottomStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonRatingStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			locationStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		create(_sm);
	}

	public static void show()
	{
		Instance.activeTab = Tab.LIST;
		Instance.show(ScreenManager.Instance);
		long leaveServerTimestamp = Instance.clan.LeaveServerTimestamp;
		if (leaveServerTimestamp != 0L)
		{
			ScreenMsgBox.showDelayedClanLeftDialog(TimeConverter.fromJavaTimestamp(leaveServerTimestamp));
		}
	}

	public override void hide(ScreenManager sm)
	{
		base.hide(sm);
		view = null;
	}

	public override void onBackPressed()
	{
		ScreenLocation.Instance.show(ScreenManager.Instance);
	}

	private void create(ScreenManager _sm)
	{
		UIPanel panel = _sm._panel;
		GSize gSize = _sm.gSize;
		clan = ClanManager.Instance;
		int num;
		int num2;
		int num3;
		Vector4 uirect;
		if (gSize == GSize.G480)
		{
			num = -ScaleUtils.scaledPosition(45);
			num2 = ScaleUtils.scaledPosition(33);
			num3 = -ScaleUtils.scaledPosition(60);
			uirect = ScaleUtils.scaledVector(new Vector4(-83f, 150f, 67f, -15f));
		}
		else
		{
			num = -ScaleUtils.scaledPosition(90);
			num2 = ScaleUtils.scaledPosition(31);
			num3 = -ScaleUtils.scaledPosition(78);
			uirect = ScaleUtils.scaledVector(new Vector4(-113f, 220f, 111f, -30f));
		}
		UIPanel panel2 = ScreenUtils.addPanel(panel.gameObject, "panel");
		panel2.depth = 1;
		panelScreen = panel2;
		ImageButton2Control imageButton2Control = ScreenUtils.addImageButton2Sprite(panel2.gameObject, "help", "a1_help-bg", "a1_help-bg-selected", "a1_help-icon", Vector3.zero);
		imageButton2Control.sprite.depth = 1;
		imageButton2Control.sprite2.depth = 2;
		ScreenUtils.setPosition(imageButton2Control.gameObject, UIWidget.Pivot.TopLeft, new Vector3(num2, num3));
		imageButton2Control.button.addClickEvent(delegate
		{
			ScreenSupportItem.Instance.setContent("Clans", "support_clan");
			ScreenSupportItem.Instance.show(_sm);
		});
		UILabel uILabel = ScreenUtils.addLabel(panel2.gameObject, "clanName", titleStyle, clan.Name, UIWidget.Pivot.Center);
		uILabel.transform.localPosition = new Vector3(0f, num);
		UISprite uISprite = background = ScreenUtils.addSlicedSprite(panelScreen.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
		UISprite sprite = uISprite;
		AnchorsUtils.unified(sprite, panelScreen.transform, uirect);
		NGUITools.AddWidgetCollider(uISprite.gameObject);
		createButtons(panel2.gameObject, gSize);
		filter(gSize);
	}

	private void createButtons(GameObject _parent, GSize gSize)
	{
		int width;
		int num;
		int num2;
		int width2;
		int num3;
		int height;
		Vector3 position;
		Vector3 position2;
		if (gSize == GSize.G480)
		{
			width = ScaleUtils.scaledPosition(132);
			num = ScaleUtils.scaledPosition(42);
			num2 = ScaleUtils.scaledPosition(70);
			width2 = ScaleUtils.scaledPosition(40);
			num3 = ScaleUtils.scaledPosition(127);
			height = ScaleUtils.scaledPosition(31);
			position = ScaleUtils.scaledVector(new Vector3(81f, -90f));
			position2 = ScaleUtils.scaledVector(new Vector3(-78f, -68f));
		}
		else
		{
			width = ScaleUtils.scaledPosition(185);
			num = ScaleUtils.scaledPosition(64);
			num2 = ScaleUtils.scaledPosition(123);
			width2 = ScaleUtils.scaledPosition(70);
			num3 = ScaleUtils.scaledPosition(197);
			height = ScaleUtils.scaledPosition(38);
			position = ScaleUtils.scaledVector(new Vector3(122f, -110f));
			position2 = ScaleUtils.scaledVector(new Vector3(-130f, -94f));
		}
		ImageButtonControl imageButtonControl = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", num3, height, buttonRatingStyle, FormatUtils.localizeFormat("rating_format", clan.Rating), false);
		imageButtonControl.uisprite.depth = 2;
		imageButtonControl.label.depth = 3;
		ScreenUtils.addAnchorWithPixelOffset(imageButtonControl.gameObject, null, position2, UIAnchor.Side.TopRight);
		imageButtonControl.button.addClickEvent(delegate
		{
			ScreenTop.showMyClan();
		});
		GameObject gameObject = NGUITools.AddChild(_parent);
		gameObject.name = "buttons";
		ScreenUtils.addAnchor(gameObject, null);
		GameObject gameObject2 = NGUITools.AddChild(gameObject);
		gameObject2.name = "Offset";
		gameObject2.transform.localPosition = position;
		int num4 = -num / 2;
		imageButtonControl = ScreenUtils.addImageSlicedButton(gameObject2, "item", "a1_button-scale", "a1_button-scale-selected", width, num, buttonLeftStyle, "property");
		imageButtonControl.gameObject.transform.localPosition = new Vector3(0f, num4);
		buttons[0] = imageButtonControl;
		imageButtonControl.button.addClickEvent(delegate
		{
			showTab(Tab.LAND);
		});
		num4 -= num;
		imageButtonControl = ScreenUtils.addImageSlicedButton(gameObject2, "item", "a1_button-scale", "a1_button-scale-selected", width, num, buttonLeftStyle, "list");
		imageButtonControl.gameObject.transform.localPosition = new Vector3(0f, num4);
		buttons[1] = imageButtonControl;
		imageButtonControl.button.addClickEvent(delegate
		{
			showTab(Tab.LIST);
		});
		num4 -= num;
		imageButtonControl = ScreenUtils.addImageSlicedButton(gameObject2, "item", "a1_button-scale", "a1_button-scale-selected", width, num, buttonLeftStyle, "treasury");
		imageButtonControl.gameObject.transform.localPosition = new Vector3(0f, num4);
		buttons[2] = imageButtonControl;
		imageButtonControl.button.addClickEvent(delegate
		{
			showTab(Tab.TREASURY);
		});
		num4 -= num;
		imageButtonControl = ScreenUtils.addImageSlicedButton(gameObject2, "item", "a1_button-scale", "a1_button-scale-selected", width, num, buttonLeftStyle, "totem");
		imageButtonControl.gameObject.transform.localPosition = new Vector3(0f, num4);
		buttons[3] = imageButtonControl;
		imageButtonControl.button.addClickEvent(delegate
		{
			showTab(Tab.TOTEM);
		});
		num4 -= num;
		buyTotemButton = ScreenUtils.addImageSlicedButton(gameObject2, "item", "a1_button-scale", "a1_button-scale-selected", width, num, buttonLeftStyle, string.Empty, false);
		buyTotemButton.gameObject.transform.localPosition = new Vector3(0f, num4);
		buyTotemButton.button.addClickEvent(showBuyTotemDialog);
		leaveButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", width, num, buttonBottomStyle, "leave_clan");
		ScreenUtils.setPosition(leaveButton.gameObject, UIWidget.Pivot.BottomRight, new Vector3(-num2, width2));
		leaveButton.button.addClickEvent(delegate
		{
			ScreenMsgBox.showLeaveClanDialog(clanLeft);
		});
		cancelLeaveButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", width, num, buttonBottomStyle, "reenter_clan");
		ScreenUtils.setPosition(cancelLeaveButton.gameObject, UIWidget.Pivot.BottomRight, new Vector3(-num2, width2));
		cancelLeaveButton.button.addClickEvent(clanLeftCancel);
		updateLeaveButtons();
		int num5 = width;
		imageButtonControl = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", width, num, buttonBottomStyle, "Robberies");
		ScreenUtils.setPosition(imageButtonControl.gameObject, UIWidget.Pivot.BottomRight, new Vector3(-num2 - num5, width2));
		imageButtonControl.button.addClickEvent(delegate
		{
			checkInTournamentAndFightConstrain(showRobberyScreen);
		});
		num5 += width;
		imageButtonControl = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", width, num, buttonBottomStyle, "Chat");
		ScreenUtils.setPosition(imageButtonControl.gameObject, UIWidget.Pivot.BottomRight, new Vector3(-num2 - num5, width2));
		imageButtonControl.button.addClickEvent(ScreenChat.showClan);
		GameObject gameObject3 = ScreenUtils.addSprite(imageButtonControl.gameObject, "a2_chat", "a1_button-chat", UIWidget.Pivot.Right, 2).gameObject;
		ScreenUtils.addAnchor(gameObject3, imageButtonControl.label.gameObject, Vector2.zero, UIAnchor.Side.Left);
		setFilterActive((int)activeTab);
	}

	private void showRobberyScreen()
	{
		ScreenClanRobbery.Instance.show(ScreenManager.Instance);
	}

	private void clanLeft()
	{
		clan.Id = 0;
		ScreenManager.Instance.showPreviousScreen();
		NetworkManagerAsync.instance.sendClanLeave(false);
	}

	private void clanLeftCancel()
	{
		clan.LeaveServerTimestamp = 0L;
		updateLeaveButtons();
		NetworkManagerAsync.instance.sendClanLeave(true);
	}

	private void updateLeaveButtons()
	{
		bool flag = clan.LeaveServerTimestamp == 0L;
		NGUITools.SetActive(leaveButton.gameObject, flag);
		NGUITools.SetActive(cancelLeaveButton.gameObject, !flag);
	}

	private void showTab(Tab tab)
	{
		activeTab = tab;
		setFilterActive((int)activeTab);
		filter(ScreenManager.Instance.gSize);
	}

	private void setFilterActive(int cur)
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			ImageButtonControl imageButtonControl = buttons[i];
			if (i == cur)
			{
				imageButtonControl.gameObject.GetComponent<BoxCollider>().enabled = false;
				imageButtonControl.uisprite.spriteName = "a1_button-scale-selected";
			}
			else
			{
				imageButtonControl.gameObject.GetComponent<BoxCollider>().enabled = true;
				imageButtonControl.uisprite.spriteName = "a1_button-scale";
			}
		}
	}

	private void filter(GSize gSize)
	{
		if (activeTab == Tab.TOTEM && clan.UserStatus == PacketClanUser.Status.HEAD)
		{
			updateTotemButton();
			NGUITools.SetActive(buyTotemButton.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(buyTotemButton.gameObject, false);
		}
		if (background != null)
		{
			while (background.transform.childCount > 0)
			{
				NGUITools.Destroy(background.transform.GetChild(0).gameObject);
			}
		}
		if (view != null)
		{
			NGUITools.Destroy(view.panel.gameObject);
			NGUITools.Destroy(view.scrollBar.gameObject);
			view = null;
		}
		Vector2 padding;
		if (gSize == GSize.G480)
		{
			padding = ScaleUtils.scaledVector(new Vector2(100f, 0f));
		}
		else
		{
			padding = ScaleUtils.scaledVector(new Vector2(210f, 0f));
		}
		if (activeTab != Tab.TREASURY)
		{
			int num = 0;
			switch (activeTab)
			{
			case Tab.LIST:
				if (gSize == GSize.G480)
				{
					num = ScaleUtils.scaledPosition(20);
				}
				else
				{
					num = ScaleUtils.scaledPosition(28);
				}
				break;
			case Tab.TOTEM:
				if (gSize == GSize.G480)
				{
					num = ScaleUtils.scaledPosition(20);
				}
				else
				{
					num = ScaleUtils.scaledPosition(28);
				}
				break;
			}
			view = ScreenUtils.addScrollView(panelScreen.gameObject, background.transform, new Vector4(0f - ScreenUtils.topLeft.y - num, 0f), 2, 1, UITable.Direction.Down, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Right);
			view.table.padding = padding;
		}
		GameObject parent = NGUITools.AddChild(background.gameObject);
		parent.name = "item";
		switch (activeTab)
		{
		case Tab.LAND:
		{
			view.table.columns = 2;
			if (gSize == GSize.G480)
			{
				padding = ScaleUtils.scaledVector(new Vector2(210f, 0f));
			}
			else
			{
				padding = ScaleUtils.scaledVector(new Vector2(210f, 0f));
			}
			view.table.padding = padding;
			if (clan.Lands.Count == 0)
			{
				new EmptyPanel(parent, Localization.Get("empty_clan_lands"), style, background.gameObject);
			}
			else
			{
				fillLand(gSize);
			}
			break;
		}
		case Tab.LIST:
		{
			int num4;
			int num5;
			int num9;
			int height;
			if (gSize == GSize.G480)
			{
				num4 = ScaleUtils.scaledPosition(15);
				num5 = ScaleUtils.scaledPosition(175);
				num9 = -ScaleUtils.scaledPosition(0);
				height = ScaleUtils.scaledPosition(5);
			}
			else
			{
				num4 = ScaleUtils.scaledPosition(50);
				num5 = ScaleUtils.scaledPosition(330);
				num9 = -ScaleUtils.scaledPosition(10);
				height = ScaleUtils.scaledPosition(6);
			}
			view.table.columns = 1;
			view.table.padding = Vector2.zero;
			UILabel uILabel = ScreenUtils.addLabelLocalized(parent, "name", titleStyle, "name", UIWidget.Pivot.TopLeft, 2);
			ScreenUtils.addAnchorWithPixelOffset(uILabel.gameObject, background.gameObject, new Vector2(num4, 0f - ScreenUtils.topLeft.y), UIAnchor.Side.TopLeft);
			uILabel = ScreenUtils.addLabel(parent, "name", titleStyle, Localization.Get("champion"), UIWidget.Pivot.TopLeft, 2);
			ScreenUtils.addAnchorWithPixelOffset(uILabel.gameObject, background.gameObject, new Vector2(num5, 0f - ScreenUtils.topLeft.y), UIAnchor.Side.TopLeft);
			uILabel = ScreenUtils.addLabelLocalized(parent, "rating", titleStyle, "Raiting", UIWidget.Pivot.TopRight, 2);
			ScreenUtils.addAnchorWithPixelOffset(uILabel.gameObject, background.gameObject, new Vector2(num9, 0f - ScreenUtils.topLeft.y), UIAnchor.Side.TopRight);
			GameObject gameObject2 = ScreenUtils.addSlicedSprite(parent, "a1_delimiter", "a1_delimiter", (int)view.panel.finalClipRegion.z, height, UIWidget.Pivot.Top, 2).gameObject;
			ScreenUtils.addAnchorWithPixelOffset(gameObject2, background.gameObject, new Vector2(0f, 0f - ScreenUtils.topLeft.y - uILabel.localSize.y), UIAnchor.Side.Top);
			fillLst(gSize);
			break;
		}
		case Tab.TREASURY:
		{
			int num7;
			int num8;
			int purseButtonHeight;
			if (gSize == GSize.G480)
			{
				purseButtonHeight = ScaleUtils.scaledPosition(37);
				num7 = -ScaleUtils.scaledPosition(145);
				num8 = -ScaleUtils.scaledPosition(20);
			}
			else
			{
				purseButtonHeight = ScaleUtils.scaledPosition(37);
				num7 = -ScaleUtils.scaledPosition(245);
				num8 = -ScaleUtils.scaledPosition(40);
			}
			UILabel uILabel = purseLabel = ScreenUtils.addLabel(parent, "item", style, string.Empty, UIWidget.Pivot.Left);
			updatePurseLabel();
			ScreenUtils.addAnchorWithPixelOffset(uILabel.gameObject, background.gameObject, new Vector2(num7, num8), UIAnchor.Side.Top);
			string text = FormatUtils.localizeFormat("clan_purse_fee_format", FormatUtils.formatGold(clan.TotemFeePrice));
			uILabel = ScreenUtils.addLabel(parent, "item", style, text, UIWidget.Pivot.TopLeft);
			ScreenUtils.addAnchorWithPixelOffset(uILabel.gameObject, purseLabel.gameObject, Vector2.zero, UIAnchor.Side.BottomLeft);
			UILabel uILabel2 = ScreenUtils.addLabel(parent, "item", style, FormatUtils.localizeFormat("property_gain_format", FormatUtils.formatGold(clan.Rent)), UIWidget.Pivot.TopLeft);
			ScreenUtils.addAnchorWithPixelOffset(uILabel2.gameObject, uILabel.gameObject, Vector2.zero, UIAnchor.Side.BottomLeft);
			purseButton = ScreenUtils.addImageSlicedButton(parent, "item", "a1_line", "a1_line-selected", background.width, purseButtonHeight, style, "add_to_treasury");
			purseButton.uisprite.depth = 2;
			purseButton.label.depth = 3;
			ScreenUtils.addAnchorWithPixelOffset(purseButton.gameObject, background.gameObject, Vector2.zero, UIAnchor.Side.Center);
			purseButton.button.addClickEvent(delegate
			{
				ScreenMsgBox.showFillUpTreasuryDialog(addToTreasury);
			});
			updatePurseButton();
			break;
		}
		case Tab.TOTEM:
			view.table.columns = 1;
			if (gSize == GSize.G480)
			{
				padding = ScaleUtils.scaledVector(new Vector2(12f, 2f));
			}
			else
			{
				padding = ScaleUtils.scaledVector(new Vector2(22f, 2f));
			}
			view.table.padding = padding;
			fillTotem(gSize, parent, (int)view.panel.finalClipRegion.z, background.gameObject);
			break;
		}
	}

	private void addToTreasury(string goldStr)
	{
		int num = FormatUtils.gold(UserState.Instance.MoneyGame);
		int result;
		if (int.TryParse(goldStr, out result) && result > 0 && result <= num)
		{
			UserState.Instance.minusMoney(0, FormatUtils.fromGold(result));
			ScreenParent.updateMoney();
			clan.Purse += FormatUtils.fromGold(result);
			updatePurseLabel();
			updatePurseButton();
			NetworkManagerAsync.instance.sendClanPursePay(result);
		}
		else
		{
			ScreenMsgBox.showNotValidPurseSumDialog(num);
		}
	}

	private void updatePurseLabel()
	{
		string text = FormatUtils.localizeFormat("clan_purse_format", FormatUtils.formatGold(clan.Purse));
		purseLabel.text = text;
	}

	private void updatePurseButton()
	{
		int num = FormatUtils.gold(UserState.Instance.MoneyGame);
		if (num == 0)
		{
			disable(purseButton);
		}
	}

	private void fillLst(GSize gSize)
	{
		int width;
		Vector3 vector;
		int width2;
		int height;
		int num3;
		int num4;
		int width3;
		if (gSize == GSize.G480)
		{
			width = ScaleUtils.scaledPosition(37);
			vector = ScaleUtils.scaledVector(new Vector3(144f, 0f));
			width2 = ScaleUtils.scaledPosition(65);
			height = ScaleUtils.scaledPosition(40);
			num3 = ScaleUtils.scaledPosition(55);
			num4 = ScaleUtils.scaledPosition(140);
			width3 = ScaleUtils.scaledPosition(30);
		}
		else
		{
			width = ScaleUtils.scaledPosition(37);
			vector = ScaleUtils.scaledVector(new Vector3(253f, 0f));
			width2 = ScaleUtils.scaledPosition(75);
			height = ScaleUtils.scaledPosition(40);
			num3 = ScaleUtils.scaledPosition(100);
			num4 = ScaleUtils.scaledPosition(270);
			width3 = ScaleUtils.scaledPosition(65);
		}
		foremanCount = 0;
		foremanTabs = new List<ForemanTab>();
		GameObject go = view.table.gameObject;
		using (List<PacketClanUser>.Enumerator enumerator = clan.Members.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PacketClanUser localMember = enumerator.Current;
				bool flag = localMember.status == PacketClanUser.Status.HEAD;
				bool flag2 = localMember.status == PacketClanUser.Status.MASTER;
				if (flag2)
				{
					foremanCount++;
				}
				string text = formatMemberEntry(localMember);
				ImageButtonControl imageButtonControl = ScreenUtils.addImageSlicedButton(go, "item", "a1_line", "a1_line-selected", (int)view.panel.finalClipRegion.z, width, true);
				imageButtonControl.uisprite.depth = 1;
				UILabel uILabel = ScreenUtils.addLabel(imageButtonControl.gameObject, "label", style, text, UIWidget.Pivot.Left, num4, 1, UILabel.Overflow.ClampContent, 2);
				imageButtonControl.label = uILabel;
				imageButtonControl.label.depth = 2;
				uILabel.transform.localPosition = -vector;
				if (flag)
				{
					imageButtonControl.uisprite.color = Color.yellow;
				}
				uILabel = ScreenUtils.addLabel(imageButtonControl.gameObject, "ratio", style, localMember.ratio.ToString(), UIWidget.Pivot.Right);
				uILabel.depth = 2;
				uILabel.transform.localPosition = vector;
				GameObject gameObject2;
				if (UserState.Instance.isOnline(localMember.id))
				{
					gameObject2 = ScreenUtils.addSprite(imageButtonControl.gameObject, "item", "a1_online-icon", UIWidget.Pivot.Right, 1).gameObject;
				}
				else
				{
					gameObject2 = ScreenUtils.addSprite(imageButtonControl.gameObject, "item", "a1_offline-icon", UIWidget.Pivot.Right, 1).gameObject;
				}
				gameObject2.transform.localPosition = new Vector3(width3, 0f, 0f);
				if (clan.CanAssignMaster && UserState.Instance.Id != localMember.id)
				{
					TabControl tabControl = ScreenUtils.addTab(imageButtonControl.gameObject, "foreman", 0, null, false, null, "a1_button-scale", "a1_button-scale-selected1", width2, height, flag2);
					tabControl.sprite.depth = 2;
					tabControl.activeSprite.depth = 3;
					tabControl.gameObject.transform.localPosition = new Vector3(num3, 0f, 0f);
					GameObject gameObject = ScreenUtils.addSprite(tabControl.sprite.gameObject, "foreman", "a1_foreman_icon", UIWidget.Pivot.Center, 4).gameObject;
					GameObject spriteActiveGo = ScreenUtils.addSprite(tabControl.activeSprite.gameObject, "foreman", "a1_foreman_icon", UIWidget.Pivot.Center, 4).gameObject;
					ForemanTab foremanTab = new ForemanTab
					{
						control = tabControl,
						spriteGo = gameObject,
						spriteActiveGo = spriteActiveGo,
						member = localMember
					};
					foremanTabs.Add(foremanTab);
					TabControl t = tabControl;
					EventDelegate.Add(t.toggle.onChange, delegate
					{
						if (UIToggle.current == t.toggle)
						{
							bool value = t.toggle.value;
							if (localMember.status == PacketClanUser.Status.MASTER && value)
							{
								return;
							}
							if (localMember.status != PacketClanUser.Status.MASTER && !value)
							{
								return;
							}
							if (value)
							{
								if (foremanCount < clan.MaxMastersCount)
								{
									foremanTab.member.status = PacketClanUser.Status.MASTER;
									NetworkManagerAsync.instance.sendClanAssign(localMember.id, PacketClanAssign.AssignType.SET_MASTER);
									foremanCount++;
									if (foremanCount == clan.MaxMastersCount)
									{
										disableForemanTabs();
									}
								}
							}
							else
							{
								foremanTab.member.status = PacketClanUser.Status.MEMBER;
								NetworkManagerAsync.instance.sendClanAssign(localMember.id, PacketClanAssign.AssignType.UNSET_MASTER);
								foremanCount--;
								if (foremanCount == clan.MaxMastersCount - 1)
								{
									enableForemanTabs();
								}
							}
						}
					});
				}
				else if (flag2)
				{
					gameObject2 = ScreenUtils.addSprite(imageButtonControl.gameObject, "foreman", "a1_foreman_icon", UIWidget.Pivot.Center, 4).gameObject;
					gameObject2.transform.localPosition = new Vector3(num3, 0f, 0f);
				}
				imageButtonControl.button.addClickEvent(delegate
				{
					ScreenUserCharacter.show(localMember.id);
				});
				view.addDragScrollView(imageButtonControl.gameObject);
			}
		}
		view.reposition();
		if (foremanCount == clan.MaxMastersCount)
		{
			disableForemanTabs();
		}
	}

	private void disableForemanTabs()
	{
		foreach (ForemanTab foremanTab in foremanTabs)
		{
			if (foremanTab.member.status != PacketClanUser.Status.MASTER)
			{
				disable(foremanTab);
			}
		}
	}

	private void enableForemanTabs()
	{
		foreach (ForemanTab foremanTab in foremanTabs)
		{
			if (foremanTab.member.status != PacketClanUser.Status.MASTER)
			{
				enable(foremanTab);
			}
		}
	}

	private void disable(ForemanTab tab)
	{
		tab.control.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
		UISprite component = tab.spriteGo.GetComponent<UISprite>();
		component.color = ScreenUtils.DISABLE_COLOR;
		component.alpha = DISABLE_ALPHA;
		UISprite component2 = tab.spriteActiveGo.GetComponent<UISprite>();
		component2.color = ScreenUtils.DISABLE_COLOR;
		component2.alpha = DISABLE_ALPHA;
	}

	private void enable(ForemanTab tab)
	{
		tab.control.enable();
		UISprite component = tab.spriteGo.GetComponent<UISprite>();
		component.color = Color.white;
		component.alpha = 1f;
		UISprite component2 = tab.spriteActiveGo.GetComponent<UISprite>();
		component2.color = Color.white;
		component2.alpha = 1f;
	}

	private string formatMemberEntry(PacketClanUser member)
	{
		return string.Format("{0}. {1}[{2}]", member.place, member.name, member.level);
	}

	private void fillLand(GSize gSize)
	{
		GameObject go = view.table.gameObject;
		view.table.columns = 1;
		view.table.padding = Vector2.zero;
		int num;
		int height;
		int num2;
		if (gSize == GSize.G480)
		{
			height = ScaleUtils.scaledPosition(5);
			num2 = -ScaleUtils.scaledPosition(20);
		}
		else
		{
			height = ScaleUtils.scaledPosition(6);
			view.table.padding = ScaleUtils.scaledVector(new Vector2(0f, 2f));
			num2 = -ScaleUtils.scaledPosition(20);
		}
		num = (int)view.panel.finalClipRegion.z;
		using (List<PacketLandOwn>.Enumerator enumerator = clan.Lands.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PacketLandOwn land = enumerator.Current;
				Location location = LocationManager.Instance.getLocation(land.id);
				GameObject gameObject = NGUITools.AddChild(go);
				gameObject.name = "parentItem";
				GameObject gameObject2 = NGUITools.AddChild(gameObject);
				gameObject2.name = "item";
				UILabel uILabel = ScreenUtils.addLabel(gameObject2, "item", locationStyle, location.Name, UIWidget.Pivot.Center);
				if (land.state == PacketLandOwn.State.NONE)
				{
					gameObject2 = NGUITools.AddChild(gameObject);
					uILabel = ScreenUtils.addLabel(gameObject2, "item", style, Localization.Get("next_fight"), UIWidget.Pivot.Left);
					uILabel.transform.localPosition = new Vector3(-num / 2, num2, 0f);
					uILabel = ScreenUtils.addLabel(gameObject2, "item", style, FormatUtils.formatCaptureDay(land.day), UIWidget.Pivot.Right);
					uILabel.transform.localPosition = new Vector3(num / 2, num2, 0f);
				}
				else if (land.state == PacketLandOwn.State.DEFENCE)
				{
					GameObject gameObject3 = ScreenUtils.addSprite(gameObject2, "item", "a1_protection-icon", UIWidget.Pivot.Center).gameObject;
					ScreenUtils.addAnchorWithPixelOffset(uILabel.gameObject, gameObject3, new Vector2((0f - uILabel.localSize.x) / 2f, 0f), UIAnchor.Side.Left);
					string text = FormatUtils.localizeFormat("defence_from", land.attackClanName);
					uILabel = ScreenUtils.addLabel(gameObject2, "item", locationStyle, text, UIWidget.Pivot.Left);
					ScreenUtils.addAnchorWithPixelOffset(uILabel.gameObject, gameObject3, new Vector2(0f, 0f), UIAnchor.Side.Right);
				}
				else if (land.state == PacketLandOwn.State.TRY_CAPTURE)
				{
					GameObject gameObject4 = ScreenUtils.addSprite(gameObject2, "item", "a1_attack_icon", UIWidget.Pivot.Center).gameObject;
					ScreenUtils.addAnchorWithPixelOffset(uILabel.gameObject, gameObject4, new Vector2((0f - uILabel.localSize.x) / 2f, 0f), UIAnchor.Side.Left);
					string text2 = FormatUtils.localizeFormat("attack_to", land.attackClanName);
					uILabel = ScreenUtils.addLabel(gameObject2, "item", locationStyle, text2, UIWidget.Pivot.Left);
					ScreenUtils.addAnchorWithPixelOffset(uILabel.gameObject, gameObject4, Vector2.zero, UIAnchor.Side.Right);
				}
				gameObject2 = NGUITools.AddChild(gameObject);
				uILabel = ScreenUtils.addLabel(gameObject2, "item", style, Localization.Get("revenue"), UIWidget.Pivot.Left);
				uILabel.transform.localPosition = new Vector3(-num / 2, num2 * 2, 0f);
				uILabel = ScreenUtils.addLabel(gameObject2, "item", style, FormatUtils.formatMoney(0, location.CaptureAwardClan), UIWidget.Pivot.Right);
				uILabel.transform.localPosition = new Vector3(num / 2, num2 * 2, 0f);
				gameObject2 = NGUITools.AddChild(gameObject);
				uILabel = ScreenUtils.addLabel(gameObject2, "item", style, Localization.Get("personal_revenue"), UIWidget.Pivot.Left);
				uILabel.transform.localPosition = new Vector3(-num / 2, num2 * 3, 0f);
				uILabel = ScreenUtils.addLabel(gameObject2, "item", style, FormatUtils.formatMoney(0, location.CaptureAward), UIWidget.Pivot.Right);
				uILabel.transform.localPosition = new Vector3(num / 2, num2 * 3, 0f);
				gameObject2 = ScreenUtils.addSlicedSprite(gameObject, "a1_delimiter", "a1_delimiter", num, height, UIWidget.Pivot.Center, 1).gameObject;
				gameObject2.transform.localPosition = new Vector3(0f, num2 * 4, 0f);
				view.addDragScrollView(gameObject);
			}
		}
		view.reposition();
	}

	private void fillTotem(GSize gSize, GameObject title, float w, GameObject bg)
	{
		UILabel uILabel = null;
		GameObject go = view.table.gameObject;
		int height;
		if (gSize == GSize.G480)
		{
			height = ScaleUtils.scaledPosition(32);
		}
		else
		{
			height = ScaleUtils.scaledPosition(32);
		}
		int num = -(int)ScreenUtils.topLeft.y;
		float num2;
		for (int i = 0; i < clan.TotemsTable.Count; i++)
		{
			ClanManager.Totem totem = clan.TotemsTable[i];
			PacketThingType type = totem.type;
			num2 = w / 10f;
			float num3 = num2;
			string spriteName;
			if (i > clan.TotemIndex)
			{
				spriteName = "a1_clan-noactive";
			}
			else if (i == clan.UserTotemIndex)
			{
				spriteName = "a1_clan-actual";
			}
			else
			{
				spriteName = "a1_clan-active";
			}
			GameObject gameObject = NGUITools.AddChild(go);
			gameObject.name = "item";
			ScreenUtils.addSlicedSprite(gameObject, "a1_bg", spriteName, (int)w, height, UIWidget.Pivot.Left);
			uILabel = ScreenUtils.addLabel(gameObject, "item", style, (i + 1).ToString(), UIWidget.Pivot.Center, 1);
			uILabel.transform.localPosition = new Vector3(num3, 0f, 0f);
			num3 += num2;
			if (i == clan.TotemIndex + 1 && clan.UserStatus == PacketClanUser.Status.HEAD)
			{
				ButtonBuilder.Button button = ButtonBuilder.setSimpleButtonParams(gameObject, "a1_plus", "a1_plus", Vector3.zero, showBuyTotemDialog, 2, UIWidget.Pivot.Left, false);
				ScreenUtils.addAnchor(button.target, uILabel.gameObject, new Vector2(0.45f, 0f), UIAnchor.Side.Right);
			}
			uILabel = ScreenUtils.addLabel(gameObject, "item", style, type.bonusAttack.ToString(), UIWidget.Pivot.Center, 1);
			uILabel.transform.localPosition = new Vector3(num3, 0f);
			num3 += num2;
			uILabel = ScreenUtils.addLabel(gameObject, "item", style, type.bonusLosses.ToString(), UIWidget.Pivot.Center, 1);
			uILabel.transform.localPosition = new Vector3(num3, 0f);
			num3 += num2;
			uILabel = ScreenUtils.addLabel(gameObject, "item", style, type.bonusBlock.ToString(), UIWidget.Pivot.Center, 1);
			uILabel.transform.localPosition = new Vector3(num3, 0f);
			num3 += num2;
			uILabel = ScreenUtils.addLabel(gameObject, "item", style, type.bonusCriticalStunning.ToString(), UIWidget.Pivot.Center, 1);
			uILabel.transform.localPosition = new Vector3(num3, 0f);
			num3 += num2;
			uILabel = ScreenUtils.addLabel(gameObject, "item", style, type.bonusProtection.ToString(), UIWidget.Pivot.Center, 1);
			uILabel.transform.localPosition = new Vector3(num3, 0f);
			num3 += num2;
			uILabel = ScreenUtils.addLabel(gameObject, "item", style, type.bonusAbsorbentLosses.ToString(), UIWidget.Pivot.Center, 1);
			uILabel.transform.localPosition = new Vector3(num3, 0f);
			num3 += num2;
			uILabel = ScreenUtils.addLabel(gameObject, "item", style, type.bonusHitMax.ToString(), UIWidget.Pivot.Center, 1);
			uILabel.transform.localPosition = new Vector3(num3, 0f);
			num3 += num2;
			uILabel = ScreenUtils.addLabel(gameObject, "item", style, totem.rating.ToString(), UIWidget.Pivot.Center, 1);
			uILabel.transform.localPosition = new Vector3(num3, 0f);
			num3 += num2;
			view.addDragScrollView(gameObject);
		}
		view.reposition();
		num2 = w / 10f + 0.3f * LocationSizeSetup.Instance.pixelSize;
		float num4 = num2 - w / 2f;
		uILabel = ScreenUtils.addLabelLocalized(title, "item", style, "level", UIWidget.Pivot.Top, 1);
		ScreenUtils.addAnchorWithPixelOffset(uILabel.gameObject, bg, new Vector2(num4, num), UIAnchor.Side.Top);
		num4 += num2;
		GameObject gameObject2 = ScreenUtils.addSprite(title, "item", "a1_fight-effect-accuracy", UIWidget.Pivot.Top, 1).gameObject;
		ScreenUtils.addAnchorWithPixelOffset(gameObject2, bg, new Vector2(num4, num), UIAnchor.Side.Top);
		num4 += num2;
		gameObject2 = ScreenUtils.addSprite(title, "item", "a1_fight-effect-damage", UIWidget.Pivot.Top, 1).gameObject;
		ScreenUtils.addAnchorWithPixelOffset(gameObject2, bg, new Vector2(num4, num), UIAnchor.Side.Top);
		num4 += num2;
		gameObject2 = ScreenUtils.addSprite(title, "item", "a1_fight-effect-block", UIWidget.Pivot.Top, 1).gameObject;
		ScreenUtils.addAnchorWithPixelOffset(gameObject2, bg, new Vector2(num4, num), UIAnchor.Side.Top);
		num4 += num2;
		gameObject2 = ScreenUtils.addSprite(title, "item", "a1_fight-effect-stunning", UIWidget.Pivot.Top, 1).gameObject;
		ScreenUtils.addAnchorWithPixelOffset(gameObject2, bg, new Vector2(num4, num), UIAnchor.Side.Top);
		num4 += num2;
		gameObject2 = ScreenUtils.addSprite(title, "item", "a1_fight-effect-dodge", UIWidget.Pivot.Top, 1).gameObject;
		ScreenUtils.addAnchorWithPixelOffset(gameObject2, bg, new Vector2(num4, num), UIAnchor.Side.Top);
		num4 += num2;
		gameObject2 = ScreenUtils.addSprite(title, "item", "a1_fight-effect-armour", UIWidget.Pivot.Top, 1).gameObject;
		ScreenUtils.addAnchorWithPixelOffset(gameObject2, bg, new Vector2(num4, num), UIAnchor.Side.Top);
		num4 += num2;
		gameObject2 = ScreenUtils.addSprite(title, "item", "a1_fight-effect-health", UIWidget.Pivot.Top, 1).gameObject;
		ScreenUtils.addAnchorWithPixelOffset(gameObject2, bg, new Vector2(num4, num), UIAnchor.Side.Top);
		num4 += num2;
		uILabel = ScreenUtils.addLabelLocalized(title, "item", style, "Raiting", UIWidget.Pivot.Top, 1);
		ScreenUtils.addAnchorWithPixelOffset(uILabel.gameObject, bg, new Vector2(num4, num), UIAnchor.Side.Top);
		num4 += num2;
	}

	private void showBuyTotemDialog()
	{
		int num = clan.TotemIndex + 1;
		if (num >= clan.TotemsTable.Count)
		{
			return;
		}
		ClanManager.Totem totem = clan.TotemsTable[num];
		ScreenMsgBox.showBuyTotemDialog(num + 1, totem.price, totem.feePrice, clan.Purse, buyTotem);
	}

	private void updateTotemButton()
	{
		int num = clan.TotemIndex + 2;
		buyTotemButton.label.text = FormatUtils.localizeFormat("totem_format", num);
	}

	private void buyTotem()
	{
		int num = clan.TotemIndex + 1;
		if (clan.TotemsTable[num].price <= clan.Purse)
		{
			clan.TotemIndex = num;
			showTab(Tab.TOTEM);
			NetworkManagerAsync.instance.sendClanTotemBuy();
		}
		else
		{
			ScreenMsgBox.showNotEnoughPurseDialog();
		}
	}
}
