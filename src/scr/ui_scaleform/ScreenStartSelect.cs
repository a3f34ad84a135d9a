/*
 * Builds the screen where a new hero is chosen. It shows two portrait cards, and each card's 3D
 * model is drawn by its own camera, which is clipped to that card. Two arrows flip the shared race
 * value between 1 and 2, and each card's start button locks the screen and sends a start code that
 * depends on the race and the card. show or showAsRoot records whether back should ask before
 * exiting, init picks size-dependent styles and resets race, and create builds the widgets and
 * starts the coroutine that loads the models. changeRace reruns that coroutine, and hide destroys
 * the two camera roots.
 */
using System;
using System.Collections;
using UnityEngine;

using Vector4 = UnityEngine.Vector4;
using Color = UnityEngine.Color;

public class ScreenStartSelect : ScreenParent
{
	private static readonly ScreenStartSelect _instance = new ScreenStartSelect();

	/// <summary>
	/// Codes passed to sendStartNew: N_M and N_F are used when race is 1, and S_M and S_F
	/// otherwise, for the man and woman cards respectively.
	/// </summary>
	private static int N_M = 0;
	private static int N_F = 1;
	private static int S_M = 5;
	private static int S_F = 6;
	/// <summary>
	/// Random.Next excludes its upper bound, so this is 1 or 2, picked once when the class
	/// initializes; init copies it into race on every show, so toggles from an earlier opening are
	/// not kept.
	/// </summary>
	public static int defaultRace = new System.Random().Next(1, 3);
	
	public static ScreenStartSelect Instance
	{
		get
		{
			return _instance;
		}
	}
	
	/// <summary>
	/// Current race, 1 or 2; read at click time by the start handlers, and read by the race title
	/// and the model coroutine.
	/// </summary>
	private int race;
	
	/// <summary>
	/// Roots of the two viewport hierarchies built by createViewPort; models are parented under
	/// their View Camera, so destroying a root also removes its model.
	/// </summary>
	private GameObject manPersonageViewPort;
	private GameObject womanPersonageViewPort;
	private Style titleStyle;
	private Style raceStyle;
	private Style buttonStyle;
	private Style backStyle;
	/// <summary>
	/// Models currently shown; each run of showOrUpdatePersonageC destroys them and creates new
	/// ones rather than reusing them.
	/// </summary>
	private GameObject man;
	private GameObject woman;
	private UILabel raceTitle;
	/// <summary>
	/// True when opened through showAsRoot; back then opens the exit dialog instead of closing the
	/// screen.
	/// </summary>
	private bool rootScreen;
	/// <summary>
	/// Created by the first model load and reused afterwards, because the coroutine only creates it
	/// when it is null.
	/// </summary>
	private ScreenStartSelectScene sceneObject;

	public override void show(ScreenManager _sm)
	{
		base.showWithNoLocationFrame (_sm);
		rootScreen = false;
		// init must run before create, since create's labels, buttons and model load read the
		// styles and the race that init sets.
		init (_sm);
		create(_sm);
	}
	/// <summary>
	/// G480 gets 20, 16, 20 and 14 point text for back, title, race and buttons; every other size
	/// gets 26, 24, 26 and 18.
	/// </summary>
	private void init(ScreenManager _sm){
		race = defaultRace;
		if (_sm.gSize == GSize.G480)
		{
			backStyle 	  = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			titleStyle 	  = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			raceStyle     = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle	  = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		else
		{
			backStyle 	  = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			titleStyle 	  = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			raceStyle     = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle	  = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
	}
	
	public override void showAsRoot(ScreenManager _sm)
	{
		base.showAsRoot (_sm);
		rootScreen = true;
		init (_sm);
		create(_sm);
	}
	
	public override void onBackPressed()
	{
		if (rootScreen)
		{
			 // exit is handed to the dialog as its callback; it calls the base handler directly,
			 // so this dialog is not opened again.
			 ScreenMsgBox.showExitDialog(exit);
		}
		else
		{
			base.onBackPressed();
		}
	}
	
	private void exit()
	{
		base.onBackPressed();
	}
	
	private void create(ScreenManager _sm)
	{
		// Runs for both show paths, so the location frame is also hidden when the screen is opened
		// through showAsRoot.
		ScreenParent.hideLocationFrame ();
		UIPanel p = _sm._panel;
		GSize gSize = _sm.gSize;
		
		UIPanel panel = ScreenUtils.addPanel(p.gameObject, "panel", -1);
		panelScreen = panel;

		int pos;
		int personagePos;
		int iconDeltaX, iconDeltaY;
		int btnWidth, btnHeight;
		int buttonBack;
		int buttonAccount;
		Vector3 panelPos;
		int bottomDelta;
		int labelDelta;
		int accountWidth, accountHeight;
		Vector3 labelPos;
		// Layout values for the two screen classes all go through ScaleUtils, except labelDelta,
		// which is scaled later inside the button's y expression.
		if (gSize == GSize.G480)
		{
			pos = -ScaleUtils.scaledPosition(90);
			personagePos = ScaleUtils.scaledPosition(90);
			iconDeltaX = ScaleUtils.scaledPosition(51);
			iconDeltaY = ScaleUtils.scaledPosition(76);
			btnWidth = ScaleUtils.scaledPosition(149);
			btnHeight = ScaleUtils.scaledPosition(42);
			buttonBack = ScaleUtils.scaledPosition(206);
			buttonAccount = ScaleUtils.scaledPosition(102);
			bottomDelta = ScaleUtils.scaledPosition(209);
			panelPos = ScaleUtils.scaledVector(new Vector3(0, -20, 0));
			labelDelta = 6;
			accountWidth = ScaleUtils.scaledPosition(110);
			accountHeight = ScaleUtils.scaledPosition(32);
			labelPos = ScaleUtils.scaledVector(new Vector3(-65, 150, 0));
		}
		else
		{
			pos = -ScaleUtils.scaledPosition(100);
			personagePos = ScaleUtils.scaledPosition(138);
			iconDeltaX = ScaleUtils.scaledPosition(76);
			iconDeltaY = ScaleUtils.scaledPosition(114);
			btnWidth = ScaleUtils.scaledPosition(231);
			btnHeight = ScaleUtils.scaledPosition(65);
			buttonBack = ScaleUtils.scaledPosition(306);
			buttonAccount = ScaleUtils.scaledPosition(154);
			bottomDelta = ScaleUtils.scaledPosition(420);

			panelPos = ScaleUtils.scaledVector(new Vector3(0, -30, 0));
			labelDelta = 12;
			accountWidth = ScaleUtils.scaledPosition(166);
			accountHeight = ScaleUtils.scaledPosition(48);
			labelPos = ScaleUtils.scaledVector(new Vector3(-100, 200, 0));
		}

		createButtonBack(_sm, panel.gameObject);
		
		UIPanel navigationPanel = ScreenUtils.addPanel(panel.gameObject, "panel", 0);
		ScreenUtils.setPosition(navigationPanel.gameObject, UIWidget.Pivot.Center, panelPos);

		GameObject navigationPage = navigationPanel.gameObject;
		
		
		GameObject manSetup = NGUITools.AddChild(navigationPage);
		manSetup.name = "man";
		
		// Both cards use the same portrait sprite, so its atlas size, read once here, also
		// positions the woman card's markers and button.
		UISprite sprite = ScreenUtils.addSprite(manSetup, "a1_personage-portrait", "a1_personage-portrait", UIWidget.Pivot.Center);
		manSetup.transform.localPosition = new Vector3(-personagePos, 0, 0);
		
		GameObject top = ScreenUtils.addSprite(manSetup, "icon", "a1_man-icon", UIWidget.Pivot.Center, 3).gameObject;
		top.transform.localPosition = new Vector3(iconDeltaX, iconDeltaY, 0);
		
		// Empty markers at the portrait's corners, used by UIViewport to fit the model camera to
		// the portrait. Example: a 200×300 portrait gives topLeft at scaled (-100, 150) and
		// bottomRight at scaled (100, -150); integer division drops the half of an odd size.
		GameObject topLeft = NGUITools.AddChild(sprite.gameObject);
		topLeft.name = "topLeft";
		
		GameObject bottomRight = NGUITools.AddChild(sprite.gameObject);
		bottomRight.name = "bottomRight";
		
		UISpriteData spritePersonageData = sprite.GetAtlasSprite();
		
		topLeft.transform.localPosition = new Vector3(ScaleUtils.scaledPosition(-spritePersonageData.width / 2), ScaleUtils.scaledPosition(spritePersonageData.height / 2), 0);
		bottomRight.transform.localPosition = new Vector3(ScaleUtils.scaledPosition(spritePersonageData.width / 2), ScaleUtils.scaledPosition(-spritePersonageData.height / 2), 0);
		
		// The man's camera renders only layer 2dGUIScroll and the woman's only 2dGUIPersonage;
		// create3DModel puts each model on the matching layer, so neither camera draws the other
		// model.
		manPersonageViewPort = createViewPort("Personage Man", "2dGUIScroll", GameObject.Find("UI Root (2D)/Camera").camera, topLeft.transform, bottomRight.transform);
		
		ImageButtonControl manButton = ScreenUtils.addImageSlicedButton(navigationPage, "item", "a1_button-2", "a1_button-2-selected", btnWidth, btnHeight, buttonStyle, "start_game", UIWidget.Pivot.Center, Vector3.zero);
		// Makes the collider taller and raises its centre by about half the added height. On G480,
		// before scaling, it grows by 206 and its centre rises by 102, so the bottom edge moves
		// down by 1 and the extra area lies above the button.
		manButton.collider.center += new Vector3(0, buttonAccount, 0);
		manButton.collider.size += new Vector3(0, buttonBack, 0);
		// Places the button below the portrait, lowered by half the portrait height and half the
		// button sprite height, then raised by labelDelta so the two overlap slightly.
		manButton.gameObject.transform.localPosition = new Vector3(-personagePos, ScaleUtils.scaledPosition(-spritePersonageData.height / 2 - manButton.uisprite.GetAtlasSprite().height / 2 + labelDelta), 0);

		// race is read when the click happens: race 1 sends N_M (0), and race 2 sends S_M (5).
		manButton.button.addClickEvent(delegate {
            ScreenParent.screenLock(_sm);
            int sex = (race == 1)? N_M : S_M;
            NetworkManagerAsync.instance.sendStartNew(sex);
        });

		GameObject womanSetup = NGUITools.AddChild(navigationPage);
		womanSetup.name = "woman";
		
		GameObject womanSprite = ScreenUtils.addSprite(womanSetup, "a1_personage-portrait", "a1_personage-portrait", UIWidget.Pivot.Center).gameObject;
		womanSetup.transform.localPosition = new Vector3(personagePos, 0, 0);
		
		top = ScreenUtils.addSprite(womanSetup, "icon", "a1_woman-icon", UIWidget.Pivot.Center, 3).gameObject;
		top.transform.localPosition = new Vector3(iconDeltaX, iconDeltaY, 0);
		
		topLeft = NGUITools.AddChild(womanSprite);
		topLeft.name = "topLeft";
		
		bottomRight = NGUITools.AddChild(womanSprite);
		bottomRight.name = "bottomRight";
		
		topLeft.transform.localPosition = new Vector3(ScaleUtils.scaledPosition(-spritePersonageData.width / 2), ScaleUtils.scaledPosition(spritePersonageData.height / 2), 0);
		bottomRight.transform.localPosition = new Vector3(ScaleUtils.scaledPosition(spritePersonageData.width / 2), ScaleUtils.scaledPosition(-spritePersonageData.height / 2), 0);
		
		womanPersonageViewPort = createViewPort("Personage Woman", "2dGUIPersonage", GameObject.Find("UI Root (2D)/Camera").camera, topLeft.transform, bottomRight.transform);
		
		ImageButtonControl womanButton = ScreenUtils.addImageSlicedButton(navigationPage, "item", "a1_button-2", "a1_button-2-selected", btnWidth, btnHeight, buttonStyle, "start_game", UIWidget.Pivot.Center, Vector3.zero);
		womanButton.collider.center += new Vector3(0, buttonAccount, 0);
		womanButton.collider.size += new Vector3(0, buttonBack, 0);
		womanButton.gameObject.transform.localPosition = new Vector3(personagePos, ScaleUtils.scaledPosition(-spritePersonageData.height / 2 - womanButton.uisprite.GetAtlasSprite().height / 2 + labelDelta), 0);

		// race 1 sends N_F (1), and race 2 sends S_F (6).
		womanButton.button.addClickEvent(delegate {
		    ScreenParent.screenLock(_sm);
            int sex = (race == 1)? N_F : S_F;
            NetworkManagerAsync.instance.sendStartNew(sex);
		});
		
		// Both arrows call changeRace; with two races either direction simply swaps. Left sits at
		// pos (negative) and right at -pos, at the portrait's top.
		ImageButton2Control leftSwitcher = ScreenUtils.addImageButton2Sprite(navigationPage, "item", "a1_arrow-1", "a1_arrow-1-selected", UIWidget.Pivot.Bottom);
		leftSwitcher.button.addClickEvent(changeRace);
		leftSwitcher.gameObject.transform.localPosition = new Vector3(pos, ScaleUtils.scaledPosition(spritePersonageData.height / 2), 0);
		
		ImageButton2Control rightSwitcher = ScreenUtils.addImageButton2Sprite(navigationPage, "item", "a1_arrow-1", "a1_arrow-1-selected", UIWidget.Pivot.Bottom, true);
		rightSwitcher.button.addClickEvent(changeRace);
		rightSwitcher.gameObject.transform.localPosition = new Vector3(-pos, ScaleUtils.scaledPosition(spritePersonageData.height / 2), 0);

		// The label starts from the raceName key for the initial race; fillRace later localizes
		// the new key itself and writes it into the label.
		raceTitle = ScreenUtils.addLabelLocalized(navigationPage, "label", raceStyle, UserState.Instance.raceName(race), UIWidget.Pivot.Center);
		raceTitle.transform.localPosition = new Vector3(0, ScaleUtils.scaledPosition(spritePersonageData.height / 2 + leftSwitcher.sprite.GetAtlasSprite().height / 2), 0);
		
		// Sits a full arrow height above the portrait top, which is half an arrow above the race
		// title.
		UILabel label = ScreenUtils.addLabelLocalized(navigationPage, "label", titleStyle, "select_personage", UIWidget.Pivot.Bottom, bottomDelta, 2, 1);
		label.transform.localPosition = new Vector3(0, ScaleUtils.scaledPosition(spritePersonageData.height / 2 + leftSwitcher.sprite.GetAtlasSprite().height), 0);

		if(AccountManager.Instance.AccountButtonEnabled){
			ImageButtonControl accountButton = ScreenUtils.addImageSlicedButton(navigationPage, "item", "a1_button-scale",
			                                                                    "a1_button-scale-selected", accountWidth,
			                                                                    accountHeight, buttonStyle, "my_account",
			                                                                    UIWidget.Pivot.Center, Vector3.zero);
			ScreenUtils.setPosition(accountButton.gameObject, UIWidget.Pivot.TopRight, labelPos);
			accountButton.button.addClickEvent(onAccountClicked);
		}
		
		// Starts only after the viewports exist, because the coroutine parents the models under
		// their View Cameras.
		ScreenManager.Instance.StartCoroutine(showOrUpdatePersonageC());
	}
	
	/// <summary>
	/// PIN opens verification and TO_MANY_ATTEMPTS shows a dialog. NO_PIN opens rebind for a linked
	/// account; otherwise it opens simple bind when the account list is null or empty, and full
	/// bind if not. Any other state does nothing.
	/// </summary>
	public static void onAccountClicked()
	{
		PacketEmailPinState.State state = AccountManager.Instance.PinState;
		if(state == PacketEmailPinState.State.PIN)
		{
			ScreenEmailBindVerify.Instance.show(ScreenManager.Instance);
		}
		else if(state == PacketEmailPinState.State.TO_MANY_ATTEMPTS)
		{
			ScreenMsgBox.showEmailBindTooManyAtemptsDialog();
		}
		else if(state == PacketEmailPinState.State.NO_PIN)
		{
			if(AccountManager.isLinked())
			{
				ScreenEmailRebind.Instance.show(ScreenManager.Instance);
			}
			else 
			{
				var list = AccountManager.getAccounts();
				if(list == null || list.Count == 0)
					ScreenEmailSimpleBind.Instance.show(ScreenManager.Instance);
				else
					ScreenEmailBind.Instance.show(ScreenManager.Instance);
					                                                 
			}
		}
	}

	private void createButtonBack(ScreenManager _sm, GameObject _parent)
	{
		GSize gSize = _sm.gSize;
		
		int btnWidth, btnHeight;
		int backIconDelta;
		int btnSpriteX, btnSpriteY;
		
		if (gSize == GSize.G480)
		{
			btnWidth = ScaleUtils.scaledPosition(137);
			btnHeight = ScaleUtils.scaledPosition(33);
			
			backIconDelta = ScaleUtils.scaledPosition(50);
			
			btnSpriteX = -ScaleUtils.scaledPosition(50);
			btnSpriteY = -ScaleUtils.scaledPosition(2);
		}
		else
		{
			btnWidth = ScaleUtils.scaledPosition(190);
			btnHeight = ScaleUtils.scaledPosition(39);
			
			backIconDelta = ScaleUtils.scaledPosition(50);
			
			btnSpriteX = -ScaleUtils.scaledPosition(75);
			btnSpriteY = -ScaleUtils.scaledPosition(3);
		}
		
		ImageButtonControl btnBack = ScreenUtils.addImageSlicedButton(_parent, "back", "a1_button-back", "a1_button-back-selected", btnWidth, btnHeight, backStyle, "back", 
		                                                              UIWidget.Pivot.Left, new Vector3(btnSpriteX, btnSpriteY, -1));
		
		// The label at depth 3 draws over the depth-2 sprite; the icon also uses depth 3.
		btnBack.uisprite.depth = 2;
		btnBack.label.depth = 3;
		
		// Example: if btnWidth is 137 on a 960-wide screen, x = -480 + 68 = -412; y drops by half
		// the button height.
		btnBack.gameObject.transform.localPosition = new Vector3(-ScreenUtils.screenWidth / 2 + btnWidth / 2, -btnHeight / 2, -1);
		
		GameObject icon = ScreenUtils.addSprite(btnBack.gameObject, "icon", "a1_button_back-icon", UIWidget.Pivot.Right, 3).gameObject;
		icon.transform.localPosition = new Vector3(backIconDelta, 0, -1);
		
		// Wired to this class's override, so on a root screen this button also asks before
		// exiting.
		btnBack.button.addClickEvent(onBackPressed);
		
	}
	
	/// <summary>
	/// Holds the screen lock for the whole load: removes old models, ensures the scene object is
	/// ready, unloads unused assets, then loads the man and then the woman.
	/// </summary>
	private IEnumerator showOrUpdatePersonageC()
	{
		ScreenParent.screenLock(ScreenManager.Instance);

		if (man != null)
        {
            GameObject.Destroy(man);
            man = null;
        }
        if (woman != null)
        {
            GameObject.Destroy(woman);
            woman = null;
        }
	    
		int[] armour = new int[] { 0, 1, 1, 1, 0, 0 };
		
		bool[] transparent = null;
		
		Vector3 pos;
		int scle;
		if(ScreenManager.Instance.gSize == GSize.G480){
			pos = new Vector3(0, -ScaleUtils.scaledPosition(70), 0);
			scle = ScaleUtils.scaledPosition (73);
		}
		else{
			pos = new Vector3(0, -ScaleUtils.scaledPosition(98), 0);
			scle = ScaleUtils.scaledPosition (110);
		}
		Vector3 scale = Vector3.one * scle;
		
		// Prefab indices: race 1 uses 0 for the man and 1 for the woman, and race 2 uses 2 and 3.
		int manId = race == 1 ? 0 : 2;
		int womanId = race == 1 ? 1 : 3;
		
		if (sceneObject == null)
		{
			// Created once; the loop then yields frames until the scene reports IsReady.
			sceneObject = ScreenStartSelectScene.create();
			while(!sceneObject.IsReady) yield return null;
		}
		
		// The nested iterator is stepped by hand and each value it yields is passed up, so this
		// coroutine waits for it to finish.
		IEnumerator iter = ScreenManager.unloadUnusedAssets();
		while (iter.MoveNext())
            yield return iter.Current;
		
		GameObject prefab = null;
		
		// getPrefab hands its result to the callback; prefab is read after the iterator ends and
		// is cleared after each use so a stale one is not reused.
		iter = sceneObject.getPrefab(manId, (value) => { prefab = value; }); 
		while (iter.MoveNext()) yield return iter.Current;

		// The model starts far left of the screen (x = -2 × screenWidth), under the man's View
		// Camera and on that camera's layer.
		man = create3DModel(manPersonageViewPort.transform.Find("View Camera").gameObject, prefab, new Vector3(-ScreenUtils.screenWidth * 2, 0, 0), scale, "2dGUIScroll");
		prefab = null;
		// The man's setup is not awaited, but the woman's is; the unlock therefore follows her
		// setup, and his may still be running.
		ScreenManager.Instance.StartCoroutine(ScreenParent.setupHero(man, armour, transparent, "idle_shop", pos, false));
		
		
		iter = sceneObject.getPrefab(womanId, (value) => { prefab = value; }); 
		while (iter.MoveNext()) yield return iter.Current;
		
		woman = create3DModel(womanPersonageViewPort.transform.Find("View Camera").gameObject, prefab, new Vector3(-ScreenUtils.screenWidth * 2, 0, 0), scale, "2dGUIPersonage");
		prefab = null;
		yield return ScreenManager.Instance.StartCoroutine(ScreenParent.setupHero(woman, armour, transparent, "idle_shop", pos, false));

		ScreenParent.screenUnlock();
	}
	
	private GameObject create3DModel(GameObject parent, GameObject prefab, Vector3 position, Vector3 scale, string layer)
	{
        // Instantiated at the given world position turned 180° about the up axis; setting
        // transform.parent keeps that world position, and SetLayer also applies the layer to child
        // objects.
        GameObject gameObj = (GameObject) UnityEngine.Object.Instantiate(prefab, position, Quaternion.AngleAxis(180, Vector3.up));
		
		gameObj.transform.parent = parent.transform;
		gameObj.transform.localScale = scale;
		NGUITools.SetLayer(gameObj, LayerMask.NameToLayer(layer));
		
		return gameObj;
	}
	
	/// <summary>
	/// Builds a UIRoot with no parent and an orthographic camera that culls and receives events
	/// only on layerName. clearFlags Nothing with depth 2 draws over lower-depth cameras without
	/// clearing them, and UIViewport fits the camera to the area between topLeft and bottomRight as
	/// seen by cam.
	/// </summary>
	private GameObject createViewPort(string rootName, string layerName, Camera cam, Transform topLeft, Transform bottomRight)
	{
		UIRoot root = NGUITools.AddChild<UIRoot>(null);
		
		int gUIScroll = LayerMask.NameToLayer(layerName);
		
		root.gameObject.layer = gUIScroll;
		root.name = rootName;
		root.manualHeight = ScreenUtils.screenHeight;
		
		Camera camera = NGUITools.AddChild<Camera>(root.gameObject);
		camera.name = "View Camera";
		camera.clearFlags = CameraClearFlags.Nothing;
		camera.orthographic = true;
		// A negative near plane keeps objects on both sides of the camera's plane in view.
		camera.nearClipPlane = -10;
		camera.farClipPlane = 10;
		camera.cullingMask = 1 << gUIScroll;
		camera.depth = 2;
		
		UICamera uiCamera = camera.gameObject.AddComponent<UICamera>();
		uiCamera.eventReceiverMask = (1 << gUIScroll);
		
		UIViewport uiViewPort = camera.gameObject.AddComponent<UIViewport>();
		uiViewPort.sourceCamera = cam;
		uiViewPort.topLeft = topLeft;
		uiViewPort.bottomRight = bottomRight;
		
		return root.gameObject;
	}
	
	public override void hide (ScreenManager sm)
	{	
		base.hide(sm);

		// The viewport roots have no parent, so they are destroyed explicitly here, together with
		// the models under their cameras.
		if (manPersonageViewPort != null)
		{
			NGUITools.Destroy(manPersonageViewPort);
			manPersonageViewPort = null;
		}

		if (womanPersonageViewPort != null)
		{
			NGUITools.Destroy(womanPersonageViewPort);
			womanPersonageViewPort = null;
		}				
		
		SceneObject.destroy();

	}
	
	private void changeRace()
	{
		// Swaps 1 and 2: 1 becomes 2, and 2 becomes 1.
		race = 3 - race;
		
		fillRace();
		
		// Reloads the models; the coroutine first destroys the ones being shown.
		ScreenManager.Instance.StartCoroutine( showOrUpdatePersonageC() );
	}
	
	private void fillRace()
	{
		string text = UserState.Instance.raceName(race); 
		raceTitle.text = Localization.Get(text);
	}

}
