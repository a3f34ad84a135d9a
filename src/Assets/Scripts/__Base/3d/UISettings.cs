/*
 * Applies fixed quality settings and a 30 fps target in Awake, and reads the default interface
 * orientation from the "settings" text resource. On Android and iOS, init keeps ready false until
 * the screen reaches that orientation. Start and a resume from pause both run init, but a resume
 * that finds ready already true skips it.
 */
using System.Collections;
using UnityEngine;
public class UISettings : EpicMightMonoBehaviour
{
	public enum UIOrientation
	{
		Portrait,
		PortraitUpsideDown,
		LandscapeRight,
		LandscapeLeft,
		AutoRotation
	}
	/// <summary>
	/// The text resource is parsed as an INI file, and the orientation is read from key
	/// UIOrientation in section PlayerSettings.
	/// </summary>
	private const string playerSettingsFileName = "settings";
	private const string sectionName = "PlayerSettings";
	private const string UIOrientationName = "UIOrientation";
	/// <summary>
	/// Static, so it is shared by all instances and holds the value from the latest Awake.
	/// </summary>
	private static UIOrientation defaultInterfaceOrientation;
	private IEnumerator init()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			yield return StartCoroutine(waitScreenOrientation());
		}
	}
	private IEnumerator waitScreenOrientation()
	{
		// For AutoRotation, waits until the screen shows an orientation that autorotation allows.
		// For example, with only the landscape orientations enabled, a portrait screen loops each
		// frame until it turns landscape.
		if (defaultInterfaceOrientation == UIOrientation.AutoRotation)
		{
			bool rot = false;
			do
			{
				// The yield comes before the checks, so at least one frame passes even if the
				// orientation already matches.
				yield return null;
				if (!rot && Screen.autorotateToLandscapeLeft)
				{
					rot = Screen.orientation == ScreenOrientation.LandscapeLeft;
				}
				if (!rot && Screen.autorotateToLandscapeRight)
				{
					rot = Screen.orientation == ScreenOrientation.LandscapeRight;
				}
				if (!rot && Screen.autorotateToPortrait)
				{
					rot = Screen.orientation == ScreenOrientation.Portrait;
				}
				if (!rot && Screen.autorotateToPortraitUpsideDown)
				{
					rot = Screen.orientation == ScreenOrientation.PortraitUpsideDown;
				}
			}
			while (!rot);
			yield break;
		}
		// Unknown marks "no target"; it remains only for a parsed value outside the named members,
		// and then no wait happens.
		ScreenOrientation scrOrientation = ScreenOrientation.Unknown;
		switch (defaultInterfaceOrientation)
		{
		case UIOrientation.LandscapeLeft:
			scrOrientation = ScreenOrientation.LandscapeLeft;
			break;
		case UIOrientation.LandscapeRight:
			scrOrientation = ScreenOrientation.LandscapeRight;
			break;
		case UIOrientation.Portrait:
			scrOrientation = ScreenOrientation.Portrait;
			break;
		case UIOrientation.PortraitUpsideDown:
			scrOrientation = ScreenOrientation.PortraitUpsideDown;
			break;
		}
		if (scrOrientation == ScreenOrientation.Unknown)
		{
			yield break;
		}
		// Polls once per frame; while the device has not reached the orientation, ready stays
		// false.
		do
		{
			yield return null;
		}
		while (Screen.orientation != scrOrientation);
	}
	private IEnumerator OnApplicationPause(bool pause)
	{
		if (pause)
		{
			ready = false;
		}
		else
		{
			// A resume that arrives while already ready does not wait again.
			if (ready)
			{
				yield break;
			}
			yield return StartCoroutine(init());
			ready = true;
		}
	}
	private IEnumerator Start()
	{
		yield return StartCoroutine(init());
		ready = true;
	}
	private void Awake()
	{
		ready = false;
		QualitySettings.antiAliasing = 2;
		// With vSyncCount at 0, vertical sync is off, so targetFrameRate below governs the frame
		// pace.
		QualitySettings.vSyncCount = 0;
		QualitySettings.masterTextureLimit = 0;
		QualitySettings.blendWeights = BlendWeights.FourBones;
		QualitySettings.pixelLightCount = 2;
		Application.targetFrameRate = 30;
		// Logs the resulting quality and frame-rate values for diagnostics.
		Debug.Log(string.Format("antiAliasing={0}, vSyncCount={1}, masterTextureLimit={2}, targetFrameRate={3}, activeColorSpace={4}, anisotropicFiltering={5}, desiredColorSpace={6}, lodBias={7}, maximumLODLevel={8}, maxQueuedFrames={9}, particleRaycastBudget={10}, pixelLightCount={11}, shadowCascades={12}, shadowDistance={13}, shadowProjection={14}, softVegetation={15}", QualitySettings.antiAliasing, QualitySettings.vSyncCount, QualitySettings.masterTextureLimit, Application.targetFrameRate, QualitySettings.activeColorSpace, QualitySettings.anisotropicFiltering, QualitySettings.desiredColorSpace, QualitySettings.lodBias, QualitySettings.maximumLODLevel, QualitySettings.maxQueuedFrames, QualitySettings.particleRaycastBudget, QualitySettings.pixelLightCount, QualitySettings.shadowCascades, QualitySettings.shadowDistance, QualitySettings.shadowProjection, QualitySettings.softVegetation));
		readPlayerSettings();
	}
	private static void readPlayerSettings()
	{
		TextAsset textAsset = Resources.Load<TextAsset>("settings");
		IniFile iniFile = new IniFile();
		iniFile.load(textAsset);
		IniFile.Section section = iniFile.getSection("PlayerSettings");
		// Enum.Parse accepts a member name such as "LandscapeLeft" or a number; a value that names
		// no member makes it throw, and the exception escapes Awake.
		defaultInterfaceOrientation = (UIOrientation)(int)System.Enum.Parse(typeof(UIOrientation), section.getValue("UIOrientation"));
	}
}
