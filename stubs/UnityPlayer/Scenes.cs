// Stand-in for the Unity scenes of the game: each builder creates the GameObjects, components and inspector values the code looks up.
using System.Linq;
using UnityEngine;

public static class Scenes
{
	public static void registerAll()
	{
		Host.RegisterScene("CheckResourcesOnStart", checkResourcesOnStart);
		Host.RegisterScene("ResourceLoading", resourceLoading);
		Host.RegisterScene("Start", start);
		Host.RegisterScene("Init", uiRoot);
		Host.RegisterScene("Location", uiRoot);
		Host.RegisterScene("Fight", fight);
		Host.RegisterScene("Exit", exit);
	}

	static GameObject resourcesGui()
	{
		return Resources.Load<GameObject>("Prefabs/UI/ResourcesGui");
	}

	static GameObject child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
		}
		return go;
	}

	static UIPanel panel(GameObject parent, string name, int depth)
	{
		UIPanel p = child(parent, name).AddComponent<UIPanel>();
		p.depth = depth;
		return p;
	}

	// the loading scenes' splash picture, which fades in (its art is a blank placeholder)
	static void splash()
	{
		GameObject background = child(panel(null, "BackgroundPanel", 0).gameObject, "Background");
		background.AddComponent<UITexture>();
		background.AddComponent<Background>();
	}

	public static void checkResourcesOnStart()
	{
		new GameObject("Main").AddComponent<CheckResourcesLocal>().guiPrototype = resourcesGui();
		splash();
	}

	public static void resourceLoading()
	{
		GameObject main = new GameObject("Main");
		main.AddComponent<ResourceLoading>().guiPrototype = resourcesGui();
		splash();
		main.AddComponent<UISettings>();
		main.AddComponent<Settings>();
		panels(null);
	}

	// the scripts kept across scenes (NetworkManagerAsync keeps their GameObject) and the scene's UI root
	public static void start()
	{
		GameObject holder = new GameObject("ScriptHolder");
		holder.AddComponent<NetworkManagerAsync>();
		holder.AddComponent<RevisionManager>();
		holder.AddComponent("AccountManager");
		holder.AddComponent<Settings>();
		holder.AddComponent<Tapjoy>();
		LocationSizeSetup sizeSetup = holder.AddComponent<LocationSizeSetup>();
		sizeSetup.chatFont480 = child(holder, "chatFont480").AddComponent<UIFont>();
		sizeSetup.chatFont800 = child(holder, "chatFont800").AddComponent<UIFont>();
		sizeSetup.chatFont800woSmiles = child(holder, "chatFont800woSmiles").AddComponent<UIFont>();
		ScreenManager sm = holder.AddComponent<ScreenManager>();
		sm.heroesIcons = sm.heroAB.Skip(4).Select(ab => ab[1]).ToArray();
		uiRoot();
	}

	// "UI Root (2D)" with its camera and the three panels ScreenManager finds on each level
	public static void uiRoot()
	{
		GameObject root = new GameObject("UI Root (2D)");
		root.layer = 8;
		root.AddComponent<UIRoot>();
		GameObject camera = child(root, "Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
		panels(camera);
	}

	// ScreenManager looks them up on each level it sees loaded, ResourceLoading too (a resources update loads it while it lives)
	static void panels(GameObject parent)
	{
		panel(parent, "PanelBackground", 0);
		panel(parent, "Panel", 1);
		panel(parent, "PanelMsgBox", 2);
	}

	public static void fight()
	{
		uiRoot();
		panel(GameObject.Find("UI Root (2D)/Camera"), "fightPanel", 3);
		GameObject camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraAnimation>();
		GameObject managers = new GameObject("FightManagers");
		managers.AddComponent<FightSetup>();
		managers.AddComponent<FightHeroManager>();
		managers.AddComponent<FightStateManager>();
		managers.AddComponent<FightAmunitionManager>();
		managers.AddComponent<FightGuiManager>();
		managers.AddComponent<FPS>();
	}

	public static void exit()
	{
		new GameObject("Exit").AddComponent<Exit>();
	}
}
