/*
 * Shows modal message boxes through a single shared ScreenMsgBox. Boxes come from two sources.
 * Server or locally built PacketMsgBox records queue in a list and are shown one at a time by
 * show(). The static show...Dialog helpers instead fill the message and button fields directly and
 * call show(ScreenManager), bypassing the queue. Either way create() builds the panel from the
 * message, leftText/leftAction and rightText/rightAction fields. hide() tears the panel down,
 * clears those fields and calls check(), so the next queued box appears as soon as the current one
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class ScreenMsgBox : ScreenParent
{
	public static readonly int NEW_BUILD_ID = -5;
	public static readonly int SERVER_MESSAGE_STOP = -6;
	public static readonly int INIT_MESSAGE_ID = -7;
	public static readonly int FIGHT_EFFECT = 5;
	public static readonly int NEW_LEVEL_ID = 43;
	public static readonly int SUBMIT_BONUS_DAILY = 45;
	public static readonly int RESOURCES_UPDATE = 46;
	public static readonly int QUEST_SCREEN = 47;
	
	/// <summary>
	/// Single shared instance; every static helper and every queued box goes through this object
	/// and its fields.
	/// </summary>
	private static readonly ScreenMsgBox _instance = new ScreenMsgBox();
	
	/// <summary>
	/// Pending boxes in arrival order; a box leaves the list only when a button removes it or
	/// hide(int) matches its id.
	/// </summary>
	private List<PacketMsgBox> list = new List<PacketMsgBox>();
	/// <summary>
	/// Non-null while a dialog is configured or open; addMsgBox treats null as "nothing showing"
	/// and only then shows a queued box at once.
	/// </summary>
	private string message;
	
	private EventDelegate.Callback rightAction;
	private string rightText;
	
	private EventDelegate.Callback leftAction;
	private string leftText;
	
	private UIPanel uipanel;
	private ScrollView view;
	/// <summary>
	/// Box whose buttons are wired now; the button delegates read this field when clicked, not when
	/// built.
	/// </summary>
	private PacketMsgBox currentMsgBox;
	/// <summary>
	/// Set by show(ScreenManager) and reset by hide(); hideCurrent and isShowed read it.
	/// </summary>
	private bool showed;
	
	private Style textStyle;
	private Style buttonStyle;
	private Style inputStyle;

	public static ScreenMsgBox Instance 
	{
		get 
		{
			return _instance;
		}
	}

	public ScreenMsgBox()
    {

    }

    /// <summary>
    /// Resets only the text and button fields; the queue, panel and showed flag stay as they are.
    /// </summary>
    private void clear()
    {
		this.message = null;
		this.rightAction = null;
		this.rightText = null;
		this.leftAction = null;
		this.leftText = null;
	}

	/// <summary>
	/// Drops every queued box as well as the text and buttons, by replacing the list with a new
	/// one; the panel is not destroyed here.
	/// </summary>
	public void clearFull()
	{
        clear();
        showed = false;
        this.list = new List<PacketMsgBox>();
	}
	
	/// <summary>
	/// Queues the box, then decides whether to show it now. The three ids checked first are shown
	/// even in the Init and Start scenes. Other boxes wait in those scenes, and elsewhere show only
	/// when no message is set; otherwise they stay queued until hide() calls check().
	/// </summary>
	public void addMsgBox(PacketMsgBox msgBox)
	{
		this.list.Add(msgBox);
		if (msgBox.id == NEW_BUILD_ID || msgBox.id == SERVER_MESSAGE_STOP || msgBox.id == INIT_MESSAGE_ID) 
		{
			show();
			return;
		}
		if (Application.loadedLevelName.Equals("Init")) return;
		if (Application.loadedLevelName.Equals("Start")) return;
		if (this.message == null) 
	    {
			show();
		}
	}

    /// <summary>
    /// Public entry to show(); hide() calls it after each close so the queue drains.
    /// </summary>
    public void check()
    {
        show();
    }

	/// <summary>
	/// Handles a click on a queued box's button (0 = left, 1 = right). It reports the chosen server
	/// button id, removes the box and closes it. Because hide() runs check(), the next queued box
	/// may already be open before the RESOURCES_UPDATE, NEW_LEVEL_ID and block steps below run.
	/// </summary>
	private void actionButton(int buttonId, PacketMsgBox msgBox)
	{
		// Callers in this class pass only 0 or 1, so this only stops other negative ids.
		if(buttonId < 0 && buttonId != SERVER_MESSAGE_STOP) return;
		// Right button of a FIGHT_EFFECT box re-enables potion use and the belt in the fight
		// screen.
		if (msgBox.id == FIGHT_EFFECT && buttonId == 1) 
		{
			NetworkManagerAsync.instance.getPacketContext().fightStateManager.setCanUsePot(true);
			ScreenFight.Instance.fightControl.setBeltOn();
		}
		// buttonsIds maps the button position to the server's id; a box with one id and button 1
		// would index past the end, which is why the right button is only wired when there are two
		// ids.
		NetworkManagerAsync.instance.sendMsgBoxAction(msgBox.id, msgBox.buttonsIds[buttonId]);
		this.list.Remove(msgBox);
        hide();
		// downloadList was stored by showResourcesDownload; it is handed over once and then
		// cleared.
		if (msgBox.id == RESOURCES_UPDATE) 
		{
			CheckResourcesLocal.RedirectToDownload(downloadList);
			downloadList = null;
	    }
		if (msgBox.id == NEW_LEVEL_ID) {
			new CheckResourcesLocal(CharacterState.Instance.level).Start();
		}
		// Boxes flagged block leave the screen locked after they close, e.g. the resource download
		// prompt.
		if (msgBox.block) 
		{
			screenLock(ScreenManager.Instance);
		}
	}
	
	/// <summary>
	/// Picks and displays one queued box. It returns when this box is already the current screen or
	/// the queue is empty. The first box without notFight wins. If every box has notFight, list[0]
	/// is used, but only outside a fight (Fight scene or fight result screen). So notFight boxes
	/// never open during a fight.
	/// </summary>
	private void show()
	{
    	if (ScreenManager.Instance.getCurrentScreen() == this) return;
	    if (this.list.Count == 0) return;
	    this.currentMsgBox = null;
		bool isFight = Application.loadedLevelName.Equals("Fight") 
				|| ScreenManager.Instance.getCurrentScreen() == ScreenFightResult.Instance ;	    
	    foreach (PacketMsgBox mBox in this.list)
		{
			if (mBox.notFight) continue;
			this.currentMsgBox = mBox; 
			break;
		}
	    if (this.currentMsgBox == null && !isFight) 
	    {
	        this.currentMsgBox = ScreenMsgBox.Instance.list[0];
	    }
	    if (this.currentMsgBox == null) return;
		// Quest boxes open the quest info screen instead; they are not removed from the list here.
		if (this.currentMsgBox.id == QUEST_SCREEN) 
		{
			ScreenQuestInfo.show(this.currentMsgBox.quest);
			return;
		}
		this.clear();
		this.message = this.currentMsgBox.text;
		this.leftText = this.currentMsgBox.buttonsLabels[0];
		// Left button of the update and server-stop boxes never reaches the server. With a third
		// label it opens that label as a URL; otherwise it fades out and quits. Either way it
		// removes the box and closes it itself.
		this.leftAction = delegate ()
		{
			if (this.currentMsgBox.id == NEW_BUILD_ID
				|| this.currentMsgBox.id == SERVER_MESSAGE_STOP) 
			{
				if(this.currentMsgBox.buttonsLabels.Count() > 2)
				{
					Application.OpenURL(this.currentMsgBox.buttonsLabels[2]);
				}
				else
				{
					screenDarkActionOnQuit(ScreenManager.Instance, () =>
					{
						Application.Quit();
					});
				}
				this.list.Remove(this.currentMsgBox);
				hide();
				return;
			}
			this.actionButton(0, this.currentMsgBox);
		};
		// A right button exists only when the box has at least two button ids; otherwise create()
		// draws the single left button.
		if (this.currentMsgBox.buttonsIds.Count() > 1)
		{
			this.rightText = this.currentMsgBox.buttonsLabels[1];
			this.rightAction = delegate ()
			{
				// For NEW_BUILD_ID the right button quits the application instead of reporting the
				// click.
				if (this.currentMsgBox.id == NEW_BUILD_ID) 
				{
					screenDarkActionOnQuit(ScreenManager.Instance, () =>
					{
						Application.Quit();
					});
					this.list.Remove(this.currentMsgBox);
					hide();
					return;
				}
				this.actionButton(1, this.currentMsgBox);
			};
		}
		// Builds the panel; uipanel is only valid after this, so the level-up sound must follow
		// it.
		this.show(ScreenManager.Instance);
		if (this.currentMsgBox.id == NEW_LEVEL_ID)
		{
			ScreenUtils.addSound(uipanel.gameObject, "new_level", true);
		}
	}
	
	/// <summary>
	/// Used by the static helpers to fill the dialog before calling show(ScreenManager); nothing is
	/// drawn until then.
	/// </summary>
	public void setRightButton(string text, EventDelegate.Callback action)
	{
		this.rightAction = action;
		this.rightText = text;
	}
	
	public void setLeftButton(string text, EventDelegate.Callback action)
	{
		this.leftAction = action;
		this.leftText = text;
	}
	
	public void setMessage(string message)
	{
		this.message = message;
	}

	/// <summary>
	/// Chooses font styles by screen size class, registers the box with the screen manager, locks
	/// the screen and builds the panel. The styles must be set before create(), because fit() and
	/// the label read textStyle.
	/// </summary>
	public override void show(ScreenManager _sm)
	{
		if (_sm.gSize == GSize.G480) 
		{
			this.inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			this.textStyle = StyleFactory.valueOf(FontManager.Instance.LehmannC.font, 14, "000000");	
			this.buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D");
		}
		else
		{
			this.inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			this.textStyle = StyleFactory.valueOf(FontManager.Instance.LehmannC.font, 18, "000000", UILabel.Effect.None, Color.black, Vector2.one, new Vector2(0, 5));	
			this.buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D");
		}

		_sm.pushMsgBox(this);
		screenLock(_sm);
		create(_sm);
		this.showed = true;
	}
	
	/// <summary>
	/// Destroys only the panel; the fields, queue and manager stack are handled by the private
	/// hide().
	/// </summary>
	public override void hide(ScreenManager sm)
	{
		screenUnlock();
        screenUnDark();
		if (uipanel != null)
        {
            NGUITools.Destroy(uipanel.gameObject);
        }
	}

	/// <summary>
	/// Closes the box only if the one on screen has this id, letting other code dismiss a specific
	/// server box without touching others.
	/// </summary>
	public void hide(int msgBoxId)
	{
		if (currentMsgBox != null && currentMsgBox.id == msgBoxId)
		{
			list.Remove(currentMsgBox);
			hide();
		}
	}

	/// <summary>
	/// Full close path. It drops the current box reference, destroys the panel, clears the fields,
	/// pops the manager's message box entry and then calls check(). When more boxes are queued,
	/// check() immediately shows the next one.
	/// </summary>
	private void hide()
	{
		this.currentMsgBox = null;
		ScreenManager sm = ScreenManager.Instance;
		this.hide(sm);
		clear();
		sm.popMsgBox();
		this.showed = false;
        this.check();
	}

	/// <summary>
	/// Does nothing unless a box is open, so it is harmless to call when none is visible.
	/// </summary>
	public static void hideCurrent()
	{
		if (Instance.showed) 
		{
			Instance.hide();
		}
	}
	
	/// <summary>
	/// Escape acts as the right button whenever one exists, even when a left button is also set.
	/// The left button runs only when it is the sole button.
	/// </summary>
	public override void onEscapePressed()
	{
		if (this.rightAction != null && this.leftAction != null) 
		{
			this.rightAction();
		}
		else if (this.rightAction != null) 
		{
			this.rightAction();
		}
		else if (this.leftAction != null) 
		{
			this.leftAction();
		}
	}
	
	/// <summary>
	/// Builds the panel: a background sprite, a scroll view holding the message label, and one or
	/// two buttons. The background starts at a fixed margin. If the text does not wrap into the
	/// starting area, the area grows by 10% steps until it fits or reaches the screen bounds. Text
	/// that still overflows scrolls.
	/// </summary>
	private void create(ScreenManager _sm)
	{
		UIPanel uip = _sm._panelMsgBox;

		int screenWidth;
		int screenHeight;
		Vector4 margin;
		Vector4 labelMargin;
		if (_sm.gSize == GSize.G480) 
		{
			// Bounds for growing the box: the screen size less a fixed border, scaled per device.
			screenWidth = ScreenUtils.screenWidth - ScaleUtils.scaledPosition(88);
			screenHeight = ScreenUtils.screenHeight - ScaleUtils.scaledPosition(140);
			margin = ScaleUtils.scaledVector(new Vector4(87, -158, -87, 158));
			labelMargin = ScaleUtils.scaledVector(new Vector4(-30, 40, 30, -40));
		}
		else 
		{
			screenWidth = ScreenUtils.screenWidth - ScaleUtils.scaledPosition(164);
			screenHeight = ScreenUtils.screenHeight - ScaleUtils.scaledPosition(200);
			margin = ScaleUtils.scaledVector(new Vector4(97, -198, -97, 198));
			labelMargin = ScaleUtils.scaledVector(new Vector4(-30, 40, 30, -40));
		}

		uipanel = ScreenUtils.addPanel(uip.gameObject, "SystemPanel", 0);
		uipanel.depth = 2;
		Vector4 pivots = new Vector4(0.5f, 0.5f, 0.5f, 0.5f);

		UISprite sprite = ScreenUtils.addSlicedSprite(uipanel.gameObject, "bg", "a4_roll", 2, 2, UIWidget.Pivot.Center, 1);
		
		UIWidget widget = sprite;
		AnchorsUtils.unified(widget, uipanel.transform, margin, pivots);

		bool isSmall = false;
		string msgText = FormatUtils.hyper(this.message);
		// Starting text area from the margins. With unscaled G480 values: width 87*2 + (-30)*2 =
		// 114, height 158*2 + (-40)*2 = 236.
		int mWidth = (int) (margin.x * 2 + labelMargin.x * 2);
		int mHeight = (int) (margin.w * 2 + labelMargin.w * 2);

		// fit takes (width, height), so mHeight is passed as the width and mWidth as the height.
		// The loop bounds each value the same way, mHeight by screenWidth and mWidth by
		// screenHeight.
		bool isFit = this.fit(msgText, mHeight, mWidth);
		float hStep = 0.1f * mHeight;
		float wStep = 0.1f * mWidth;
		// Each pass adds the truncated 10% step to each value that can still grow. With the
		// numbers above, 23 is added to mHeight and 11 to mWidth. A value stops once it or its
		// next step would pass its bound, and the loop ends when both have stopped or the text
		// fits.
		while (!isFit)
		{
			bool hStop = mHeight > screenWidth || mHeight + hStep > screenWidth;
			bool wStop = mWidth > screenHeight || mWidth + wStep > screenHeight;
			
			if (hStop && wStop) break;
			
			mHeight += hStop ? 0 : (int) hStep;
			mWidth += wStop ? 0 : (int) wStep; 
			isFit = fit(msgText, mHeight, mWidth);
			// isSmall records that the text did not fit the starting area, so the loop ran at
			// least once.
			isSmall = true;
		}
		
		if (isSmall)
		{
			// Rebuilds the margins from the grown size, centred, then takes off the label inset.
			margin = new Vector4(mWidth / 2, -mHeight / 2, -mWidth / 2, mHeight / 2) - labelMargin;
		}
		
		AnchorsUtils.unified(widget, uipanel.transform, margin, pivots);
		NGUITools.AddWidgetCollider(sprite.gameObject);
		view = ScreenUtils.addScrollView(uipanel.gameObject, sprite.transform, labelMargin,
			4, 1, UITable.Direction.Down, UIScrollView.Movement.Vertical,
				"a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Right);
		view.scrollBar.transform.localPosition = new Vector3(widget.width/2, 0f);

		// Text that fits is centred in the scroll view. Text that still overflows after growing
		// keeps the default pivot and scrolls.
		if (!isSmall || isFit) 
		{
			view.scrollView.contentPivot = UIWidget.Pivot.Center;
		}
		
		GameObject messageContainer = view.table.gameObject;

		UILabel message = ScreenUtils.addLabel(messageContainer, "msg", textStyle, 
			msgText, UIWidget.Pivot.TopLeft, (int) view.panel.finalClipRegion.z, 0, 1);
		view.addDragScrollView(message.gameObject);
		view.reposition();
		
		Vector4 lmargin, rmargin, centerMargin;
		if (_sm.gSize == GSize.G480) 
		{
			lmargin = ScaleUtils.scaledVector(new Vector4(0, -51, -45, 51));
			rmargin = ScaleUtils.scaledVector(new Vector4(0, -102, -45, -2));
			centerMargin = ScaleUtils.scaledVector(new Vector4(0, 2, -45, 102));
		}
		else
		{
			lmargin = ScaleUtils.scaledVector(new Vector4(0, -77.5f, -65, 77.5f));
			rmargin = ScaleUtils.scaledVector(new Vector4(0, -150, -65, -3));
			centerMargin = ScaleUtils.scaledVector(new Vector4(0, 3, -65, 150));
		}

		pivots = new Vector4(0, 0.5f, 0, 0.5f);
		// With two buttons the right action is placed at centerMargin and the left at rmargin. A
		// single button uses lmargin and prefers the right action when both are not set.
		if (rightAction != null && leftAction != null)
		{
			ImageButtonControl button = ScreenUtils.addImageSlicedButton(uipanel.gameObject, "buttonRight", "a1_button-scale", 
				"a1_button-scale", 2, 2, buttonStyle, rightText, false, UIWidget.Pivot.Center, new Vector3(0,0,0));
			button.button.addClickEvent(rightAction);
			AnchorsUtils.unified(button.uisprite, widget.transform, centerMargin, pivots);
			
			button = ScreenUtils.addImageSlicedButton(uipanel.gameObject, "buttonLeft", "a1_button-scale", 
				"a1_button-scale", 2, 2, buttonStyle, leftText, false, UIWidget.Pivot.Center, new Vector3(0,0,0));
			button.button.addClickEvent(leftAction);
			AnchorsUtils.unified(button.uisprite, widget.transform, rmargin, pivots);
		}
		else
		{
			EventDelegate.Callback a;
			string ls;
			if (rightAction != null)
			{
				a = this.rightAction;
				ls = this.rightText;
			}
			else
			{
				a = this.leftAction;
				ls = this.leftText;
			}
			
			ImageButtonControl button = ScreenUtils.addImageSlicedButton(uipanel.gameObject, "button", "a1_button-scale", 
				"a1_button-scale", 2, 2, buttonStyle, ls, false, UIWidget.Pivot.Center, new Vector3(0,0,0));
			button.button.addClickEvent(a);
			AnchorsUtils.unified(button.uisprite, widget.transform, lmargin, pivots);
		}
	}
	
	/// <summary>
	/// Measures whether the message wraps into a w by h area without overflow. It does this by
	/// writing the text style into NGUIText's shared static settings and calling WrapText. Any
	/// previous NGUIText settings are overwritten.
	/// </summary>
	private bool fit(string msg, int w, int h)
	{
		NGUIText.fontSize = textStyle.fontSize;
		NGUIText.regionWidth = w;
		NGUIText.regionHeight = h;
		NGUIText.encoding = true;
		NGUIText.dynamicFont = textStyle.font;
		NGUIText.spacingX = 1;
		NGUIText.symbolStyle = NGUIText.SymbolStyle.Colored;
		NGUIText.fontScale = 1f;
		NGUIText.maxLines = 0;
		NGUIText.alignment = NGUIText.Alignment.Left;
		NGUIText.Update();
		string ot;
		return NGUIText.WrapText(msg, out ot);
	}
	
	public bool isShowed()
	{
		return this.showed;
	}
	
	/// <summary>
	/// Repair confirmation. The cost scales with missing durability. For example, with cost 100,
	/// max 50, current 30 and RepairRate 1.5: 100*20/100 = 20, then 20*1.5 = 30. The result is cast
	/// to int.
	/// </summary>
	public static void showRepairDialog(PacketThing thing, PacketThingType type, Action repairAccepted)
	{
		UserState user = UserState.Instance;
		int repairCost = (int) (type.cost[0] * (type.durabilityMax - thing.durabilityCurrent) / (2 * type.durabilityMax) * user.RepairRate);
		string message = FormatUtils.localizeFormat("repair_msg_text", type.name, 
			FormatUtils.formatMoney(0, repairCost));
		Instance.setMessage(message);

		string left = Localization.Get("yes");
		Instance.setLeftButton(left, delegate()
		{
			// If the player cannot afford it, this dialog closes and the bank prompt opens
			// instead.
			if (repairCost > user.MoneyGame)
			{
				Instance.hide();
				showNotEnoughMoneyDialog();
			}
			else
			{
				// After sending the request, money and durability are changed locally at once
				// rather than waiting for a reply.
				NetworkManagerAsync.instance.sendThingRepair(thing.thingId, repairCost, thing.durabilityCurrent);
	    		user.minusMoney(0, repairCost);
	    		updateMoney();
	    		thing.durabilityCurrent = type.durabilityMax;
				repairAccepted();
				Instance.hide();
			}
		});
		
		string right = Localization.Get("no");
		Instance.setRightButton(right, delegate()
		{
			Instance.hide();
		});
		Instance.show(ScreenManager.Instance);
	}
	
	/// <summary>
	/// Asks for a treasury amount. The numeric input is added after show(), because the scroll view
	/// exists only once create() has run. The yes handler reads inputControl, which is assigned
	/// after the delegate is made; this works because the delegate captures the variable, not its
	/// value.
	/// </summary>
	public static void showFillUpTreasuryDialog(Action<string> callback)
	{
		string message = Localization.Get("treasury_dialog");
		Instance.setMessage(message);

		InputControl inputControl = null;
		string left = Localization.Get("yes");
		Instance.setLeftButton(left, delegate()
		{
			// The dialog is closed before the callback gets the entered text.
			Instance.hide();
			callback(inputControl.input.value);
		});
		
		string right = Localization.Get("no");
		Instance.setRightButton(right, delegate()
		{
			Instance.hide();
		});
		Instance.show(ScreenManager.Instance);

		int inputHeight;
		if (ScreenManager.Instance.gSize == GSize.G480) 
		{
			inputHeight = ScaleUtils.scaledPosition(30);
		}
		else
		{
			inputHeight = ScaleUtils.scaledPosition(38);
		}
		inputControl = ScreenUtils.addInput(Instance.view.table.gameObject, null, Vector4.zero, Vector4.zero, 0, 
				UIInput.InputType.Standard, UIInput.KeyboardType.NumberPad, UIInput.Validation.Integer, "enter_money",
				Instance.inputStyle, null);
		inputControl.sprite.pivot = UIWidget.Pivot.Left;
		inputControl.sprite.width = ((int) Instance.view.panel.finalClipRegion.z);
		inputControl.sprite.height = inputHeight;
		inputControl.sprite.depth = 1;
		inputControl.label.depth = 2;		
		Instance.view.reposition();
	}
	
	public static void showReconnect()
	{
		showReconnect("connect_error_reconnect");
	}
	
	/// <summary>
	/// Offers reconnect or exit; exit closes the dialog first and then leaves with a blackout.
	/// </summary>
	public static void showReconnect(string label)
	{
		string message = Localization.Get(label);
		Instance.setMessage(message);
		
		string left = Localization.Get("reconnect");
		Instance.setLeftButton(left, delegate()
	    {
			NetworkManagerAsync.instance.reconnectAgain();
	        Instance.hide();
		});

		string right = Localization.Get("exit");
		Instance.setRightButton(right, delegate()
		{
			Instance.hide();
			ScreenManager.Instance.exitWithBlackout();
		});
		Instance.show(ScreenManager.Instance);
	}

	public static void showFightLeave()
	{
		string message = Localization.Get("fight_leave");
		Instance.setMessage(message);
		
		string left = Localization.Get("leave");
		Instance.setLeftButton(left, delegate()
	    {
			ScreenFight.Instance.hideLeaveButton();
	        Instance.hide();
		});
		
		string right = Localization.Get("close");
		Instance.setRightButton(right, delegate()
		{
			Instance.hide();
		});
		Instance.show(ScreenManager.Instance);
	}

	/// <summary>
	/// Confirmation of a sale showing both sell prices; on yes the sale runs through
	/// checkInFightConstrain.
	/// </summary>
	public static void showSaleDialog(Shop shop, PacketThingType type, PacketThing thing, Action saleAction)
	{
		int sellReal = shop.priceSellReal(type);
		int sellGame = shop.priceSellGame(type);
		string message = FormatUtils.localizeFormat("sale_msg_text", type.name, 
			FormatUtils.formatMoney(sellReal, sellGame));
		Instance.setMessage(message);
		
		string left = Localization.Get("yes");
		Instance.setLeftButton(left, delegate()
	    {
	        Instance.hide();
			Instance.checkInFightConstrain(saleAction);
		});
		
		string right = Localization.Get("no");
		Instance.setRightButton(right, delegate()
		{
			Instance.hide();
		});
		Instance.show(ScreenManager.Instance);
	}
	
	/// <summary>
	/// Buy confirmation; the purchase itself is BuyManager.buyConfirmed, passed through
	/// checkInFightConstrain.
	/// </summary>
	public static void showThingBuyDialog(Shop shop, PacketThingType type)
	{
		int buyReal = shop.priceBuyReal(type);
		int buyGame = shop.priceBuyGame(type);
		string message = FormatUtils.localizeFormat("buy_msg_text", type.name, 
			FormatUtils.formatMoney(buyReal, buyGame));
		Instance.setMessage(message);
		
		string left = Localization.Get("yes");
		Instance.setLeftButton(left, delegate()
	    {
	        Instance.hide();
			Instance.checkInFightConstrain(BuyManager.Instance.buyConfirmed);
		});
		
		string right = Localization.Get("no");
		Instance.setRightButton(right, delegate()
		{
			Instance.hide();
		});
		Instance.show(ScreenManager.Instance);
	}
	
	/// <summary>
	/// Same as the buy dialog, with the exchanged platinum amount added to the message.
	/// </summary>
	public static void showThingBuyWithExchangeDialog(Shop shop, PacketThingType type, int exchangedPlatinum)
	{
		int buyReal = shop.priceBuyReal(type);
		int buyGame = shop.priceBuyGame(type);
		string message = FormatUtils.localizeFormat("buy_with_exchange_msg_text", type.name, 
			FormatUtils.formatMoney(buyReal, buyGame), exchangedPlatinum);
		Instance.setMessage(message);
		
		string left = Localization.Get("yes");
		Instance.setLeftButton(left, delegate()
	    {
	        Instance.hide();
			Instance.checkInFightConstrain(BuyManager.Instance.buyConfirmed);
		});
		
		string right = Localization.Get("no");
		Instance.setRightButton(right, delegate()
		{
			Instance.hide();
		});
		Instance.show(ScreenManager.Instance);
	}
	
	/// <summary>
	/// Single right button; the purchase sound is attached to the panel, which exists only after
	/// show().
	/// </summary>
	public static void showThingBoughtDialog(Shop shop, PacketThingType type)
	{
		int buyReal = shop.priceBuyReal(type);
		int buyGame = shop.priceBuyGame(type);
		string message = FormatUtils.localizeFormat("bought_msg_text", type.name, 
			FormatUtils.formatMoney(buyReal, buyGame));
		Instance.setMessage(message);
		
		string right = Localization.Get("ok");
		Instance.setRightButton(right, delegate()
		{
			Instance.hide();
		});
		Instance.show(ScreenManager.Instance);
		ScreenUtils.addSound(Instance.uipanel.gameObject, "buy_v.2", true);
	}
	
	public static void showShopUnavailableDialog()
	{
		string message = Localization.Get("shop_unavailable_msg_text");
		Instance.setMessage(message);
		
		string left = Localization.Get("ok");
		Instance.setLeftButton(left, delegate()
	    {
	        Instance.hide();
		});
		Instance.show(ScreenManager.Instance);
	}
	
	/// <summary>
	/// Yes closes this dialog and opens the bank screen.
	/// </summary>
	public static void showNotEnoughMoneyDialog()
	{
		string message = Localization.Get("not_enough_money_msg_text");
		Instance.setMessage(message);
		
		string left = Localization.Get("yes");
		Instance.setLeftButton(left, delegate()
	    {
	        Instance.hide();
			ScreenBank.show();
		});
		
		string right = Localization.Get("no");
		Instance.setRightButton(right, delegate()
		{
			Instance.hide();
		});
		Instance.show(ScreenManager.Instance);
	}
	
	public static void showNotEnoughHealtDialog()
	{
		string message = Localization.Get("not_enough_health_msg_text");
		Instance.setMessage(message);
		
		string left = Localization.Get("ok");
		Instance.setLeftButton(left, delegate()
	    {
	        Instance.hide();
		});
		Instance.show(ScreenManager.Instance);
	}
	
	public static void showNotEnoughSpaceDialog(Action bagAction)
	{
		string message = Localization.Get("not_enough_space_msg_text");
		Instance.setMessage(message);
		
		string left = Localization.Get("yes");
		Instance.setLeftButton(left, delegate()
	    {
	        Instance.hide();
			bagAction();
		});
		
		string right = Localization.Get("no");
		Instance.setRightButton(right, delegate()
		{
			Instance.hide();
		});
		Instance.show(ScreenManager.Instance);
	}
	
	/// <summary>
	/// Goes through the queue as a local box with id -1 and notFight set, so it waits outside
	/// fights and behind any open dialog. Its single button is reported through actionButton like a
	/// server box.
	/// </summary>
	public static void showNotEnoughSpaceDialog()
	{
		string message = Localization.Get("not_enough_space_simple_msg_text");
		string right = Localization.Get("ok");
		PacketMsgBox p = new PacketMsgBox();
	    p.id = -1;
	    p.text = message;
	    p.buttonsIds = new int[] { 1 };
	    p.buttonsLabels = new string[] { right };
	    p.local = true;
		p.notFight = true;
		Instance.addMsgBox(p);
	}
	
	/// <summary>
	/// Queued the same way as the simple not-enough-space box, with a different text.
	/// </summary>
	public static void showLimitedSpaceDialog()
	{
		string message = Localization.Get("limited_space_msg_text");
		string right = Localization.Get("ok");
		PacketMsgBox p = new PacketMsgBox();
	    p.id = -1;
	    p.text = message;
	    p.buttonsIds = new int[] { 1 };
	    p.buttonsLabels = new string[] { right };
	    p.local = true;
		p.notFight = true;
		Instance.addMsgBox(p);
	}
	
	public static void showLoginErrorDialog()
	{
		string message = Localization.Get("login_error_msg_text");
		Instance.setMessage(message);
		
		string left = Localization.Get("ok");
		Instance.setLeftButton(left, delegate()
	    {
	        Instance.hide();
		});
		Instance.show(ScreenManager.Instance);
	}
	
	/// <summary>
	/// Shared single-button dialog used by most of the plain message helpers below.
	/// </summary>
	public static void showOkDialog(string text)
	{
		Instance.setMessage(text);
		
		string left = Localization.Get("ok");
		Instance.setLeftButton(left, delegate()
	    {
	        Instance.hide();
		});
		Instance.show(ScreenManager.Instance);
	}
	
	/// <summary>
	/// Builds one line per broken item under a header and queues it as a local box. notFight is not
	/// set here, so it can open during a fight.
	/// </summary>
	public static void showThingsBrokenDialog(List<PacketThing> things)
	{
		StringBuilder text = new StringBuilder();
		text.Append(Localization.Get("things_broken_header"));
		foreach (PacketThing thing in things) 
		{
			text.Append("\n - ");
			text.Append(thing.getThingType().name);
		}

		PacketMsgBox p = new PacketMsgBox();
		p.id = -1;
		p.text = text.ToString();
		p.buttonsIds = new int[] { 1 };
		p.buttonsLabels = new string[] { "ok" };
		p.local = true;
		Instance.addMsgBox(p);
	}
	
	/// <summary>
	/// Queued like the broken-items box; the text is passed through FormatUtils.hyper here as well
	/// as in create().
	/// </summary>
	public static void showFirstDefeatDialog()
	{
		string message = FormatUtils.hyper(Localization.Get("first_defeat"));
		PacketMsgBox p = new PacketMsgBox();
		p.id = -1;
		p.text = message;
		p.buttonsIds = new int[] { 1 };
		p.buttonsLabels = new string[] { "ok" };
		p.local = true;
		Instance.addMsgBox(p);
	}
	
	public static void showEmptyHunterListDialog()
	{
		string empty = Localization.Get("empty_hunter_list");
		showOkDialog(empty);
	}
	
	public static void showNotEnoughEnduranceDialog()
	{
		string message = Localization.Get("not_enough_endurance_msg_text");
		showOkDialog(message);
	}
	
	/// <summary>
	/// realPrice is divided by 100 for display, e.g. 199 shows as 1.99; the buy action is optional.
	/// </summary>
	public static void showBuyGameCurrencyDialog(BankPrice price, System.Action buyAction)
	{
		string message = FormatUtils.localizeFormat("buy_game_currency_msg_text", 
			       	FormatUtils.formatMoney(price.gameMoney, 0), price.realPrice / 100.0f, price.realCurrency);
		Instance.setMessage(message);
		
		string left = Localization.Get("yes");
		Instance.setLeftButton(left, delegate()
	    {
	        Instance.hide();
			if (buyAction != null)
			{
				buyAction();
			}
		});
		
		string right = Localization.Get("no");
		Instance.setRightButton(right, delegate()
		{
			Instance.hide();
		});
		Instance.show(ScreenManager.Instance);
	}
	
	public static void showSMSSentDialog()
	{
		string m = Localization.Get("sms_sent_msg_text");
		showOkDialog(m);
	}
	
	/// <summary>
	/// Yes closes the dialog and sends a fight leave request with argument 0.
	/// </summary>
	public static void showFightNotAllowedDialog()
	{
		string message = Localization.Get("fight_not_allowed_msg_text");
		Instance.setMessage(message);
		
		string left = Localization.Get("yes");
		Instance.setLeftButton(left, delegate()
	    {
	        Instance.hide();
			NetworkManagerAsync.instance.sendFightLeave(0);
		});
		
		string right = Localization.Get("no");
		Instance.setRightButton(right, delegate()
		{
			Instance.hide();
		});
		Instance.show(ScreenManager.Instance);
	}
	
	public static void showWrongPhoneFormatDialog()
	{
		string m = Localization.Get("wrong_phone_format_msg_text");
		showOkDialog(m);
	}
	
	public static void showWrongWebMoneyFormatDialog()
	{
		string m = Localization.Get("wrong_web_money_format_msg_text");
		showOkDialog(m);
	}
	
	public static void showCreateClanDialog(string clanName, System.Action callback)
	{
		string message = FormatUtils.localizeFormat("create_clan_msg_format", clanName);
		showCallbackDialog(message, callback);
	}
	
	public static void showLowLevelClanDialog(int level)
	{
		string message = FormatUtils.localizeFormat("low_level_clan_msg_format", level);
		showOkDialog(message);
	}
	
	public static void showLeaveClanDialog(System.Action callback)
	{
		string message = Localization.Get("leave_clan_msg_text");
		showCallbackDialog(message, callback);
	}
	
	public static void showBuyTotemDialog(int totem, int totemPrice, int totemFeePrice, int purse, System.Action callback)
	{
		string totemPriceFormated = FormatUtils.formatGold(totemPrice);
		string totemFeePriceFormated = FormatUtils.formatGold(totemFeePrice);
		string purseFormated = FormatUtils.formatGold(purse);

		string message = FormatUtils.localizeFormat("buy_totem_msg_format", totem, totemPriceFormated, 
			totemFeePriceFormated, purseFormated);
		showCallbackDialog(message, callback);
	}

	public static void showNotEnoughPurseDialog()
	{
		string message = Localization.Get("not_enough_purse_msg_text");
		showOkDialog(message);
	}
	
	/// <summary>
	/// Yes/no dialog where yes closes first and then runs the callback; no just closes.
	/// </summary>
	private static void showCallbackDialog(string text, System.Action callback)
	{
		Instance.setMessage(text);
		
		string left = Localization.Get("yes");
		Instance.setLeftButton(left, delegate()
	    {
	        Instance.hide();
			callback();
		});
		
		string right = Localization.Get("no");
		Instance.setRightButton(right, delegate()
		{
			Instance.hide();
		});
		Instance.show(ScreenManager.Instance);
	}
	
	/// <summary>
	/// The time left is the given time minus the current server time, formatted as an interval.
	/// </summary>
	public static void showDelayedClanLeftDialog(DateTime time)
	{
	    TimeSpan span = time.Subtract(TimeConverter.currentServerTime());
	    StringBuilder sb = new StringBuilder();
        FormatUtils.appendInterval(sb, span);
        string message = FormatUtils.localizeFormat("delayed_clan_left_msg_format", sb.ToString());
	   	showOkDialog(message);
	}
	
	public static void showWrongClanNameDialog()
	{
		string message = Localization.Get("wrong_clan_name_msg_text");
		showOkDialog(message);
	}
	
	/// <summary>
	/// Single button; the callback runs after the dialog closes.
	/// </summary>
	public static void showAmbushStartDialog(System.Action callback)
	{
		string message = Localization.Get("ambush_msg_text");
		Instance.setMessage(message);
		
		string left = Localization.Get("Cancel");
		Instance.setLeftButton(left, delegate()
	    {
	        Instance.hide();
			callback();
		});
		Instance.show(ScreenManager.Instance);
	}

	/// <summary>
	/// Closes the open dialog first, such as the ambush prompt, then shows the reason chosen from
	/// the cancel state.
	/// </summary>
	public static void showAmbushCanceledDialog(PacketClanRobberyCancel.State cancelState)
	{
		Instance.hide();
		string message;
		if (cancelState == PacketClanRobberyCancel.State.NO_OPPONENTS)
		{
			message = Localization.Get("ambush_no_victims_msg_text");
		}
		else
		{
			message = Localization.Get("ambush_victim_escape_msg_text");
		}
		showOkDialog(message);
	}
	
	public static void showExitDialog(System.Action callback)
	{
		string message = Localization.Get("exit_msg_text");
		showCallbackDialog(message, callback);
	}
	
	public static void showNotEnoughExchangeMoneyDialog(System.Action callback)
	{
		string message = Localization.Get("not_enough_exchange_money_msg_text");
		showCallbackDialog(message, callback);
	}
	
	/// <summary>
	/// On yes the callback receives moneyReal, the first amount shown.
	/// </summary>
	public static void showPlatinumExchangeDialog(int moneyReal, int moneyGame, System.Action<int> callback)
	{
		string message = FormatUtils.localizeFormat("plat_exchange_msg_format", FormatUtils.formatMoney(moneyReal, 0),
			FormatUtils.formatMoney(0, moneyGame));
		Instance.setMessage(message);
		
		string left = Localization.Get("yes");
		Instance.setLeftButton(left, delegate()
	    {
	        Instance.hide();
			callback(moneyReal);
		});

		string right = Localization.Get("no");
		Instance.setRightButton(right, delegate()
		{
			Instance.hide();
		});
		Instance.show(ScreenManager.Instance);
	}
	
	public static void showNotValidPurseSumDialog(int goldMax)
	{
		string message = FormatUtils.localizeFormat("not_valid_purse_sum_msg_format", goldMax);
		showOkDialog(message);
	}

	public static void showNotFriendClanDialog()
	{
		string message = Localization.Get("not_friend_clan");
		showOkDialog(message);
	}
	
	public static void showRemoveFromClanDialog(string name, System.Action callback)
	{
		string message = FormatUtils.localizeFormat("remove_from_clan_msg_format", name);
		showCallbackDialog(message, callback);
	}

	/// <summary>
	/// The confirmation text combines the chat message's sender, level and text with the ban's
	/// name; accept passes the ban to the callback.
	/// </summary>
	public static void showBanConfirmDialog(ScreenChat.Message message, PacketBan ban, Action<PacketBan> callback)
	{
		string text = FormatUtils.localizeFormat("ban_confirm_msg_format", 
			                       message.senderName, message.senderLevel, message.message, ban.name);
		Instance.setMessage(text);
		
		string left = Localization.Get("Accept");
		Instance.setLeftButton(left, delegate()
	    {
	        Instance.hide();
			callback(ban);
		});
		
		string right = Localization.Get("Cancel");
		Instance.setRightButton(right, delegate()
		{
			Instance.hide();
		});
		Instance.show(ScreenManager.Instance);
	}

	public static void showStyleBrokenDialog(System.Action callback)
	{
		string message = FormatUtils.localizeFormat("style_broken_msg");
		showCallbackDialog(message, callback);
	}
	
	public static void showTournamentsNotAvailableDialog(int minLevel)
	{
		string message = FormatUtils.localizeFormat("tournaments_not_available_msg_format", minLevel);
		showOkDialog(message);
	}

	public static void showAlreadyInTournamentDialog()
	{
		string message = Localization.Get("already_in_tournament_msg");
		showOkDialog(message);
	}
	
	public static void showTooltipDialog()
	{
		string message = Localization.Get("tooltip_dialog");
		showOkDialog(message);
	}

	public static void showNotEmailDialog() 
	{
		string message = Localization.Get("not_email_dialog");
		showOkDialog(message);
	}
	
	public static void showEmailsNotEqualsDialog()
	{ 
		string message = Localization.Get("emails_nequals_dialog");
		showOkDialog(message); 
	}
	
	public static void showEmailBindTooManyAtemptsDialog()
	{
		string message = Localization.Get("eb_many_atempts");
		showOkDialog(message);
	}
	
	public static void showEmptyThingsListDialog()
	{
		string message = Localization.Get("empty_list");
		showOkDialog(message);
	}
	
	/// <summary>
	/// Picks the message by whether bonus money applies and replaces $LEVEL and $NAME. The level is
	/// one number when start equals stop, else "start-stop", e.g. "5-7". The result is queued as a
	/// local notFight box.
	/// </summary>
	public static void showResourcesDownloaded(bool hasBonusMoney)
	{
		Debug.Log("showResourcesDownloaded " + hasBonusMoney);
		string key = hasBonusMoney ? "resources_download_stop_1" : "resources_download_stop_N";
		string message = Localization.Get(key);
		int levelStart = Settings.getResourcesLevelStart();
		int levelStop = Settings.getResourcesLevelStop();
		string level;
		if(levelStart == levelStop)
		{
			level = "" + levelStart;
		}
		else
		{
			level = levelStart + "-" + levelStop;
		}
	    message = message.Replace("$LEVEL", level);
		message = message.Replace("$NAME", UserState.Instance.Name);
		string right = Localization.Get("ok");
		PacketMsgBox p = new PacketMsgBox();
	    p.id = -1;
	    p.text = message;
	    p.buttonsIds = new int[] { 1 };
	    p.buttonsLabels = new string[] { right };
	    p.local = true;
		p.notFight = true;
		Instance.addMsgBox(p);
	}
	
	/// <summary>
	/// Download list waiting for the player to confirm; set here and consumed once in actionButton.
	/// </summary>
	private static List<AssetTable.AssetRecord> downloadList = null;
	/// <summary>
	/// Queues the download prompt as a blocking RESOURCES_UPDATE box. Its click sends the list to
	/// CheckResourcesLocal.RedirectToDownload.
	/// </summary>
	public static void showResourcesDownload(List<AssetTable.AssetRecord> list)
	{
		ScreenMsgBox.downloadList = list;
		int minLevel = CheckResourcesLocal.getListLevelMin(downloadList);
		int maxLevel = CheckResourcesLocal.getListLevelMax(downloadList);
		string level;
		if (minLevel == maxLevel)
		{
			level = "" + minLevel;
		}
		else
		{
			level = minLevel + "-" + maxLevel;
		}
		long size = CheckResourcesLocal.getListSize(downloadList);
		// Bytes are shown as whole MiB, and anything that rounds to 0 shows as 1. For example,
		// 3,500,000 bytes gives 3.34, rounded to 3; 400,000 bytes gives 0.38, rounded to 0 and
		// shown as 1.
		if (size > 0) { size = (int) Math.Round(size * 1.0f / 1048576f, 0); }
		if (size == 0) { size = 1; }
		// The message key depends on whether the player's resource level is below the highest
		// level in the list.
		string key = UserState.Instance.ResourceLevel < maxLevel ? "resources_download_start_1" : "resources_download_start_N";
		string message = Localization.Get(key);
		message = message.Replace("$LEVEL", level);
		message = message.Replace("$SIZE", size.ToString());
		string right = Localization.Get("ok");
		PacketMsgBox p = new PacketMsgBox();
	    p.id = RESOURCES_UPDATE;
	    p.text = message;
	    p.buttonsIds = new int[] { 1 };
	    p.buttonsLabels = new string[] { right };
	    p.local = true;
		p.block = true;
		Instance.addMsgBox(p);
	}
}
