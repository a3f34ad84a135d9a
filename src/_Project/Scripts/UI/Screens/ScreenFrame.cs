/*
 * Builds and updates the frame drawn around screens. The top panel holds the back button, the
 * clock, an optional screen title, coin counts, a bank button and health and experience bars, and
 * the bottom panel holds a strip. setState, setHealthMax and setMoney cache player values in
 * fields, and setData copies them into the widgets whenever a LocationFrameControl exists. The
 * first show builds the widgets through create, which reads the cached values for its initial
 * labels; later shows reactivate the same widgets and refresh them. clean drops the widget
 * reference so the next show builds a new frame.
 */
using UnityEngine;

public class ScreenFrame : ScreenUtils
{

	/// <summary>
	/// Cached player values; the setters store them here even before any widget exists, and both
	/// create and setData read them.
	/// </summary>
	private	int		level;
	private	int		health;
	private	int		healthMax;

	/// <summary>
	/// The bar shows progress between experienceMin and experienceMax, while its label shows the
	/// raw experience against experienceMax.
	/// </summary>
	private	int		experience;
	private	int		experienceMin;
	private	int		experienceMax;

	/// <summary>
	/// Platinum is taken directly from the real-money amount; gold, silver and bronze are split out
	/// of the game-money amount by FormatUtils.convertMoney.
	/// </summary>
	private	int		moneyPlatinum;
	private	int		moneyGold;
	private	int		moneySilver;
	private	int		moneyBronze;

	private	string	locationName;

	private bool	showTimeFrame;

	/// <summary>
	/// Holds references to the built widgets; it is null until the first show, and again after
	/// clean.
	/// </summary>
	private	LocationFrameControl	locationFrameControl;

	/// <summary>
	/// Rebuilt for the current GSize on each show, before create uses them for labels.
	/// </summary>
	private	Style backStyle;
	private	Style timeStyle;
	private	Style barStyle;
	private	Style moneyStyle;

	/// <summary>
	/// Set true at the end of show and false by clean; hide leaves it unchanged.
	/// </summary>
	private	bool	valid;

	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	public void clean()
	{
		// Only the reference is dropped here and no widget is deactivated, so the next show takes
		// the create path and builds a new frame.
		valid = false;
		locationFrameControl = null;
	}

	public bool isValid()
	{
		return valid;
	}

	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	public void show(ScreenManager _sm, string screenNameText)
	{
		GSize gSize = _sm.gSize;

		// G480 gets 20 and 12 point text; every other size gets 26 and 14.
		if (gSize == GSize.G480)
		{
			backStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			timeStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			barStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 12, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 12, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		else
		{
			backStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			timeStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			barStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
		}

		// ------------------
		if (locationFrameControl == null || locationFrameControl.panelTop == null)
		{
			locationFrameControl = create(_sm);
		}
		else
		{
			// Reuse path: reactivates both panels plus the money and bar groups that hidePlayMode
			// may have turned off, then refreshes the labels and the bank button for the new
			// current screen.
			NGUITools.SetActive(locationFrameControl.panelTop.gameObject, true);
			NGUITools.SetActive(locationFrameControl.panelBottom.gameObject, true);
			NGUITools.SetActive(locationFrameControl.moneyFrame, true);
			NGUITools.SetActive(locationFrameControl.pbcFrame, true);
			setData();
			activateBankLink(_sm, locationFrameControl);
		}

		// ------------------
		ScreenParent sp = _sm.getCurrentScreen();
		// Only the backing sprite's object is toggled. The clock label is its sibling under the
		// time-frame holder and stays active, while the G800 screen-name label is its child and
		// goes with it.
		if (locationFrameControl.timeFrame != null)
		{
			if (ReferenceEquals(sp, ScreenLocation.Instance) || ReferenceEquals(sp, ScreenCharacter2Thing.Instance))
			{
				NGUITools.SetActive(locationFrameControl.timeFrame, false);
			}
			else
			{
				NGUITools.SetActive(locationFrameControl.timeFrame, true);
			}
		}

		// screenName is built only in the G800 layout, so other sizes ignore screenNameText.
		if (locationFrameControl.screenName != null)
		{
			locationFrameControl.screenName.text = screenNameText;
		}

		// ------------------
		valid = true;
	}

	/// <summary>
	/// Expects show to have run first, because locationFrameControl is dereferenced without a null
	/// check.
	/// </summary>
	public void setScreenName(string name)
	{
		if (locationFrameControl.screenName != null)
		{
			locationFrameControl.screenName.text = name;
		}
	}

	public void hide()
	{
		// Money, bars, clock and back button all hang under panelTop, so turning off the two
		// panels hides the whole frame.
		if (locationFrameControl != null && locationFrameControl.panelTop != null)
		{
			NGUITools.SetActive(locationFrameControl.panelTop.gameObject, false);
			NGUITools.SetActive(locationFrameControl.panelBottom.gameObject, false);
		}
	}

	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	private LocationFrameControl create(ScreenManager _sm)
	{
		// Builds the frame widgets under two new child panels of the ScreenManager panel and
		// returns the control that holds them. The initial bar and money labels come from the
		// cached fields, so values set before the first show appear at once.
		GSize gSize = _sm.gSize;

		LocationFrameControl control = new LocationFrameControl();

		UIPanel panelTop = ScreenUtils.addPanel(_sm._panel.gameObject, "framePanelTop", 10);
		UIPanel panelBottom = ScreenUtils.addPanel(_sm._panel.gameObject, "framePanelBottom", 0);
		control.panelTop = panelTop;
		control.panelBottom = panelBottom;

		GameObject topRoot = panelTop.gameObject;
		GameObject bottomRoot = panelBottom.gameObject;

		// ------------------
		// ------------------
		GameObject go;

		// G800 uses a sliced top border one unit wider than the screen, a 76-unit time frame and a
		// centered screen-name label. Every other size uses a tiled top strip, a 52-unit time
		// frame and no screen-name label.
		if (gSize == GSize.G800)
		{
			int frameTopLeftRightHalfHeight = ScaleUtils.scaledPosition(48);
			int frameTimeHeight = ScaleUtils.scaledPosition(76);

			ScreenUtils.addSlicedSprite(topRoot, "a1_frame-top", "a1_frame-top", ScreenUtils.screenWidth + 1, frameTopLeftRightHalfHeight, UIWidget.Pivot.Top);

			go = NGUITools.AddChild(topRoot);
			go.name = "time-frame";
			control.timeFrame = ScreenUtils.addSlicedSprite(go, "time-frame", "a1_fight_result_table", ScreenUtils.screenWidth, frameTimeHeight, UIWidget.Pivot.Top, 0).gameObject;
			ScreenUtils.setPosition(control.timeFrame, UIWidget.Pivot.Top);

			UILabel labelText = ScreenUtils.addLabel(go, "time-label", timeStyle, FormatUtils.formatCurrentServerTime(), UIWidget.Pivot.TopRight);
			// The clock label is lowered by one top-border height from the top right.
			ScreenUtils.setPosition(labelText.gameObject, UIWidget.Pivot.TopRight, new Vector3(0, -frameTopLeftRightHalfHeight));
			labelText.gameObject.AddComponent<Timer>();

			control.screenName = ScreenUtils.addLabel(control.timeFrame, "screenName", timeStyle, string.Empty, UIWidget.Pivot.Top);
			ScreenUtils.addAnchor(control.screenName.gameObject, control.timeFrame, Vector2.zero, UIAnchor.Side.Center);
		}
		else
		{
			go = ScreenUtils.addTiledSprite(topRoot, "frame-top-center", "a1_frame-top-center", UIWidget.Pivot.Top, 1);

			// In this layout the clock label is lowered 35 scaled units from the top right.
			int timeOffsetY = -ScaleUtils.scaledPosition(35);

			go = NGUITools.AddChild(topRoot);
			go.name = "time-frame";
			control.timeFrame = ScreenUtils.addSlicedSprite(go, "time-frame", "a1_fight_result_table", ScreenUtils.screenWidth, ScaleUtils.scaledPosition(52), UIWidget.Pivot.Top, 0).gameObject;
			ScreenUtils.setPosition(control.timeFrame, UIWidget.Pivot.Top);

			UILabel labelText = ScreenUtils.addLabel(go, "time-label", timeStyle, FormatUtils.formatCurrentServerTime(), UIWidget.Pivot.TopRight);
			ScreenUtils.setPosition(labelText.gameObject, UIWidget.Pivot.TopRight, new Vector3(0, timeOffsetY));
			labelText.gameObject.AddComponent<Timer>();

			ScreenUtils.setPosition(go, UIWidget.Pivot.Top);
		}

		go = ScreenUtils.addTiledSprite(bottomRoot, "a1_frame-bottom-center", "a1_frame-bottom-center", UIWidget.Pivot.Bottom);
		ScreenUtils.setPosition(go, UIWidget.Pivot.Bottom);

		int moneyPlatinumPositionX;
		int moneyGoldPositionX;
		int moneySilverPositionX;
		int moneyBronzePositionX;
		int moneyPositionY;
		int moneyUpperPositionY;

		UIWidget.Pivot moneyPivot;

		// G480 lays the four coins in one row under pivot Top, at x -94, -49, -1 and 49 (scaled)
		// for platinum, gold, silver and bronze, all at y -4. Other sizes use a 2x2 grid from the
		// top right: platinum and silver on the upper row at y -3, gold and bronze below at y -22,
		// with x -150 for the left column and -82 for the right.
		if (gSize == GSize.G480)
		{
			moneyPlatinumPositionX =  - ScaleUtils.scaledPosition((100 - 6));
			moneySilverPositionX = -ScaleUtils.scaledPosition(1);
			moneyBronzePositionX = ScaleUtils.scaledPosition(49);

			moneyPositionY = -ScaleUtils.scaledPosition(4);
			moneyUpperPositionY = -ScaleUtils.scaledPosition(4);

			moneyGoldPositionX = -ScaleUtils.scaledPosition(49);
			moneyPivot = UIWidget.Pivot.Top;
		}
		else
		{
			moneyPlatinumPositionX =  -ScaleUtils.scaledPosition(100 + 50);
			moneyPositionY = -ScaleUtils.scaledPosition(22);
			moneyUpperPositionY = -ScaleUtils.scaledPosition(3);

			moneyGoldPositionX =     -ScaleUtils.scaledPosition(100 + 50);
			moneySilverPositionX =   -ScaleUtils.scaledPosition(82);
			moneyBronzePositionX =   -ScaleUtils.scaledPosition(82);

			moneyPivot = UIWidget.Pivot.TopRight;
		}

		GameObject goMoney = NGUITools.AddChild(topRoot);
		goMoney.name = "money";
		control.moneyFrame = goMoney;

		go = ScreenUtils.addSprite(goMoney, "sprite-money-platinum", "a1_money-platinum", UIWidget.Pivot.TopLeft, 3).gameObject;
		ScreenUtils.setPosition(go, moneyPivot, new Vector3(moneyPlatinumPositionX, moneyUpperPositionY, 0));

		// Only G800 gets the bank plus button, so bankLink stays null elsewhere and
		// activateBankLink returns early.
		if (gSize == GSize.G800)
		{
			ButtonBuilder.Button buttonBuilder = ButtonBuilder.setSimpleButtonParams(goMoney, "bank", "a1_plus", Vector3.zero, delegate()
			{
				ScreenBank.show();
			}, 3, UIWidget.Pivot.Right, false);

			// The collider grows to six widths by two heights and shifts two widths right. A
			// 20-unit collider centered at c becomes 120 wide centered at c+40, spanning c-20 to
			// c+100, so it reaches one width left of the old center and five widths right.
			BoxCollider boxCollider = buttonBuilder.col.gameObject.GetComponent<BoxCollider>();
			Vector3 size = boxCollider.size;
			boxCollider.size = new Vector3(size.x * 6, size.y * 2, size.z);
			Vector3 center = boxCollider.center;
			boxCollider.center = new Vector3(center.x + size.x * 2, center.y, center.z);

			control.bankLink = buttonBuilder.target;

			// Anchored to the platinum sprite, which go still holds at this point.
			ScreenUtils.addAnchor(buttonBuilder.target, go, new Vector2(-0.2f, 0f), UIAnchor.Side.Left);
			activateBankLink(_sm, control);
		}

		// Each label is anchored to the right side of its coin sprite, and go is reassigned to the
		// next sprite before each pair.
		UILabel label = ScreenUtils.addLabel(goMoney, "label-money-platinum", moneyStyle, moneyPlatinum + "", UIWidget.Pivot.Left, 3);
		ScreenUtils.addAnchor(label.gameObject, go, new Vector2(0.2f, 0f), UIAnchor.Side.Right);
		// money is indexed from bronze at 0 up to platinum at 3, matching the writes in setData.
		control.money[3] = label;

		go = ScreenUtils.addSprite(goMoney, "sprite-money-gold", "a1_money-gold", UIWidget.Pivot.TopLeft, 3).gameObject;
		ScreenUtils.setPosition(go, moneyPivot, new Vector3(moneyGoldPositionX, moneyPositionY, 0f));
		label = ScreenUtils.addLabel(goMoney, "label-money-gold", moneyStyle, moneyGold + "", UIWidget.Pivot.Left, 3);
		ScreenUtils.addAnchor(label.gameObject, go, new Vector2(0.2f, 0f), UIAnchor.Side.Right);
		control.money[2] = label;

		go = ScreenUtils.addSprite(goMoney, "sprite-money-silver", "a1_money-silver", UIWidget.Pivot.TopLeft, 3).gameObject;
		ScreenUtils.setPosition(go, moneyPivot, new Vector3(moneySilverPositionX, moneyUpperPositionY, 0));
		label = ScreenUtils.addLabel(goMoney, "label-money-silver", moneyStyle, moneySilver + "", UIWidget.Pivot.Left, 3);
		ScreenUtils.addAnchor(label.gameObject, go, new Vector2(0.2f, 0f), UIAnchor.Side.Right);
		control.money[1] = label;

		go = ScreenUtils.addSprite(goMoney, "sprite-money-bronze", "a1_money-bronze", UIWidget.Pivot.TopLeft, 3).gameObject;
		ScreenUtils.setPosition(go, moneyPivot, new Vector3(moneyBronzePositionX, moneyPositionY, 0));
		label = ScreenUtils.addLabel(goMoney, "label-money-bronze", moneyStyle, moneyBronze + "", UIWidget.Pivot.Left, 3);
		ScreenUtils.addAnchor(label.gameObject, go, new Vector2(0.2f, 0f), UIAnchor.Side.Right);
		control.money[0] = label;

		// ------------------
		// ------------------
		// ------------------
		int levelOffsetX;
		int levelOffsetY;

		UIWidget.Pivot pivot;

		Vector4 progressHealthAnchor;
		Vector4 progressExperienceOffset;

		Vector4 progressHealthInner;
		Vector4 progressExperienceInner;

		// G480 pins the level label to TopRight and gives both bars inner values of all 1. Other
		// sizes center the level label at Top and split the second and fourth inner components: 0
		// to 0.5 for health and 0.5 to 1 for experience.
		if (gSize == GSize.G480)
		{
			levelOffsetX = -ScaleUtils.scaledPosition(9);
			levelOffsetY = -ScaleUtils.scaledPosition(9);
			pivot = UIWidget.Pivot.TopRight;

			progressHealthAnchor = ScaleUtils.scaledVector(new Vector4(-2, -147, -16, -16));
			progressExperienceOffset = ScaleUtils.scaledVector(new Vector4(-16, -147, -30, -16));

			progressHealthInner = new Vector4(1, 1, 1, 1);
			progressExperienceInner = new Vector4(1, 1, 1, 1);
		}
		else
		{
			levelOffsetX = ScaleUtils.scaledPosition(0);
			levelOffsetY = -ScaleUtils.scaledPosition(13);

			pivot = UIWidget.Pivot.Top;
			
			progressHealthAnchor = ScaleUtils.scaledVector(new Vector4(-1, 193, -25, -21));
			progressExperienceOffset = ScaleUtils.scaledVector(new Vector4(-1, 25, -25, -193));

			progressHealthInner = new Vector4(1, 0, 1, 0.5f);
			progressExperienceInner = new Vector4(1, 0.5f, 1, 1);
		}

		// -----------------
		GameObject centerFrame = NGUITools.AddChild(topRoot);
		centerFrame.name = "centerPanel";
		control.pbcFrame = centerFrame;

		// The initial fill is health over healthMax; 30 of 120 gives 0.25 with the label 30 / 120.
		ProgressBarControl progressHealth = ScreenUtils.addProgressBar(centerFrame, "a1_progressbar-border", 2, 2, 3, "a1_progressbar-health", UIProgressBar.FillDirection.LeftToRight, ((float)health) / healthMax, barStyle, health + " / " + healthMax);
		AnchorsUtils.unified(progressHealth.backgroundSprite, topRoot.transform, progressHealthAnchor, progressHealthInner);
		control.progressHealth = progressHealth;

		UILabel labelLevel = ScreenUtils.addLabel(centerFrame, "level", barStyle, level + "", UIWidget.Pivot.Center, 3);
		labelLevel.name = "level";
		ScreenUtils.setPosition(labelLevel.gameObject, pivot, new Vector3(levelOffsetX, levelOffsetY, 0));
		control.level = labelLevel;

		// The fill is progress within the current span. Experience 150 with min 100 and max 300
		// gives 50 / 200 = 0.25, while the label still reads 150 / 300.
		float experienceValue = (float)(experience - experienceMin) / (experienceMax - experienceMin);

		ProgressBarControl progressExperience = ScreenUtils.addProgressBar(centerFrame, "a1_progressbar-border", 2, 2, 3, "a1_progressbar-xp", UIProgressBar.FillDirection.LeftToRight, experienceValue, barStyle, experience + " / " + experienceMax);
		AnchorsUtils.unified(progressExperience.backgroundSprite, topRoot.transform, progressExperienceOffset, progressExperienceInner);
		control.progressExperience = progressExperience;

		// The back button is parented to the top panel, so it hides and shows with the frame but
		// is left alone by hidePlayMode.
		createButtonBack(_sm, topRoot);

		// ------------------
		// ------------------
		// ------------------
		return control;

	}

	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	private void createButtonBack(ScreenManager _sm, GameObject _parent)
	{
		// Adds the back button with a size per GSize, attaches the window_changing sound and sends
		// clicks to onBackPressed.
		GSize gSize = _sm.gSize;

		int buttonWidth;
		int buttonHeight;
		int iconOffsetX;
		int backItemOffsetX;

		if (gSize == GSize.G480)
		{
			buttonWidth = ScaleUtils.scaledPosition(137);
			buttonHeight = ScaleUtils.scaledPosition(33);

			iconOffsetX = ScaleUtils.scaledPosition(50);
			backItemOffsetX = -ScaleUtils.scaledPosition(50);
		}
		else
		{
			buttonWidth = ScaleUtils.scaledPosition(190);
			buttonHeight = ScaleUtils.scaledPosition(39);

			iconOffsetX = ScaleUtils.scaledPosition(50);
			backItemOffsetX = -ScaleUtils.scaledPosition(75);
		}

		ImageButtonControl buttonBack = ScreenUtils.addImageSlicedButton(_parent, "back", "a1_button-back", "a1_button-back-selected", buttonWidth, buttonHeight, backStyle, "back", UIWidget.Pivot.Left, new Vector3(backItemOffsetX, 0f, 0f));
		ScreenUtils.addSound(buttonBack.gameObject, "window_changing");
		buttonBack.uisprite.depth = 3;
		// Label depth 4 keeps the text above the depth-3 sprite.
		buttonBack.label.depth = 4;
		// Replaces the offset given to addImageSlicedButton and puts the button's left edge at
		// -screenWidth/2 and its top at 0. With screenWidth 800, width 190 and height 39, the
		// position is x -400 + 95 = -305 and y -19 (integer division).
		buttonBack.gameObject.transform.localPosition = new Vector3(-ScreenUtils.screenWidth / 2 + buttonWidth / 2, -buttonHeight / 2, 0);

		GameObject icon = ScreenUtils.addSprite(buttonBack.gameObject, "icon", "a1_button_back-icon", UIWidget.Pivot.Right, 4).gameObject;
        icon.transform.localPosition = new Vector3(iconOffsetX, 0, 0);

		buttonBack.button.addClickEvent(new EventDelegate.Callback(onBackPressed));
	}

	private	void onBackPressed()
	{
		// Looks up the current screen through ScreenManager.Instance at click time, not through
		// the manager passed to show, and does nothing when no screen is current.
		ScreenParent sp = ScreenManager.Instance.getCurrentScreen();
		if (sp != null)
		{
			sp.onBackPressed();
		}
	}

	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	public void setState(int level, int health, int healthMax, int experience, int experienceMin, int experienceMax, int moneyReal, int moneyGame)
	{
		// A level of -100 skips storing every value, money included, and only pushes the cached
		// values into the widgets again.
		if (level != -100)
		{
			this.level = level;
			this.health = health;
			this.healthMax = healthMax;
			this.experience = experience;
			this.experienceMin = experienceMin;
			this.experienceMax = experienceMax;
			moneyPlatinum = moneyReal;
			updateMoneyGame(moneyGame);
		}
		setData();
	}

	public void setHealthMax(int healthMax)
	{
		this.healthMax = healthMax;
		// Health is clamped down to the new maximum but never raised.
		if (health > healthMax)
		{
			health = healthMax;
		}
		setData();
	}

	public void setMoney(int moneyReal, int moneyGame)
	{
		moneyPlatinum = moneyReal;
		updateMoneyGame(moneyGame);
		setData();
	}

	private void updateMoneyGame(int moneyGame)
	{
		// Splits one game-money total into gold, silver and bronze, written straight into the
		// fields.
		FormatUtils.convertMoney(moneyGame, out moneyGold, out moneySilver, out moneyBronze);
	}

	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	private void setData()
	{
		// Before the first show, or after clean, values stay cached only, and create reads them
		// when the frame is built.
		if (locationFrameControl == null)
		{
			return;
		}

		locationFrameControl.progressHealth.slider.enabled = true;
		// Same formulas as in create, so both paths show identical fractions and labels.
		locationFrameControl.progressHealth.slider.value = ((float)health) / healthMax;
		locationFrameControl.progressHealth.label.text = health + " / " + healthMax;

		locationFrameControl.progressExperience.slider.enabled = true;
		locationFrameControl.progressExperience.slider.value = (float)(experience - experienceMin) / (experienceMax - experienceMin);
		locationFrameControl.progressExperience.label.text = experience + " / " + experienceMax;

		locationFrameControl.money[3].text = moneyPlatinum + "";
		locationFrameControl.money[2].text = moneyGold + "";
		locationFrameControl.money[1].text = moneySilver + "";
		locationFrameControl.money[0].text = moneyBronze + "";

		locationFrameControl.level.text = level + "";
	}

	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	// ---------------------------------------------------------------
	public void hidePlayMode()
	{
		// Hides only the money and bars; the reuse path of show turns them back on.
		if (locationFrameControl == null)
		{
			return;
		}

		NGUITools.SetActive(locationFrameControl.moneyFrame, false);
		NGUITools.SetActive(locationFrameControl.pbcFrame, false);
	}

	// -----------------
	private void activateBankLink(ScreenManager _sm, LocationFrameControl locationFrameControl)
	{
		if (locationFrameControl.bankLink == null)
		{
			return;
		}

		ScreenParent sp = _sm.getCurrentScreen();

		bool isInBank = false;

		isInBank = (sp == ScreenBankGooglePlay.Instance);

		// The button is hidden while any of these bank screens is current or the user is in a
		// fight, and shown otherwise. SetActiveSelf changes only the button's own active flag.
		if (isInBank
			|| sp == ScreenBank.Instance
			|| sp == ScreenBankMC.Instance
			|| sp == ScreenBankQIWI.Instance
			|| sp == ScreenBankSMS.Instance
			|| sp == ScreenBankSMSChooseCountry.Instance
			|| sp == ScreenBankWebMoney.Instance
			|| sp == ScreenBankWebMoneyChoose.Instance
			|| UserState.Instance.InFight)
		{
			NGUITools.SetActiveSelf(locationFrameControl.bankLink, false);
		}
		else
		{
			NGUITools.SetActiveSelf(locationFrameControl.bankLink, true);
		}
	}
}
