/*
 * Shows a land under attack. ScreenLand.fillClan draws the clan part, and an invader box pinned to
 * the top right names the attacking clan on a button that opens that clan's screen. The static
 * show stores the land on the one shared instance before the instance show sets the title, picks
 * styles by screen size and builds the panel.
 */
using UnityEngine;

public class ScreenLandFight : ScreenParent
{
	private Style style;
	private Style style1;
	private Style style2;

	private PacketLand land;

	public ScreenLandFight()
	{
	}

	private static readonly ScreenLandFight _instance = new ScreenLandFight();

	public static ScreenLandFight Instance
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

		// style, style1 and style2 are the three colours passed to fillClan (beige, white and
		// gold), and style2 also labels the attacker button.
		if (_sm.gSize == GSize.G480)
		{
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			style1 = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			style2 = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		else
		{
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			style1 = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			style2 = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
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

		UIPanel _parent = ScreenUtils.addPanel(parent.gameObject, "panel");
		panelScreen = _parent;

		ScreenLand.fillClan(_parent.gameObject, style, style1, style2, land);
		fillInvader(_parent.gameObject, gSize);
	}

	private void fillInvader(GameObject _parent, GSize gSize)
	{
		// Returns without building anything when no parent is given.
		if (_parent == null)
		{
			return;
		}

		int width;
		int height;
		int xOffset;
		int yOffset;
		Vector3 offset;
		if (gSize == GSize.G480)
		{
			width = ScaleUtils.scaledPosition(220);
			height = ScaleUtils.scaledPosition(175);
			xOffset = ScaleUtils.scaledPosition(204);
			yOffset = ScaleUtils.scaledPosition(32);
			offset = ScaleUtils.scaledVector(new Vector3(-15, -72));
		}
		else
		{
			width = ScaleUtils.scaledPosition(368);
			height = ScaleUtils.scaledPosition(260);
			xOffset = ScaleUtils.scaledPosition(314);
			yOffset = ScaleUtils.scaledPosition(40);
			offset = ScaleUtils.scaledVector(new Vector3(-30, -108));
		}

		// This anchor is pinned to the parent's top-right corner. The offset child then shifts the
		// box left and down, for example by -15, -72 before scaling on G480.
		GameObject anchor = NGUITools.AddChild(_parent);
		anchor.name = "Invader";
		ScreenUtils.addAnchor(anchor, null, Vector2.zero, UIAnchor.Side.TopRight);

		GameObject offsetGO = NGUITools.AddChild(anchor);
		offsetGO.name = "offset";
		offsetGO.transform.localPosition = offset;

		GameObject bg = ScreenUtils.addSlicedSprite(offsetGO, "a1_bg", "a1_bg", width, height, UIWidget.Pivot.TopRight).gameObject;

		UILabel label = ScreenUtils.addLabel(bg, "item", style, Localization.Get("invaders"), UIWidget.Pivot.Bottom, 1);
		ScreenUtils.addAnchor(label.gameObject, bg, Vector2.zero, UIAnchor.Side.Top);

		label = ScreenUtils.addLabel(bg, "item", style, Localization.Get("attacks_clan"), UIWidget.Pivot.Top, 1);
		ScreenUtils.addAnchor(label.gameObject, bg, new Vector2(0f, -.1f), UIAnchor.Side.Top);

		// xOffset and yOffset are passed as the button's size arguments. Depths 2 and 3 keep its
		// sprite and label above the background.
		ImageButtonControl b = ScreenUtils.addImageSlicedButton(bg, "name", "a1_button-scale", "a1_button-scale-selected", xOffset, yOffset,
			style2, land.attackName, true, UIWidget.Pivot.Center, Vector3.zero);
		b.uisprite.depth = 2;
		b.label.depth = 3;
		ScreenUtils.addAnchor(b.gameObject, label.gameObject, new Vector2(0f, -1.45f), UIAnchor.Side.Bottom);

		// The delegate reads the land field at click time, so it uses whichever land the shared
		// instance holds then.
		b.button.addClickEvent(delegate
		{
			ScreenClanAnother.show(land.attackId);
		});
	}
}
