/*
 * Builds and runs the item detail screen for one item, either a thing the character owns or a type
 * offered in a shop. Callers go through the static show, which stores the thing, type and shop on
 * the single shared instance before the instance show picks text styles by screen size and calls
 * create. create builds the panel from top to bottom: the info header, a scrolling list of term,
 * effects and description, the non-zero bonus rows, and the action buttons, all reading the same
 * thing, type and shop fields. Wear and unwear change local character state at once and only set a
 * flag; the server gets the worn list when the screen is left through back.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Single-instance screen whose state lives on that one instance, so opening another item
/// overwrites the previous item's fields.
/// </summary>
public class ScreenShopItem : ScreenParent {

	private static readonly ScreenShopItem _instance = new ScreenShopItem();
	
	public static ScreenShopItem Instance { get { return _instance; } }

	/// <summary>
	/// Styles must be assigned before create, since every label built there reads them; G480 uses
	/// smaller font sizes (14 and 18) than other sizes (18, 24 and 26). wearedChanged is cleared
	/// after building, so each opening starts with nothing to send.
	/// </summary>
	public override void show(ScreenManager _sm) {
		base.show(_sm);

		if (_sm.gSize == GSize.G480) {
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 
				14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			descrStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 
				14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
				18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
				18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
				14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			charsStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
				14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
		} else {
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 
				18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			descrStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 
				18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
				24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
				26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
				18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			charsStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
				18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
		}

		create(_sm);

		wearedChanged = false;
	}
	
	/// <summary>
	/// Pass a null thing to show a type that is not owned (shop goods), and a null shop to show an
	/// owned item outside a shop; isFromCharacter and createControl branch on these two nulls.
	/// </summary>
	public static void show(PacketThing thing, PacketThingType type, Shop shop) {
		Instance.thing = thing;
		Instance.type = type;
		Instance.shop = shop;
		Instance.show(ScreenManager.Instance);
	}

	/// <summary>
	/// Rebuilds the layout from the current fields and styles but leaves wearedChanged alone, so a
	/// pending worn-list change survives a refresh such as the one after a repair.
	/// </summary>
	public override void refresh(ScreenManager sm) {
		create(sm);
	}
	
	/// <summary>
	/// Pixel constraints are picked per screen size and scaled; panelPosConstrain places the info
	/// box in the panel, and itemPosConstrain places the lower background relative to both the info
	/// box and the panel.
	/// </summary>
	private void create(ScreenManager _sm) {

		UIPanel parent = _sm._panel;
		GSize gSize = _sm.gSize;
		
		Vector4 panelPosConstrain, itemPosConstrain;
		if (gSize == GSize.G480) {
			panelPosConstrain = ScaleUtils.scaledVector(new Vector4(-55f, -315f, -125f, -15f));
			itemPosConstrain = ScaleUtils.scaledVector(new Vector4(-3f, -315f, -131f, -15f));
		} else {
			panelPosConstrain = ScaleUtils.scaledVector(new Vector4(-77f, -512f, -180f, -30f));
			itemPosConstrain = ScaleUtils.scaledVector(new Vector4(-7f, -512f, -204f, -30f));
		}
		
		UIPanel panel = ScreenUtils.addPanel(parent.gameObject, "shopItemPanel");
		panelScreen = panel;
		
		// Item info		
		GameObject info = ScreenUtils.addSlicedSprite(panel.gameObject, "item", "a1_bg", 2, 2, UIWidget.Pivot.Top).gameObject;
		info.name = "info";
		AnchorsUtils.unified(info, panel.transform, panelPosConstrain);
		// The header is filled from the type and thing fields before the lower area is anchored to
		// the info box.
		this.info(info, gSize);
		
		// Изменяемая часть
		UISprite background = ScreenUtils.addSlicedSprite(panel.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Top, 1);
		// The background's top and bottom anchor to the info box and its left and right to the
		// panel, so the lower area follows the info box.
		AnchorsUtils.ResetAndUpdate(
		AnchorsUtils.anchor(AnchorsUtils.anchor(AnchorsUtils.anchor(AnchorsUtils.anchor(
		            background, background.topAnchor, info.transform, 0, itemPosConstrain.x),
		                background.leftAnchor, panel.transform, 1, itemPosConstrain.y),
		                    background.bottomAnchor, info.transform, 0, itemPosConstrain.z),
		                        background.rightAnchor, panel.transform, 1, itemPosConstrain.w));
		// Gives the background a collider sized to its widget so it takes touch input.
		NGUITools.AddWidgetCollider(background.gameObject);

		// Список характеристик
		view = ScreenUtils.addScrollView(panel.gameObject, background.transform, new Vector4(-ScreenUtils.topLeft.y, 0),
			1, 1, UITable.Direction.Down, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler",
			UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Right);

		// Content is added before reposition so the table lays out the new labels.
		addContent();
		
		view.reposition();
		
		// Область характеристик
		createCharacteristic(panel.gameObject, gSize);
		
		// Buttons are anchored to the background transform rather than to the panel.
		createControl(panel.gameObject, background.transform, gSize);
	}

	/// <summary>
	/// Lays out the header: title at the top, then a durability or quantity bar, the price and the
	/// required level. Each row has its own fixed offset rather than stacking, so each row keeps
	/// its place whether or not the others are shown.
	/// </summary>
	private void info(GameObject _parent, GSize size) {

		int titlePosY;
		int itemPosX, itemPosY, itemPosY1, itemPosY2;
		Vector4 progressPosConstrain;
		if (size == GSize.G480) {
			itemPosX = -ScaleUtils.scaledPosition(145);
			titlePosY = -ScaleUtils.scaledPosition(6);
			itemPosY1 = -ScaleUtils.scaledPosition(36);
			itemPosY = -ScaleUtils.scaledPosition(23);
			itemPosY2 = -ScaleUtils.scaledPosition(50);
			
			progressPosConstrain = ScaleUtils.scaledVector(new Vector4(0, 10, 0, 129));
		} else {
			itemPosX = -ScaleUtils.scaledPosition(232);
			titlePosY = -ScaleUtils.scaledPosition(10);
			itemPosY1 = -ScaleUtils.scaledPosition(52);
			itemPosY = -ScaleUtils.scaledPosition(35);
			itemPosY2 = -ScaleUtils.scaledPosition(78);
			
			progressPosConstrain = ScaleUtils.scaledVector(new Vector4(0, 10, 0, 129));
		}
		
		// Название предмета
		UILabel prev = ScreenUtils.addLabel(_parent, "title", titleStyle, type.name, UIWidget.Pivot.Top);
		prev.transform.localPosition = new Vector3(0, titlePosY, -1);
		
		// For an owned item with durabilityCurrent 30 and durabilityMax 120, the bar fills to 0.25
		// and reads "30/120"; a shop type has no current value, so its bar is full and shows only
		// the maximum.
		if (type.durabilityMax > 0) {
			// Износ
			prev = ScreenUtils.addLabelLocalized(_parent, "durability", textStyle, "durability:", UIWidget.Pivot.TopLeft);
			prev.transform.localPosition = new Vector3(itemPosX, itemPosY1, 0);

			float durability;

			if (isFromCharacter()) {
				durability = (float) thing.durabilityCurrent / type.durabilityMax;
			} else {
				durability = 1f;
			}

			string label;
			if (isFromCharacter()) {
				label = thing.durabilityCurrent + "/" + type.durabilityMax;
			} else {
				label = type.durabilityMax.ToString();
			}

			// usesType 2 appends the initial quantity to the same bar label instead of adding a
			// separate row.
			if (type.usesType == 2) {
				label = label + "   " + Localization.Get("quantity:") + " " + type.initValue;
			}

			ProgressBarControl progressBar = ScreenUtils.addProgressBar(_parent, "a1_progressbar-border-thin-small",
				2, 2, 1, "a1_progressbar-durability", UIProgressBar.FillDirection.LeftToRight, durability, textStyle, label);
			// The bar is anchored relative to the caption label just created.
			AnchorsUtils.unified(progressBar.background, prev.transform, progressPosConstrain, new Vector4(1, 1, 0, 1));

			progressBar.label.pivot = UIWidget.Pivot.Left;
			// The label is left-pivoted and shifted by half the bar sprite's width from the bar's
			// origin.
			progressBar.label.transform.localPosition =
				new Vector3(progressBar.gameObject.GetComponent<UISprite>().width / 2, 0);

		} else if (type.initValue > 0) {
			// Reached only when the type has no durability; the same bar then shows the remaining
			// quantity, e.g. value 3 of initValue 10 gives 0.3 and "3/10".
			prev = ScreenUtils.addLabelLocalized(_parent, "quantity", textStyle, "quantity:", UIWidget.Pivot.TopLeft);
			prev.transform.localPosition = new Vector3(itemPosX, itemPosY1, 0);

			float durability;
			if (isFromCharacter()) {
				durability = (float)thing.value / type.initValue;
			} else {
				durability = 1f;
			}

			string label;
			if (isFromCharacter()) {
				label = thing.value + "/" + type.initValue;
			} else {
				label = type.initValue.ToString();
			}

			ProgressBarControl progressBar = ScreenUtils.addProgressBar(_parent, "a1_progressbar-border-thin-small", 
				2, 2, 1, "a1_progressbar-durability", UIProgressBar.FillDirection.LeftToRight,
				durability, textStyle, label);
			AnchorsUtils.unified(progressBar.background, prev.transform, progressPosConstrain, new Vector4(1, 1, 0, 1));

			progressBar.label.pivot = UIWidget.Pivot.Left;
			progressBar.label.transform.localPosition =
				new Vector3(progressBar.gameObject.GetComponent<UISprite>().width / 2, 0);
		}
		// Цена
		if (type.cost[0] > 0 || type.cost[1] > 0) {
			// Shown when either cost entry is positive; cost[1] feeds the real-money amount and
			// cost[0] the game-money amount.
			prev = ScreenUtils.addLabelLocalized(_parent, "price", textStyle, "price:", UIWidget.Pivot.TopLeft);
			prev.transform.localPosition = new Vector3(itemPosX, itemPosY, 0);

			// Inside a shop, the shop's buy prices replace the type's base cost.
			int pReal = shop == null ? type.cost[1] : shop.priceBuyReal(type);
			int pGame = shop == null ? type.cost[0] : shop.priceBuyGame(type);
			GameObject priceGroup = ScreenUtils.addMoney(_parent, textStyle, pReal, pGame);
			ScreenUtils.addAnchor(priceGroup, prev.gameObject, new Vector2(0.5f, 0), UIAnchor.Side.Right);
		}
		// Требуемый уровень
		if (type.level > 0) {
			const string format = "level";
			string level = Localization.Get(format) + ": " + type.level;

			prev = ScreenUtils.addLabel(_parent, "level", textStyle, level, UIWidget.Pivot.TopLeft);
			prev.transform.localPosition = new Vector3(itemPosX, itemPosY2, 0);
		}
	}

	/// <summary>
	/// Fills the scroll table with two labels: one text block holding the term line and one line
	/// per effect, then the description.
	/// </summary>
	private void addContent() {
		// Содержимое
		GameObject global = view.table.gameObject;
		
		StringBuilder content = new StringBuilder();
		if (type.term > 0) {
			TimeSpan span;
			// For an owned thing, the remaining time is creation plus term minus current server
			// time; shop goods show the full term. Example: a term of 86400 seconds and a creation
			// 3600 seconds ago give 82800 seconds, i.e. 23 hours.
			if (thing != null) {
				DateTime end = TimeConverter.fromJavaTimestamp(thing.creation);
				end = end.AddSeconds(type.term);
				span = end.Subtract(TimeConverter.currentServerTime());
			} else {
				span = TimeSpan.FromSeconds(type.term);
			}
			
			string term = Localization.Get("term");
			content.Append(term).Append(" ");
			FormatUtils.appendInterval(content, span);
			content.Append("\n");
		}
		
		// Прочие характеристики
		String[] effects = type.effects;
		// Each effect string goes on its own line; with no term and no effects the label is empty
		// but is still added.
		int length1 = effects.Length;
		for (int i = 0; i < length1; i++) {
			content.Append(effects[i]).Append("\n");
		}
		// The width is the clip region's width (z of finalClipRegion), so text wraps to the
		// visible area; registering the label with drag scroll lets a drag on the text scroll the
		// list.
		UILabel label = ScreenUtils.addLabel(global, "feature", textStyle, content.ToString(), 
			UIWidget.Pivot.TopLeft, (int) view.panel.finalClipRegion.z, 0, 1);
		view.addDragScrollView(label.gameObject);

		// Описание
		UILabel descriptionLabel = ScreenUtils.addLabel(global, "descr", descrStyle, FormatUtils.hyper(type.description, "f2ce3d"), 
			UIWidget.Pivot.TopLeft, (int) view.panel.finalClipRegion.z, 0, 1);
		view.addDragScrollView(descriptionLabel.gameObject);
	}
	
	/// <summary>
	/// Rows start near the bottom of the screen (posY is -screenHeight plus an offset), and each
	/// shown row raises posY by itemY, so rows stack upward and the style row lands above the last
	/// bonus. Example on G480: with only block and health non-zero, block sits at posY, health at
	/// posY plus scaled 18, and style at posY plus twice that.
	/// </summary>
	private void createCharacteristic(GameObject _parent, GSize gSize) {
		int posX, posY, itemY, i1X, i2X;
		if (gSize == GSize.G480) {
			posX = ScaleUtils.scaledPosition(11);
			posY = -ScreenUtils.screenHeight + ScaleUtils.scaledPosition(32);
			
			itemY = ScaleUtils.scaledPosition(18);
			i1X = ScaleUtils.scaledPosition(26);
			i2X = ScaleUtils.scaledPosition(137);
		} else {
			posX = ScaleUtils.scaledPosition(32);
			posY = -ScreenUtils.screenHeight + ScaleUtils.scaledPosition(60);
			
			itemY = ScaleUtils.scaledPosition(26);
			i1X = ScaleUtils.scaledPosition(52);
			i2X = ScaleUtils.scaledPosition(257);
		}

		int i;
		// Only non-zero bonuses get a row; values print as plain integers, so a negative bonus
		// shows its minus sign and a positive one shows no plus.
		if ((i = type.bonusBlock) != 0) {
			createCharacteristic(_parent, "block", "a1_fight-effect-block", "Block:", 
				"" + i, posX, posY, i1X, i2X);
			posY += itemY;
		}
		if ((i = type.bonusCriticalStunning) != 0) {
			createCharacteristic(_parent, "stunning", "a1_fight-effect-stunning", "Stunning:", 
				"" + i, posX, posY, i1X, i2X);
			posY += itemY;
		}
		if ((i = type.bonusProtection) != 0) {
			createCharacteristic(_parent, "dodge", "a1_fight-effect-dodge", "Dodge:", 
				"" + i, posX, posY, i1X, i2X);
			posY += itemY;
		}
		if ((i = type.bonusAbsorbentLosses) != 0) {
			createCharacteristic(_parent, "armor", "a1_fight-effect-armour", "Armour:", 
				"" + i, posX, posY, i1X, i2X);
			posY += itemY;
		}
		if ((i = type.bonusAttack) != 0) {
			createCharacteristic(_parent, "accuracy", "a1_fight-effect-accuracy", "Accuracy:", 
				"" + i, posX, posY, i1X, i2X);
			posY += itemY;
		}
		if ((i = type.bonusLosses) != 0) {
			createCharacteristic(_parent, "damage", "a1_fight-effect-damage", "Damage:", 
				"" + i, posX, posY, i1X, i2X);
			posY += itemY;
		}
		if ((i = type.bonusHitMax) != 0) {
			createCharacteristic(_parent, "health", "a1_fight-effect-health", "Health:", 
				"" + i, posX, posY, i1X, i2X);
			posY += itemY;
		}
		
		// Style
		UILabel label = ScreenUtils.addLabelLocalized(_parent, "label_header_style", style, "style", UIWidget.Pivot.Left);
		ScreenUtils.setPosition(label.gameObject, UIWidget.Pivot.TopLeft, new Vector3(i1X, posY, 0));
		label = ScreenUtils.addLabel(_parent, "label_header_dodge", charsStyle, type.style, UIWidget.Pivot.Right);
		ScreenUtils.setPosition(label.gameObject, UIWidget.Pivot.TopLeft, new Vector3(i2X, posY, 0));
	}

	/// <summary>
	/// Builds one row: an icon at _x, a localized caption left-pivoted at _x1 and the value
	/// right-pivoted at _x2, all at height _y; _name keeps child object names distinct per row.
	/// </summary>
	private void createCharacteristic(GameObject _parent, string _name, string _spriteName, string _characteristicName,
		string _characteristicValue, int _x, int _y, int _x1, int _x2) {

		GameObject item = ScreenUtils.addSprite(_parent, _name, _spriteName, UIWidget.Pivot.Center).gameObject;
		ScreenUtils.setPosition(item, UIWidget.Pivot.TopLeft, new Vector3(_x, _y, 0));
		
		UILabel label = ScreenUtils.addLabelLocalized(_parent, "label_" + _name, style, _characteristicName, UIWidget.Pivot.Left);
		ScreenUtils.setPosition(label.gameObject, UIWidget.Pivot.TopLeft, new Vector3(_x1, _y, 0));
		label = ScreenUtils.addLabel(_parent, "label_dodge_" + _name, charsStyle, _characteristicValue, UIWidget.Pivot.Right);
		ScreenUtils.setPosition(label.gameObject, UIWidget.Pivot.TopLeft, new Vector3(_x2, _y, 0));
	}
	
	/// <summary>
	/// Picks buttons from two things: whether the item is owned and whether a shop is present. The
	/// relative vectors passed to unified decide which part of the area below the background each
	/// button takes: 0.6 to 1, 0 to 0.6, or 0.2 to 0.6 for wear and unwear on the repair tab.
	/// </summary>
	private void createControl(GameObject _parent, Transform target, GSize gSize) {

		int imageOffset;
		Vector4 constrain;
		if (gSize == GSize.G480) {
			imageOffset = ScaleUtils.scaledPosition(10);
			constrain = ScaleUtils.scaledVector(new Vector4(0, 0, -45, 0));
		} else {
			imageOffset = ScaleUtils.scaledPosition(10);
			constrain = ScaleUtils.scaledVector(new Vector4(0, 0, -65, 0));
		}

		GameObject buttonAnchor = NGUITools.AddChild(_parent);
		buttonAnchor.name = "buttons";
		// For an owned item outside a shop, wear and unwear appear only if the item is not broken
		// (durability above zero, or no durability at all) and is not a quest type.
		if (isFromCharacter()) {
			CharacterState character = CharacterState.Instance;
			if (shop == null) {
				if (thing.durabilityCurrent > 0 || type.durabilityMax == 0) {
					if (!type.isQuestType()) {
						addWearUnwearButton(buttonAnchor, target, constrain, new Vector4(0, 0.6f, 0, 1), character);
					}
				}
			}

			// sell records whether the sell button took the 0.6 to 1 part, so repair can take the
			// other part.
			bool sell = false;
			if (shop != null) {
				// On the repair tab the wear and unwear pair replaces sell; worn items never get a
				// sell button.
				if (ScreenShop.Instance.isRepairTab()) {
					addWearUnwearButton(buttonAnchor, target, constrain, new Vector4(0, 0.2f, 0, 0.6f), character);
				} else if (!character.isThingWeared(thing)) {
					sell = true;
					ImageButtonControl sellItem = ScreenUtils.addImageSlicedButton(
						buttonAnchor, "item", "a1_button-scale", "a1_button-scale-selected", 2, 2, buttonStyle,
						"sell", UIWidget.Pivot.Center, Vector3.zero);
					AnchorsUtils.unified(sellItem.uisprite, target, constrain, new Vector4(0, 0.6f, 0, 1));

					GameObject moneySellObj = ScreenUtils.addSprite(sellItem.gameObject, "item", "a1_money-buy", UIWidget.Pivot.Left, 2).gameObject;
					ScreenUtils.addAnchorWithPixelOffset(moneySellObj, sellItem.gameObject, new Vector2(imageOffset, 0), UIAnchor.Side.Left);

					sellItem.label.pivot = UIWidget.Pivot.Left;
					ScreenUtils.addAnchorWithPixelOffset(sellItem.label.gameObject, moneySellObj, new Vector2(imageOffset, 0), UIAnchor.Side.Right);

					// The sale itself runs only after the dialog confirms, through saled.
					sellItem.button.addClickEvent(new EventDelegate.Callback(() => {
						ScreenMsgBox.showSaleDialog(shop, type, thing, () => {
							saled();
							});
						})
					);
				}
			}

			// Repair appears only when current durability is below the maximum; outside a shop it
			// takes the 0 to 0.6 part, and in a shop whichever part sell left free.
			if (thing.durabilityCurrent < type.durabilityMax) {
				ImageButtonControl repairControl;
				if (shop == null) {
					repairControl = ScreenUtils.addImageSlicedButton(buttonAnchor, "item", "a1_button-scale", 
						"a1_button-scale-selected", 2, 2, buttonStyle,
						"repair", UIWidget.Pivot.Center, Vector3.zero);
					AnchorsUtils.unified(repairControl.uisprite, target, constrain, new Vector4(0, 0, 0, 0.6f));
				} else {
					repairControl = ScreenUtils.addImageSlicedButton(buttonAnchor, "item", "a1_button-scale",
						"a1_button-scale-selected", 2, 2, buttonStyle, 
						"repair", UIWidget.Pivot.Center, Vector3.zero);
					if (sell) {
						AnchorsUtils.unified(repairControl.uisprite, target, constrain, new Vector4(0, 0, 0, 0.6f));
					} else {
						AnchorsUtils.unified(repairControl.uisprite, target, constrain, new Vector4(0, 0.6f, 0, 1));
					}
				}
				repairControl.button.addClickEvent(new EventDelegate.Callback(() => {
					checkInFightConstrain(repair); })
				);
			}
		} else if (shop != null) {
			// Shop goods get two buttons: buy and wear in the 0 to 0.6 part and buy in the 0.6 to
			// 1 part. The first bool passed to confirmBuy is true only for buy and wear, and after
			// success both go back and open the shop's sell tab.
			ImageButtonControl buyPutOn = ScreenUtils.addImageSlicedButton(
				buttonAnchor, "item", "a1_button-scale", "a1_button-scale-selected", 2, 2, buttonStyle, 
				"Buy_and_wear", UIWidget.Pivot.Center, Vector3.zero);
			AnchorsUtils.unified(buyPutOn.uisprite, target, constrain, new Vector4(0, 0, 0, 0.6f));

			GameObject moneyBuyPutOnObj = ScreenUtils.addSprite(buyPutOn.gameObject, "item", "a1_money-buy-put", UIWidget.Pivot.Left, 2).gameObject;
			ScreenUtils.addAnchorWithPixelOffset(moneyBuyPutOnObj, buyPutOn.gameObject, new Vector2(imageOffset, 0), UIAnchor.Side.Left);

			buyPutOn.label.pivot = UIWidget.Pivot.Left;
			ScreenUtils.addAnchorWithPixelOffset(buyPutOn.label.gameObject, moneyBuyPutOnObj, new Vector2(imageOffset, 0), UIAnchor.Side.Right);

			buyPutOn.button.addClickEvent(new EventDelegate.Callback(() => {
				BuyManager.Instance.confirmBuy(shop, type, true, true, null, () => {showSellTab();});
				})
			);

			ImageButtonControl buy = ScreenUtils.addImageSlicedButton(buttonAnchor, "item", "a1_button-scale",
				"a1_button-scale-selected", 2, 2, buttonStyle, 
				"Buy", UIWidget.Pivot.Center, Vector3.zero);
			AnchorsUtils.unified(buy.uisprite, target, constrain, new Vector4(0, 0.6f, 0, 1));
			
			moneyBuyPutOnObj = ScreenUtils.addSprite(buy.gameObject, "item", "a1_money-buy", UIWidget.Pivot.Left, 2).gameObject;
			ScreenUtils.addAnchorWithPixelOffset(moneyBuyPutOnObj, buy.gameObject, new Vector2(imageOffset, 0), UIAnchor.Side.Left);

			buy.label.pivot = UIWidget.Pivot.Left;
			ScreenUtils.addAnchorWithPixelOffset(buy.label.gameObject, moneyBuyPutOnObj, new Vector2(imageOffset, 0), UIAnchor.Side.Right);

			buy.button.addClickEvent(new EventDelegate.Callback(() => {
				BuyManager.Instance.confirmBuy(shop, type, false, true, null, () => {showSellTab();});
				})
			);

			// Если товара в наличии нет или нет требуемого уровня - отображаем заблокированные кнопки
			if (BuyManager.Instance.getCount(type.typeId, locationId) == 0 || UserState.Instance.Level < type.level) {
				buyPutOn.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
				buy.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
			}
		}
	}

	/// <summary>
	/// Both buttons are created at the same spot with only one active, chosen by whether the
	/// character wears the thing; wear and unwear swap them. Wear is disabled when the player's
	/// level is below the type's level, and unwear is never disabled.
	/// </summary>
	private void addWearUnwearButton(GameObject go, Transform target, Vector4 pos, Vector4 rel, CharacterState pers) {
		// Kept in fields so wear and unwear can toggle them later.
		wearButton = ScreenUtils.addImageSlicedButton(
			go, "item", "a1_button-scale", "a1_button-scale-selected", 2, 2, buttonStyle, 
			"Wear", UIWidget.Pivot.Center, Vector3.zero);
		AnchorsUtils.unified(wearButton.uisprite, target, pos, rel);

		unwearButton = ScreenUtils.addImageSlicedButton(go, "item", "a1_button-scale", 
			"a1_button-scale-selected", 2, 2, buttonStyle, 
			"Unwear", UIWidget.Pivot.Center, Vector3.zero);
		AnchorsUtils.unified(unwearButton.uisprite, target, pos, rel);
		
		wearButton.button.addClickEvent(new EventDelegate.Callback(() => {
			checkInFightConstrain(wear); })
		);
		if (UserState.Instance.Level < type.level) {
			wearButton.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
		}
		unwearButton.button.addClickEvent(new EventDelegate.Callback(() => {
			checkInFightConstrain(unwear); })
		);

		bool weared = pers.isThingWeared(thing);
		NGUITools.SetActive(wearButton.gameObject, !weared);
		NGUITools.SetActive(unwearButton.gameObject, weared);
	}

	/// <summary>
	/// An owned item is recognized solely by a non-null thing.
	/// </summary>
	public bool isFromCharacter() {
		return thing != null;
	}

	/// <summary>
	/// Sends the full list of worn ids once, and only if something was worn or removed during this
	/// visit.
	/// </summary>
	public override void onBackPressed() {
		if (isFromCharacter() && wearedChanged) {
			NetworkManagerAsync.instance.sendThingWeared(CharacterState.Instance.getWearedIds());
		}

		base.onBackPressed();
	}

	/// <summary>
	/// Runs after a successful buy.
	/// </summary>
	private void showSellTab() {
		ScreenManager.Instance.showPreviousScreen();
		ScreenShop.Instance.showSellTab();
	}

	/// <summary>
	/// Applies the change locally at once, then copies the new max health from character state into
	/// user state before updateHealthMax.
	/// </summary>
	private void wear() {
		CharacterState cs = CharacterState.Instance;
		cs.wear(thing);

		wearedChanged = true;
		NGUITools.SetActive(wearButton.gameObject, false);
		NGUITools.SetActive(unwearButton.gameObject, true);
		
		UserState.Instance.HealthMax = cs.hitmax;
		updateHealthMax();	
	}
	
	private void unwear() {
		CharacterState cs = CharacterState.Instance;
		cs.unwear(thing);

		wearedChanged = true;
		NGUITools.SetActive(wearButton.gameObject, true);
		NGUITools.SetActive(unwearButton.gameObject, false);
		
		UserState.Instance.HealthMax = cs.hitmax;
		updateHealthMax();	
	}

	/// <summary>
	/// After the repair dialog reports success, plays a sound and rebuilds this screen only if it
	/// is still current, so the bar and buttons show the new durability.
	/// </summary>
	private void repair() {
		ScreenMsgBox.showRepairDialog(thing, type, () => {
			ScreenUtils.addSound(ScreenManager.Instance._panel.gameObject, "repair", true);
			ScreenManager.Instance.refreshIfCurrent(Instance);
			});
	}

	/// <summary>
	/// Runs after the sale is confirmed: notifies the server, removes the thing locally, adds the
	/// shop's sell prices (not the buy prices) to the player's money, then goes back. shop is
	/// non-null here because the sell button exists only inside a shop.
	/// </summary>
	private void saled() {
		NetworkManagerAsync.instance.sendThingSell(locationId, thing.thingId);
		CharacterState.Instance.removeThing(thing.thingId);

		int priceReal = shop.priceSellReal(type);
		int priceGame = shop.priceSellGame(type);
		UserState.Instance.addMoney(priceReal, priceGame);

		updateMoney();

		ScreenUtils.addSound(ScreenManager.Instance._panel.gameObject, "sale", true);
		ScreenManager.Instance.showPreviousScreen();
	}

	private ScrollView view;
	private Shop shop;
	private PacketThingType type;
	private PacketThing thing;
	private UILabel numberLabel;
	/// <summary>
	/// Set by wear or unwear, cleared on show and read by onBackPressed.
	/// </summary>
	private bool wearedChanged;

	private ImageButtonControl wearButton;
	private ImageButtonControl unwearButton;

	private Style textStyle;
	private Style descrStyle;
	private Style titleStyle;
	private Style buttonStyle;
	private Style style;
	private Style charsStyle;

	private static Action pl;
}
