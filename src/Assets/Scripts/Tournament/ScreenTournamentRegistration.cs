/*
 * Lists the tournaments of one mode, either survival or wall-to-wall, and lets the user register
 * or unregister for each. The static show(Mode) stores the mode on the shared instance and runs
 * the instance show. That sets the title, builds the panel, the one-column grid and a wait panel,
 * and then asks the network layer for the tournament state of that mode. setTournaments takes the
 * reply, hides the wait panel and refills the grid with one row per tournament, giving the name,
 * entry fee, players, start time and a register button. Tapping a row opens the matching detail
 * screen. The register button checks the user's money, flips the registration and opens the
 * details when the tournament is now registered.
 */
using System;
using UnityEngine;

public class ScreenTournamentRegistration : ScreenParent {

	public enum Mode {
		SURVIVAL,
		WALL_TO_WALL
	}

	ScrollView view;
	Style buttonStyle;

	public Style contentStyle;
	
	private Mode mode;
	/// <summary>
	/// Null until setTournaments runs; fill iterates it, so fill must only run after it is set.
	/// </summary>
	private PacketTournamentStateItem[] tournaments;

	#region singleton
	static readonly ScreenTournamentRegistration _instance = new ScreenTournamentRegistration();
	public static ScreenTournamentRegistration Instance {
		get { return _instance; }
	}
	public ScreenTournamentRegistration() {}
    #endregion

    /// <summary>
    /// If show(Mode) was never called, mode holds its default, SURVIVAL, the first enum value.
    /// </summary>
    public override void show(ScreenManager _sm) {
    	if (mode == Mode.WALL_TO_WALL) {
    		screenName = Localization.Get("faceOff");
    	} else {
    		screenName = Localization.Get("survival");
    	}
		base.show(_sm);
		
		if (_sm.gSize == GSize.G480) {
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			contentStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		} else {
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 22, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			contentStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 22, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		}

		create(_sm);
		// create runs before the request so the view and wait panel exist by the time
		// setTournaments uses them; the mode is sent as its enum index (SURVIVAL 0, WALL_TO_WALL
		// 1).
		NetworkManagerAsync.instance.sendTournamentStateRequest((int) mode);
	}

	public static void show(Mode mode) {
		// The mode is stored before the instance show runs, because that show reads it for the
		// title and the request.
		Instance.mode = mode;
		Instance.show(ScreenManager.Instance);
	}

	void create(ScreenManager _sm) {
		UIPanel parent = _sm._panel;
		GSize gSize = _sm.gSize;
		int h;
		Vector4 scaled;

		if (gSize == GSize.G480) {
			h = ScaleUtils.scaledPosition(70);
			scaled = ScaleUtils.scaledVector(new Vector4(-55, 15, 20, -15));
		} else {
			h = ScaleUtils.scaledPosition(90);
			scaled = ScaleUtils.scaledVector(new Vector4(-77, 30, 30, -30));
		}

		panelScreen = ScreenUtils.addPanel(parent.gameObject, "panel");

		UISprite content = ScreenUtils.addSlicedSprite(panelScreen.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center);
		UISprite background = content;
		AnchorsUtils.unified(background, panelScreen.transform, scaled);
		NGUITools.AddWidgetCollider(content.gameObject);

		// One column whose cells span the background width and are h tall, so each tournament
		// becomes one full-width row.
		view = ScreenUtils.addScrollView(panelScreen.gameObject, content.transform, new Vector4(-ScreenUtils.topLeft.y, 0), 1, background.width, h, 1,
				UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);

		// The wait panel stays until setTournaments hides it.
		WaitPanel.create(content.gameObject, buttonStyle, content.gameObject);
	}

	/// <summary>
	/// cw and ch size the register button; v is the text origin, offset from the cell's top-left by
	/// 60 (or 110) right and 10 down; offX is the gap from coin to amount, offY the coin's vertical
	/// offset and tab the gap between the players and time labels.
	/// </summary>
	void fill(GSize gSize) {
		GameObject go = view.grid.gameObject;
		int cw, ch;
		Vector3 v;
		int offX, offY, tab;

		if (gSize == GSize.G480) {
			cw = ScaleUtils.scaledPosition(145);
			ch = ScaleUtils.scaledPosition(45);
			v = new Vector3(-view.grid.cellWidth / 2 + ScaleUtils.scaledPosition(60), view.grid.cellHeight / 2 - ScaleUtils.scaledPosition(10));
			offX = ScaleUtils.scaledPosition(10);
			offY = ScaleUtils.scaledPosition(5);
			tab = ScaleUtils.scaledPosition(25);
		} else {
			cw = ScaleUtils.scaledPosition(245);
			ch = ScaleUtils.scaledPosition(65);
			v = new Vector3(-view.grid.cellWidth / 2 + ScaleUtils.scaledPosition(110), view.grid.cellHeight / 2 - ScaleUtils.scaledPosition(10));
			offX = ScaleUtils.scaledPosition(17);
			offY = ScaleUtils.scaledPosition(10);
			tab = ScaleUtils.scaledPosition(50);
		}

		foreach (PacketTournamentStateItem tournament in tournaments) {
			// A per-iteration copy, so each click handler refers to its own row's tournament.
			PacketTournamentStateItem localTournament = tournament;

			ImageButtonControl item = ScreenUtils.addImageSlicedButton(go, "item", "a1_line", "a1_line-selected", 
				(int)view.grid.cellWidth, (int)view.grid.cellHeight, buttonStyle, tournament.name, false,
				UIWidget.Pivot.TopLeft, v);
			item.button.addClickEvent(() => {
				showTournamentDetails(localTournament);
			});

			string payment = Localization.Get("tournament_payment");
			UILabel l = ScreenUtils.addLabel(item.gameObject, "payment", buttonStyle, " - " + payment,
				UIWidget.Pivot.TopLeft);
			// Puts the payment label just after the name label, whose width is known once it has
			// been created.
			l.transform.localPosition = v + new Vector3(item.label.width, 0);

			// A real-money fee shows the platinum icon with its amount. Otherwise the game money
			// is split into three denominations and only the highest nonzero one is shown: gold 0
			// and silver 3 shows the silver icon with "3". A zero fee falls through to bronze with
			// its value.
			if (tournament.moneyReal > 0) {
				UISprite money = ScreenUtils.addSprite(item.gameObject, "money", "a1_money-platinum", UIWidget.Pivot.Left);
				AnchorsUtils.unified(money, l.transform, new Vector4(money.height/2, offY, -money.height/2, money.width + offY),
					new Vector4(0.5f, 1.0f, 0.5f, 1.0f));

				string money_v = tournament.moneyReal.ToString();
				UILabel starText = ScreenUtils.addLabel(item.gameObject, "money-value", buttonStyle, money_v, UIWidget.Pivot.Left);
				AnchorsUtils.anchor(starText, starText.leftAnchor, money.transform, 1, offX);
				AnchorsUtils.anchor(starText, starText.bottomAnchor, money.transform);
				AnchorsUtils.anchor(starText, starText.topAnchor, money.transform, 1);
			} else {
				int mon_g_v, mon_s_v, mon_b_v;
				FormatUtils.convertMoney(tournament.moneyGame, out mon_g_v, out mon_s_v, out mon_b_v);
				string icon;
				string mon_v;
				if (mon_g_v > 0) {
					icon = "a1_money-gold";
					mon_v = mon_g_v.ToString();
				} else if (mon_s_v > 0) {
					icon = "a1_money-silver";
					mon_v = mon_s_v.ToString();
				} else {
					icon = "a1_money-bronze";
					mon_v = mon_b_v.ToString();
				}
				
				UISprite money = ScreenUtils.addSprite(item.gameObject, "money", icon, UIWidget.Pivot.Left);
				AnchorsUtils.unified(money, l.transform, new Vector4(money.height/2, offY, -money.height/2, money.width + offY),
					new Vector4(0.5f, 1.0f, 0.5f, 1.0f));
				
				UILabel starText = ScreenUtils.addLabel(item.gameObject, "money-value", buttonStyle, mon_v, UIWidget.Pivot.Left);
				AnchorsUtils.anchor(starText, starText.leftAnchor, money.transform, 1, offX);
				AnchorsUtils.anchor(starText, starText.bottomAnchor, money.transform);
				AnchorsUtils.anchor(starText, starText.topAnchor, money.transform, 1);
			}


			string plStr = FormatUtils.localizeFormat("tournament_players", tournament.numPlayers(), tournament.capacity);
			UILabel players = ScreenUtils.addLabel(item.gameObject, "players", contentStyle, plStr, UIWidget.Pivot.TopLeft);
			players.transform.localPosition = new Vector3(v.x, 0);

			string timeStr = FormatUtils.localizeFormat("tournament_time", TimeConverter.fromJavaTimestamp(tournament.timeStart));
			UILabel time = ScreenUtils.addLabel(item.gameObject, "time", contentStyle, timeStr, UIWidget.Pivot.TopLeft);
			time.transform.localPosition = players.transform.localPosition;
			// The time label starts where players starts and is pushed right by the players
			// label's width plus tab.
			time.transform.localPosition += new Vector3(players.width + tab, 0);

			string regStr = registerString(tournament);
			ImageButtonControl reg = ScreenUtils.addImageSlicedButton(item.gameObject, "item", "a1_button-scale", 
				                        "a1_button-scale-selected", cw, ch, buttonStyle, regStr, false);
			// Depths 1 and 2 draw the button sprite and its text above the row's own graphics.
			reg.uisprite.depth = 1;
			reg.label.depth = 2;
			reg.button.addClickEvent(() => {
				// Details open only when the toggle leaves the tournament registered, so
				// unregistering keeps the user on this list.
				checkTournamentRegisterConstrains(localTournament, delegate {
					if (toggleRegister(localTournament))
						showTournamentDetails(localTournament);
				});
			});

			// Pins the button to the row's right edge, shifted left by half its width plus its
			// sprite's right border.
			ScreenUtils.addAnchorWithPixelOffset(reg.gameObject, item.uisprite.gameObject,
				new Vector2(-cw/2 - reg.uisprite.GetAtlasSprite().borderRight, 0), UIAnchor.Side.Right);
			
			view.addDragScrollView(item.gameObject);
		}

		view.reposition();
	}

	void showTournamentDetails(PacketTournamentStateItem tournament) {
		if (mode == Mode.WALL_TO_WALL) {
			ScreenTournamentWallToWall.show(tournament, false);
		} else {
			ScreenTournamentSurvival.show(tournament, false);
		}
	}

	/// <summary>
	/// The grid is cleared before fill so that each reply replaces the rows instead of adding to
	/// them.
	/// </summary>
	public void setTournaments(PacketTournamentStateItem[] tournaments) {
		this.tournaments = tournaments;
		WaitPanel.setVisi(false);
		view.clearAll();
		fill(ScreenManager.Instance.gSize);
	}

	public static string registerString(PacketTournamentStateItem tournament) {
		return tournament.isRegistered ? Localization.Get("unregister") : Localization.Get("register");
	}

	/// <summary>
	/// Flips the local flag first and sends the new state, returning it at once without waiting for
	/// a server answer.
	/// </summary>
	public static bool toggleRegister(PacketTournamentStateItem tournament) {
		tournament.isRegistered = !tournament.isRegistered;
		NetworkManagerAsync.instance.sendTournamentRegister(tournament.id, tournament.isRegistered);
		return tournament.isRegistered;
	}

	public static string formatLevels(PacketTournamentStateItem tournament) {
		return FormatUtils.localizeFormat("tournament_levels", tournament.levelStart, tournament.levelStop);
	}

	/// <summary>
	/// Only a new registration is checked: each fee is compared with the user's balance on its own,
	/// and one that is too high shows the not-enough-money dialog and skips the callback. For
	/// example, moneyReal 10 against a user's 5 stops here. Unregistering always reaches the
	/// callback.
	/// </summary>
	public static void checkTournamentRegisterConstrains(PacketTournamentStateItem tournament, System.Action callback) {
		UserState user = UserState.Instance;

		if (!tournament.isRegistered) {
			if (tournament.moneyReal > user.MoneyReal || tournament.moneyGame > user.MoneyGame) {
				ScreenMsgBox.showNotEnoughMoneyDialog();
				return;
			}
		} 

		callback();
	}
}
