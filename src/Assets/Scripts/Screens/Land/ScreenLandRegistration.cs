/*
 * Shows the registration stage of a land: a scrollable list of qualification participants with
 * race, name and level, the clan block from ScreenLand.fillClan, and one register or unregister
 * button. The static show(PacketLand) stores the packet on the singleton before the instance show
 * builds styles and layout, since every layout step reads land. Tapping a participant row opens
 * that user's character screen. The button closes this screen and opens ScreenLandWait in
 * registration or unregistration mode, depending on the land's share state.
 */
using UnityEngine;

public class ScreenLandRegistration : ScreenParent
{
    /// <summary>
    /// Participant list, rebuilt by create on every show.
    /// </summary>
    private ScrollView view;

    private Style style;
    private Style style1;
    private Style style2;
    private Style textStyle;
    private Style titleStyle;

    /// <summary>
    /// Land packet that drives the whole layout: qualification feeds the list, and share decides
    /// the button text and action.
    /// </summary>
    private PacketLand land;

    public ScreenLandRegistration() {}

    private static readonly ScreenLandRegistration _instance = new ScreenLandRegistration();
    public static ScreenLandRegistration Instance
    {
        get
        {
            return _instance;
        }
    }

    public override void show(ScreenManager _sm)
    {
        // The screen title is assigned before base.show runs.
        screenName = Localization.Get("land");
        base.show(_sm);

        // G480 uses 18-, 14- and 16-point fonts, and other sizes use 24, 20 and 18. style, style1
        // and style2 share one size and differ only in colour.
        if (_sm.gSize == GSize.G480)
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            style1 = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            style2 = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            style1 = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            style2 = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        create(_sm);
    }

    public static void show(PacketLand land)
    {
        Instance.land = land;
        Instance.show(ScreenManager.Instance);
    }

	private void create(ScreenManager _sm) {
        UIPanel panel = _sm._panel;
		GSize gSize = _sm.gSize;

		int offset;
		int yoffset;
		int delimiter;
		int yDelimiter;
		int viewHeight;
		int xRight;
		Vector4 offsets;

		// Sets offsets for the header columns, divider, row height and list placement for each
		// size class. Negative values measure leftward or downward.
		if (gSize == GSize.G480) {
			offset = ScaleUtils.scaledPosition(20);
			xRight = -ScaleUtils.scaledPosition(20);
			delimiter = ScaleUtils.scaledPosition(6);
			yDelimiter = -ScaleUtils.scaledPosition(26);
			viewHeight = ScaleUtils.scaledPosition(27);
			yoffset = -ScaleUtils.scaledPosition(34);
			offsets = ScaleUtils.scaledVector(new Vector4(-73, 0, 72, -15));
		} else {
			offset = ScaleUtils.scaledPosition(40);
			xRight = -ScaleUtils.scaledPosition(40);
			delimiter = ScaleUtils.scaledPosition(6);
			yDelimiter = -ScaleUtils.scaledPosition(36);
			viewHeight = ScaleUtils.scaledPosition(40);
			yoffset = -ScaleUtils.scaledPosition(43);
			offsets = ScaleUtils.scaledVector(new Vector4(-102, 0, 106, -30));
		}
		UIPanel screenPanel = ScreenUtils.addPanel(panel.gameObject, "panel");
		panelScreen = screenPanel;

		// The background starts at 2x2 and takes its real size from anchoring to the screen panel
		// with the offsets and the extra anchor vector. The collider lets it receive touches.
		UISprite dragPanelSprite = ScreenUtils.addSlicedSprite(screenPanel.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
		UIWidget dragPanelSpriteWidget = dragPanelSprite;
		AnchorsUtils.unified(dragPanelSpriteWidget, screenPanel.transform, offsets, new Vector4(1, 0.5f, 0, 1));
		NGUITools.AddWidgetCollider(dragPanelSprite.gameObject);

		// The section title sits on top of the panel. The name and level headers below it are
		// pinned inside its top-left and top-right corners.
		UILabel mainLabel = ScreenUtils.addLabel(screenPanel.gameObject, "item", style, Localization.Get("participants"), UIWidget.Pivot.Bottom, 2);
		ScreenUtils.addAnchor(mainLabel.gameObject, dragPanelSprite.gameObject, Vector2.zero, UIAnchor.Side.Top);

		mainLabel = ScreenUtils.addLabel(screenPanel.gameObject, "item", titleStyle, Localization.Get("name"), UIWidget.Pivot.TopLeft, 2);
		ScreenUtils.addAnchorWithPixelOffset(mainLabel.gameObject, dragPanelSprite.gameObject, new Vector2(offset, -mainLabel.localSize.y / 2), UIAnchor.Side.TopLeft);

		mainLabel = ScreenUtils.addLabel(screenPanel.gameObject, "item", titleStyle, Localization.Get("level"), UIWidget.Pivot.TopRight, 2);
		ScreenUtils.addAnchorWithPixelOffset(mainLabel.gameObject, dragPanelSprite.gameObject, new Vector2(xRight, -mainLabel.localSize.y / 2), UIAnchor.Side.TopRight);

		// Unlike the header labels, the divider is a child of the background sprite, and it spans
		// the sprite's full width.
		GameObject delimiterSprite = ScreenUtils.addSlicedSprite(dragPanelSprite.gameObject, "a1_delimiter", "a1_delimiter", dragPanelSprite.width, delimiter, UIWidget.Pivot.Top, 2).gameObject;
		ScreenUtils.addAnchorWithPixelOffset(delimiterSprite, dragPanelSprite.gameObject, new Vector2(0, yDelimiter), UIAnchor.Side.Top);

		// Grid cells are as wide as the panel and viewHeight tall. addContent sizes each row
		// button from these cells.
		view = ScreenUtils.addScrollView(screenPanel.gameObject, dragPanelSprite.transform, new Vector4(yoffset, 0), 
			1, dragPanelSpriteWidget.width, viewHeight, 1, UIGrid.Arrangement.Horizontal,
			UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom,
			UIAnchor.Side.Right);

		// The content, the clan block and the button all read land, so land must be set before
		// this runs.
		addContent(gSize);
		
		ScreenLand.fillClan(screenPanel.gameObject, style, style1, style2, land);
		
		// The button is anchored to the bottom of the background sprite.
		addButtons(screenPanel.gameObject, gSize, dragPanelSprite.gameObject, dragPanelSprite.height);
	}

	private void addContent(GSize gSize)
    {
		GameObject parent = view.grid.gameObject;

		int incrementLeft;
		int incrementRight;
		if (gSize == GSize.G480) {
			incrementLeft = ScaleUtils.scaledPosition(8);
			incrementRight = -ScaleUtils.scaledPosition(32);
		} else {
			incrementLeft = ScaleUtils.scaledPosition(10);
			incrementRight = -ScaleUtils.scaledPosition(52);
		}

		// Adds one row per qualification entry, in packet order. An empty list leaves the grid
		// empty.
		foreach (PacketUser luser in land.qualification)
        {
			// This per-iteration copy gives each click lambda its own user. Under older C# rules a
			// captured foreach variable is shared, so every row could open the last user.
			PacketUser user = luser;
			ImageButtonControl button = ScreenUtils.addImageSlicedButton(parent, "item", "a1_line", "a1_line-selected", (int)view.grid.cellWidth, (int)view.grid.cellHeight);
			// Tapping a row opens the character screen for this user's id.
			button.button.addScaleEvent(new EventDelegate.Callback(() => ScreenUserCharacter.showWithCheckOnSelf(user.id)));
			button.uisprite.depth = 1;
			
			// The race sprite is pinned incrementLeft in from the row's left edge, the name
			// incrementLeft to the right of the sprite, and the level incrementRight in from the
			// right edge.
			GameObject raceGO = ScreenUtils.addSprite(button.gameObject, "race", FormatUtils.raceMarker(luser.race), UIWidget.Pivot.Left, 2).gameObject;
			ScreenUtils.addAnchorWithPixelOffset(raceGO, button.uisprite.gameObject, new Vector2(incrementLeft, 0), UIAnchor.Side.Left);

			UILabel label = ScreenUtils.addLabel(button.gameObject, "name", textStyle, luser.name, UIWidget.Pivot.Left, 2);
			ScreenUtils.addAnchorWithPixelOffset(label.gameObject, raceGO, new Vector2(incrementLeft, 0), UIAnchor.Side.Right);

			label = ScreenUtils.addLabel(button.gameObject, "level", textStyle, luser.level.ToString(), UIWidget.Pivot.Right, 2);
			ScreenUtils.addAnchorWithPixelOffset(label.gameObject, button.uisprite.gameObject, new Vector2(incrementRight, 0), UIAnchor.Side.Right);

			// Each row joins drag-scrolling, and reposition lays out the grid once after the loop.
			view.addDragScrollView(button.gameObject);
		}

		view.reposition();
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

		string message;
		// REGISTERED shows Unregistration. Every other share value, OPEN included, shows
		// Registration.
		if (land.share == PacketLand.Share.REGISTERED) {
			message = "Unregistration";
		} else {
			message = "Registration";
		}

        ImageButtonControl button = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected",
			width, height, style, message,
			UIWidget.Pivot.Center, Vector3.zero);
		button.uisprite.depth = 1;
		button.label.depth = 2;
        // The button hangs below the background's bottom by two thirds of its height. For example,
        // a scaled height of 45 gives an offset of -30 pixels.
        ScreenUtils.addAnchorWithPixelOffset(button.gameObject, anchor, new Vector2(0, -2 * height / 3), UIAnchor.Side.Bottom);

        button.button.addClickEvent(new EventDelegate.Callback(() =>
        {
			// Only OPEN and REGISTERED act. Each pops this screen and hands the server call to
			// ScreenLandWait, and for any other share value the click does nothing.
			if (land.share == PacketLand.Share.OPEN) {
				ScreenManager.Instance.popAndHideCurrentScreen();
				ScreenLandWait.show(ScreenLandWait.Mode.REGISTRATION);
			} else if (land.share == PacketLand.Share.REGISTERED) {
				ScreenManager.Instance.popAndHideCurrentScreen();
				ScreenLandWait.show(ScreenLandWait.Mode.UNREGISTRATION);
			}
        }));

		// When share holds the enum's default value, the button is disabled outright.
		if (land.share == default(PacketLand.Share)) {
			disable(button);
		}
    }
}
