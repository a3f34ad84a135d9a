/*
 * Runs the main location screen as one shared instance. show() sets the font styles for the
 * current screen size, makes this the root screen and builds the button panel through create()
 * only while locationDataControl is null; hide() destroys that panel and clears the field, so the
 * next show rebuilds it from current data. create() must run before updateCompassPointers() and
 * buildQuestCount(), because those read the button objects and sprite fields that create()
 * assigns. Dialogs queued by setBrokenThings and setfirstDefeat are shown on the next show() and
 * then cleared. locationLoaded() records loaded location ids and reopens the screen when the
 * loaded id matches the one set by setRequestedLocationId.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ScreenLocation : ScreenParent {
	/// <summary>
	/// Null means the panel is not built. create assigns it, hide destroys its panel and clears it,
	/// and the static tryUpdate methods skip their work while it is null.
	/// </summary>
	private LocationDataControl locationDataControl;
	/// <summary>
	/// Read only when create builds the header label, so a new name shows up only after the panel
	/// is rebuilt.
	/// </summary>
	public string locationName;
	/// <summary>
	/// Assigned only in the G480 layout. buildQuestCount uses null here to pick the other layout
	/// and then works on questButton800 instead.
	/// </summary>
	private ButtonBuilder.Button button480;
	/// <summary>
	/// Assigned only in the non-G480 layout; its sprite2 is the icon that buildQuestCount swaps.
	/// </summary>
	private ImageButton2Control questButton800;
	/// <summary>
	/// updateCompassPointers anchors the hunter arrow to this button and its sprite.
	/// </summary>
	private ImageButton2Control hunterButton;
	private ImageButton2Control duelsButton;
	/// <summary>
	/// updateCompassPointers points the quest arrow at this sprite and uses its parent as the
	/// anchor. The shop sprite below is used the same way.
	/// </summary>
	private GameObject questsSpriteGo;
	private GameObject shopSpriteGo;
	/// <summary>
	/// Rebuilt on every show from the screen size. create reads these styles, so show must set them
	/// before it calls create.
	/// </summary>
	private Style locStyle;
	private Style headerFooterStyle;
	private Style questStyle;
	// просит перерисовать локацию при следующем переходе на эту локацию - мы получили ответ на запрос перехода по порталу
	private int requestedLocationId = -1;
	/// <summary>
	/// Filled by locationLoaded and read by isLocationLoaded. No shown code removes ids, so an id
	/// stays loaded once reported.
	/// </summary>
	private readonly HashSet<int> loadedLocationIds = new HashSet<int>();
	/// <summary>
	/// One-shot list. show displays it and then sets it back to null.
	/// </summary>
	private List<PacketThing> brokenThings = null;
	/// <summary>
	/// One-shot flag. show displays the first-defeat dialog and then clears it.
	/// </summary>
	private bool firstDefeat = false;
	/// <summary>
	/// Created on first use. It keeps every transition and compass arrow so the next
	/// updateCompassPointers can destroy the old set before adding a new one.
	/// </summary>
	private List<GameObject> compassArrows = null;

	public ScreenLocation() {
	}
	
	/// <summary>
	/// The eager single instance. The static tryUpdate methods compare the current screen against
	/// it.
	/// </summary>
	private static readonly ScreenLocation _instance = new ScreenLocation();
	public static ScreenLocation Instance {get {return _instance;}}
	
	/// <summary>
	/// Order matters here. The styles are set first because create uses them, and the screen is
	/// pushed as root before the panel is built. Only one of the two follow-ups runs: when a
	/// logged-in user still needs to send the resources version, the broken-things dialog is not
	/// shown, and brokenThings stays set for a later show.
	/// </summary>
	public override void show(ScreenManager _sm) {
		NetworkManagerAsync.instance.sendChatStop();
		// G480 uses font sizes 16, 14 and 20 for location, header/footer and quest text. Other
		// sizes use 20, 18 and 24, and the white and yellow colours of the first two styles are
		// swapped.
		if(ScreenManager.Instance.gSize == GSize.G480) {
			locStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			headerFooterStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			questStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		} else {
			locStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			headerFooterStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			questStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		
		tryScreenUnlock();
		showBackround(_sm);
		hideBackgroundBlackout();
		_sm.pushRootScreen(this);
		showLocationFrame(_sm);
		
		// An existing panel is reused as it is. Use refresh to rebuild it.
		if(locationDataControl == null) {
			create(_sm);
		}
		
		if(firstDefeat) {
			ScreenMsgBox.showFirstDefeatDialog();
			firstDefeat = false;
		}
		// A user id above zero is the guard before the resources level is sent.
		if(UserState.Instance.Id > 0 && Settings.isNeedToSendResourcesVersion()) {
			NetworkManagerAsync.instance.sendResourcesLoaded(Settings.getResourcesLevel());
		} else if(brokenThings != null && brokenThings.Count > 0) {
			ScreenMsgBox.showThingsBrokenDialog(brokenThings);

			// The repair screen is started right after the dialog, and the list is cleared so the
			// dialog does not appear again.
			ScreenCharacter.Instance.startFromRepair();
			brokenThings = null;
		}
		ScreenMsgBox.Instance.check();
		
	}
	
	/// <summary>
	/// Rebuilds through create only. The styles and dialogs from show are not set up here, so it
	/// depends on styles left by an earlier show.
	/// </summary>
	public override void refresh(ScreenManager sm) {
		create(sm);
	}
	
	/// <summary>
	/// Clearing the field after the destroy makes the next show call create again.
	/// </summary>
	public override void hide(ScreenManager sm) {
		base.hide(sm);
		
		if(locationDataControl != null) {
			NGUITools.Destroy(locationDataControl.panel.gameObject);
			locationDataControl = null;
		}
	}
	
	public override void onBackPressed() {
		ScreenExitDialogBox.Instance.show(ScreenManager.Instance);
	}
	
	/// <summary>
	/// Builds a new panel at depth 1 under the screen manager's panel and lays out every button for
	/// the current size. The padding variables are reassigned between groups of buttons. Each quest
	/// button field is set before buildQuestCount, and all arrow targets are set before the final
	/// updateCompassPointers.
	/// </summary>
	private void create(ScreenManager _sm) {
		UIPanel parent = _sm._panel;
		GSize gSize = _sm.gSize;
		
		
		locationDataControl = new LocationDataControl();
		
		LocationDataControl loc = locationDataControl;
		Location location = LocationManager.Instance.getLocation(ScreenParent.locationId);
		ClanManager clan = ClanManager.Instance;
		loc.init(gSize);
		
		UILabel label;
		UIPanel panel = ScreenUtils.addPanel(parent.gameObject, "locationPanel", -1);
		panel.depth = 1;
		loc.panel = panel;
		GameObject panelGo = panel.gameObject;
		
		// Every padding goes through ScaleUtils.scaledPosition. Several are reassigned further
		// down for the bottom corners and the bottom row.
		int leftRightButtonsPadding;
		int upButtonsPadding;
		int downButtonsPadding;
		int bottomButtonsPadding;
		int buttonLabelPadding;
		int labelLocationPadding;
		int helpButtonPadding;
		int helpButtonPaddingY;
		int helpButtonPaddingX;
		int offsetY;
		
		
		float offsetLabel = 0;
		// These values place four buttons in mirror pairs. For G480, Quests sits at (-135, -75)
		// and Bank at (135, -75) from the top, and Character and Shop sit at (-58, -75) and (58,
		// -75), all in scaled units. Other sizes use (∓196, -115) and (∓65, -107).
		if(gSize == GSize.G480) {
			leftRightButtonsPadding = ScaleUtils.scaledPosition(135);
			upButtonsPadding = ScaleUtils.scaledPosition(58);
			downButtonsPadding = -ScaleUtils.scaledPosition(75);
			bottomButtonsPadding = -ScaleUtils.scaledPosition(75);
			offsetLabel = -ScaleUtils.scaledPosition(32);
			buttonLabelPadding = -ScaleUtils.scaledPosition(16);
			labelLocationPadding = ScaleUtils.scaledPosition(33);
			helpButtonPadding = -ScaleUtils.scaledPosition(60);
			helpButtonPaddingY = 0;
			helpButtonPaddingX = ScaleUtils.scaledPosition(20);
			offsetY = 0;
		} else {
			leftRightButtonsPadding = ScaleUtils.scaledPosition(196);
			upButtonsPadding = ScaleUtils.scaledPosition(65);
			downButtonsPadding = -ScaleUtils.scaledPosition(115);
			bottomButtonsPadding = -ScaleUtils.scaledPosition(107);
			offsetLabel = -ScaleUtils.scaledPosition(27);
			buttonLabelPadding = -ScaleUtils.scaledPosition(32);
			labelLocationPadding = ScaleUtils.scaledPosition(31);
			helpButtonPadding = -ScaleUtils.scaledPosition(78);
			helpButtonPaddingY = -ScaleUtils.scaledPosition(41);
			helpButtonPaddingX = -ScaleUtils.scaledPosition(108);
			offsetY = ScaleUtils.scaledPosition(21);
		}
		
		// Добавляем название локации
		label = ScreenUtils.addLabel(panelGo, "label-location-name", locStyle, getLocationName(), UIWidget.Pivot.Top, 2);
		// The name comes from locationName as it was when create ran.
		ScreenUtils.setPosition(label.gameObject, UIWidget.Pivot.Top, new Vector3(0, buttonLabelPadding, 0));
		
		Vector3 pos;
		
		// Центральные кнопки на экране
		ImageButton2Control button;
		// Кнопка Help
		if(gSize == GSize.G480) {
			// Help button
			button = ScreenUtils.addImageButton2Sprite(panelGo, "help", 
				"a1_help-bg", "a1_help-bg-selected", UIWidget.Pivot.Center,
				"a1_help-icon", headerFooterStyle, "Help", true,UIWidget.Pivot.Center, new Vector3(0, - ScaleUtils.scaledPosition(33), -1));
			// Both layouts put the help button at the top left and open the support screen.
			ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.TopLeft, new Vector3(labelLocationPadding, helpButtonPadding));
			button.button.addClickEvent(delegate() {
				ScreenSupport.Instance.show(_sm);
			});

			// pos is used only by the robbery button below. For G480 it is the centre offset by
			// (0, scaled 20). For other sizes it is the top right offset by x = helpButtonPaddingY
			// and y = helpButtonPaddingX, which are scaled -41 and -108.
			pos = ScreenUtils.getPosition(UIWidget.Pivot.Center, new Vector3(0, helpButtonPaddingX));
			// A click does not open quests directly. It passes ScreenQuestSelect.showNew to
			// checkInTournamentAndFightConstrain.
			ButtonBuilder.Button questButton = ButtonBuilder.setButtonWithTextParams(panelGo, "a1_button-social-quest", "a1_button-social-quest",
				ScreenUtils.getPosition(UIWidget.Pivot.Top, new Vector3(-leftRightButtonsPadding, downButtonsPadding)),
				delegate() { checkInTournamentAndFightConstrain(ScreenQuestSelect.showNew); }, headerFooterStyle, "Quests", new Vector2(0, offsetLabel), true, 1);
			// Stored before buildQuestCount, which looks for the quest button through this field.
			this.button480 = questButton;
			buildQuestCount();
			questsSpriteGo = questButton.sprite.gameObject;
		} else {
			// Help button
			button = ScreenUtils.addImageButton2Sprite(panelGo, "help",
				"a1_help-bg", "a1_help-bg-selected",
				"a1_help-icon", Vector3.zero);
			ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.TopLeft, new Vector3(labelLocationPadding, helpButtonPadding));
			button.button.addClickEvent(delegate() {
				ScreenSupport.Instance.show(_sm);
			});
			
			pos = ScreenUtils.getPosition(UIWidget.Pivot.TopRight, new Vector3(helpButtonPaddingY, helpButtonPaddingX));
			button = ScreenUtils.addImageButton2Sprite(panelGo, "a1_button-social-quest", 
			                                           "a1_button-social-background", "a1_button-social-background-selected",
				UIWidget.Pivot.Center, "a1_button-social-quest", headerFooterStyle, "Quests", true, UIWidget.Pivot.Top, new Vector3(0, offsetLabel, -1));
			// Moves the icon sprite up by offsetY, scaled 21, inside its background. Character,
			// Shop and Bank repeat this step.
			button.sprite2.transform.localPosition = new Vector3(0, offsetY);
			questButton800 = button;
			ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Top, new Vector3(-leftRightButtonsPadding, downButtonsPadding));
			buildQuestCount();
			button.button.addClickEvent(delegate() { checkInTournamentAndFightConstrain(ScreenQuestSelect.showNew); });
			
			questsSpriteGo = button.sprite.gameObject;
		}

		// Shown only where the location allows robbery and the player has a clan. A clan id of 0
		// is treated as no clan, as in the clan button handler.
		if(location.RobberyEnabled && clan.Id != 0) {
			ButtonBuilder.setSimpleButtonParams(panel.gameObject, "battle", "a1_battle-icon", pos, delegate() { checkInTournamentAndFightConstrain(showRobberyScreen); });
		}
		// Кнопка Character
		if(gSize == GSize.G480) {
			// G480 opens ScreenCharacter, while the other layout opens ScreenCharacter2.
			ButtonBuilder.setButtonWithTextParams(panelGo, "a1_button-social-character", "a1_button-social-character",
				ScreenUtils.getPosition(UIWidget.Pivot.Top, new Vector3(-upButtonsPadding, bottomButtonsPadding)),
			delegate() { ScreenCharacter.Instance.show(_sm); }, headerFooterStyle, "Character", new Vector2(0, offsetLabel), true, 1);
		} else {
			button = ScreenUtils.addImageButton2Sprite(panelGo, "a1_button-social-character",  
			                                           "a1_button-social-background", "a1_button-social-background-selected",
				UIWidget.Pivot.Center, "a1_button-social-character", headerFooterStyle, "Character", true, UIWidget.Pivot.Top, new Vector3(0, offsetLabel, -1));
			button.sprite2.transform.localPosition = new Vector3(0, offsetY);
			
			ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Top, new Vector3(-upButtonsPadding, bottomButtonsPadding));
			
			button.button.addClickEvent(delegate() { ScreenCharacter2.Instance.show(ScreenManager.Instance); });
		}
		// Кнопка Shop
		if(gSize == GSize.G480) {
			// Добавляем кнопку Shop
			ButtonBuilder.Button shop = ButtonBuilder.setButtonWithTextParams(panelGo, "a1_button-social-shop", "a1_button-social-shop",
				ScreenUtils.getPosition(UIWidget.Pivot.Top, new Vector3(upButtonsPadding, bottomButtonsPadding)),
				delegate() { onShopPressed(); }, headerFooterStyle, "Shop", new Vector2(0, offsetLabel), true, 1);

			// Two separate checks can grey out the shop: school mode, and a location without a
			// shop. onShopPressed checks availability again on each click.
			checkForDisabling(shop);
			bool hasShop = ShopManager.Instance.isShopAvailable(ScreenParent.locationId);
			if(!hasShop) {
				disableUI(shop);
			}
			
			// Kept as the target of the shop compass arrow.
			shopSpriteGo = shop.sprite.gameObject;
		} else {
			button = ScreenUtils.addImageButton2Sprite(panelGo, "a1_button-social-shop",  
			                                           "a1_button-social-background", "a1_button-social-background-selected",
				UIWidget.Pivot.Center, "a1_button-social-shop", headerFooterStyle, "Shop", true, UIWidget.Pivot.Top, new Vector3(0, offsetLabel, -1));
			button.sprite2.transform.localPosition = new Vector3(0, offsetY);
			
			ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Top, new Vector3(upButtonsPadding, bottomButtonsPadding));
			
			button.button.addClickEvent(onShopPressed);
			checkForDisabling(button, button.label);
			bool hasShop = ShopManager.Instance.isShopAvailable(ScreenParent.locationId);
			if(!hasShop) {
				disableUI(button);
			}
			
			shopSpriteGo = button.sprite.gameObject;
		}
		
		// Кнопка Bank
		if(gSize == GSize.G480) {
			ButtonBuilder.Button bank = ButtonBuilder.setButtonWithTextParams(panelGo, "a1_button-social-bank", "a1_button-social-bank",
				ScreenUtils.getPosition(UIWidget.Pivot.Top, new Vector3(leftRightButtonsPadding, downButtonsPadding)),
			delegate() { ScreenBank.show(); }, headerFooterStyle, "Bank", new Vector2(0, offsetLabel), true, 1);

			// The bank is disabled only by the school check.
			checkForDisabling(bank);
		} else {
			button = ScreenUtils.addImageButton2Sprite(panelGo, "a1_button-social-bank",  
			                                           "a1_button-social-background", "a1_button-social-background-selected",
				UIWidget.Pivot.Center, "a1_button-social-bank", headerFooterStyle, "Bank", true, UIWidget.Pivot.Top, new Vector3(0, offsetLabel, -1));
			button.sprite2.transform.localPosition = new Vector3(0, offsetY);
			
			ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Top, new Vector3(leftRightButtonsPadding, downButtonsPadding));
			
			button.button.addClickEvent(ScreenBank.show);
			checkForDisabling(button, button.label);
		}
		//Hunter and Duels
		// Left Corner
		if(gSize == GSize.G480) {
			// Reassigned for the bottom corners. For G480 the hunter button sits at scaled (43,
			// 56) from the bottom left, with its label at (43, 9).
			leftRightButtonsPadding = ScaleUtils.scaledPosition(43);
			upButtonsPadding = ScaleUtils.scaledPosition(56);
			bottomButtonsPadding = ScaleUtils.scaledPosition(9);
		} else {
			leftRightButtonsPadding = ScaleUtils.scaledPosition(76);
			upButtonsPadding = ScaleUtils.scaledPosition(89);
			bottomButtonsPadding = ScaleUtils.scaledPosition(11);
		}
		
		GameObject go;
		go = ScreenUtils.addSprite(panelGo, "frame-bottom-left", "a1_frame-bottom-angle-left", UIWidget.Pivot.BottomLeft, 1).gameObject;
		ScreenUtils.setPosition(go, UIWidget.Pivot.BottomLeft);
		hunterButton = ScreenUtils.addImageButton2Sprite(panelGo, "button-bottom-hunter", "a1_button-fight-backround",
		                                                 "a1_button-fight-backround-selected", "a1_button-fight-hunter", Vector3.zero);
		
		hunterButton.sprite.depth = 2;
		hunterButton.sprite2.depth = 3;
		ScreenUtils.setPosition(hunterButton.gameObject, UIWidget.Pivot.BottomLeft, new Vector3(leftRightButtonsPadding, upButtonsPadding, 0));
		// The checks run in order: a null or empty monster list shows the empty-hunter dialog
		// first, then an active tournament blocks entry, and only after both does the hunter
		// screen open.
		hunterButton.button.addClickEvent(new EventDelegate.Callback(() => {
			List<PacketHunterBotItem> battleChallangers = LocationManager.Instance.getLocationMonsters(ScreenParent.locationId);
			if(battleChallangers == null || battleChallangers.Count == 0) {
				ScreenMsgBox.showEmptyHunterListDialog();
			} else if(UserState.Instance.Tournament != null) {
				ScreenMsgBox.showAlreadyInTournamentDialog();
			} else {
				ScreenHunterSelect.Instance.show(_sm);
			}
		}));
		
		label = ScreenUtils.addLabelLocalized(panelGo, "label-hunter", headerFooterStyle, "Hunter", UIWidget.Pivot.Center, 2);
		ScreenUtils.setPosition(label.gameObject, UIWidget.Pivot.BottomLeft, new Vector3(leftRightButtonsPadding, bottomButtonsPadding, 0));
		
		// Right Corner
		go = ScreenUtils.addSprite(panelGo, "frame-bottom-right", "a1_frame-bottom-angle-left", UIWidget.Pivot.BottomLeft, 1).gameObject;
		// Reuses the left-corner sprite. The rotation on the next line turns it for the right
		// corner.
		ScreenUtils.setPosition(go, UIWidget.Pivot.BottomRight);
		go.transform.localRotation = new Quaternion(0, 180, 0, 0);
		duelsButton = ScreenUtils.addImageButton2Sprite(panelGo, "button-bottom-duels", "a1_button-fight-backround",
		                                                "a1_button-fight-backround-selected", "a1_button-fight-duel", Vector3.zero);

		duelsButton.sprite.depth = 2;
		duelsButton.sprite2.depth = 3;
		ScreenUtils.setPosition(duelsButton.gameObject, UIWidget.Pivot.BottomRight, new Vector3(-leftRightButtonsPadding, upButtonsPadding, 0));
		duelsButton.button.addClickEvent(delegate() {
			ScreenDuels.show();
		});
		label = ScreenUtils.addLabelLocalized(panelGo, "label-duels", headerFooterStyle, "Duels", UIWidget.Pivot.Center, 2);
		ScreenUtils.setPosition(label.gameObject, UIWidget.Pivot.BottomRight, new Vector3(-leftRightButtonsPadding, bottomButtonsPadding, 0));
		// Only duels follow the school check. The hunter button has no such check.
		checkForDisabling(duelsButton, label);
		
		// Клан, чат и звездочки
		if(gSize == GSize.G480) {
			// Puts the four bottom buttons symmetric around the centre, at x = -186, -62, 62 and
			// 186 scaled for non-G480. bottomButtonsPadding is not reassigned here, so the labels
			// reuse the corner label offset of scaled 9 or 11.
			leftRightButtonsPadding = ScaleUtils.scaledPosition(114);
			upButtonsPadding = ScaleUtils.scaledPosition(38);
			downButtonsPadding = ScaleUtils.scaledPosition(44);
		} else {
			leftRightButtonsPadding = ScaleUtils.scaledPosition(186);
			upButtonsPadding = ScaleUtils.scaledPosition(62);
			downButtonsPadding = ScaleUtils.scaledPosition(43);
		}
		
		// Clans
		button = ScreenUtils.addImageButton2Sprite(panelGo, "button-bottom-clans", "a1_button-1",
		                                           "a1_button-selected", "a1_button-clans", Vector3.zero);

		button.sprite.depth = 2;
		button.sprite2.depth = 3;
		
		ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Bottom, new Vector3(-leftRightButtonsPadding, downButtonsPadding));
		
		label = ScreenUtils.addLabelLocalized(panelGo, "label-clans", headerFooterStyle, "Clan", UIWidget.Pivot.Center);
		ScreenUtils.setPosition(label.gameObject, UIWidget.Pivot.Bottom, new Vector3(-leftRightButtonsPadding, bottomButtonsPadding, -1));

		// The handler reads clan.Id when clicked, so joining or leaving a clan after the build is
		// still taken into account.
		button.button.addClickEvent(()=> {
			if(clan.Id == 0) {
				ScreenClanNotExist.Instance.show(_sm);
			} else {
				ScreenClan.show();
			}
		});
		
		// Disabled when the clan feature is off, whatever the school state.
		if(!clan.isClansEnabled()) {
			disable(button, label);
		}
		
		// Social
		button = ScreenUtils.addImageButton2Sprite(panelGo, "button-bottom-friends", "a1_button-1",
		                                           "a1_button-selected", "a1_button-friends", Vector3.zero);

		button.sprite.depth = 2;
		button.sprite2.depth = 3;
		
		ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Bottom, new Vector3(-upButtonsPadding, downButtonsPadding));
		button.button.addClickEvent(ScreenMail.showFriends);
		label = ScreenUtils.addLabelLocalized(panelGo, "label-friends", headerFooterStyle, "Friends", UIWidget.Pivot.Center);
		ScreenUtils.setPosition(label.gameObject, UIWidget.Pivot.Bottom, new Vector3(-upButtonsPadding, bottomButtonsPadding, -1));
		checkForDisabling(button, label);
		
		// Chat
		button = ScreenUtils.addImageButton2Sprite(panelGo, "button-bottom-chat", "a1_button-1",
		                                           "a1_button-selected", "a1_button-chat", Vector3.zero);

		button.sprite.depth = 2;
		button.sprite2.depth = 3;
		
		ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Bottom, new Vector3(upButtonsPadding, downButtonsPadding, 0));
		// The badge is counted only at build time. For example, 12 shows "9+", 3 shows "3" and 0
		// adds no badge.
		int messageCount = UserState.Instance.SumMessageCount();
		if(messageCount > 0) {
			string messageText = (messageCount > 9) ? "9+" : messageCount.ToString();
			ScreenUtils.addMessageIcon(panelGo, button.sprite.gameObject, Vector2.zero, UIAnchor.Side.TopRight, headerFooterStyle, messageText);
		}
		button.button.addClickEvent(ScreenChat.showCommon);
		
		label = ScreenUtils.addLabelLocalized(panelGo, "label-chat", headerFooterStyle, "Chat", UIWidget.Pivot.Center);
		ScreenUtils.setPosition(label.gameObject, UIWidget.Pivot.Bottom, new Vector3(upButtonsPadding, bottomButtonsPadding, -1));
		
		//Raiting
		button = ScreenUtils.addImageButton2Sprite(panelGo, "button-bottom-raiting", "a1_button-1",
		                                           "a1_button-selected", "a1_button-rating", Vector3.zero);

		button.sprite.depth = 2;
		button.sprite2.depth = 3;
		
		ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Bottom, new Vector3(leftRightButtonsPadding, downButtonsPadding, 0));
		button.button.addClickEvent(ScreenTop.show);
		
		label = ScreenUtils.addLabelLocalized(panelGo, "label-rating", headerFooterStyle, "Raiting", UIWidget.Pivot.Center);
		ScreenUtils.setPosition(label.gameObject, UIWidget.Pivot.Bottom, new Vector3(leftRightButtonsPadding, bottomButtonsPadding, -1));

		// Must come last, because it reads hunterButton, duelsButton, questsSpriteGo and
		// shopSpriteGo.
		updateCompassPointers();
	}
	
	/// <summary>
	/// Destroys the previous arrows first, then adds the transition objects from
	/// locationDataControl and at most one arrow for each of the four pointer types. For example,
	/// pointers [MOB, MOB, QUEST] give a hunter arrow and a quest arrow. It needs a built panel,
	/// because locationDataControl is used without a null check.
	/// </summary>
	public void updateCompassPointers() {
		if(compassArrows == null) {
			compassArrows = new List<GameObject>();
		} else {
			foreach(GameObject arrow in compassArrows) {
				NGUITools.Destroy(arrow);
			}
			compassArrows.Clear();
		}
		
		Location location = LocationManager.Instance.getLocation(ScreenParent.locationId);
		List<GameObject> gos = locationDataControl.showTransitions(ScreenManager.Instance, location);
		if(gos != null && gos.Count > 0) {
			compassArrows.AddRange(gos);
		}
		
		List<PacketCompassPointer> pointers = Compass.Instance.getPointers(ScreenParent.locationId);
		if(pointers != null) {
			bool mobAdded = false;
			bool duelAdded = false;
			bool questAdded = false;
			bool shopAdded = false;
			foreach(PacketCompassPointer pointer in pointers) {
				GameObject compassPointerGo = null;
				// Any pointer type without a case here adds no arrow.
				switch(pointer.type) {
					case PacketCompassPointer.Type.MOB:
						if(!mobAdded) {
							compassPointerGo = CompassArrow.HUNTER.point(hunterButton.gameObject, hunterButton.sprite.gameObject);
							mobAdded = true;
						}
						break;
					case PacketCompassPointer.Type.DUELS:
						if(!duelAdded) {
							compassPointerGo = CompassArrow.DUELS.point(duelsButton.gameObject, duelsButton.sprite.gameObject);
							duelAdded = true;
						}
						break;
					case PacketCompassPointer.Type.QUEST:
						if(!questAdded) {
							// The quest arrow uses the sprite's parent as its anchor, and the shop
							// case does the same. Both need create to have set these fields.
							compassPointerGo = CompassArrow.PERS.point(questsSpriteGo.transform.parent.gameObject, questsSpriteGo);
							questAdded = true;
						}
						break;
					case PacketCompassPointer.Type.SHOP:
						if(!shopAdded) {
							compassPointerGo = CompassArrow.PERS.point(shopSpriteGo.transform.parent.gameObject, shopSpriteGo);
							shopAdded = true;
						}
						break;
				}
				if(compassPointerGo != null) {
					compassArrows.Add(compassPointerGo);
				}
			}
		}
	}
	
	
	/// <summary>
	/// Counts available quests for this location only, and started plus ended quests with no
	/// location filter. The first line of the label holds the available count in yellow and the
	/// second line holds the other count in green, using NGUI colour tags. For example, 2 available
	/// and 0 other give "[F2CE3D]2[-]" and a newline, with the quest0 sprite. When both counts are
	/// 0 the text is empty and the plain sprite is used.
	/// </summary>
	public void buildQuestCount() {
		int availableQuestCount = UserState.Instance.getQuestsCount(Quest.State.AVAILABLE, ScreenParent.locationId);
		Quest.State[] questStates = new Quest.State[] {Quest.State.STARTED, Quest.State.ENDED};
		int otherQuestCount = UserState.Instance.getQuestsCount(questStates);
		StringBuilder text = new StringBuilder();
		string newCountSprite;
		if(availableQuestCount + otherQuestCount > 0) {
			newCountSprite = "a1_button-social-quest0";
			if(availableQuestCount > 0) {
				text.Append("[F2CE3D]").Append(availableQuestCount).Append("[-]");
			}
			text.Append("\n");
			if(otherQuestCount > 0) {
				text.Append("[81d071]").Append(otherQuestCount).Append("[-]");
			} else {
				text.Append(string.Empty);
			}
		} else {
			newCountSprite = "a1_button-social-quest";
		}
		
		int questCounterPadding;
		// Picks the layout by whether button480 is null. G480 swaps the main sprite and puts the
		// counter at scaled 8, while the other layout swaps the icon sprite2 and uses scaled 28.
		if(button480 == null) {
			questCounterPadding = ScaleUtils.scaledPosition(28);
			questButton800.sprite2.spriteName = newCountSprite;
		} else {
			questCounterPadding = ScaleUtils.scaledPosition(8);
			button480.sprite.spriteName = newCountSprite;
		}
		
		GameObject go = ((button480 == null) ? questButton800.gameObject : button480.target);
		UILabel[] labels = go.GetComponentsInChildren<UILabel>();
		UILabel countLabel = null;
		// Finds the label by the name "questCount", so repeated calls update one label instead of
		// adding new ones; the first match is used.
		for(int i = 0; i < labels.Length; i++) {
			if(labels[i].name.Equals("questCount")) {
				countLabel = labels[i];
				break;
			}
		}
		
		if(countLabel == null) {
			countLabel = ScreenUtils.addLabel(go, "questCount", questStyle, text.ToString(), UIWidget.Pivot.Center, 3);
			countLabel.transform.localPosition = new Vector3(0, questCounterPadding, 0);
		} else {
			countLabel.text = text.ToString();
		}
	}
	
	/// <summary>
	/// There are two overloads for the two button kinds. Both act only in school mode.
	/// </summary>
	private void checkForDisabling(ImageButton2Control button, UILabel label) {
		if(UserState.Instance.isSchool()) {
			disable(button, label);
		}
	}
	
	private void checkForDisabling(ButtonBuilder.Button button) {
		if(UserState.Instance.isSchool()) {
			button.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
		}
	}
	
	/// <summary>
	/// Checks availability on each click and then opens the shop screen that matches the screen
	/// size.
	/// </summary>
	private void onShopPressed() {
		if(ShopManager.Instance.isShopAvailable(ScreenParent.locationId)) {
			if(ScreenManager.Instance.gSize == GSize.G480) {
				ScreenShop.Instance.show(ScreenManager.Instance);
			} else {
				ScreenShop2.Instance.show(ScreenManager.Instance);
			}
		} else {
			ScreenMsgBox.showShopUnavailableDialog();
		}
	}
	
	public void setLocationName(string _locationName) {
		locationName = _locationName;
	}
	
	public string getLocationName() {
		return locationName;
	}
	
	/// <summary>
	/// Every loaded id is recorded. Only the requested one reopens the screen, and resetting to -1
	/// keeps later loads of the same id from reopening it again.
	/// </summary>
	public void locationLoaded(int locationId) {
		loadedLocationIds.Add(locationId);
		if(locationId == requestedLocationId) {
			requestedLocationId = -1;
			
			show(ScreenManager.Instance);
			screenUnDark();
		}
	}

	public bool isLocationLoaded(int locationId) {
		return loadedLocationIds.Contains(locationId);
	}

	/// <summary>
	/// -1 means no pending request. A new call replaces any earlier id.
	/// </summary>
	public void setRequestedLocationId(int locationId) {
		requestedLocationId = locationId;
	}
	
	public void setBrokenThings(List<PacketThing> brokenThings) {
		this.brokenThings = brokenThings;
	}
	
	public void setfirstDefeat(bool firstDefeat) {
		this.firstDefeat = firstDefeat;
	}
	
	private void showRobberyScreen() {
		ScreenClanRobbery.Instance.show(ScreenManager.Instance);
	}
	
	/// <summary>
	/// Refreshes only when the id is the current location, this screen is on top and the panel
	/// exists. updateCompassPointers needs all three.
	/// </summary>
	public static void tryUpdateCompassPointers(int locationId) {
		if(locationId == ScreenParent.locationId && ScreenManager.Instance.getCurrentScreen() == Instance && Instance.locationDataControl != null) {
			Instance.updateCompassPointers();
		}
	}
	
	/// <summary>
	/// Uses the same three conditions as tryUpdateCompassPointers, so buildQuestCount runs only
	/// while the quest button fields belong to a built panel.
	/// </summary>
	public static void tryUpdateQuestCounts(int locationId) {
		if(locationId == ScreenParent.locationId && ScreenManager.Instance.getCurrentScreen() == Instance && Instance.locationDataControl != null) {
			Instance.buildQuestCount();
		}
	}
}
