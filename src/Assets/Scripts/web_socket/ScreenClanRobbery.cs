/*
 * Builds the clan robbery screen as a shared singleton. On show it picks fonts by screen size,
 * builds two side-by-side list columns, fills the left one at once with online clan members, and
 * requests the current fights. setCurrentFights takes the fight list, refills the right column and
 * swaps the wait panel for the empty notice. enableRobbery reveals the ambush button, which
 * sendRefreshCommand hides. Pressing that button opens the ambush dialog and sends the start
 * request. Cancelling in the dialog sends the cancel request, and ambushServerCancel shows a
 * dialog for a server-side cancel state.
 */
using System.Collections.Generic;

public class ScreenClanRobbery : ScreenParent {
	ScrollView clanScrollControl, curFightsScrollControl;
	EmptyPanel emptyPanel;
	ImageButtonControl robberyButton;
	List<PacketFightListItem> currentFights;

	/// <summary>
	/// One instance serves every visit. Each show calls create again, which overwrites the widget
	/// fields with the new screen's objects.
	/// </summary>
	static readonly ScreenClanRobbery _instance = new ScreenClanRobbery();

	public static ScreenClanRobbery Instance {
		get { return _instance; }
	}

	Style style, titleStyle, buttonBottomStyle;

	public override void show (ScreenManager _sm) {
		screenName = Localization.Get("Robberies");
		base.show (_sm);
        // The G480 layout uses smaller font sizes throughout: 18/14/18 instead of 24/18/24.
        if (_sm.gSize == GSize.G480) {
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, UnityEngine.Color.black, UnityEngine.Vector2.one);
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, UnityEngine.Color.black, UnityEngine.Vector2.one);

            buttonBottomStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, UnityEngine.Color.black, UnityEngine.Vector2.one);
        } else {
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, UnityEngine.Color.black, UnityEngine.Vector2.one);
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, UnityEngine.Color.black, UnityEngine.Vector2.one);

            buttonBottomStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, UnityEngine.Color.black, UnityEngine.Vector2.one);
        }
		// create must run first. sendRefreshCommand uses emptyPanel and robberyButton, and create
		// is what assigns them.
		create(_sm);
		sendRefreshCommand();
	}

	void sendRefreshCommand() {
		// Old fight rows are removed, so nothing stale shows while the new list is awaited.
		if (curFightsScrollControl != null) {
			curFightsScrollControl.clearAll();
		}
		WaitPanel.setVisi(true);
		emptyPanel.setVisible(false);
		// The ambush button stays hidden until enableRobbery is called.
		NGUITools.SetActive(robberyButton.gameObject, false);
		NetworkManagerAsync.instance.sendClanFightsRequest();
	}

	void create(ScreenManager _sm) {
		UIPanel panel = _sm._panel;
		GSize gSize = _sm.gSize;
        int xRight, yBottom;
        if (gSize == GSize.G480) {
            xRight = ScaleUtils.scaledPosition(198);
            yBottom = -ScaleUtils.scaledPosition(72);
        } else {
            xRight = ScaleUtils.scaledPosition(366);
            yBottom = -ScaleUtils.scaledPosition(102);
        }

		UIPanel p = ScreenUtils.addPanel(panel.gameObject, "panel");
		panelScreen = p;

		UILabel title = ScreenUtils.addLabelLocalized(p.gameObject, "title", titleStyle, "Clan", UIWidget.Pivot.Bottom);
		// The two titles sit half of xRight left and right of centre, one over each column.
		// Integer division drops any odd remainder.
		title.transform.localPosition = new UnityEngine.Vector3(-xRight / 2, yBottom);

		title = ScreenUtils.addLabelLocalized(p.gameObject, "title", titleStyle, "current_battles", UIWidget.Pivot.Bottom);
		title.transform.localPosition = new UnityEngine.Vector3(xRight / 2, yBottom);

		// true builds the left clan column. false builds the right fights column, which also
		// receives emptyPanel and the wait panel.
		clanScrollControl = createScrollArea(p.gameObject, gSize, true);
		curFightsScrollControl = createScrollArea(p.gameObject, gSize, false);

		// The clan list is filled here from local data. Only the fights list waits for a network
		// reply.
		fillClan();
		addButton(p.gameObject, gSize);
	}

	void addButton(UnityEngine.GameObject _parent, GSize gSize) {
        int buttonWidth, buttonHeight, yBottom;
        if (gSize == GSize.G480) {
	        buttonWidth = ScaleUtils.scaledPosition(190);
	        buttonHeight = ScaleUtils.scaledPosition(45);
	        yBottom = ScaleUtils.scaledPosition(50);
	    } else {
	        buttonWidth = ScaleUtils.scaledPosition(280);
	        buttonHeight = ScaleUtils.scaledPosition(64);
	        yBottom = ScaleUtils.scaledPosition(80);
	    }

		robberyButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", buttonWidth, buttonHeight, buttonBottomStyle, "to_ambush");
		ScreenUtils.setPosition (robberyButton.gameObject, UIWidget.Pivot.Bottom, new UnityEngine.Vector3(0f, yBottom));
		// The start request is sent as soon as the dialog opens. The dialog's cancel callback,
		// ambushCanceled, sends the matching cancel request.
		robberyButton.button.addClickEvent (delegate {
			ScreenMsgBox.showAmbushStartDialog(ambushCanceled);
			NetworkManagerAsync.instance.sendClanRobberyStart();
		});
	}

	void ambushCanceled() {
		NetworkManagerAsync.instance.sendClanRobberyCancel();
	}

	void fillClan () {
		UnityEngine.GameObject curPillPage = clanScrollControl.grid.gameObject;
		List<PacketClanUser> clanDatas = ClanManager.Instance.Members;
		foreach (PacketClanUser pItem in clanDatas) {
			// Offline members are skipped. The list reflects who was online when the screen was
			// built and is not refreshed by this class.
			if (!UserState.Instance.isOnline(pItem.id)) continue;

			ImageButtonControl clanButton = ScreenUtils.addImageSlicedButton(curPillPage, "item",
				"a1_line", "a1_line-selected", 
				(int)clanScrollControl.grid.cellWidth, (int)clanScrollControl.grid.cellHeight, 
				style, pItem.name, false);
			// Copied to a local so each click handler keeps its own member rather than sharing the
			// loop variable.
			PacketClanUser localMember = pItem;
			clanButton.button.addClickEvent (delegate {
				ScreenUserCharacter.show(localMember.id);
			});
			clanScrollControl.addDragScrollView(clanButton.gameObject);
		}
		// Rows are laid out once after all are added, not per row.
		clanScrollControl.reposition();
	}

	void fillCurFights () {
		UnityEngine.GameObject fightsPage = curFightsScrollControl.grid.gameObject;
		// Reads currentFights, so it must be called only after setCurrentFights has assigned it; a
		// null list would throw here.
		foreach (PacketFightListItem pItem in currentFights) {
			ImageButtonControl box = ScreenUtils.addImageSlicedButton(fightsPage, "item",
				"a1_line", "a1_line-selected",
				(int)curFightsScrollControl.grid.cellWidth, (int)curFightsScrollControl.grid.cellHeight, 
				style, FormatUtils.formatName(pItem), false);
			PacketFightListItem localFight = pItem;
			box.button.addClickEvent(delegate {
				ScreenActiveFight.show(localFight.fightId, true);
			});
			curFightsScrollControl.addDragScrollView(box.gameObject);
		}
		curFightsScrollControl.reposition();
	}

	ScrollView createScrollArea (UnityEngine.GameObject _parent, GSize gSize, bool leftPanel) {
        int scrollWidth;
        UnityEngine.Vector4 pos;
        // The two columns differ only in these area values and in the mirrored offsets below. In
        // the offsets, the 15 and 2 margins (30 and 5 on the larger layout) swap sides between
        // left and right.
        UnityEngine.Vector4 area = leftPanel ? new UnityEngine.Vector4(1, 0f, 0f, 0.5f) : new UnityEngine.Vector4(1, 0.5f, 0f, 1f);
        if (gSize == GSize.G480) {
            scrollWidth = ScaleUtils.scaledPosition(40);
            pos = leftPanel ? ScaleUtils.scaledVector(new UnityEngine.Vector4(-71, 15, 75, -2)) : ScaleUtils.scaledVector(new UnityEngine.Vector4(-71, 2, 75, -15));
        } else {
            scrollWidth = ScaleUtils.scaledPosition(40);
            pos = leftPanel ? ScaleUtils.scaledVector(new UnityEngine.Vector4(-101, 30, 115, -5)) : ScaleUtils.scaledVector(new UnityEngine.Vector4(-101, 5, 115, -30));
        }

		UISprite sprite = ScreenUtils.addSlicedSprite(_parent, "a1_bg", "a1_bg", 2, 2);
		AnchorsUtils.unified(sprite, _parent.transform, pos, area);
		NGUITools.AddWidgetCollider(sprite.gameObject);

		ScrollView scrollView = ScreenUtils.addScrollView(_parent, sprite.transform,
			new UnityEngine.Vector4 (-ScreenUtils.topLeft.y, 0f), 1, sprite.width, scrollWidth, 1, UIGrid.Arrangement.Horizontal,
			UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler",
	        UIProgressBar.FillDirection.TopToBottom, leftPanel ? UIAnchor.Side.Left : UIAnchor.Side.Right);

		// Only the right column gets the empty notice and the wait panel. Both are attached to its
		// background sprite so they show inside that column.
		if (!leftPanel) {
			emptyPanel = new EmptyPanel(sprite.gameObject, Localization.Get("empty_current_fights"), style, sprite.gameObject);
			WaitPanel.create(sprite.gameObject, style, sprite.gameObject);
		}
		return scrollView;
	}

	/// <summary>
	/// Must run after show has built the screen, since it uses curFightsScrollControl and
	/// emptyPanel. An empty list leaves no rows and shows the empty notice. A null list throws.
	/// </summary>
	public void setCurrentFights (List<PacketFightListItem> fights) {
		currentFights = fights;
		curFightsScrollControl.clearAll();
		fillCurFights();
		WaitPanel.setVisi(false);
		emptyPanel.setVisible(fights.Count == 0);
	}

	public void enableRobbery() {
		NGUITools.SetActive(robberyButton.gameObject, true);
	}

	/// <summary>
	/// This only shows the dialog for the given state. The ambush button's visibility is left
	/// unchanged.
	/// </summary>
	public void ambushServerCancel(PacketClanRobberyCancel.State cancelState) {
		ScreenMsgBox.showAmbushCanceledDialog(cancelState);
	}
}
