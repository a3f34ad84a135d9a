/*
 * Builds the tournament menu: a framed panel with a localized title and a scrolling caption, plus
 * a column of three buttons. show picks font styles for the screen size and then calls create,
 * which builds the panel and the scroll view and only then runs addContent and addButtons, since
 * both read state that create sets up. The first two buttons open the registration screen in
 * survival or wall-to-wall mode, or show a not-available dialog when the user cannot enter
 * tournaments. The third opens the glory-wall view.
 */
using UnityEngine;

public class ScreenTournament : ScreenParent {
	ScrollView view;

	Style style, buttonStyle, titleStyle;

	#region singleton
	/// <summary>
	/// Created once at type load and reused, so the style fields are reassigned on every show.
	/// </summary>
	static readonly ScreenTournament _instance = new ScreenTournament();
	public static ScreenTournament Instance {
		get { return _instance; }
	}
	public ScreenTournament() {}
    #endregion

    /// <summary>
    /// Styles must be set before create, because create's labels and buttons read them; G480 uses
    /// sizes 14/18/18 against 18/26/24 otherwise.
    /// </summary>
    public override void show(ScreenManager _sm) {
		base.show(_sm);
		if (_sm.gSize == GSize.G480) {
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		  	buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline,Color.black, Vector2.one);
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline,Color.black, Vector2.one);
		} else {
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline,Color.black, Vector2.one);
		  	buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline,Color.black, Vector2.one);
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline,Color.black, Vector2.one);
		}
		create(_sm);
	}

	void create(ScreenManager _sm) {
		UIPanel parent = _sm._panel;
		GSize gSize = _sm.gSize;
		Vector4 scaled;

		// Margins for the framed background are chosen per screen size and then scaled.
		if (gSize == GSize.G480)
			scaled = ScaleUtils.scaledVector(new Vector4(-81, -50, 39, -15));
		else
			scaled = ScaleUtils.scaledVector(new Vector4(-117, -68, 68, -30));

		panelScreen = ScreenUtils.addPanel(parent.gameObject, "panel");
		GameObject go = panelScreen.gameObject;

		UISprite left = ScreenUtils.addSlicedSprite(go, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center);
		AnchorsUtils.unified(left, go.transform, scaled, new Vector4(1, 0.5f, 0, 1));
		// Adds a collider sized to the background widget so it receives touches.
		NGUITools.AddWidgetCollider(left.gameObject);

		UILabel title = ScreenUtils.addLabelLocalized(left.gameObject, "item", titleStyle, "tournaments", UIWidget.Pivot.Bottom);
		ScreenUtils.addAnchor(title.gameObject, left.gameObject, Vector2.zero, UIAnchor.Side.Top);

		// view is assigned here and addContent reads it, so this must stay before addContent.
		view = ScreenUtils.addScrollView(go, left.transform, new Vector4(-ScreenUtils.topLeft.y, 0), 2, 1, UITable.Direction.Down,
				UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Right);

		// Passes the frame width so the caption label wraps inside the frame.
		addContent(gSize, left.width);
		addButtons(panelScreen.gameObject, gSize);
	}

	void addContent(GSize gSize, int w) {
		GameObject go = view.table.gameObject;
		GameObject goItem = NGUITools.AddChild(go);
		goItem.name = "item";

		// The caption switches at level 5: for example, level 4 gets the "below5" text and level 5
		// gets the "above5" text.
		string tournament_caption;
		if (UserState.Instance.Level < 5)
			tournament_caption = Localization.Get("tournament_caption_below5");
		else
			tournament_caption = Localization.Get("tournament_caption_above5");
		UILabel label = ScreenUtils.addLabel(goItem, "title", style, FormatUtils.hyper(tournament_caption, "f2ce3d"),
			UIWidget.Pivot.TopLeft, w);

		// Makes the label draggable so the scroll view scrolls when dragged over the text;
		// reposition lays the table out after the item is added.
		view.addDragScrollView(label.gameObject);
		view.reposition();
	}

	void addButtons(GameObject _parent, GSize gSize) {
		int offY = 0;
		int h, w, offsetX;
		Vector2 v;

		if (gSize == GSize.G480) {
			h = ScaleUtils.scaledPosition(43);
			w = ScaleUtils.scaledPosition(160);
			offsetX = ScaleUtils.scaledPosition(43);
			v = ScaleUtils.scaledVector(new Vector3(15, -74));
		} else {
			h = ScaleUtils.scaledPosition(65);
			w = ScaleUtils.scaledPosition(290);
			offsetX = ScaleUtils.scaledPosition(65);
			v = ScaleUtils.scaledVector(new Vector3(30, -112));
		}

		GameObject buttons = NGUITools.AddChild(_parent);
		buttons.name = "buttons";
		ScreenUtils.addAnchor(buttons, null, Vector2.zero, UIAnchor.Side.TopLeft, false);

		GameObject offset = NGUITools.AddChild(buttons);
		offset.name = "Offset";
		offset.transform.localPosition = v;
		// From here on, buttons are parented to the shifted Offset object, not to the anchored
		// container.
		_parent = offset;

		// Availability is read once, when the screen is built, and both click handlers capture
		// this value, so a later change is not seen until the screen is rebuilt.
		bool tournamentsDisabled = !UserState.Instance.isTournamentsAvailable();

		// Each button moves down by one height before it is placed, so with h = 43 the buttons sit
		// at y = -43, -86 and -129 inside Offset.
		offY -= h;
		ImageButtonControl b = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", 
			w, offsetX, buttonStyle, "survival");
		b.gameObject.transform.localPosition = new Vector3(w / 2, offY);
		b.button.addClickEvent(() => {
			if (tournamentsDisabled) {
				ScreenMsgBox.showTournamentsNotAvailableDialog(UserState.Instance.TournamentMinLevel);
			} else {
				ScreenTournamentRegistration.show(ScreenTournamentRegistration.Mode.SURVIVAL);
			}
		});
		
		// The click handler above still branches on the same flag and shows the dialog with the
		// minimum level.
		if( tournamentsDisabled )
			disableUI(b);

		offY -= h;
		b = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", 
			w, offsetX, buttonStyle, "faceOff");
		b.gameObject.transform.localPosition = new Vector3(w / 2, offY);
		b.button.addClickEvent(() => {
			if (tournamentsDisabled) {
				ScreenMsgBox.showTournamentsNotAvailableDialog(UserState.Instance.TournamentMinLevel);
			} else {
				ScreenTournamentRegistration.show(ScreenTournamentRegistration.Mode.WALL_TO_WALL);
			}
		});

		if( tournamentsDisabled )
			disableUI(b);

		offY -= h;
		b = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", 
			w, offsetX, buttonStyle, "gloryWall");
		b.gameObject.transform.localPosition = new Vector3(w / 2, offY);
		// The glory-wall button has no availability check and is never disabled.
		b.button.addClickEvent(ScreenTop.showTournament);
	}
}
