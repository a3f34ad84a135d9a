/*
 * Shows a prompt to attack a hunter bot. It draws a scroll with the bot's name and level in the
 * top right corner, yes and no buttons, and a 3D hero model chosen from the bot's image id. setBot
 * must be called before show, since show and create read the stored bot. Yes passes attack to
 * checkFightConstrains, and attack darkens the screen and sends the attack request for the stored
 * location and monster; no goes back through onBackPressed. Callers reach one shared instance
 * through Instance.
 */
using UnityEngine;

public class ScreenHunterBot : ScreenParent
{
	/// <summary>
	/// Created once by the static initializer and shared by every caller of Instance.
	/// </summary>
	private static readonly ScreenHunterBot _instance = new ScreenHunterBot();

	public static ScreenHunterBot Instance
	{
		get {
			return _instance;
		}
	}

	/// <summary>
	/// Both come from setBot and stay until the next setBot call.
	/// </summary>
	private	int						locationId1;
	private	PacketHunterBotItem		bot;

	private	Style		textStyle;
	private	Style		text1Style;

	/// <summary>
	/// Built on the first show and kept while it is non-null.
	/// </summary>
	private	ScreenHunterBotScene	sceneObject;

	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	public ScreenHunterBot()
	{
	}

	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	public void setBot(int _locationId, PacketHunterBotItem _bot)
	{
		locationId1 = _locationId;
		bot = _bot;
	}

	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	public override void show(ScreenManager _sm)
	{
		screenName = Localization.Get("Hunter");
		base.show(_sm);

		GSize gSize = _sm.gSize;

		if (gSize == GSize.G480)
		{
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			text1Style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		else
		{
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			text1Style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
		}

		// ------------------
		create(_sm);

		// ------------------
		int prefabResourceId = ScreenManager.Instance.getHeroPrefabId(bot.imageId);

		Vector3 offset;

		float ar = ScreenUtils.screenAspectRatio();
		// Only an aspect ratio exactly equal to 1.33f puts the model at x -1.0; every other ratio
		// uses -1.43.
		if (ar == 1.33f)
		{
			offset = new Vector3(-1.0f, -1.12f, 2.73f);
		}
		else
		{
			offset = new Vector3(-1.43f, -1.12f, 2.73f);
		}

		// Created only while the field is null, so a later show keeps the existing object and
		// ignores a changed bot image or offset.
		if (sceneObject == null)
		{
			sceneObject = ScreenHunterBotScene.create(prefabResourceId, offset);
		}
	}

	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	private	void attack()
	{
		// The dark overlay goes up first, then the attack request goes out with the stored
		// location id and the bot's monster id.
		ScreenParent.screenDarkAction(ScreenManager.Instance, null, true);
		NetworkManagerAsync.instance.sendAttackMonster(locationId1, bot.monsterId);
	}

	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	private void create(ScreenManager _sm)
	{
		// Builds the prompt under a new child panel of the manager's panel and stores it in
		// panelScreen.
		UIPanel panelParent = _sm._panel;

		GSize gSize = _sm.gSize;

		int bgWidth;
		int bgHeight;
		int bgOffsetY;
		Vector3 bgOffset;

		if (gSize == GSize.G480)
		{
			bgWidth = ScaleUtils.scaledPosition(277);
			bgHeight = ScaleUtils.scaledPosition(100);
			bgOffsetY = ScaleUtils.scaledPosition(17);
			bgOffset = ScaleUtils.scaledVector(new Vector3(-15, -51));
		}
		else
		{
			bgWidth = ScaleUtils.scaledPosition(396);
			bgHeight = ScaleUtils.scaledPosition(120);
			bgOffsetY = ScaleUtils.scaledPosition(30);
			bgOffset = ScaleUtils.scaledVector(new Vector3(-30, -76));
		}

		UIPanel panel = ScreenUtils.addPanel(panelParent.gameObject, "hunterBotPanel", -1);
		panelScreen = panel;

		GameObject goItem = NGUITools.AddChild(panel.gameObject);
		goItem.name = "item";
		// The item root is anchored to the screen's top right, and the scroll hangs from it with
		// pivot TopRight after the bgOffset shift.
		ScreenUtils.addAnchor(goItem, null, Vector2.zero, UIAnchor.Side.TopRight);

		GameObject goOffset = NGUITools.AddChild(goItem);
		goOffset.name = "Offset";
		goOffset.transform.localPosition = bgOffset;

		GameObject goRoll = ScreenUtils.addSlicedSprite(goOffset, "sprite-roll", "a4_roll", bgWidth, bgHeight,  UIWidget.Pivot.TopRight).gameObject;

		UILabel label = ScreenUtils.addLabel(goOffset, "label-roll-top", textStyle, this.bot.name, UIWidget.Pivot.Top);
		// The name is centered horizontally on the scroll at -bgWidth/2, at y bgOffsetY -
		// bgHeight/2, e.g. 30 - 60 = -30 with the unscaled larger sizes; the level line goes one
		// and a half label heights lower.
		label.transform.localPosition = new Vector3(-bgWidth / 2, bgOffsetY - bgHeight / 2);
		
		string strLevel = FormatUtils.localizeFormat("character_level1", this.bot.level);
		UILabel labelLevel = ScreenUtils.addLabel(goOffset, "label-roll-middle", textStyle, strLevel, UIWidget.Pivot.Top);
		labelLevel.transform.localPosition = new Vector3(-bgWidth / 2, bgOffsetY - bgHeight / 2 - 3 * label.localSize.y / 2);

		int buttonYesNoWidth;
		int buttonYesNoHeight;
		int buttonYesNoOffsetX;

		int buttonAttackOffsetY;

		if (gSize == GSize.G480)
		{
			buttonYesNoWidth = ScaleUtils.scaledPosition(101);
			buttonYesNoHeight = ScaleUtils.scaledPosition(43);
			buttonYesNoOffsetX = ScaleUtils.scaledPosition(5);

			// The button group's offset is screenHeight minus a scaled margin, passed negated as
			// the pixel offset from the scroll's top, so it grows with the screen height.
			buttonAttackOffsetY = ScreenUtils.screenHeight - ScaleUtils.scaledPosition(96);
		}
		else
		{
			buttonYesNoWidth = ScaleUtils.scaledPosition(154);
			buttonYesNoHeight = ScaleUtils.scaledPosition(65);
			buttonYesNoOffsetX = ScaleUtils.scaledPosition(5);

			buttonAttackOffsetY = ScreenUtils.screenHeight - ScaleUtils.scaledPosition(156);
		}

		goItem = NGUITools.AddChild(goOffset);
		goItem.name = "buttons";
		ScreenUtils.addAnchorWithPixelOffset(goItem, goRoll, new Vector2(0, -buttonAttackOffsetY), UIAnchor.Side.Top);

		UILabel labelTitle = ScreenUtils.addLabelLocalized(goItem, "title", text1Style, "attack_personage", UIWidget.Pivot.Top);
		// The title sits one button height above the button row.
		labelTitle.transform.localPosition = new Vector3(0, buttonYesNoHeight);

		// Yes
		ImageButtonControl button = ScreenUtils.addImageSlicedButton(goItem, "yes", "a1_button-scale", "a1_button-scale-selected", buttonYesNoWidth, buttonYesNoHeight);
		// Yes and No sit at minus and plus (width/2 + offset), leaving twice the offset between
		// them. With unscaled 154 and 5 they land at -82 and 82 with a 10-unit gap.
		button.gameObject.transform.localPosition = new Vector3(-buttonYesNoWidth / 2 - buttonYesNoOffsetX, 0);
		ScreenUtils.addSprite(button.gameObject, "item", "a1_quest-yes", UIWidget.Pivot.Center, 1);

		button.button.addClickEvent(new EventDelegate.Callback(
			() => {
				// Only hands attack to checkFightConstrains as the action to run; attack is not
				// called directly here.
				checkFightConstrains(attack);
			}
		));

		// No
		button = ScreenUtils.addImageSlicedButton(goItem, "no", "a1_button-scale", "a1_button-scale-selected", buttonYesNoWidth, buttonYesNoHeight);
		button.gameObject.transform.localPosition = new Vector3(buttonYesNoWidth / 2 + buttonYesNoOffsetX, 0);
		ScreenUtils.addSprite(button.gameObject, "item", "a1_quest-no", UIWidget.Pivot.Center, 1);

		button.button.addClickEvent(new EventDelegate.Callback(onBackPressed));
	}

	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	public override void hide(ScreenManager sm)
	{
		base.hide(sm);

		SceneObject.destroy();
	}

}
