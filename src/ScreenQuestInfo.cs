/*
 * Shows one quest as a dialog with its title, a scrollable caption and one or two answer buttons,
 * and reports the chosen button to the server. The static show(Quest) stores the quest on the
 * shared instance before the instance show runs. The instance show picks styles for the screen
 * size and builds the layout through create, addContent and createControl. The buttons and the
 * back key all route into buttonPressed, which sends the quest action and then, by quest state,
 * opens the location screen or returns to the previous screen. removeQuest is public and static,
 * so it runs without this screen open; it clears compass pointers and may pick a new current
 * quest.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenQuestInfo : ScreenParent {
	/// <summary>
	/// Name of the clip that hide stops; nothing in this class starts it.
	/// </summary>
	public const string AUDIO_NAME = "mobattle_vo_01";

	private ScrollView view;
	private Quest quest;
	/// <summary>
	/// Set by create only while it is still null, so showing the screen again for a quest giver
	/// reuses the existing scene object.
	/// </summary>
	ScreenQuestInfoScene sceneObject = null;

	/// <summary>
	/// Single shared instance; the quest and the styles stored on it carry over from one showing to
	/// the next.
	/// </summary>
	private static readonly ScreenQuestInfo _instance = new ScreenQuestInfo();
	private Style buttonStyle;
	private Style titleStyle;
	private Style titleStyle1;
	private Style textStyle;

	public  ScreenQuestInfo() : base() {
	}
	
	public static ScreenQuestInfo Instance {
		get { return _instance;}
	}
	
	public override void show(ScreenManager _sm) {
		this.screenName = Localization.Get ("screenNameQuests");
		ScreenParent.screenUnlock();
		base.show (_sm);
		// G480 gets the smaller fonts; every other GSize gets the larger set, whose text style
		// also takes an extra offset vector.
		if (_sm.gSize == GSize.G480) {
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			titleStyle = StyleFactory.valueOf(FontManager.Instance.LehmannC.font, 16, "FFC900", UILabel.Effect.Outline, NGUIText.ParseColor("322B1F", 0), Vector2.one);
			textStyle = StyleFactory.valueOf(FontManager.Instance.LehmannC.font, 14, "000000");
		} else {
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			titleStyle = StyleFactory.valueOf(FontManager.Instance.LehmannC.font, 24, "FFC900", UILabel.Effect.Outline, NGUIText.ParseColor("322B1F", 0), Vector2.one);
			textStyle = StyleFactory.valueOf(FontManager.Instance.LehmannC.font, 18, "000000", UILabel.Effect.None, Color.black, Vector2.one, new Vector2(0, 5f ));
		}
		// Styles must be assigned before create, because the labels and buttons built there read
		// them.
		create (_sm);
	}
	
	/// <summary>
	/// Also hides the quest message box, so that box does not stay over the next screen.
	/// </summary>
	public override void hide (ScreenManager sm) {
		base.hide (sm);

		Audio.Stop (AUDIO_NAME);
		if (sceneObject != null) {
			SceneObject.destroy ();
		}
		ScreenMsgBox.Instance.hide (ScreenMsgBox.QUEST_SCREEN);
	}

	/// <summary>
	/// The quest must be stored first, because create, onBackPressed and the click handlers all
	/// read this.quest.
	/// </summary>
	public static void show(Quest quest) {
		Instance.quest = quest;
		Instance.show(ScreenManager.Instance);
	}

	/// <summary>
	/// Back presses the last button. With two buttons that is index 1 (the no button); with one
	/// button it is index 0, so back acts like yes.
	/// </summary>
	public override void onBackPressed () {
		if (quest.isBackDisabled()) {
			ScreenExitDialogBox.Instance.show (ScreenManager.Instance);
		} else {	
			buttonPressed(quest.getNumButtons() - 1);
		}
	}

	private void create(ScreenManager _sm) {
		UIPanel panelRoot = _sm._panel;
		GSize gSize = _sm.gSize;
		Vector4 dialogOffset;
		Vector4 yesButton;
		Vector4 view;
		int topOffset;
		// Offsets are in base units scaled by ScaleUtils. The view vector is the same for both
		// sizes.
		if (gSize == GSize.G480) {
			topOffset = ScaleUtils.scaledPosition(200);
			dialogOffset = ScaleUtils.scaledVector(new Vector4(0, 200, 55, -5));
			yesButton = ScaleUtils.scaledVector(new Vector4(0, 200, -55, -20));
			view = ScaleUtils.scaledVector (new Vector4(-30, 40, 30, -40));
		} else {
			topOffset = ScaleUtils.scaledPosition(320);
			dialogOffset = ScaleUtils.scaledVector(new Vector4(0, 355, 85, -20));
			yesButton = ScaleUtils.scaledVector(new Vector4(0, 388, -80, -30));
			view = ScaleUtils.scaledVector (new Vector4(-30, 40, 30, -40));
		}
		UIPanel root = ScreenUtils.addPanel(panelRoot.gameObject, "panel", -1);
		this.panelScreen = root;
		UILabel title = ScreenUtils.addLabel(root.gameObject, "item", this.titleStyle, FormatUtils.hyper(this.quest.name, "81d071"), UIWidget.Pivot.Bottom, topOffset, 2, 1);
		// The title's left, bottom and right edges follow the root panel. Its bottom offset
		// subtracts the label's own height, so the text rises as it grows.
		AnchorsUtils.ResetAndUpdate(
			AnchorsUtils.anchor(
				AnchorsUtils.anchor(
					AnchorsUtils.anchor(
						title, title.leftAnchor, root.transform, 0, yesButton.y
				), title.bottomAnchor, root.transform, 1, yesButton.z - title.localSize.y
			), title.rightAnchor, root.transform, 1, yesButton.w
		));


		UISprite DialogSprite = ScreenUtils.addSlicedSprite(root.gameObject, "a1_bg", "a4_roll", 2, 2, UIWidget.Pivot.Center, 1);
		UISprite dialog = DialogSprite;
		// The dialog's top edge hangs from the title's transform, so the scroll area sits under
		// the title and moves with it.
		AnchorsUtils.ResetAndUpdate(
			AnchorsUtils.anchor(
				AnchorsUtils.anchor(
					AnchorsUtils.anchor(
						AnchorsUtils.anchor(
							dialog,
							dialog.leftAnchor,
								root.transform, 0, dialogOffset.y
						),
						dialog.rightAnchor, root.transform, 1, dialogOffset.w
					),
					dialog.bottomAnchor, root.transform, 0, dialogOffset.z
				),
				dialog.topAnchor, title.transform, 0, dialogOffset.x
			)
		);

		NGUITools.AddWidgetCollider(dialog.gameObject);
		this.view = ScreenUtils.addScrollView(root.gameObject, dialog.transform, view, 1, 1, UITable.Direction.Down, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Right);

		// The caption must exist before reposition so the table lays it out. createControl runs
		// afterwards and reads the scroll panel's clip region.
		addContent ();
		this.view.reposition ();

		createControl (root.gameObject, gSize, dialog.gameObject);

		// A questQiver of -1 means no scene object is created.
		if (quest.questQiver > -1 && sceneObject == null) {
			sceneObject = ScreenQuestInfoScene.create (quest.questQiver);
		}
	}
	
	private void addContent() {
		// The caption's width is the scroll panel's clip width (finalClipRegion.z). Registering it
		// for drag lets the user scroll by dragging the text.
		UILabel caption = ScreenUtils.addLabel(view.table.gameObject, "caption", textStyle, FormatUtils.hyper(this.quest.getCaption()), UIWidget.Pivot.BottomLeft, (int) view.panel.finalClipRegion.z, 0, 1);
		view.addDragScrollView (caption.gameObject);
	}
	
	private void createControl(GameObject _parent, GSize gSize, GameObject anchor) {
		Vector4 yesButton;
		Vector4 noButton;
		Vector4 single;
		if (gSize == GSize.G480) {
			single = ScaleUtils.scaledVector(new Vector4(5, -82, -35, 82));
			// The two-button rectangles are built from half the clip width and meet at the
			// dialog's centre. The single rectangle uses fixed scaled offsets of ±82 instead.
			yesButton = new Vector4(ScaleUtils.scaledPosition(5), -view.panel.finalClipRegion.z / 2, -ScaleUtils.scaledPosition(35), 0);
			noButton = new Vector4(ScaleUtils.scaledPosition(5), 0, -ScaleUtils.scaledPosition(35), view.panel.finalClipRegion.z / 2);
		} else {
			single = ScaleUtils.scaledVector(new Vector4(5, -82, -55, 82));
			yesButton = new Vector4(ScaleUtils.scaledPosition(5), -view.panel.finalClipRegion.z / 2, -ScaleUtils.scaledPosition(55), 0);
			noButton = new Vector4(ScaleUtils.scaledPosition(5), 0, -ScaleUtils.scaledPosition(55), view.panel.finalClipRegion.z / 2);
		}

		// The no button exists only when the quest has more than one button. It always sends index
		// 1.
		if (quest.getNumButtons() > 1) {
			ImageButtonControl no = addButton (_parent, "a1_quest-no" );
			AnchorsUtils.unified(no.uisprite, anchor.transform, noButton, new Vector4(0, .5f, 0, .5f));
			no.button.addClickEvent(delegate {
				buttonPressed(1);
			});
		}
		
		// The yes button is always created and always sends index 0. Its rectangle depends on
		// whether a no button shares the row.
		ImageButtonControl yes = addButton (_parent, "a1_quest-yes" );
		if (quest.getNumButtons() > 1) {
			AnchorsUtils.unified(yes.uisprite, anchor.transform, yesButton, new Vector4(0, .5f, 0, .5f));
		} else {
			AnchorsUtils.unified(yes.uisprite, anchor.transform, single, new Vector4(0, .5f, 0, .5f));
		}
		yes.button.addClickEvent (delegate {
			buttonPressed (0);
		});
	}
	
	private void buttonPressed (int index) {
		// The action goes to the server first, for every index and state, before any local change.
		NetworkManagerAsync.instance.sendQuestAction(quest.id, index, locationId);
		// Accepting an available quest makes it the compass quest, opens the location screen and
		// may lock it. It then queues the non-blank started caption as a local box with one Ok
		// button.
		if (quest.state == Quest.State.AVAILABLE && index == 0) {
			Compass.Instance.CurrentQuest = quest;
			ScreenLocation.Instance.show(ScreenManager.Instance);
			if (quest.block) {
				ScreenParent.screenLock (ScreenManager.Instance);
			}
			if (quest.getCaptionStarted ().Trim ().Length != 0) {
				PacketMsgBox msgBox = new PacketMsgBox();
				msgBox.text = quest.getCaptionStarted ();
				msgBox.buttonsIds = new int[] { 1 };
				msgBox.buttonsLabels = new string[]{ "Ok" };
				msgBox.local = true;
				msgBox.block = quest.block;
				ScreenMsgBox.Instance.addMsgBox (msgBox);
			}
		} else if (quest.state == Quest.State.ENDED && index == 0) {
			// The state is set to REMOVED before removeQuest, so the quest no longer reads as KILL
			// when removeQuest checks for the close message.
			quest.state = Quest.State.REMOVED;
			removeQuest(quest.id);
			if (quest.blockFinish) {
				ScreenParent.screenLock (ScreenManager.Instance);
			}
			ScreenLocation.Instance.show(ScreenManager.Instance);
		} else if (quest.state == Quest.State.JUST_NOW && index == 0) {
			ScreenManager.Instance.showPreviousScreen();
			if (quest.block) {
				ScreenParent.screenLock (ScreenManager.Instance);
			}
			if (quest.getCaptionStarted ().Trim ().Length != 0) {
				PacketMsgBox msgBox = new PacketMsgBox();
				msgBox.text = quest.getCaptionStarted ();
				msgBox.buttonsIds = new int[] { 1 };
				msgBox.buttonsLabels = new string[]{ "Ok" };
				msgBox.local = true;
				msgBox.block = quest.block;
				ScreenMsgBox.Instance.addMsgBox (msgBox);
			}
		} else {
			ScreenManager.Instance.showPreviousScreen();
		}
	}

	/// <summary>
	/// Returns true when a compass pointer was removed or when the removed quest was the compass
	/// quest. In the second case the compass gets the first started quest after sorting, or null
	/// when none is started, and the location's pointers and counts are refreshed.
	/// </summary>
	public static bool removeQuest (int questId) {
		bool updated = Compass.Instance.removePointers(locationId, questId);
		Quest compQuest = Compass.Instance.CurrentQuest;
		if (compQuest != null) {
			if (questId == compQuest.id) {
				List<Quest> quests = UserState.Instance.getQuests(Quest.State.STARTED, locationId);
				if (quests.Count > 0) {
					quests.Sort(Quest.descAccessComparision);
					Compass.Instance.CurrentQuest = quests[0];
				} else {
					Compass.Instance.CurrentQuest = null;
				}
				ScreenLocation.tryUpdateCompassPointers(locationId);
				ScreenLocation.tryUpdateQuestCounts(locationId);
				updated = true;
			}
		}
		Quest removed = UserState.Instance.getQuest(questId);
		// The close message is queued only when the quest has endMsg set, a non-blank msgClose and
		// is not KILL. The box is flagged notFight and blocks if blockFinish is set.
		if (removed.endMsg && removed.msgClose.Trim () != string.Empty && removed.state != Quest.State.KILL) {
			PacketMsgBox msgBox = new PacketMsgBox();
			msgBox.text = removed.msgClose;
			msgBox.buttonsIds = new int[] { 1 };
			msgBox.buttonsLabels = new string[]{ "Ok" };
			msgBox.local = true;
			msgBox.notFight = true;
			msgBox.block = removed.blockFinish;
			ScreenMsgBox.Instance.addMsgBox (msgBox);
		}
		if (updated) {
			// The analytics event fires only for the three listed quest ids, and only when
			// something was updated.
			if (questId == 5 || questId == 103 || questId == 1247)
				HardwareWrapper.sendGAEvent ("School", "Quest Finished", removed.name);
		}
		return updated;
	}

	/// <summary>
	/// Builds a sliced, scaled button with no label. The named sprite is added on top as an icon
	/// child of the button's sprite.
	/// </summary>
	private ImageButtonControl addButton(GameObject parent, string spriteName) {
		ImageButtonControl yes = ScreenUtils.addImageSlicedButton(parent, spriteName, "a1_button-scale",
			"a1_button-scale-selected",2, 2, buttonStyle, null, UIWidget.Pivot.Center, Vector3.zero);
		ScreenUtils.addSprite(yes.uisprite.gameObject, "item", spriteName, UIWidget.Pivot.Center, 1);
		return yes;
	}
}
