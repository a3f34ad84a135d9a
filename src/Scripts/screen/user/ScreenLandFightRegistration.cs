/*
 * Shows the registration state of a land fight as two scrollable member lists, one for the
 * attacking clan and one for the defending clan, plus a single registration button. create builds
 * the attacker half first (background, clan name, header, and a list filled from land.attack),
 * then the defender half from land.defend, and anchors the button below the defender background.
 * The button's text and action depend on land.share: a registered player can unregister, an open
 * land allows registration, and a closed land disables the button. The static show stores the land
 * on one shared instance before building.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenLandFightRegistration : ScreenParent
{
	/// <summary>
	/// clan1 holds the defenders (land.defend, titled with land.name) and clan2 the attackers
	/// (land.attack, titled with land.attackName).
	/// </summary>
	private ScrollView clan1;
	private ScrollView clan2;

	private Style style;
	private Style textStyle;

	private PacketLand land;

	public ScreenLandFightRegistration()
	{
	}

	private static readonly ScreenLandFightRegistration _instance = new ScreenLandFightRegistration();

	public static ScreenLandFightRegistration Instance
	{
		get
		{
			return _instance;
		}
	}

	public override void show(ScreenManager _sm)
	{
		screenName = Localization.Get("land");
		base.show(_sm);

		if (_sm.gSize == GSize.G480)
		{
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		else
		{
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		}

		create(_sm);
	}

	public static void show(PacketLand land)
	{
		Instance.land = land;
		Instance.show(ScreenManager.Instance);
	}

	private void create(ScreenManager _sm)
	{
		UIPanel parent = _sm._panel;
		GSize gSize = _sm.gSize;

		int clipYOffset;
		int clipHeight;
		Vector4 halfLine2Margin;
		Vector4 halfLine1Margin;
		// The two margins mirror each other: their second and fourth components swap and change
		// sign (2, -15 against 15, -2 on G480).
		if (gSize == GSize.G480)
		{
			clipYOffset = -ScaleUtils.scaledPosition(30);
			clipHeight = ScaleUtils.scaledPosition(30);
			halfLine2Margin = ScaleUtils.scaledVector(new Vector4(-71, 2, 75, -15));
			halfLine1Margin = ScaleUtils.scaledVector(new Vector4(-71, 15, 75, -2));
		}
		else
		{
			clipYOffset = -ScaleUtils.scaledPosition(43);
			clipHeight = ScaleUtils.scaledPosition(40);
			halfLine2Margin = ScaleUtils.scaledVector(new Vector4(-107, 5, 108, -30));
			halfLine1Margin = ScaleUtils.scaledVector(new Vector4(-107, 30, 108, -5));
		}

		UIPanel _parent = ScreenUtils.addPanel(parent.gameObject, "panel");
		panelScreen = _parent;

		// The attacker background is created at 2x2, then stretched by anchors onto the part given
		// by the 0.5 to 1 pivot pair.
		UISprite field = ScreenUtils.addSlicedSprite(_parent.gameObject, "bg-clan-2", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
		UISprite bg = field;

		// Resize sprite
		AnchorsUtils.unified(bg, _parent.transform, halfLine2Margin, new Vector4(1f, .5f, 0f, 1f));

		// Addition for processing press to scroll view
		NGUITools.AddWidgetCollider(field.gameObject);

		//clan divider names
		UILabel label = ScreenUtils.addLabel(_parent.gameObject, "clan2", style, land.attackName, UIWidget.Pivot.Bottom, 1);
		ScreenUtils.addAnchor(label.gameObject, field.gameObject, Vector2.zero, UIAnchor.Side.Top);

		addHeader(_parent.gameObject, field.gameObject, gSize, field.width);

		clan2 = ScreenUtils.addScrollView(
				left: _parent.gameObject,
				leftAlign: field.transform,
				leftOffset: new Vector4(clipYOffset, 0f),
				depth: 1,
				gridWidth: bg.width,
				gridHeight: clipHeight,
				columns: 1,
				arrangement: UIGrid.Arrangement.Horizontal,
				movement: UIScrollView.Movement.Vertical,
				atlasName: "a1_scroll",
				handleName: "a1_scroll-handler",
				fillDirection: UIProgressBar.FillDirection.TopToBottom,
				side: UIAnchor.Side.Right);

		addContent(clan2, land.attack);

		// field and bg are reused for the defender half, so from here on they refer to the
		// defender background, which the button is anchored to.
		field = ScreenUtils.addSlicedSprite(_parent.gameObject, "bg-clan-1", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
		bg = field;

		// Resize sprite
		AnchorsUtils.unified(bg, _parent.transform, halfLine1Margin, new Vector4(1f, 0f, 0f, .5f));

		// Addition for processing press to scroll view
		NGUITools.AddWidgetCollider(field.gameObject);

		//clan divider names
		label = ScreenUtils.addLabel(_parent.gameObject, "clan1", style, land.name, UIWidget.Pivot.Bottom, 1);
		ScreenUtils.addAnchor(label.gameObject, field.gameObject, Vector2.zero, UIAnchor.Side.Top);

		addHeader(_parent.gameObject, field.gameObject, gSize, field.width);

		clan1 = ScreenUtils.addScrollView(
				left: _parent.gameObject,
				leftAlign: field.transform,
				leftOffset: new Vector4(clipYOffset, 0f),
				depth: 1,
				gridWidth: bg.width,
				gridHeight: clipHeight,
				columns: 1,
				arrangement: UIGrid.Arrangement.Horizontal,
				movement: UIScrollView.Movement.Vertical,
				atlasName: "a1_scroll",
				handleName: "a1_scroll-handler",
				fillDirection: UIProgressBar.FillDirection.TopToBottom,
				side: UIAnchor.Side.Left);

		addContent(clan1, land.defend);

		addButtons(_parent.gameObject, gSize, field.gameObject, field.height);

	}
	private void addButtons(GameObject _parent, GSize gSize, GameObject anchor, int offset)
	{
		int width;
		int height;
		if (gSize == GSize.G480)
		{
			width = ScaleUtils.scaledPosition(193);
			height = ScaleUtils.scaledPosition(45);
		}
		else
		{
			width = ScaleUtils.scaledPosition(290);
			height = ScaleUtils.scaledPosition(65);
		}

		string textLabel;

		// Any share other than REGISTERED, including CLOSE, shows the Registration text.
		if (land.share == PacketLand.Share.REGISTERED)
		{
			textLabel = "Unregistration";
		}
		else
		{
			textLabel = "Registration";
		}

		ImageButtonControl registration = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected",
			width, height,
			style, textLabel, UIWidget.Pivot.Center, Vector3.zero);

		registration.uisprite.depth = 1;
		registration.label.depth = 2;

		// The button sits -(height * 2 / 3) below the anchor, in integer math: 45 gives -30, and
		// 65 gives -43 (130 / 3 truncated).
		ScreenUtils.addAnchorWithPixelOffset(registration.gameObject, anchor, new Vector2(0f, -(height * 2 / 3)), UIAnchor.Side.Bottom);

		// Reads land.share at click time. OPEN leaves this screen and opens the wait screen in
		// registration mode, REGISTERED does the same in unregistration mode, and any other value
		// does nothing.
		registration.button.addClickEvent(delegate
		{
			if (land.share == PacketLand.Share.OPEN)
			{
				ScreenManager.Instance.popAndHideCurrentScreen();
				ScreenLandWait.show(ScreenLandWait.Mode.REGISTRATION);
			}
			else if (land.share == PacketLand.Share.REGISTERED)
			{
				ScreenManager.Instance.popAndHideCurrentScreen();
				ScreenLandWait.show(ScreenLandWait.Mode.UNREGISTRATION);
			}
		});

		// A closed land still gets the button, but it is disabled.
		if (land.share == PacketLand.Share.CLOSE)
		{
			disable(registration);
		}
	}

	/// <summary>
	/// Adds the name and level titles and a delimiter for one list. Name sits nameX right of the
	/// background's top-left corner and level sits healthX (negative) from its top-right, both half
	/// a label height down.
	/// </summary>
	private void addHeader(GameObject _parent, GameObject anchor, GSize gSize, int w)
	{
		int nameX;
		int healthX;
		int delimiterHeight;
		int delimiterYOffset;

		if (gSize == GSize.G480)
		{
			nameX = ScaleUtils.scaledPosition(20);
			healthX = -ScaleUtils.scaledPosition(20);
			delimiterHeight = ScaleUtils.scaledPosition(6);
			delimiterYOffset = -ScaleUtils.scaledPosition(26);

		}
		else
		{
			nameX = ScaleUtils.scaledPosition(40);
			healthX = -ScaleUtils.scaledPosition(40);
			delimiterHeight = ScaleUtils.scaledPosition(6);
			delimiterYOffset = -ScaleUtils.scaledPosition(36);

		}
		//titles
		UILabel label = ScreenUtils.addLabel(_parent, "item", style, Localization.Get("name"), UIWidget.Pivot.TopLeft, 2);
		ScreenUtils.addAnchorWithPixelOffset(label.gameObject, anchor, new Vector2(nameX, -(label.localSize.y / 2)), UIAnchor.Side.TopLeft);

		label = ScreenUtils.addLabel(_parent, "item", style, Localization.Get("level"), UIWidget.Pivot.TopRight, 2);
		ScreenUtils.addAnchorWithPixelOffset(label.gameObject, anchor, new Vector2(healthX, -(label.localSize.y / 2)), UIAnchor.Side.TopRight);

		// The delimiter is a child of the background itself, w wide and delimiterHeight tall,
		// placed delimiterYOffset below its top edge.
		UISprite delimiter = ScreenUtils.addSlicedSprite(anchor, "a1_delimiter", "a1_delimiter", w, delimiterHeight,
			UIWidget.Pivot.Top, 2);
		GameObject delimiterGO = delimiter.gameObject;
		ScreenUtils.addAnchorWithPixelOffset(delimiterGO, anchor, new Vector2(0, delimiterYOffset), UIAnchor.Side.Top);
	}

	/// <summary>
	/// Adds one clickable row per user in list order, then repositions the grid once. Each row is
	/// cellWidth wide and raceXOffset tall and holds a race sprite, the name and the level.
	/// </summary>
	private void addContent(ScrollView view, List<PacketUser> users)
	{
		Debug.Log("Users: " + users.Count);

		GameObject gridGO = view.grid.gameObject;

		int raceXOffset;
		int levelXOffset;
		int itemHeight;

		// raceXOffset is the row height and levelXOffset is the gap before the race sprite and
		// before the name. itemHeight is the negative x offset of the level label from the row's
		// right edge.
		if (ScreenManager.Instance.gSize == GSize.G480)
		{
			raceXOffset = ScaleUtils.scaledPosition(27);
			levelXOffset = ScaleUtils.scaledPosition(8);
			itemHeight = -ScaleUtils.scaledPosition(32);
		}
		else
		{
			raceXOffset = ScaleUtils.scaledPosition(40);
			levelXOffset = ScaleUtils.scaledPosition(10);
			itemHeight = -ScaleUtils.scaledPosition(52);
		}

		foreach (PacketUser _user in users)
		{
			Debug.Log("User: " + _user.name);
			// Each row's delegate captures its own luser, so a click opens the character screen
			// for that row's user id.
			PacketUser luser = _user;

			ImageButtonControl buttonControl = ScreenUtils.addImageSlicedButton(gridGO, "item", "a1_line", "a1_line-selected",
				(int)view.grid.cellWidth, raceXOffset);

			buttonControl.button.addScaleEvent(delegate
			{
				ScreenUserCharacter.showWithCheckOnSelf(luser.id);
			});

			// The line sprite is at depth 1, with the race sprite and labels at depth 2 above it.
			buttonControl.uisprite.depth = 1;

			GameObject raceGO = ScreenUtils.addSprite(buttonControl.gameObject, "race", FormatUtils.raceMarker(_user.race), UIWidget.Pivot.Left, 2).gameObject;
			ScreenUtils.addAnchorWithPixelOffset(raceGO, buttonControl.uisprite.gameObject, new Vector2(levelXOffset, 0f), UIAnchor.Side.Left);

			UILabel label;
			label = ScreenUtils.addLabel(buttonControl.gameObject, "name", textStyle, _user.name, UIWidget.Pivot.Left, 2);
			ScreenUtils.addAnchorWithPixelOffset(label.gameObject, raceGO, new Vector2(levelXOffset, 0f), UIAnchor.Side.Right);

			label = ScreenUtils.addLabel(buttonControl.gameObject, "level", textStyle, _user.level.ToString(), UIWidget.Pivot.Right, 2);
			ScreenUtils.addAnchorWithPixelOffset(label.gameObject, buttonControl.uisprite.gameObject, new Vector2(itemHeight, 0f), UIAnchor.Side.Right);

			// Registering the row lets a drag that starts on it scroll the list.
			view.addDragScrollView(buttonControl.gameObject);
		}

		// An empty user list still reaches this call and lays out an empty grid.
		view.reposition();

	}
}
