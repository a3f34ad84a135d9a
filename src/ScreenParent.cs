/*
 * Base class shared by the game screens. Static members hold one background, one blackout overlay,
 * one location frame, one input-blocking layer and one fade panel, shared across screens. Instance
 * members hold the panels a screen builds, and hide destroys them. show and its variants push the
 * screen onto ScreenManager and then draw the shared background layers. setLocation records the
 * current location and reports it to the server. For ids registered through addNotifyLocationId,
 * it also locks the screen until directScreenUnlock clears waitForDirectUnlock. setupHero is a
 * coroutine that waits until a character model is ready, then dresses it and restarts its
 * animation.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class ScreenParent : ScreenUtils
{
	/// <summary>
	/// Caption handed to the location frame by showLocationFrame, so it must be set before that
	/// runs, as ScreenPersonageManage.show does.
	/// </summary>
	protected string screenName = string.Empty;
	
	/// <summary>
	/// Panels built by a subclass. hide destroys them and resets the fields, so a repeated hide
	/// skips them.
	/// </summary>
	protected UIPanel panelScreen;
	protected UIPanel panelScreenBack;
	public GameObject object3d;
	protected GameObject personageView;
	
	/// <summary>
	/// Static, so one background object is reused by every screen. showBackround sets it and
	/// hideBackround clears it.
	/// </summary>
	private static GameObject background;
	private static GameObject backgroundBlackout;
	/// <summary>
	/// Non-null while input is blocked, which is what isLocked reports.
	/// </summary>
	private static GameObject screenBlock;
	/// <summary>
	/// While true, tryScreenUnlock leaves the block in place until directScreenUnlock clears this
	/// flag.
	/// </summary>
	private static bool waitForDirectUnlock;
	/// <summary>
	/// Fade panel. It is non-null from screenDarkAction until screenUnDark, which is what
	/// darkInProgress reports.
	/// </summary>
	private static UIPanel screenDark;
	
	protected static int locationId;
	private static Location location;
	
	private static ScreenFrame screenFrame = new ScreenFrame();
	
	/// <summary>
	/// Ids whose entry or exit is sent with sendLocationNotify and holds the screen lock; see
	/// setLocation.
	/// </summary>
	private static HashSet<int> notifyLocationIds = new HashSet<int>();

	/// <summary>
	/// Local position given to the model in setupHero whenever a transparency array is passed.
	/// </summary>
	private static Vector3 object3dPosReal = new Vector3(-1.14f, -1.1f, 3.33f);
	
	protected static void hideBackround()
	{
		if (background != null)
		{
			NGUITools.Destroy(background);
			background = null;
		}
	}

	/// <summary>
	/// Does nothing without a current location and image name. The name is forced to a .jpg
	/// extension: "hall" becomes "hall.jpg", "hall.png" becomes "hall.jpg", and "hall.jpg" stays as
	/// it is. The prefab is instantiated only once; later calls just swap the texture on its first
	/// child.
	/// </summary>
	protected static void showBackround(ScreenManager _sm)
	{
		if (location!=null&&location.ImageName!=null)
		{
			String _fname = location.ImageName;
			String _fnameExt = Path.GetExtension(_fname); 			//Определяем расширение
			String _fnameExtNew = ".jpg";
			
			if (string.IsNullOrEmpty(_fnameExt)){
				//Расширение отсутствует => добавляем
				_fname += _fnameExtNew;
			} else if (!_fnameExtNew.Equals(_fnameExt)){
				//заменяем расширение файла
				_fname = _fname.Replace(_fnameExt, _fnameExtNew);
			}
			
			if (background == null)
			{
				GameObject _loc = AssetBundleManager.loadBackgroundLocationPrefab();
				NGUITools.SetLayer(_loc, _sm._panelBackground.gameObject.layer);
				background = NGUITools.AddChild(_sm._panelBackground.gameObject, _loc);
				background.name = "background";
				
				_loc = background.transform.GetChild(0).gameObject;
			}
		

			// The prefab's first child must carry LocationBackground, otherwise setTexture is
			// called on null and throws.
			LocationBackground backBehogolder = background.transform.GetChild(0).GetComponent<LocationBackground>();
			backBehogolder.setTexture (_fname);
		}
	}
	
	/// <summary>
	/// Created once and kept across screens until hideBackgroundBlackout runs.
	/// </summary>
	protected static void showBackroundBlackout(ScreenManager _sm)
	{
		if (backgroundBlackout == null)
		{
			backgroundBlackout = ScreenUtils.addBackgroundTiled(_sm._panelBackground.gameObject, "a4_blackout", UIWidget.Pivot.Center);
		}
	}
	
	protected static void hideBackgroundBlackout()
	{
		if (backgroundBlackout != null)
		{
			NGUITools.Destroy (backgroundBlackout);
			backgroundBlackout = null;
		}
	}
	
	protected void setScreenName(string locationName)
	{
		screenFrame.setScreenName (locationName);
	}
	
	protected void showLocationFrame(ScreenManager _sm)
	{
		screenFrame.show (_sm, screenName);
	}
	
	protected static void hideLocationFrame()
	{
		if (screenFrame != null)
		{
			screenFrame.hide();
		}
	}
	
	/// <summary>
	/// Puts a tiled blackout with a collider on the message box panel, so it catches clicks meant
	/// for the widgets below. Repeated calls keep the single existing block.
	/// </summary>
	public static void screenLock (ScreenManager _sm)
	{ 
		if (screenBlock == null)
		{
			screenBlock = ScreenUtils.addBackgroundTiled(_sm._panelMsgBox.gameObject, "a4_blackout", UIWidget.Pivot.Center);
			NGUITools.AddWidgetCollider (screenBlock);
		}
	}

	public static void screenUnlock ()
	{
		if (screenBlock != null)
		{
			UnityEngine.Object.Destroy(screenBlock);
			screenBlock = null;
		}
	}

	/// <summary>
	/// Returns false and keeps the lock while setLocation is waiting for directScreenUnlock.
	/// </summary>
	protected static bool tryScreenUnlock()
	{
		if (!waitForDirectUnlock)
		{
			screenUnlock();
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// The flag is always cleared, but the block is removed only when no message box is shown, so a
	/// dialog raised in the meantime keeps the screen blocked.
	/// </summary>
	public static void directScreenUnlock()
	{
		waitForDirectUnlock = false;
		if (!ScreenMsgBox.Instance.isShowed())
		{
			screenUnlock();
		}
	}

	public static bool isLocked()
	{
		return screenBlock != null;
	}

	public static bool darkInProgress()
	{
		return screenDark != null;
	}

	/// <summary>
	/// Ignored while a fade panel already exists. The panel starts fully transparent and holds a
	/// black sprite 5% larger than the screen, with a collider. DarkAndTransparent receives action
	/// and is started with oneWay.
	/// </summary>
	public static void screenDarkAction (ScreenManager _sm, DarkAndTransparent.Action action, bool oneWay = false)
	{ 
		if (screenDark == null)
		{
			screenDark = ScreenUtils.addPanel(_sm._panelMsgBox.gameObject, "panel-background-black", 100);
			screenDark.alpha = 0f;
			
			GameObject _back = ScreenUtils.addSlicedSprite (screenDark.gameObject,"bg","a1_background-black",(int)(Screen.width*1.05),(int)(Screen.height*1.05), UIWidget.Pivot.Center,0).gameObject;
			NGUITools.AddWidgetCollider (_back);
			
			DarkAndTransparent fade = screenDark.gameObject.AddComponent<DarkAndTransparent>();
			fade.action=action;
			fade.begin (oneWay);
		}
	}

	/// <summary>
	/// Unlike screenDarkAction, this always builds a new panel and shows it at once with no fade.
	/// It then adds the quit icon, runs action synchronously and has ScreenManager invoke
	/// applicationQuit half a second later.
	/// </summary>
	public static void screenDarkActionOnQuit (ScreenManager _sm, DarkAndTransparent.Action action)
	{ 

		screenDark = ScreenUtils.addPanel(_sm._panelMsgBox.gameObject, "panel-background-black", 100);
		
		GameObject _back = ScreenUtils.addSlicedSprite (screenDark.gameObject,"bg","a1_background-black",(int)(Screen.width*1.05),(int)(Screen.height*1.05), UIWidget.Pivot.Center,0).gameObject;
		NGUITools.AddWidgetCollider (_back);

		UITexture text = ScreenUtils.addTexture(_sm._panelMsgBox.gameObject, "a5_icon_quit", getIconsPath( _sm.gSize ), "a5_icon_quit");

		
		text.MakePixelPerfect();
		text.depth = 2;
		// The icon size is multiplied by pixelSize rounded to an integer; for example, 2.6 rounds
		// to 3 and triples it.
		text.width *= Mathf.RoundToInt(LocationSizeSetup.Instance.pixelSize);
		text.height *= Mathf.RoundToInt(LocationSizeSetup.Instance.pixelSize);

		action();
		ScreenManager.Instance.Invoke("applicationQuit", 0.5f);
	}

	/// <summary>
	/// The reference is dropped at once even while DarkAndTransparent is still fading out.
	/// darkInProgress therefore turns false, and a new screenDarkAction can start during the fade.
	/// </summary>
	public static void screenUnDark ()
	{ 
		if (screenDark != null)
		{
			DarkAndTransparent fade = screenDark.GetComponentInChildren<DarkAndTransparent> ();
			if (fade != null)
			{
				fade.beginUnDark ();
			}
			else
			{
				UnityEngine.Object.Destroy(screenDark);
			}
			screenDark=null;
		}
	}

	public static void setState(
	        int _level,
	        int _health,
	        int _healthMax,
	        int _experience,
	        int _experienceMin,
	        int _experienceMax,
	        int _moneyReal,
	        int _moneyGame)
	{
		screenFrame.setState(
			_level,
			_health,
			_healthMax,
			_experience,
			_experienceMin,
			_experienceMax,
			_moneyReal,
			_moneyGame);
	}

	public static void updateMoney()
	{
		screenFrame.setMoney(UserState.Instance.MoneyReal, UserState.Instance.MoneyGame);
	}

	public static void updateHealthMax()
	{
		screenFrame.setHealthMax(UserState.Instance.HealthMax);
	}

	public static void hidePlayMode()
	{
		screenFrame.hidePlayMode();
	}
    
    /// <summary>
    /// newLocation must be non-null. sendLocationNotify goes out when entering a registered id, or
    /// when leaving one for a different id; otherwise sendLocationEnter is sent. With {5}
    /// registered, moves 7→5, 5→7 and 5→5 notify, while 7→8 only enters. A notify also locks the
    /// screen until directScreenUnlock runs. The background is redrawn only when the image name
    /// changes.
    /// </summary>
    public static void setLocation(Location newLocation)
    {
        bool notifyServer = notifyLocationIds.Contains(newLocation.Id) || 
            (location != null && notifyLocationIds.Contains(location.Id) && newLocation.Id != location.Id);
        if (notifyServer)
        {
            NetworkManagerAsync.instance.sendLocationNotify(newLocation.Id);
            waitForDirectUnlock = true;
            screenLock(ScreenManager.Instance);
        }
        else
        {
            NetworkManagerAsync.instance.sendLocationEnter(newLocation.Id);
        }

		bool imageChanged = location == null || !string.Equals(location.ImageName, newLocation.ImageName);

        location = newLocation;
        locationId = location.Id;

		if (imageChanged)
		{
			showBackround(ScreenManager.Instance);
		}

        ScreenLocation.Instance.setLocationName(location.Name);
    }
    
	virtual public void show(ScreenManager sm)
	{
		sm.pushScreen(this);
		showBackround(sm);
		showBackroundBlackout(sm);
		showLocationFrame(sm);
	}

	virtual public void showWithNoLocationFrame(ScreenManager sm)
	{
		sm.pushScreen(this);
		showBackround(sm);
		showBackroundBlackout(sm);
		hideLocationFrame();
	}
	
	/// <summary>
	/// Pushes the screen as root and draws the background layers, but leaves the location frame as
	/// it was.
	/// </summary>
	virtual public void showAsRoot(ScreenManager sm)
	{
		sm.pushRootScreen(this);
		showBackround(sm);
		showBackroundBlackout(sm);
	}
	
	/// <summary>
	/// Removes only objects owned by this instance. The shared background, blackout and frame stay
	/// for the next screen.
	/// </summary>
	virtual public void hide(ScreenManager sm)
	{
		WaitPanel.destroy();		//esli chto-to bylo poka na eknahe
		if (object3d != null)
		{
			UnityEngine.Object.Destroy(object3d);
		}
		if (panelScreen != null)
		{
			NGUITools.Destroy(panelScreen.gameObject);
			panelScreen = null;
		} 
		if (panelScreenBack != null)
		{
			NGUITools.Destroy(panelScreenBack.gameObject);
			panelScreenBack = null;
		}
		if (personageView != null)
		{
			NGUITools.Destroy(personageView);
			personageView = null;
		}
	}
	
	
	virtual public void refresh(ScreenManager sm)
	{
	}
	
	virtual public void onEscapePressed()
	{
		onBackPressed();
	}

	virtual public void onBackPressed()
	{
		ScreenManager.Instance.showPreviousScreen();
	}

	virtual public void onStackLeave()
	{
		
	}

	
	/// <summary>
	/// Requires the shared background to exist, because two marker objects are placed under it. The
	/// region between the markers, in background local units, is where a separate camera renders.
	/// The new UI root is kept in personageView so hide destroys it.
	/// </summary>
	protected GameObject createPersonage()
	{
		GameObject topLeft = NGUITools.AddChild(background.gameObject);
		topLeft.name = "topLeft";
		
		GameObject bottomRight = NGUITools.AddChild(background.gameObject);
		bottomRight.name = "bottomRight";

		topLeft.transform.localPosition = new Vector3(-0.45f, -0.15f, 0f);
		bottomRight.transform.localPosition = new Vector3(-0.12f, -0.88f, 0f);

		UIRoot rootPersonage = NGUITools.AddChild<UIRoot>(null);
		personageView = rootPersonage.gameObject;
		
		int newLayer = LayerMask.NameToLayer("2dGUIPersonage");
		rootPersonage.gameObject.layer = newLayer;
		rootPersonage.name = "View Personage UI";
		rootPersonage.manualHeight = ScreenUtils.screenHeight;
		Camera camPersonage = NGUITools.AddChild<Camera>(rootPersonage.gameObject);
		camPersonage.transform.localPosition = new Vector3(0f, 0f, -1f);
		camPersonage.name = "Personage Camera";
		// Nothing is cleared and only the 2dGUIPersonage layer is drawn, so the model appears over
		// the main UI.
		camPersonage.clearFlags =  CameraClearFlags.Nothing;
		camPersonage.nearClipPlane = -10f;
		camPersonage.farClipPlane = 10f;
		camPersonage.cullingMask = 1 << newLayer;
		UIViewport viewPort = camPersonage.gameObject.AddComponent<UIViewport>();
		viewPort.sourceCamera = GameObject.Find("UI Root (2D)/Camera").camera;

		viewPort.topLeft = topLeft.transform;
		viewPort.bottomRight = bottomRight.transform;
		
		viewPort.GetComponent<Camera>().fieldOfView = 40f;
		Light mainLight = viewPort.gameObject.AddComponent<Light>();
		mainLight.intensity = 0.5f;
		
		return rootPersonage.gameObject;
	}

    public static void addNotifyLocationId(int locationId)
    {
        notifyLocationIds.Add(locationId);
    }

    public static void removeNotifyLocationId(int locationId)
    {
        notifyLocationIds.Remove(locationId);
    }

    public static Location getLocation()
    {
        return location;
    }

    /// <summary>
    /// Returns 0 when no location is set, while the locationId field keeps the last assigned id.
    /// </summary>
    public static int getLocationId()
    {
        return location == null ? 0 : location.Id;
    }

	/// <summary>
	/// Dresses object3d as if the given thing were equipped, running the coroutine on
	/// ScreenManager.Instance. Nothing is started when object3d is null.
	/// </summary>
	protected void showModelArmour(PacketThingType type)
	{
		int[] armour = null;
		bool[] transparent = null;
		getModelArmour(type, out armour, out transparent);
		
		if (object3d != null)
		{
			ScreenManager.Instance.StartCoroutine(setupHero(object3d, armour, transparent, "idle_shop", Vector3.zero, false));
		}
	}
	
	/// <summary>
	/// Starts from the character's current armour. A null type, or a type whose place is -1, leaves
	/// transparent all false. Otherwise the thing fills that slot and every other slot is marked
	/// transparent; place 2, for example, gives {true,true,false,true,true,true,true}.
	/// </summary>
	public static void getModelArmour(PacketThingType type, out int[] armour, out bool[] transparent)
	{
		armour = CharacterState.Instance.getArmourState();
		transparent = new bool[7];
		if (type != null)
		{
			int place = CharacterState.getArmourPlaceByUsesType((PacketThingType.UsesType)type.usesType);
			if (place > -1)
			{
				armour[place] = CharacterState.getArmourIdByThingType(type);
				transparent = new bool[] {true, true, true, true, true, true, true};
				transparent[place] = false;
			}
		}
	}

	/// <summary>
	/// Waits one frame, stops if the model is gone, then polls Armament.isReady every frame. Index
	/// 4 goes to arm and index 5 to shield. The running clip is paused while Weapon rebuilds the
	/// equipment on Main. The requested clip starts only if nothing is playing or a different clip
	/// plays, and the tracked state then resumes at speed 1 and weight 0.5.
	/// </summary>
	public static IEnumerator setupHero(
		GameObject model,
		int[] armour,
		bool[] transparent,
		String animationName,
		Vector3 position,
		bool fixWeapon
		)
	{
		// With fixWeapon set, an empty index 4 gets a fixed id. Because arrays are passed by
		// reference, the caller's array changes too.
		if (fixWeapon && armour[4] == 0){
			armour[4] = 220;
		}
		
		yield return null;

		if (model == null)
		{
			yield break;
		}

		Armament armament = model.GetComponent<Armament>();
		while (!armament.isReady)
		{
			yield return null;
		}

		model.GetComponent<Armament>().arm(armour[4]);
		model.GetComponent<Armament>().shield(armour[5]);

		Transformation modelTransformation = model.GetComponent<Transformation>();
		
		bool isPl = modelTransformation.Main.animation.isPlaying;
		AnimationState ast = null;
		if (isPl)
		{
			ast = modelTransformation.Main.animation[modelTransformation.Main.animation.clip.name];
			ast.speed = 0;
		}

		Transform tr = modelTransformation.Main.transform;
		Weapon.strip(tr);
		Weapon.armor(tr, armour);

		if (transparent != null)
		{
			model.transform.localPosition = object3dPosReal;
		}

		if (animationName != null)
		{
			Animation ani = modelTransformation.Main.animation;
			if (ani.isPlaying && ani.clip.name != animationName || !ani.isPlaying)
			{
				ani.Play (animationName);
				
				ast = ani[animationName];
				yield return null;
			}
		}
		
		if (ast != null)
		{
			ast.speed = 1f;
			ast.weight = .5f;
			yield return null;
		}

		// A non-zero position is applied only after one more frame and the end of that frame.
		if (position != Vector3.zero)
		{
			yield return null;
			yield return new WaitForEndOfFrame();
			model.transform.localPosition = position;
		}
	}
	
	protected void disable(ImageButton2Control button, UILabel label)
	{
		button.disableFull (ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
		label.color = ScreenUtils.DISABLE_COLOR;
		label.alpha = DISABLE_ALPHA;
	}
	
	protected void disableUI(ImageButton2Control button)
	{
		button.disableOnlyUI (ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
	}

	protected void disableUI(ImageButtonControl button)
	{
		button.disableOnlyUI (ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
	}

	protected void disableUI(ButtonBuilder.Button button)
	{
		button.disableOnlyUI (ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
	}

	protected void disable(ImageButtonControl button)
	{
		button.disableFull (ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
	}
	
	/// <summary>
	/// Checks run in order, and only the first failing one shows its dialog; health 5 is refused
	/// while 6 passes. Only the broken-style dialog receives the callback; the other dialogs drop
	/// the action.
	/// </summary>
	protected void checkFightConstrains(System.Action callback)
	{
		if (UserState.Instance.InFight) {
			ScreenMsgBox.showFightNotAllowedDialog();
		} else if (UserState.Instance.Health <= 5) {
			ScreenMsgBox.showNotEnoughHealtDialog();
		} else if (CharacterState.Instance.getEndurance() == 0) {
			ScreenMsgBox.showNotEnoughEnduranceDialog();
		} else if (CharacterState.Instance.isStyleBroken()) {	
			ScreenMsgBox.showStyleBrokenDialog(callback);
		} else {
			callback.Invoke();
		}
	}

	protected void checkInFightConstrain(System.Action callback)
	{
		if (UserState.Instance.InFight) {
			ScreenMsgBox.showFightNotAllowedDialog();
		} else {
			callback.Invoke();
		}
	}

	protected void checkInTournamentAndFightConstrain(System.Action callback)
	{
		if (UserState.Instance.Tournament != null) {
			ScreenMsgBox.showAlreadyInTournamentDialog();
		} else {
			checkInFightConstrain(callback);
		}
	}

	private const string RUS_PHONES_BEG = "+7";

	/// <summary>
	/// A stored number takes priority. Otherwise the device number is used only when it starts with
	/// RUS_PHONES_BEG, with that prefix cut off; if not, the stored null or empty value is
	/// returned.
	/// </summary>
	protected static string getPhoneNumber()
	{
		string number = Settings.getPhoneNumber();
		if (string.IsNullOrEmpty(number))
		{
			string phone = HardwareWrapper.Instance.getPhoneNumber();
			if (phone != null && phone.StartsWith(RUS_PHONES_BEG))
			{
				number = phone.Substring(RUS_PHONES_BEG.Length);
			}
		}
		return number;
	}

	/// <summary>
	/// Builds a folder path from the screen width; a width of 800, for example, gives
	/// Textures/icons/800/.
	/// </summary>
	static private string getIconsPath( GSize gSize)
	{

		String path = "Textures/icons/" + gSize.getWidht() + "/";

		return path;
	}

	public static void showScreen(ScreenParent screen)
	{
		screen.show(ScreenManager.Instance);
	}

	public static void clean()
	{
		screenFrame.clean();
	}
}
