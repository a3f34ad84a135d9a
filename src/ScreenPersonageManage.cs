/*
 * Character selection screen, kept as a single instance. show and showAsRoot pick text styles by
 * screen size, hide play mode and call create. create builds a panel with a header, a vertical
 * scroll list with one row per stored account, and action buttons. Clicking a row locks the screen
 * and sends a login with that account's credentials. The buttons open character creation or, when
 * enabled, one of the email binding screens chosen by the pin state. The panel is stored in
 * panelScreen, so the inherited hide removes it.
 */
using System.Collections.Generic;
using UnityEngine;

internal class ScreenPersonageManage : ScreenParent
{
	/// <summary>
	/// Single shared instance; its styles, view and panel are rebuilt on every show.
	/// </summary>
	private static readonly ScreenPersonageManage _instance = new ScreenPersonageManage();
	
	public static ScreenPersonageManage Instance
	{
		get
		{
			return _instance;
		}
	}
	
	/// <summary>
	/// Scroll list filled by addContent, so create must build it first.
	/// </summary>
	private ScrollView view;

	private Style textStyle;	
	private Style titleStyle;
	private Style buttonStyle;
	
	public override void show(ScreenManager _sm)
	{
		// Set before base.show because showLocationFrame passes screenName to the frame.
		screenName = Localization.Get("screenPersonageManage");

		base.show(_sm);

		// G480 uses smaller fonts: text, title and button sizes are 14/18/18, against 18/20/26
		// otherwise.
		if (_sm.gSize == GSize.G480) {
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle= StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
		} else {
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle= StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
		}

		ScreenPersonageManage.hidePlayMode();
		create(_sm);
	}

	public override void showAsRoot(ScreenManager sm)
	{
		// The base root variant skips the location frame, so it is shown here explicitly.
		// screenName keeps whatever the last show set, or stays empty if show never ran.
		base.showAsRoot(sm);

		if (sm.gSize == GSize.G480) {
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle= StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
		} else {
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle= StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
		}

		showLocationFrame(sm);
		ScreenPersonageManage.hidePlayMode();
		create(sm);
	}

	/// <summary>
	/// Every offset is scaled by ScaleUtils and has separate values for G480. The background sprite
	/// starts at 2x2 and gets its real size from its anchors to the panel.
	/// </summary>
	private void create(ScreenManager _sm)
	{
		UIPanel root = _sm._panel;
		GSize gSize = _sm.gSize;

		UIPanel panel = ScreenUtils.addPanel(root.gameObject, "panel", -1);
		// Stored so that ScreenParent.hide destroys the whole panel.
		panelScreen = panel;

		int scrollViewHeight;
		Vector4 panelMetric;
		Vector2 titleMetric;
		int levelOffset;

		if (gSize == GSize.G480) {

			scrollViewHeight = ScaleUtils.scaledPosition(29);
			panelMetric = ScaleUtils.scaledVector(new Vector4(-55f, 185f, 30f, -15f));
			titleMetric = ScaleUtils.scaledVector(new Vector2(-10f, 15f));
			levelOffset = -ScaleUtils.scaledPosition(95);

		} else {

			scrollViewHeight = ScaleUtils.scaledPosition(43);
			panelMetric = ScaleUtils.scaledVector(new Vector4(-77f, 332f, 50f, -30f));
			titleMetric = ScaleUtils.scaledVector(new Vector2(-20f, 30f));
			levelOffset = -ScaleUtils.scaledPosition(105);
		}

		UISprite spriteBg = ScreenUtils.addSlicedSprite(panel.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
		AnchorsUtils.unified(spriteBg, panel.transform, panelMetric);
		// The collider on the background catches clicks over the panel area.
		NGUITools.AddWidgetCollider(spriteBg.gameObject);

		// The three header labels share the top offset titleMetric.x: name at the left edge, level
		// ending levelOffset from the right, and race at the right edge. Each anchor call returns
		// the label, so the nested calls set top, then left, then right.
		UILabel label = ScreenUtils.addLabelLocalized(spriteBg.gameObject, "name", titleStyle, "name", UIWidget.Pivot.Top, 2);
		AnchorsUtils.anchor(
			AnchorsUtils.anchor(
				AnchorsUtils.anchor(
					label, label.topAnchor, spriteBg.transform, 1f, titleMetric.x),
				label.leftAnchor, spriteBg.transform, 0f, titleMetric.y ),
			label.rightAnchor, spriteBg.transform, 0f, titleMetric.y + label.width) ;

		label = ScreenUtils.addLabelLocalized(spriteBg.gameObject, "level", titleStyle,
			"level", UIWidget.Pivot.TopRight, 2);
		// The left side sits one label width left of the right side, which keeps the width fixed.
		// levelOffset uses the same values as the level column in addContent.
		AnchorsUtils.anchor(
			AnchorsUtils.anchor(
				AnchorsUtils.anchor(
					label, label.topAnchor, spriteBg.transform, 1f, titleMetric.x),
				label.leftAnchor, spriteBg.transform, 1f, -label.width+levelOffset),
			label.rightAnchor, spriteBg.transform, 1f, levelOffset);

		label = ScreenUtils.addLabelLocalized(spriteBg.gameObject, "race", titleStyle,
			"race", UIWidget.Pivot.Top, 2);
		AnchorsUtils.anchor(
			AnchorsUtils.anchor(
				AnchorsUtils.anchor(
					label, label.topAnchor, spriteBg.transform, 1f, titleMetric.x),
				label.leftAnchor, spriteBg.transform, 1f, -label.width + -titleMetric.y),
			label.rightAnchor, spriteBg.transform, 1f, -titleMetric.y);


		// label is the race label here, so the list's top offset is titleMetric.x minus its font
		// size. The list has one column of rows, each as wide as the background.
		view = ScreenUtils.addScrollView(
				gameObject:			panel.gameObject,
				anchor: 			spriteBg.transform,
				offset: 			new Vector4(titleMetric.x - label.fontSize, 0f),
				maximumColumns: 	1,
				cellWidth:			spriteBg.width,
                cellHeight:			scrollViewHeight,
				alignment:			UIGrid.Arrangement.Horizontal,
				movement:			UIScrollView.Movement.Vertical,
				background:			"a1_scroll",
				handler:			"a1_scroll-handler",
				direction:			UIProgressBar.FillDirection.TopToBottom,
				anchorSide:			UIAnchor.Side.Right
							);

		addContent(gSize);
		addButtons(panel.gameObject, gSize);
	}

		/// <summary>
		/// Row insets mirror the header: dL is the side margin, and level equals levelOffset in
		/// create, so row levels line up under the level title.
		/// </summary>
		private void addContent(GSize gSize)
		{
			int dL;
			int level;
			if (gSize == GSize.G480) {

				dL = ScaleUtils.scaledPosition(15);
				level = -ScaleUtils.scaledPosition(95);

			} else {

				dL = ScaleUtils.scaledPosition(30);
				level = -ScaleUtils.scaledPosition(105);
			}

			List<Account> accounts = AccountManager.getAccounts();
			GameObject parent = view.grid.gameObject;

			// With no accounts the list stays empty.
			foreach (Account account in accounts)
			{
				ImageButtonControl ibc = ScreenUtils.addImageSlicedButton(
					gameObject: 		parent,
					name: 			"item",
					background: 		"a1_line",
					backgroundHover:	"a1_line-selected",
					sizeX: 			(int)view.grid.cellWidth,
					sizeY: 			(int)view.grid.cellHeight,
					textStyle:		textStyle,
					text: 			account.Name,
					center:			false,
					labelPivot: 		UIWidget.Pivot.Left,
					labelPos:			Vector3.zero,
					backgroundActive:	true
				);
				ibc.label.maxLineCount = 1;
				ibc.label.overflowMethod = UILabel.Overflow.ClampContent;

				UILabel labelLevel = ScreenUtils.addLabel(
					gameObject: 		ibc.gameObject,
					name:			"level",
					textStyle:		textStyle,
					text:			account.Level.ToString(),
					pivot:		UIWidget.Pivot.Center
				);
				// The level label is anchored to the row's right edge. With level -95 and width 20
				// (before scaling), it spans -115 to -95. The name then runs from dL to the level
				// label's left and is clamped to one line.
				AnchorsUtils.ResetAndUpdate(AnchorsUtils.anchor(
					AnchorsUtils.anchor(
						labelLevel, labelLevel.leftAnchor, ibc.uisprite.transform, 1, level - labelLevel.width), 
					labelLevel.rightAnchor, ibc.uisprite.transform, 1, level));

				AnchorsUtils.ResetAndUpdate(AnchorsUtils.anchor(
						AnchorsUtils.anchor(
							ibc.label, ibc.label.leftAnchor, ibc.uisprite.transform, 0, dL), 
						ibc.label.rightAnchor, labelLevel.transform, 0, 0));

				UISprite markerRace = ScreenUtils.addSprite(ibc.gameObject, "race", FormatUtils.raceMarker(account.Race), UIWidget.Pivot.Center, 1);
				// The race marker ends dL inside the row's right edge.
				AnchorsUtils.ResetAndUpdate(AnchorsUtils.anchor(
					AnchorsUtils.anchor(
						markerRace, markerRace.leftAnchor, ibc.uisprite.transform, 1, -dL - (markerRace.width) ), 
					markerRace.rightAnchor, ibc.uisprite.transform, 1, -dL));

				// Per-iteration copy, so each click handler keeps its own account.
				Account localAccount = account;

				// Locks input before sending the login, so further taps are blocked while it is
				// pending.
				ibc.button.addScaleEvent(() => {
					ScreenParent.screenLock(ScreenManager.Instance);
					NetworkManagerAsync.instance.sendLogin(localAccount.Name, localAccount.Login, localAccount.Password, 0, false);
				});

				// Lets a drag that starts on a row scroll the list.
				view.addDragScrollView(ibc.gameObject);
			}

			// Lays out the rows once all of them have been added.
			view.reposition ();
		}

		private void addButtons(GameObject _parent, GSize gSize)
		{
			Vector4 metric1;
			Vector4 metric2;
			int margin;
			int margin2;
			if (gSize == GSize.G480) {

				// In metric2 the first and third components are 70 lower than in metric1 (99
				// outside G480, before scaling), so the two buttons sit side by side.
				metric1 = ScaleUtils.scaledVector(new Vector4(-55f, 15f, -120f, 175f));
				metric2 = ScaleUtils.scaledVector(new Vector4(-125f, 15f, -190f, 175f));
				margin = ScaleUtils.scaledPosition(10);
				margin2 = ScaleUtils.scaledPosition(16);

			} else {

				metric1 = ScaleUtils.scaledVector(new Vector4(-86f, 28f, -174f, 318f));
				metric2 = ScaleUtils.scaledVector(new Vector4(-185f, 28f, -273f, 318f));
				margin = ScaleUtils.scaledPosition(30);
				margin2 = ScaleUtils.scaledPosition(22);
			}

			ImageButtonControl ibc;
			
			//новый персонаж
			ibc = ScreenUtils.addImageSlicedButton(
					gameObject:		_parent, 
					name:			"item", 
					background:		"a1_button-scale", 
					backgroundHover:	"a1_button-scale-selected",
					sizeX: 			2,
					sizeY:			2,
					textStyle:		buttonStyle,
					text:			"new_personage",
					pivot:			UIWidget.Pivot.Center,
					labelPos:		Vector3.zero
			      );
			AnchorsUtils.unified(ibc.uisprite, _parent.transform, metric1, new Vector4(1f, 0f, 1f, 0f));
			ibc.button.addClickEvent(() => {
				ScreenStartSelect.Instance.show(ScreenManager.Instance);
			});

			// The account button exists only when AccountButtonEnabled is set.
			if (AccountManager.Instance.AccountButtonEnabled)
			{
				ibc = ScreenUtils.addImageSlicedButton(
					gameObject:		_parent, 
					name:			"item", 
					background:		"a1_button-scale", 
					backgroundHover:	"a1_button-scale-selected",
					sizeX: 			2,
					sizeY:			2,
					textStyle:		buttonStyle,
					text:			"my_account",
					pivot:			UIWidget.Pivot.Center,
					labelPos:		Vector3.zero
				);
	
				AnchorsUtils.unified(ibc.uisprite, _parent.transform, metric2, new Vector4(1f, 0f, 1f, 0f));
	
				PacketEmailPinState.State state = AccountManager.Instance.PinState;
				// With no pin and no linked account, the button gets another sprite, a warning
				// icon set margin inside its right edge, and a label shifted left by margin2.
				if (state == PacketEmailPinState.State.NO_PIN && !AccountManager.isLinked())
				{
					ibc.uisprite.spriteName = "a1_button-4";
					UISprite warning = ScreenUtils.addSprite(ibc.gameObject, "warning", "a1_warning", UIWidget.Pivot.Right);
					warning.transform.localPosition = new Vector3(ibc.uisprite.width / 2 - margin, 0f);
					ibc.label.transform.localPosition = new Vector3(-margin2, 0f);
				}
	
				ibc.button.addClickEvent(onAccountClicked);
			}
		}

		/// <summary>
		/// Routes by pin state: PIN opens verification, TO_MANY_ATTEMPTS shows a dialog, and NO_PIN
		/// opens rebind when linked or bind otherwise. Any other state does nothing.
		/// </summary>
		public static void onAccountClicked()
		{
			PacketEmailPinState.State state = AccountManager.Instance.PinState;
			if (state == PacketEmailPinState.State.PIN)
			{
				ScreenEmailBindVerify.Instance.show(ScreenManager.Instance);
			}
			else if (state == PacketEmailPinState.State.TO_MANY_ATTEMPTS)
			{
				ScreenMsgBox.showEmailBindTooManyAtemptsDialog();
			}
			else if (state == PacketEmailPinState.State.NO_PIN)
			{
				if (AccountManager.isLinked())
				{
					ScreenEmailRebind.Instance.show(ScreenManager.Instance);
				}
				else
				{
					ScreenEmailBind.Instance.show(ScreenManager.Instance);
				}
			}
		}
}
