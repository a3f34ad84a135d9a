/*
 * Shared context handed to packets' doJob, giving them the network manager, the screen manager
 * and, during a fight, the fight managers. showLevel maps a level name to a screen change. Screens
 * already in the loaded scene are shown directly; otherwise the scene is loaded. The Fight scene
 * loads asynchronously behind a wait panel, in a coroutine hosted on screenManager, because
 * PacketContext is not a MonoBehaviour and cannot start coroutines itself.
 */
using System;
using System.Collections;

using UnityEngine;

public class PacketContext {
	public FightStateManager fightStateManager;
	public FightHeroManager fightHeroManager;
	public FightGuiManager fightGuiManager;
	public FightAmunitionManager fightAmunitionManager;
	public NetworkManagerAsync networkManager;
	public ScreenManager screenManager;
	
	public bool working;

	public PacketContext(NetworkManagerAsync networkManager, ScreenManager screenManager) {
		this.networkManager = networkManager;
		this.screenManager = screenManager;
	}
	
	/// <summary>
	/// Only the hero, state and GUI managers get a back-reference to this context; the ammunition
	/// manager is stored but not told.
	/// </summary>
	public void setFightComponents(FightHeroManager fightHeroManager, FightStateManager fightStateManager,
		FightGuiManager fightGuiManager, FightAmunitionManager fightAmunitionManager) {
		this.fightHeroManager = fightHeroManager;
		this.fightStateManager = fightStateManager;
		this.fightGuiManager = fightGuiManager;
		this.fightAmunitionManager = fightAmunitionManager;
		
		fightHeroManager.setPacketContext(this);
		fightStateManager.setPacketContext(this);
		fightGuiManager.setPacketContext(this);
	}

	/// <summary>
	/// Drops the references only; no manager is notified.
	/// </summary>
	public void unsetFightComponents() {
		fightHeroManager = null;
		fightStateManager = null;
		fightGuiManager = null;
		fightAmunitionManager = null;
	}

	private IEnumerator loadLevelAsyncC(String levelName) {
		// The G480 screen size gets label font size 14, others 18.
		Style s = (screenManager.gSize == GSize.G480)
			? StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one)
				: StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1f, 1f));
		// The panel is created after the frame ends, and one more frame passes before loading
		// starts.
		yield return new WaitForEndOfFrame();
		WaitPanel.create(screenManager._panelMsgBox.gameObject, s);
		yield return null;
		
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		AsyncOperation ao = Application.LoadLevelAsync(levelName);
		//to not switch the scene immediately:
		ao.allowSceneActivation = false;
		// With activation held back, Unity stops progress at 0.9, so the loop polls every half
		// second until then or until the load is done.
		while (ao.progress < 0.9f && !ao.isDone) {
			yield return new WaitForSeconds(0.5f);
		}
		Application.backgroundLoadingPriority = ThreadPriority.Normal;
		//to switch the scene immediately:
		ao.allowSceneActivation = true;

		// Waits until the new scene has finished loading before removing the wait panel.
		do {
			yield return null;
		} while (Application.isLoadingLevel);

		WaitPanel.destroy();
	}
	
	/// <summary>
	/// Unknown paths are only logged. Branches that load a scene set screenLoad and block network
	/// processing first. The exceptions are Simul, which loads Init without blocking, and
	/// FightFinish while already in Location, which unblocks here.
	/// </summary>
	public void showLevel(string path) {
		if (path.Equals("Select")) {
			// In PIN state, the email verification screen is shown in place of the start
			// selection.
			if (AccountManager.Instance.PinState == PacketEmailPinState.State.PIN) {
				ScreenEmailBindVerify.showBackOverrided();
			} else {
				ScreenStartSelect.Instance.showAsRoot(screenManager);
			}
		} else if (path.Equals("Location")) {
			// Already in Location: show it as root and then show it again, without reloading the
			// scene.
			if (Application.loadedLevelName.Equals(path)) {
				ScreenLocation.Instance.showAsRoot(ScreenManager.Instance);
				ScreenLocation.Instance.show(screenManager);
			} else {
				screenManager.screenLoad = ScreenLoad.ScreenLocation;
				NetworkManagerAsync.instance.setBlockProcessing(true);
				Application.LoadLevel(path);
			}
		} else if (path.Equals("Fight")) {
			networkManager.setBlockProcessing(true);
			screenManager.screenLoad = ScreenLoad.ScreenFight;
			ScreenMsgBox.hideCurrent();
			ScreenParent.screenDarkAction(ScreenManager.Instance, null, true);
			screenManager.StartCoroutine(loadLevelAsyncC(path));
            // Set right after the async load starts, before the scene has switched.
            UserState.Instance.InFight = true;
		} else if (path.Equals("FightFinish")) {
			networkManager.setBlockProcessing(true);
			Debug.Log("ScreenContext. showlevel " + path + " 7");
			
			if  (Application.loadedLevelName.Equals("Location")) {
				Debug.Log("ScreenContext. showlevel " + path + " 71");
				ScreenFightResult.Instance.show(ScreenManager.Instance);
                NetworkManagerAsync.instance.setBlockProcessing(false);
			} else {
				Debug.Log("ScreenContext. showlevel " + path + " 72");
				// If a screen darkening is already running, Location loads at once; otherwise the
				// load runs inside the delegate passed to screenDarkAction.
				if  (ScreenParent.darkInProgress()) {
					Debug.Log("ScreenContext. showlevel " + path + " 73");
					screenManager.screenLoad = ScreenLoad.ScreenFightResult;
					NetworkManagerAsync.instance.setBlockProcessing(true);
					Application.LoadLevel("Location");

				} else {
					ScreenParent.screenDarkAction(screenManager, delegate {
						Debug.Log("ScreenContext. showlevel " + path + " 74");
						screenManager.screenLoad = ScreenLoad.ScreenFightResult;
						NetworkManagerAsync.instance.setBlockProcessing(true);
						Application.LoadLevel("Location");
					}, true);
				}
			}

		} else if (path.Equals("Shop")) {
			ScreenShop.Instance.show(screenManager);
		} else if (path.Equals("Init")) {
			if (Application.loadedLevelName.Equals(path)) {
				ScreenInit screenInit = new ScreenInit();
				screenInit.show(ScreenManager.Instance);
			} else {
				screenManager.screenLoad = ScreenLoad.ScreenInit;
				NetworkManagerAsync.instance.setBlockProcessing(true);
				Application.LoadLevel("Init");
				Debug.Log("ScreenContext. showlevel " + path + " 11");
			}	
		} else if (path.Equals("Simul")) {
			screenManager.screenLoad = ScreenLoad.ScreenSimulEnter;
			Application.LoadLevel("Init");
		} else {
			Debug.Log("unknown path: " + path);
		}
	}
}
