/*
 * Lists the player's quests for the current location in three tabs: available, current (ended plus
 * started) and old. Tapping a quest opens ScreenQuestInfo. refresh rebuilds the three lists from
 * UserState, moves quests with a compass pointer to the front and then calls create. create builds
 * the panel and chooses which tab to show, and the tab toggles call showQuests, which rebuilds the
 * scroll grid from tabQuests. tabActive survives between showings, so the last open tab returns
 * unless showNew resets it to -1.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public class ScreenQuestSelect : ScreenParent {
	private const int NUM_TABS = 3;
	private static readonly ScreenQuestSelect _instance = new ScreenQuestSelect();
	/// <summary>
	/// Localization keys for the empty-list text, indexed by tab: 0 available, 1 current, 2 old.
	/// </summary>
	private static readonly string[] EMPTY_IDS = new string[]{ "empty_available_quests", "empty_current_quests", "empty_old_quests" };
	private ScrollView view;
	
	private List<Quest> availableQuests;
	private List<Quest> currentQuests;
	private List<Quest> oldQuests;
	/// <summary>
	/// True when the location has at least one ended quest. It makes create open the current tab.
	/// </summary>
	private bool hasEnded = false;
	private UILabel emptyLabel;
	/// <summary>
	/// Holds the three tab lists in tab order; showQuests indexes it with the tab number, so the
	/// order must match EMPTY_IDS.
	/// </summary>
	private List<Quest>[] tabQuests;
	private List<int> compassQuestIds;
	/// <summary>
	/// -1 means no tab was chosen, so create picks one by rule.
	/// </summary>
	private int tabActive = -1;
	private Style tabsStyle;
	private Style contentStyle;

	public  ScreenQuestSelect() : base() {
	}
	
	public static ScreenQuestSelect Instance {
		get { return _instance;}
	}
	
	public override void show(ScreenManager _sm) {
		this.screenName = Localization.Get ("screenNameQuests");

		base.show (_sm);
		if (_sm.gSize == GSize.G480) {
			tabsStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			contentStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "E6C045", UILabel.Effect.Outline, Color.black, Vector2.one);
		} else {
			tabsStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			contentStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "E6C045", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		// refresh runs after the styles are set, because create and the tabs read them.
		refresh (_sm);
	}
	
	public static void showNew() {
		Instance.tabActive = -1;
		Instance.show(ScreenManager.Instance);
	}

	/// <summary>
	/// The current tab lists ended quests first, newest access first. Started quests follow; their
	/// first entry keeps its place and the rest are ordered by Quest.StoryComparer.
	/// </summary>
	public override void refresh(ScreenManager sm) {
		UserState user = UserState.Instance;
		compassQuestIds = Compass.Instance.getPointerIdsByType (locationId, PacketCompassPointer.Type.QUEST);
		availableQuests = user.getQuests(Quest.State.AVAILABLE, locationId);
		upCompassQuests (availableQuests);

		List<Quest> ended = user.getQuests(Quest.State.ENDED, locationId);
		hasEnded = ended.Count > 0;
		ended.Sort(Quest.descAccessComparision);
		currentQuests = new List<Quest>(ended);
		
		List<Quest> started = user.getQuests(Quest.State.STARTED, locationId, true);
		started.Sort(Quest.descAccessComparision);
		if (started.Count > 1) {
			// Sorting from index 1 keeps the first entry of the access-time sort at the head of
			// the started block.
			started.Sort(1, started.Count -1, new Quest.StoryComparer());
		}

		currentQuests.AddRange(started);
		upCompassQuests (currentQuests);
		oldQuests = user.getQuests(Quest.State.OLD, locationId, true);
		tabQuests = new List<Quest>[] {availableQuests, currentQuests, oldQuests};
		create(sm);
	}

	/// <summary>
	/// Moves each quest with a compass pointer to index 0. RemoveAt then Insert leaves later items
	/// in place, so the loop sees each one once. Example: [A, B*, C, D*] becomes [B, A, C, D] and
	/// then [D, B, A, C], so the later match ends up first.
	/// </summary>
	private void upCompassQuests (List<Quest> quests) {
		for(int i = 0; i < quests.Count();i++) {
			Quest q = quests [i];
			if (compassQuestIds.Contains (q.id)) {
				quests.RemoveAt (i);
				quests.Insert (0, q);
			}
		}
	}
	
	/// <summary>
	/// Clears the lists and drops tabQuests. refresh must run before showQuests is used again.
	/// </summary>
	public override void hide (ScreenManager sm) {
		base.hide (sm);
		availableQuests.Clear ();
		currentQuests.Clear ();
		oldQuests.Clear();
		tabQuests = null;
	}
	
	private void create(ScreenManager _sm) {
		UIPanel panelRoot = _sm._panel;
		GSize gSize = _sm.gSize;
		int spacing;
		Vector4 dialog;
		// G720 and the remaining sizes use identical values.
		if (gSize == GSize.G480) {
			dialog = ScaleUtils.scaledVector(new Vector4(-79, 15, 25, -15));
			spacing = ScaleUtils.scaledPosition(37);
		} else if (gSize == GSize.G720) {
			dialog = ScaleUtils.scaledVector(new Vector4(-116, 30, 40, -30));
			spacing = ScaleUtils.scaledPosition(58);
		} else {
			dialog = ScaleUtils.scaledVector(new Vector4(-116, 30, 40, -30));
			spacing = ScaleUtils.scaledPosition(58);
		}

		UIPanel root = ScreenUtils.addPanel(panelRoot.gameObject, "questPanel", -1);
		this.panelScreen = root;
		UISprite DialogSprite = ScreenUtils.addSlicedSprite(root.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
		UISprite dialogSprite = DialogSprite;
		AnchorsUtils.unified(dialogSprite, root.transform, dialog);
		NGUITools.AddWidgetCollider (DialogSprite.gameObject);
		this.view = ScreenUtils.addScrollView(root.gameObject, DialogSprite.transform, new Vector4(- ScreenUtils.topLeft.y, 0), 1, dialogSprite.width,
			spacing, 1, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom,
				UIAnchor.Side.Left);
		// The empty label is created once, blank, and showQuests sets its text and visibility.
		this.emptyLabel = ScreenUtils.addLabel (DialogSprite.gameObject, "empty", contentStyle, string.Empty, UIWidget.Pivot.Center, dialogSprite.width, 0, 2);
		// Tab choice: the remembered tab; otherwise current if any quest has ended; otherwise
		// current, then old, if either holds a compass quest; otherwise available.
		if (tabActive > -1) {
			showQuests(tabActive);
		} else if (hasEnded) {
			showQuests(1);
		} else {
			bool existOldPointers = contains (oldQuests, compassQuestIds);
			bool existCurrentPointers = contains(currentQuests, compassQuestIds);
			if (existCurrentPointers) {
				showQuests(1);
			} else if (existOldPointers) {
				showQuests(2);
			} else {
				showQuests(0);
			}
		}
		createTabs(root.gameObject, DialogSprite.gameObject, gSize, dialogSprite.width);
	}
	
	private bool contains (List<Quest> quests, List<int> compassQuestIds) {
		foreach (Quest q in quests) {
			if (compassQuestIds.Contains(q.id)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Builds three tabs, each a third of the dialog width. Example: w = 600 gives 200-wide tabs at
	/// x = -200, 0 and 200. Each caption carries its list's count.
	/// </summary>
	private void createTabs(GameObject _parent, GameObject _anchor, GSize gSize, int w) {

		GameObject tabs = NGUITools.AddChild(_parent);
		tabs.name = "tabs";
		int yOffset;
		int height;
		if (gSize == GSize.G480) {
			height = ScaleUtils.scaledPosition(26);
			yOffset = -ScaleUtils.scaledPosition(67);
		} else if (gSize == GSize.G720) {
			height = ScaleUtils.scaledPosition(40);
			yOffset = -ScaleUtils.scaledPosition(97);
		} else {
			height = ScaleUtils.scaledPosition(40);
			yOffset = -ScaleUtils.scaledPosition(97);
		}
		int offset = w / 3;
		w /= 3;

		string caption = FormatUtils.localizeCountPostfix ("available_quests", availableQuests.Count);
		TabControl leftTab = ScreenUtils.addTab(tabs, "TAB-1", 1, caption, false, this.tabsStyle, "a1_inset-1",
		                                     "a1_inset-1-selected", w, height, this.tabActive == 0);
		ScreenUtils.addSound (leftTab.gameObject, "tab_select");
		leftTab.gameObject.transform.localPosition = new Vector3(-offset, yOffset);
		TabControl cur = leftTab;
		EventDelegate.Add(cur.toggle.onChange, delegate {
			// The check skips the toggle-off event and a click on the tab that is already open, so
			// the grid is not rebuilt for nothing.
			if (UIToggle.current == cur.toggle && cur.toggle.value && tabActive != 0) {
				showQuests(0);
			}
		});
		caption = FormatUtils.localizeCountPostfix ("current_quests", currentQuests.Count);
		leftTab = ScreenUtils.addTab(tabs, "TAB-2", 1, caption, false, this.tabsStyle, "a1_inset-1",
		                          "a1_inset-1-selected", w, height, this.tabActive == 1);
		ScreenUtils.addSound (leftTab.gameObject, "tab_select");
		leftTab.gameObject.transform.localPosition = new Vector3(0, yOffset);
		// A separate variable is captured for each tab, because leftTab is reassigned and a
		// delegate capturing it would see only the last tab.
		TabControl cur1 = leftTab;
		EventDelegate.Add(leftTab.toggle.onChange, delegate {
			if (UIToggle.current == cur1.toggle && cur1.toggle.value && tabActive != 1) {
				showQuests(1);
			}
		});
		caption = FormatUtils.localizeCountPostfix("old_quests", oldQuests.Count);
		leftTab = ScreenUtils.addTab(tabs, "TAB-3", 1, caption, false, this.tabsStyle, "a1_inset-1",
		                           "a1_inset-1-selected", w, height, this.tabActive == 2);
		ScreenUtils.addSound (leftTab.gameObject, "tab_select");
		leftTab.gameObject.transform.localPosition = new Vector3(offset, yOffset);
		TabControl cur2 = leftTab;
		EventDelegate.Add(leftTab.toggle.onChange, delegate {
			if (UIToggle.current == cur2.toggle && cur2.toggle.value && tabActive != 2) {
				showQuests(2);
			}
		});
	}
	
	private void addContent(GSize gSize, List<Quest> quests) {
		int offset;
		int x;
		int size;
		if (gSize == GSize.G480) {
			offset = -ScaleUtils.scaledPosition(210);
			x = -ScaleUtils.scaledPosition(220);
			size = ScaleUtils.scaledPosition(52);
		} else {
			offset = -ScaleUtils.scaledPosition(330);
			x = -ScaleUtils.scaledPosition(345);
			size = ScaleUtils.scaledPosition(52);
		}
		addContent(quests, offset, x, size);
	}
	
	/// <summary>
	/// Each quest becomes a full-cell button in the grid. After adding them all, reposition lays
	/// the grid out once.
	/// </summary>
	private void addContent(List<Quest> quests, int offset, int x, int size) {
		foreach (Quest quest in quests) {
			ImageButtonControl questController = ScreenUtils.addImageSlicedButton(this.view.grid.gameObject, "item", "a1_slot",
			                               "a1_slot-selected",(int)view.grid.cellWidth, (int)this.view.grid.cellHeight, contentStyle,
			                          FormatUtils.hyper(quest.name, "81d071"), false, UIWidget.Pivot.Left, new Vector3(offset, 0, -1), true);
			Quest localQuest = quest;
			// Opening an old quest turns it back into STARTED and sets tabActive to 1, so
			// returning to this screen shows the current tab. Started and ended quests get the
			// current server time and become the compass quest.
			questController.button.addScaleEvent(delegate {
				if (localQuest.state == Quest.State.OLD) {
					localQuest.state = Quest.State.STARTED;
					tabActive = 1;
				}
				if (localQuest.state == Quest.State.STARTED || localQuest.state == Quest.State.ENDED) {
					localQuest.accessTime = TimeConverter.currentServerTime();
					Compass.Instance.CurrentQuest = localQuest;
				}
				ScreenQuestInfo.show (localQuest);
			});
			if (compassQuestIds.Contains (quest.id)) {
				CompassArrow.QUEST.point (questController.gameObject, questController.label.gameObject);
			}
			// Ended quests get a check sprite at x, and their label shifts right by size to make
			// room for it.
			if (quest.state == Quest.State.ENDED) {
				GameObject check = ScreenUtils.addSprite(questController.gameObject, "a1_quest_end", "a1_quest_end", UIWidget.Pivot.Left, 2).gameObject;
				check.transform.localPosition = new Vector3(x, 0, 0);
				questController.label.transform.localPosition += new Vector3 (size, 0, 0);
			} 
			this.view.addDragScrollView (questController.gameObject);
		}

		this.view.reposition ();
	}
	
	/// <summary>
	/// Clears the grid before adding the chosen list. The empty label shows only when that list has
	/// no quests.
	/// </summary>
	private void showQuests(int tab) {
		tabActive = tab;
		List<Quest> quests = tabQuests[tab];
		this.view.clearAll ();
		ScreenManager _sm = ScreenManager.Instance;
		this.addContent (_sm.gSize, quests);
		if (quests.Count == 0) {
			emptyLabel.text = Localization.Get(EMPTY_IDS[tab]);
			NGUITools.SetActive(this.emptyLabel.gameObject, true);
		} else {
			NGUITools.SetActive(this.emptyLabel.gameObject, false);
		}
	}
}
