/*
 * Acts as a single scene-surviving controller that tracks which UI screen is shown and loads hero
 * and fight-scene prefabs from asset bundles. Start keeps the first instance, blocks network
 * processing, sets up sizes, fonts, weapons and audio, then raises a flag that LateUpdate turns
 * into one reconnect call. Screens live on a stack with currentScreen as the one displayed, and
 * one static message box is hidden with any screen and shown again when going back. Prefab loaders
 * are coroutines that hand results to callbacks, check AssetBundleCache first and fall back to
 * hero 9 or scene 13 when a load yields nothing. OnLevelWasLoaded rebinds the panels and shows the
 * screen selected by screenLoad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenManager : MonoBehaviour
{
	public string[] heroesIcons;
	public UIPanel _panel;
	public UIPanel _panelMsgBox;
	public UIPanel _panelBackground;
	public GSize gSize;

	private ScreenParent currentScreen = null;
	private Stack<ScreenParent> screens = new Stack<ScreenParent>();
	private static ScreenMsgBox messageBox = null;
	public  ScreenLoad screenLoad = ScreenLoad.None;

	private static ScreenManager _instance = null;
	public static ScreenManager Instance
	{
		get
		{
			return _instance;
		}
	}

	private bool doReconnect = false;

	/// <summary>
	/// Each row is {asset bundle name, asset name inside it}, and the row index is the hero id; row
	/// 9 (Scarecrow) is the stub loaded whenever another hero cannot be.
	/// </summary>
	public readonly string[][] heroAB = new string[][] {
		new string[]{ "Heroes"			, "Hero"		},
		new string[]{ "HeroesWomen"		, "HeroWoman"	},

		new string[]{ "Heroes"			, "Hero2"		},
		new string[]{ "HeroesWomen"		, "HeroWoman2"	},
		new string[]{ "Narcomaniac"		, "Narcomaniac"	},
		new string[]{ "Pig"				, "Pig"			},
		new string[]{ "Mushroom"		, "Mushroom"	},
		new string[]{ "Agrimony"		, "Agrimony"	},
		new string[]{ "Sectarian"		, "Sectarian"	},
		new string[]{ "Scarecrow"		, "Scarecrow"	},
		new string[]{ "Dracula"			, "Dracula"		},
		new string[]{ "WolfMain"		, "WolfMain"	},
		new string[]{ "Zombie"			, "Zombie"		},
		new string[]{ "Gopnik"			, "Gopnik"		},
		new string[]{ "KnightMain"		, "KnightMain"	},
		new string[]{ "DarkMain"		, "DarkMain"	},
		new string[]{ "Goblins"			, "GoblinsMain"	},
		new string[]{ "Galem"			, "Galem"		},
		new string[]{ "NinjaMain"		, "NinjaMain"	},
		new string[]{ "MechanicMan"		, "MechanicMan"	},
		new string[]{ "Specter"			, "Specter"	    },
		new string[]{ "Bulldog"			, "Bulldog"	    },
    };

    //Quests
    public readonly string[] questGivers = new string[] {
		"QuestGiverWarrior",
		"QuestGiverMerchant",
		"QuestGiverWarrior",
		"QuestGiverDrunkard",
		"QuestGiverWoman",
		"QuestGiverMerchant",
		"QuestGiverWarrior"
    };

	/// <summary>
	/// The index is the sceneId passed to loadScenePrefab, so the one-based numbers in the comments
	/// are one higher: sceneId 0 is Swamp and the default 13 is School.
	/// </summary>
	public static readonly string[] fightScenesAB = new string[] {
		"Swamp",		// 1 Болото
		"Cemetery",		// 2 Кладбище
		"Town1",		// 3 Город 1
		"Town2",		// 4 Город 2
		"Town3",		// 5 Город 3
		"Steading1",	// 6 Усадьба 1
		"Steading2",	// 7 Усадьба 2
		"Steading3",	// 8 Усадьба 3
		"Cottage1",		// 9 Избушка 1
		"Cottage2",		// 10 Избушка 2
		"Canyon",		// 11 Каньон
		"Catacombs",	// 12 Катакомбы

	    "Cave",			// 13 Пещера
	    "School",		// 14 Школа
	    "Forest",		// 15 Лес
	    "Armory",		// 16 Арсенал
	    "Crossroads",	// 17 Развилка
	    "Sewerage",		// 18 Канализация
	    "DeadCity",		// 19 Мертвый город
	    "Castle",		// 20 Замок

	    "Ashes",		// 21 Пепелище
	    "Storage",		// 22 Склад
		"Grot",			// 23 Грот
		"InsideTheCastle"// 24 Внутри замка
    };

	/// <summary>
	/// Enemies are cached for 40 seconds. The try covers only building the enumerator; the actual
	/// loading runs later inside the MoveNext loop.
	/// </summary>
	public IEnumerator getEnemyPrefab(int id, System.Action<GameObject> aGameObject)
	{
		GameObject prefab = null;
		System.Collections.IEnumerator e;

		try {
		    e = getHeroPrefabWithCache(id, 40, (GameObject value) => {
				prefab = value;
		    });		
		}
		catch {
			e = getStubBot((GameObject value) => {
				prefab = value;
			});
		}

		// Running the nested coroutine by hand forwards each yielded value to Unity, so this
		// coroutine waits exactly as long as the inner one and the callback has set prefab once
		// the loop ends.
		while(e.MoveNext()) {
			yield return e.Current; 
		}

		// The inner loader skips the stub for id 9, so a failed load of id 9 still arrives here as
		// null and gets one more stub attempt.
		if (prefab == null) {
			e = getStubBot((GameObject value) => {
				prefab = value;
			});

			while(e.MoveNext()) {
				yield return e.Current; 
			}
		}

		aGameObject(prefab);
	}

	/// <summary>
	/// Heroes are cached for 600 seconds and, unlike enemies, get no extra stub attempt after the
	/// inner loader.
	/// </summary>
	public IEnumerator getHeroPrefab(int id, System.Action<GameObject> aGameObject)
	{
		GameObject prefab = null;
		System.Collections.IEnumerator e = getHeroPrefabWithCache(id, 600, (GameObject value) => {
			prefab = value;
		});

		while(e.MoveNext()) {
			yield return e.Current; 
		}

		aGameObject(prefab);
	}

	/// <summary>
	/// Stores the result in the cache only if it was freshly loaded, the id was in range (so a key
	/// exists) and something loaded. A stub returned for an in-range id is therefore cached under
	/// that hero's key, while out-of-range ids have a null key and are never cached.
	/// </summary>
	private IEnumerator getHeroPrefabWithCache(int id, int cacheTimeSeconds, System.Action<GameObject> aGameObject)
	{
		GameObject prefab = null;
		string cacheKey = null;
		bool fromCache = false;
		System.Collections.IEnumerator e = getHeroPrefab(id, delegate(GameObject p, string k, bool c) {
			prefab 	  = p;
			cacheKey  = k;
			fromCache = c;
		});

		while(e.MoveNext()) {
			yield return e.Current; 
		}

		if (!fromCache && !string.IsNullOrEmpty(cacheKey) && prefab != null) {
			AssetBundleCache.Instance.addIfAbsent(cacheKey, prefab, cacheTimeSeconds);
		}
		aGameObject(prefab);
	}

	/// <summary>
	/// The key combines bundle name, asset name and type. On a miss the bundle is opened; bundles
	/// flagged by isHvAsset get textures applied to materials before the asset is loaded
	/// asynchronously. Unload(false) frees the bundle but keeps the loaded prefab usable.
	/// </summary>
	public IEnumerator getHeroPrefab(int id, System.Action<GameObject, string, bool> aGameObject) {
		GameObject	result 	  = null;
		string[]	strs 	  = (id >= 0 && id < heroAB.Length) ? heroAB[id] : null;
		string		key 	  = null;
		bool		fromCache = false;
		System.Collections.IEnumerator e;

		if (strs != null) {
			string assetBundleName = strs[0];
			string assetName = strs[1];

			key		  = AssetBundleCache.generateKey(assetBundleName, assetName, typeof(GameObject));
			result 	  = (GameObject) AssetBundleCache.Instance.getValue(key);
			fromCache = result != null;
			
			if (!fromCache) {
				bool isHvAsset = AssetBundleManager.isHvAsset(assetBundleName);
				AssetBundle ab = AssetBundleManager.create(assetBundleName, isHvAsset);
				if (ab != null) {
					if (isHvAsset) {
						e = AssetBundleManager.setTexturesToMaterials(assetBundleName, ab);
						while(e.MoveNext()) {
							yield return e.Current; 
						}
					}
					AssetBundleRequest req = ab.LoadAsync(assetName, typeof(GameObject));
					while( !req.isDone) {
						yield return null;
					}
					result = (GameObject) req.asset;
					ab.Unload(false);
				}
			}
		}

		// Excluding id 9 stops recursion, because getStubBot itself calls this method with id 9.
		if (result == null && id != 9) {
			e = getStubBot((GameObject value) => {
				result = value;
			});
			while(e.MoveNext()) {
				yield return e.Current; 
			}
		}

		aGameObject(result, key, fromCache);
	}

	/// <summary>
	/// Discards the key and cache flag, so the stub is never added to the cache through this path.
	/// </summary>
	public IEnumerator getStubBot(System.Action<GameObject> aGameObject) {
		GameObject result = null;
		System.Collections.IEnumerator e = getHeroPrefab(9, delegate(GameObject go, string k, bool vcache) {
			result = go;
		});

		while(e.MoveNext()) {
			yield return e.Current; 
		}

		aGameObject(result);
	}

	/// <summary>
	/// Out-of-range ids go to 13: sceneId 30 loads "School". Exceptions while opening the bundle or
	/// preparing textures are swallowed, leaving ab null and prefab null, which triggers the
	/// default retry below.
	/// </summary>
	public IEnumerator loadScenePrefab(int sceneId, System.Action<GameObject> aGameObject) {
		int defId = 13;
		if (sceneId < 0 || sceneId >= fightScenesAB.Length) {
			sceneId = defId;
		}
		string sceneName = fightScenesAB[sceneId];

		bool isHvAsset = AssetBundleManager.isHvAsset(sceneName);

		GameObject prefab = null;
			
		System.Collections.IEnumerator e = null;
		AssetBundle ab = null;
		try {
			ab = AssetBundleManager.create(sceneName, isHvAsset);
			if (ab != null && isHvAsset) {
			    e = AssetBundleManager.setTexturesToMaterials(sceneName, ab);
			}
		} catch {}
			
		if (e != null) {
			while(e.MoveNext()) {
				yield return e.Current; 
			}
		}

		if (ab != null) {
			AssetBundleRequest req = ab.LoadAsync(sceneName, typeof(GameObject));
			if (req != null) {
				while (!req.isDone) {
					yield return null;
				}
				prefab = (GameObject) req.asset;
			}
			ab.Unload(false);
		}

		// Retrying only for non-default ids ends the recursion; if scene 13 also fails, the
		// callback receives null.
		if (prefab == null && sceneId != defId) {
			e = loadScenePrefab(defId, delegate(GameObject value) {
				prefab = value;
			});
			while(e.MoveNext()) {
				yield return e.Current; 
			}
		}

		aGameObject(prefab);
	}

	/// <summary>
	/// Waiting on the operation lets a caller yield on this coroutine until unused assets are
	/// actually released.
	/// </summary>
	public static IEnumerator unloadUnusedAssets()
	{
		var ao = Resources.UnloadUnusedAssets();
		
		while(!ao.isDone) {
			yield return null;
		}
	}

    /// <summary>
    /// Hiding the current screen also hides the message box; the stack is replaced without calling
    /// onStackLeave on the screens it held.
    /// </summary>
    public void clear()
    {
        hideCurrentScreen();

        screens = new Stack<ScreenParent>();
        if (messageBox != null)
        {
            messageBox.hide(this);
        }
        messageBox = null;
    }
	
	/// <summary>
	/// Disabling the component keeps Update and LateUpdate from running until setup finishes. A
	/// second instance removes only this component, not its GameObject.
	/// </summary>
	private IEnumerator Start()
	{
		enabled = false;
		if (_instance == null) {
			_instance = this;
	
			// Network processing stays blocked until OnLevelWasLoaded unblocks it.
			NetworkManagerAsync.instance.setBlockProcessing(true);

			init();

			// Weapons finish loading before audio is created and parented under this object.
			yield return StartCoroutine(AssetBundleManager.createWeapons());

			GameObject go = AssetBundleManager.createAudio();
			go.transform.parent = transform;

			doReconnect = true;

			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			enabled = true;
		}
		else {
			Destroy(this);
		}
	}

	/// <summary>
	/// While a message box is registered, Escape never reaches the screen, even if the box is not
	/// showing; otherwise it goes to the current screen unless screens are locked.
	/// </summary>
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && (currentScreen != null)) {
			if (messageBox != null) {
				if (messageBox.isShowed()) {
					messageBox.onEscapePressed();
				}
			}
            else if (!ScreenParent.isLocked())
            {
                currentScreen.onEscapePressed();
            }
		}
	}

	void LateUpdate()
	{
		// Clearing the flag first makes the reconnect run once, on the first frame after Start
		// re-enables the component.
		if(doReconnect) {
			doReconnect = false;
			NetworkManagerAsync.instance.connectShedule();
		}
	}
	
	#region control screens

	// текущий экран
	public void	pushScreen(ScreenParent screen) {
        hideCurrentScreen();
		screens.Push(screen);
		currentScreen = screen;
	}

	// текуший показанный экран скрыть пользователя
	public void hideCurrentScreen() {
		if (currentScreen != null) {
			hideScreen(currentScreen);
		}
	}

	// скрыть текущий экран
	private void hideScreen(ScreenParent screen) {
		if (messageBox != null) {
			messageBox.hide(this);
		}
		screen.hide(this);		
	}
	
	// текущий покаказанный соолбщение
	public void	pushMsgBox(ScreenMsgBox msgBox) {
		if (messageBox != null) {
			messageBox.hide(this);
		}
		messageBox = msgBox;
	}
	
	public void popMsgBox() {
		messageBox = null;
	}

	/// <summary>
	/// Every stacked screen is popped with onStackLeave, but only when a screen is currently shown;
	/// otherwise the new root is pushed on top of whatever remains.
	/// </summary>
	public void pushRootScreen(ScreenParent screen) {
		if (currentScreen != null) {
			hideScreen(currentScreen);
			while(screens.Count > 0) {
				popScreen();
			}
		}
		screens.Push(screen);
		currentScreen = screen;
	}

    public ScreenParent getCurrentScreen()
    {
        return currentScreen;
    }

	private ScreenParent popScreen() {
		ScreenParent screen = screens.Pop();
		screen.onStackLeave();
		return screen;
	}
	
	// показать предыдущий экран
	public void showPreviousScreen() {
		popScreen();

		if (screens.Count > 0) {
			// если есть экран для отображения
			ScreenParent screen = screens.Pop();
			screen.show(this);
			// показать последнее сообщение
			if (messageBox != null) {
				messageBox.show(this);
			}
		} 
		else {
			// если предыдущих экранов нет, закрыть программу
            exitWithBlackout();
		}
	}
	
	// скрыть текущий экран и не показывать предыдущий
	public void popAndHideCurrentScreen() {
		popScreen();
		hideScreen(currentScreen);
		currentScreen = null;
	}

    public void exitWithBlackout()
    {
        // Invoke finds the method by its name string, so renaming exit silently stops the quit.
        Invoke("exit", 0.1f);
    }

    private void exit()
    {
        ScreenParent.screenDarkActionOnQuit(Instance, delegate
        {
            Application.Quit();
        });
    }
	#endregion

    public static GSize getGSizeInit()
    {
        // Screens larger than 480 by GSize's comparison operator use the 800 layout; anything else
        // uses 480.
        return (new GSize(ScreenUtils.screenWidth, ScreenUtils.screenHeight) > GSize.G480) ? GSize.G800 : GSize.G480;
    }
	
	//---------------------------- инициализация игры ------------------------
	private void init() {
		#region screenSize
		gSize = getGSizeInit();
		#endregion
		
		FontManager.Instance.setFonts();

		Localization.language = Localization.language = "Russian";
		
		gameObject.GetComponent<LocationSizeSetup>().setSize(gSize);

		// The UI root is looked up by its exact object name; setting manualHeight to the screen
		// height keeps UI scaling tied to the real pixel height.
		GameObject go = GameObject.Find("UI Root (2D)");
		go.GetComponent<UIRoot>().manualHeight = ScreenUtils.screenHeight;
	}

	// Loaded level new
	void OnLevelWasLoaded(int level) {
		// The panels are looked up by name after every level load because the new scene replaces
		// the previous panel objects.
		string levelName = Application.loadedLevelName;
        _panel = GameObject.Find("Panel").GetComponent<UIPanel>();
        _panelMsgBox = GameObject.Find("PanelMsgBox").GetComponent<UIPanel>();
        _panelBackground = GameObject.Find("PanelBackground").GetComponent<UIPanel>();
        
		switch(screenLoad) {
	    case (ScreenLoad.ScreenInit):
	    	new ScreenInit().show(this);
	        break;

	    case (ScreenLoad.ScreenLocation):

			ScreenLocation.Instance.show(this);
			if (AccountManager.Instance.PinState == PacketEmailPinState.State.PIN) {
				ScreenEmailBindVerify.Instance.show(this);
			}

	        break;

	    case (ScreenLoad.ScreenFight):
	    	ScreenFight.Instance.show(this);
	        break;

	    case (ScreenLoad.ScreenFightResult):
	    	ScreenFightResult.Instance.show(this);
	        break;

		case (ScreenLoad.ScreenSimulEnter):
			new ScreenInit().show(this);
			ScreenMsgBox.showReconnect("SimulEnter");
			break;

		default:
			break;
		}

		// Resetting to None means a later level load shows nothing unless screenLoad is set again
		// first.
		screenLoad = ScreenLoad.None;

		if ("Location" == levelName) {
			NetworkManagerAsync.instance.setBlockProcessing(false);
			ScreenMsgBox.Instance.check();
		}

		if ("Fight" == levelName) {
			NetworkManagerAsync.instance.SetFightComponentsToContext();
		}

		NetworkManagerAsync.instance.setBlockProcessing(false);
	}

	void OnDestroy()
	{
	}

	/// <summary>
	/// Returns the id only if it names an existing row, otherwise 0: id 50 gives 0.
	/// </summary>
	public int getHeroPrefabId(int id) {
		return (id >= 0 && id < heroAB.Length && heroAB[id] != null) ? id : 0;
	}

    public void refreshIfCurrent(ScreenParent screen)
    {
        // Matches by reference, so only the exact displayed instance is hidden and refreshed.
        if (ReferenceEquals(getCurrentScreen(), screen))
        {
            screen.hide(this);
            screen.refresh(this);
        }
    }

	private void applicationQuit()
	{
		Application.Quit();
	}

	public static void showScreen(ScreenParent screen)
	{
		ScreenParent.showScreen(screen);
	}
}
