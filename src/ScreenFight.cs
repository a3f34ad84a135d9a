/*
 * Builds and runs the in-fight HUD: two progress bars, level and name labels, a shield button, a
 * seven-slot belt, team-list, chat and optional help buttons, and a combo panel of blow sprites.
 * show() builds everything once through create() and createBlowsPanel(). Later calls to show()
 * only reactivate the fight panel and re-enable the extra registered panels, and hide()
 * deactivates them. A blow-history packet passed to setBlowHistory is stored and replayed into the
 * BlowManager by applyBlowHistory, either at once if this screen is current or on the next show.
 * Callers and the leave-button handler share one static instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenFight : ScreenParent
{
	/// <summary>
	/// Created when the type initializes; its state lasts across show/hide cycles until reset() or
	/// destroyFightControl() drops the controls.
	/// </summary>
	private static readonly ScreenFight _instance = new ScreenFight();
	public FightControl fightControl;

	/// <summary>
	/// Extra panels registered through addPanel, enabled and disabled together with the fight
	/// panel; the set makes registering the same panel twice harmless.
	/// </summary>
	private HashSet<UIPanel> panels = new HashSet<UIPanel>();
	private UIPanel comboPanel;
	private BlowManager comboManager;

	/// <summary>
	/// Last value given to setTime; starting at 2 means a first setTime(2) returns early and does
	/// not recolor the blow buttons.
	/// </summary>
	private int time = 2;

	/// <summary>
	/// Pending server packet, kept until applyBlowHistory consumes it and sets it back to null.
	/// </summary>
	private PacketFightSBlows blowHistory;
	private Style textStyle;

	private ImageButtonControl leaveButton;

	public static ScreenFight Instance
	{
		get{ return _instance; }
	}

	/// <summary>
	/// Shared static click handler for the team-list button, which opens ScreenActiveFight with 0L
	/// and false; lt below does the same for the chat button.
	/// </summary>
	private static EventDelegate.Callback ls = delegate {
	    ScreenActiveFight.show(0L, false);
    };

	private static EventDelegate.Callback lt = delegate {
	    ScreenChat.showCommon();
    };

	public override void show(ScreenManager _sm)
	{
		UserState.Instance.AtFightScreens = true;

		// textStyle must be set before create() runs, because every label and button built there
		// uses it; G480 gets size 14, other sizes get 18.
		if(_sm.gSize == GSize.G480)
		{
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14,"FFFFFF",UILabel.Effect.Outline,Color.black,Vector2.one);
		}
		else
		{
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18,"FFFFFF",UILabel.Effect.Outline,Color.black,Vector2.one);
		}

		hideLocationFrame();
		hideBackround();
		hideBackgroundBlackout();
		_sm.pushScreen(this);
		ScreenParent.screenUnlock();
		// A rebuild happens on the first show, after reset() or destroyFightControl(), or when the
		// panel object was destroyed elsewhere; otherwise the existing controls are reused.
		if (fightControl == null || fightControl.panel == null)
		{
			fightControl = create(_sm);
		}
		else
		{
			UIPanel panel = fightControl.panel;
			if (panel != null)
			{
				NGUITools.SetActive(panel.gameObject, true);
			}
			// Replays history that arrived while another screen was current; on the build path
			// createBlowsPanel does this instead.
			applyBlowHistory();

			foreach (UIPanel _panel in panels)
			{
				if (_panel != null)
				{
				    _panel.enabled = true;
				}
			}
		}
	}

	/// <summary>
	/// Only deactivates the controls and never destroys them, so the next show() can reuse them.
	/// </summary>
	public override void hide(ScreenManager sm)
	{
		base.hide(sm);
		if (fightControl != null)
		{
			UIPanel panel = fightControl.panel;
			if (panel != null)
			{
				NGUITools.SetActive(panel.gameObject, false);
			}

			foreach (UIPanel _panel in panels)
			{
				if (_panel != null)
				{
				    _panel.enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Drops references without destroying game objects, so the next show() builds a fresh fight
	/// panel.
	/// </summary>
	public void reset()
	{
		fightControl = null;
		comboManager = null;
	}

	/// <summary>
	/// Needs fightControl with a live panel and a textStyle, so it only works after show() has
	/// built the screen.
	/// </summary>
	public void setShowLeaveButton()
	{
		NetworkManagerAsync.instance.getPacketContext().fightHeroManager.hideOpponentWait();
		ImageButtonControl control =
		ScreenUtils.addImageSlicedButton(fightControl.panel.gameObject, "buttonExit",
		                                 "a1_button-2", "a1_button-2-selected",
		                                 ScaleUtils.scaledPosition(230),
		                                 ScaleUtils.scaledPosition(64),
		                                 textStyle, "Fight_leave");
		ScreenUtils.setPosition(control.gameObject, UIWidget.Pivot.Center, new Vector3(0, 0, -1) * LocationSizeSetup.Instance.pixelSize);

		// The leave handler removes the button, sends leave code 1, sets health to 0 and pushes
		// that state, loads the "Location" level and clears the combo display.
		control.button.addClickEvent(delegate {
		    Instance.hideLeaveButton();
			NetworkManagerAsync.instance.sendFightLeave(1);
			NetworkManagerAsync.instance.getPacketContext().fightHeroManager.hideOpponentWait();
			UserState u = UserState.Instance;
			u.Health = 0;
			ScreenParent.setState(u.Level, u.Health, u.HealthMax, u.Experience, u.ExperienceMin, u.ExperienceMax, u.MoneyReal, u.MoneyGame);
			NetworkManagerAsync.instance.getPacketContext().showLevel("Location");
			Instance.comboManager.reset();
		});
		leaveButton = control;
	}

	public void hideLeaveButton()
	{
		// Safe to call repeatedly: the null check and clearing make later calls do nothing.
		if (leaveButton != null) {
			NGUITools.Destroy(leaveButton.gameObject);
			leaveButton = null;
		}
	}

	/// <summary>
	/// comboManager and comboPanel are left as they are; the next show() replaces both through
	/// create().
	/// </summary>
	public void destroyFightControl()
	{
		if (fightControl != null)
		{
			UIPanel panel = fightControl.panel;
			if (panel != null)
			{
				NGUITools.Destroy(panel.gameObject);
			}
		}
		fightControl = null;
	}

	/// <summary>
	/// Escape is deliberately ignored while fighting.
	/// </summary>
	public override void onEscapePressed()
	{
	}

	private FightControl create(ScreenManager _sm)
	{
		UIPanel panel = _sm._panel;
		GSize gSize = _sm.gSize;
		FightControl fc = new FightControl();

		int posX;
		int posY;
		int slotLeftPosX;
		int slotTopPosY;
		int barWidth;
		int barHeigh;
		// Two layouts: G480 uses smaller offsets and bar sizes, and every other size uses the
		// larger set.
		if (gSize == GSize.G480)
		{
			posX = 135;
			posY = -30;
			slotLeftPosX = 10;
			slotTopPosY = -10;
			barWidth = ScaleUtils.scaledPosition(154);
			barHeigh = ScaleUtils.scaledPosition(14);
		}
		else
		{
			posX = 220;
			posY = -40;
			slotLeftPosX = 10;
			slotTopPosY = -10;
			barWidth = ScaleUtils.scaledPosition(284);
			barHeigh = ScaleUtils.scaledPosition(20);
		}

		UIPanel fightPanel = ScreenUtils.addPanel(panel.gameObject, "fightPanel");
		fc.panel = fightPanel;
		GameObject obj;

		ProgressBarControl barControl =
		ScreenUtils.addProgressBar(fightPanel.gameObject, "a2_Bar-empty", barWidth, barHeigh,
		                           0, "a2_Bar", UIProgressBar.FillDirection.LeftToRight, 0.0f, textStyle);
		ScreenUtils.setPosition(barControl.gameObject, UIWidget.Pivot.TopLeft, new Vector3(posX, posY) * LocationSizeSetup.Instance.pixelSize);
		fc.progressBarLeft = barControl;

		barControl = ScreenUtils.addProgressBar(fightPanel.gameObject, "a2_Bar-empty", barWidth, barHeigh,
		                                        0, "a2_Bar", UIProgressBar.FillDirection.RightToLeft, 0.0f, textStyle);
		// Mirrors the left bar: negated posX with a TopRight pivot and RightToLeft fill keeps both
		// bars the same distance from their edges.
		ScreenUtils.setPosition(barControl.gameObject, UIWidget.Pivot.TopRight, new Vector3(-posX, posY) * LocationSizeSetup.Instance.pixelSize);
		fc.progressBarRight = barControl;

		UIWidget widget = ScreenUtils.addSprite(fightPanel.gameObject, "slotLevelLeft", "a2_Place", UIWidget.Pivot.TopLeft);
		obj = widget.gameObject;
		ScreenUtils.setPosition(obj, UIWidget.Pivot.TopLeft, new Vector3(slotLeftPosX, slotTopPosY) * LocationSizeSetup.Instance.pixelSize);
		UILabel label = ScreenUtils.addLabel(fightPanel.gameObject, "labelLevelLeft", textStyle, string.Empty, UIWidget.Pivot.Center, 1);
		fc.labelLevelLeft = label;
		ScreenUtils.addAnchor(label.gameObject, obj, Vector2.zero);

		widget = ScreenUtils.addSprite(fightPanel.gameObject, "slotLevelRight", "a2_Place", UIWidget.Pivot.TopRight);
		obj = widget.gameObject;
		ScreenUtils.setPosition(obj, UIWidget.Pivot.TopRight, new Vector3(-slotLeftPosX, slotTopPosY) * LocationSizeSetup.Instance.pixelSize);
		label = ScreenUtils.addLabel(fightPanel.gameObject, "labelLevelRight", textStyle , string.Empty, UIWidget.Pivot.Center, 1);
		fc.labelLevelRight = label;
		ScreenUtils.addAnchor(label.gameObject, obj, Vector2.zero);

		int btmY;
		int middleY;
		int teamY;
		Vector4 pivot;
		// The second layout reuses posX, posY, slotLeftPosX and slotTopPosY for the name labels
		// and the shield button.
		if (gSize == GSize.G480)
		{
			posX = 65;
			posY = -20;
			slotLeftPosX = 19;
			slotTopPosY = 16;
			btmY= -27;
			middleY = -25;
			teamY = -70;
		}
		else
		{
			posX = 90;
			posY = -25;
			slotLeftPosX = 25;
			slotTopPosY = 19;
			btmY= -36;
			middleY = -30;
			teamY = -90;
		}

		label = ScreenUtils.addLabel(fightPanel.gameObject, "labelHeronameLeft", textStyle, string.Empty, UIWidget.Pivot.BottomLeft);
		ScreenUtils.setPosition(label.gameObject, UIWidget.Pivot.TopLeft, new Vector3(posX, posY) * LocationSizeSetup.Instance.pixelSize);
		fc.labelNameLeft = label;

		label = ScreenUtils.addLabel(fightPanel.gameObject, "labelHeronameRight", textStyle, string.Empty, UIWidget.Pivot.BottomRight);
		ScreenUtils.setPosition(label.gameObject, UIWidget.Pivot.TopRight, new Vector3(-posX, posY) * LocationSizeSetup.Instance.pixelSize);
		fc.labelNameRight = label;

		UIPanel shieldPanel = ScreenUtils.addPanel(fightPanel.gameObject, "shieldPanel", 0);
		fc.shieldPanel = shieldPanel;
		// The shield button starts with the text "0" and is offset from the bottom-left by the
		// slot values, scaled by pixel size.
		ButtonBuilder.Button button = ButtonBuilder.setButtonWithTextParams(shieldPanel.gameObject, "shieldButton", "a2_Block-off", ScreenUtils.getPosition(UIWidget.Pivot.BottomLeft), null, textStyle, "0", new Vector2(slotLeftPosX,slotTopPosY) * LocationSizeSetup.Instance.pixelSize);
		fc.shieldBtn = button;

		int bw;
		int k;
		int beltBtmSpacer;
		int beltSpacer;
		// bw is the starting x of the belt, just past the shield button's width, with 5 scaled
		// units of extra gap on G480.
		if (gSize == GSize.G480)
		{
			beltSpacer = ScaleUtils.scaledPosition(5);
			beltBtmSpacer = ScaleUtils.scaledPosition(5);
			k = ScaleUtils.scaledPosition(5);
			bw = button.sprite.width + ScaleUtils.scaledPosition(5);
			pivot = ScaleUtils.scaledVector(new Vector4(12, -12, -42, 12));
		}
		else
		{
			beltSpacer = ScaleUtils.scaledPosition(10);
			beltBtmSpacer = ScaleUtils.scaledPosition(7);
			k = ScaleUtils.scaledPosition(7);
			bw = button.sprite.width;
			pivot = ScaleUtils.scaledVector(new Vector4(12, -12, -42, 12));
		}

		const int slotCount = 7;
		fc.beltPanel = ScreenUtils.addPanel(fightPanel.gameObject, "beltPanel", 0);
		fc.beltPanel.depth = 1;
		ScreenUtils.creaetTooltip(fc.beltPanel.gameObject,textStyle, "a2_tooltip-left", pivot, "a2_tooltip-right");
		UITouchTooltip tooltip = fc.beltPanel.gameObject.AddComponent<UITouchTooltip>();
		tooltip.tooltipDelay = 0.5f;

		fc.beltControl = new ImageButton2Control[slotCount];
		// Each slot is centered at bw + width/2, and then bw moves on by spacer + width; with bw
		// 60, width 40 and spacer 10, slot 0 centers at 80 and slot 1 at 130. These values are
		// already scaled, so pixelSize is not applied.
		for (int i = 0; i < slotCount; i++)
		{
			ImageButton2Control bc = ScreenUtils.addImageButton2Sprite(fc.beltPanel.gameObject, "a1_slot" + i,
			                                                           "a2_Slot", "a2_Slot-selected",
			                                                           UIWidget.Pivot.Bottom, "a2_spacer", textStyle);
			bc.sprite2.pivot = UIWidget.Pivot.Bottom;
			bc.sprite2.transform.localPosition = new Vector3(0, k);
			ScreenUtils.setPosition(bc.gameObject, UIWidget.Pivot.BottomLeft, new Vector3(bw + bc.sprite.width/2, beltBtmSpacer));
			fc.beltControl[i] = bc;
			bw += beltSpacer + bc.sprite.width;
		}

			ImageButton2Control control = ScreenUtils.addImageButton2Sprite(fightPanel.gameObject, "a2_teamlist",
			                                                                "a2_teamlist_bg", "a2_teamlist_bg_selected",
			                                                                "a2_teamlist");
			ScreenUtils.setPosition(control.gameObject, UIWidget.Pivot.TopRight, new Vector3(middleY, teamY) * LocationSizeSetup.Instance.pixelSize);
			fc.teamListControl = control;

			control.button.addClickEvent(ls);

			control = ScreenUtils.addImageButton2Sprite(fightPanel.gameObject, "buttonChat",
			                                            "a2_chat_bg", "a2_chat_bg_selected",
			                                            "a2_chat");
			ScreenUtils.setPosition(control.gameObject, UIWidget.Pivot.Top, new Vector3(0, btmY) * LocationSizeSetup.Instance.pixelSize);
			fc.chatControl = control;

			control.button.addClickEvent(lt);

		// The chat button's height lets the G480 help button sit directly below it.
		int fc_sprite_height = control.sprite.height;
		// The help button appears only while the hint has not been shown and the player is above
		// level 1.
		if (!Settings.isPotHintShowed() && UserState.Instance.Level > 1)
		{
			control = ScreenUtils.addImageButton2Sprite(fightPanel.gameObject, "help",
			                                            "a1_help-bg", "a1_help-bg-selected",
			                                            "a1_help-icon");
			if(gSize == GSize.G480)
			{
				ScreenUtils.setPosition(control.gameObject, UIWidget.Pivot.Top, new Vector3(0, btmY*LocationSizeSetup.Instance.pixelSize - fc_sprite_height));
			}
			else
			{
				int X = -ScaleUtils.scaledPosition(30);
				int Y = ScaleUtils.scaledPosition(30);
				ScreenUtils.setPosition(control.gameObject, UIWidget.Pivot.BottomRight, new Vector3(X, Y));
			}

			control.button.addClickEvent(ScreenMsgBox.showTooltipDialog);
			fc.toolTipHelp = control;
		}

		createBlowsPanel(_sm, fightPanel.gameObject);

		return fc;
	}

	private void createBlowsPanel(ScreenManager sm, GameObject parent)
	{
		GSize gSize = sm.gSize;
		int posY;
		if(gSize == GSize.G480)
		{
			posY = -ScaleUtils.scaledPosition(45);
		}
		else
		{
			posY = -ScaleUtils.scaledPosition(70);
		}

		comboPanel = NGUITools.AddChild<UIPanel>(parent);
		comboPanel.name = "comboPanel";
		ScreenUtils.setPosition(comboPanel.gameObject, UIWidget.Pivot.TopLeft, new Vector3(0, posY, 0));

		// Each inner list is one row of blows: 3 draws a down strike, 1 an up strike, and anything
		// else a straight strike.
		List<List<int>> history = UserState.Instance.Blows;
		int textY = 0;
		// The straight-strike sprite's scaled size sets the grid cell for all three sprite kinds.
		UIAtlas atlas = LocationSizeSetup.Instance.getAtlas("a1_strike-straight-disabled");
		UISpriteData spriteData = atlas.GetSprite("a1_strike-straight-disabled");
		int w = ScaleUtils.scaledPosition(spriteData.width);
		int h = ScaleUtils.scaledPosition(spriteData.height);

		List<List<UISprite>> list2d = new List<List<UISprite>>();

		// Rows are walked from last to first, so the newest row sits at y 0 and older rows go
		// lower; with three rows, row 2 is at 0, row 1 at -h and row 0 at -2h. Insert(0) puts
		// list2d back in history order so the indexes match.
		for (int i = history.Count - 1; i >= 0; i--)
		{
			int textX = 0;
			List<UISprite> list1d = new List<UISprite>();
			List<int> list = history[i];
			foreach(int hit in list)
			{
				string atlasname;
				if (hit == 3)
				{
					atlasname = "a1_strike-down-disabled";
				}
				else if (hit == 1)
				{
					atlasname = "a1_strike-up-disabled";
				}
				else
				{
					atlasname = "a1_strike-straight-disabled";
				}
				UISprite bspr = ScreenUtils.addSprite(comboPanel.gameObject, "combo", atlasname);
				bspr.gameObject.transform.localPosition = new Vector3(textX, textY, 0);
				textX += w;
				list1d.Add(bspr);
			}
			textY -= h;
			list2d.Insert(0, list1d);
		}

		// The manager receives the same history list that the sprites were built from, together
		// with the sprite grid.
		comboManager = new BlowManager(history, list2d);
		applyBlowHistory();
	}

	public BlowManager getBlowManager()
	{
		return comboManager;
	}

	/// <summary>
	/// comboManager is non-null only after the screen has been built.
	/// </summary>
	public void clientHit(int hit)
	{
		comboManager.setClientHit(hit);
	}

    public void serverHit(int hit)
	{
		comboManager.serverHit(hit);
		// Refresh lets the panel pick up the sprite changes made by serverHit.
		comboPanel.Refresh();
	}

	public void addPanel(UIPanel panel)
	{
		panels.Add(panel);
	}

	public void removePanel(UIPanel panel)
	{
		panels.Remove(panel);
	}

	/// <summary>
	/// Reports only the fight panel's own active flag, and false when it has not been built.
	/// </summary>
	public bool isVisible()
	{
		if (fightControl != null && fightControl.panel != null)
		{
			return fightControl.panel.gameObject.activeSelf;
		}
		return false;
	}

	public void setTime(int time)
	{
		// An unchanged value skips the recolor entirely.
		if (this.time == time)
		{
			return;
		}
		this.time = time;
		// A failure while recoloring is logged and not rethrown; the new time is already stored.
		try
		{
			if (fightControl != null) {
				fightControl.setBlowButtonColor(time);
			}
		}
		catch (System.Exception e)
		{
			Debug.LogError(e);
		}
	}

	public void setBlowHistory(PacketFightSBlows blowHistory)
	{
		// The display is cleared at once, even when applying the new packet is deferred.
		if (comboManager != null)
		{
			comboManager.reset();
		}
		this.blowHistory = blowHistory;
		// When another screen is current, the packet waits for the next show().
		if (ScreenManager.Instance.getCurrentScreen() == this)
		{
			applyBlowHistory();
		}
	}

	private void applyBlowHistory()
	{
		if (blowHistory != null)
		{
			// Each used value is shifted down by 2 before marking, so 5 marks index 3.
			foreach (int i in blowHistory.used)
			{
				comboManager.markAsUsed(i - 2);
			}
			foreach (int h in blowHistory.history)
			{
				comboManager.serverHit(h);
			}
			// Sprites are updated once, after all marks and hits are applied.
			comboManager.updateSprites();
			// Clearing the packet stops a later show() from replaying it a second time.
			blowHistory = null;
		}
	}
}
