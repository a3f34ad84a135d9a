/*
 * Holds player options in a scene object and exposes them through static methods that all use one
 * shared instance. Awake applies fixed quality and frame-rate settings, logs the resulting quality
 * values and registers the first instance. Start loads each option from PlayerPrefs and passes the
 * sound flags to Audio when an Audio object exists. The setters change only fields in memory; save
 * writes all values back. The static methods need a Settings object that has already run Awake.
 */
using System;
using UnityEngine;

public class Settings : MonoBehaviour {
    private static Settings instance;
    
    private const string MUSIC_PREF = "music";
    private const string SOUNDS_PREF = "sounds";
    private const string PHONE_NUMBER_PREF = "phoneNumber";
    private const string WM_NUMBER_PREF = "wmNumber";
    private const string POT_HINT_SHOWED_PREF = "potHintShowed";
    private const string RESOURCES_LEVEL = "resourcesLevel";
    private const string RESOURCES_SEND = "resourcesSend";

    private const string RESOURCES_LEVEL_START = "resourcesLevelStart";
    private const string RESOURCES_LEVEL_STOP = "resourcesLevelStop";

    private bool musicOn;
    private bool soundsOn;
    private string phoneNumber;
    private string webMoneyNumber;
    private int potHintShowed;
    private int resourcesLevel;

    private int resourcesLevelStart;
    private int resourcesLevelStop;

    private bool needToSendResourcesVersion;

    void Awake () {
        QualitySettings.antiAliasing = 2;
        QualitySettings.vSyncCount = 0;
        QualitySettings.masterTextureLimit = 0;
        QualitySettings.blendWeights = BlendWeights.FourBones;
        QualitySettings.pixelLightCount = 2;
        Application.targetFrameRate = 30;
        Debug.Log(string.Format("antiAliasing={0}, vSyncCount={1}, masterTextureLimit={2}, targetFrameRate={3}, " +
             "activeColorSpace={4}, anisotropicFiltering={5}, desiredColorSpace={6}, lodBias={7}, maximumLODLevel={8}, " +
             "maxQueuedFrames={9}, particleRaycastBudget={10}, pixelLightCount={11}, shadowCascades={12}, shadowDistance={13}, " +
             "shadowProjection={14}, softVegetation={15}", QualitySettings.antiAliasing, QualitySettings.vSyncCount,
             QualitySettings.masterTextureLimit, Application.targetFrameRate, QualitySettings.activeColorSpace, QualitySettings.anisotropicFiltering,
             QualitySettings.desiredColorSpace, QualitySettings.lodBias, QualitySettings.maximumLODLevel,
             QualitySettings.maxQueuedFrames, QualitySettings.particleRaycastBudget, QualitySettings.pixelLightCount,
             QualitySettings.shadowCascades, QualitySettings.shadowDistance, QualitySettings.shadowProjection,
             QualitySettings.softVegetation));
        // Only the first instance to wake is kept. Later ones still change QualitySettings, but
        // the static methods never reach their fields.
        if (instance == null) instance = this;
    }
    
	void Start () {
        phoneNumber = PlayerPrefs.GetString(PHONE_NUMBER_PREF);
        webMoneyNumber = PlayerPrefs.GetString(WM_NUMBER_PREF);
	    // Music, sounds and the resources-send flag default to on when nothing was stored; 0 means
	    // off and any other number means on.
	    musicOn = PlayerPrefs.GetInt(MUSIC_PREF, 1) == 0 ? false : true;
	    soundsOn = PlayerPrefs.GetInt(SOUNDS_PREF, 1) == 0 ? false : true;
        potHintShowed = PlayerPrefs.GetInt(POT_HINT_SHOWED_PREF, 0);
        resourcesLevel = PlayerPrefs.GetInt(RESOURCES_LEVEL, 0);
        needToSendResourcesVersion = PlayerPrefs.GetInt(RESOURCES_SEND, 1) == 0 ? false : true;

        resourcesLevelStart = PlayerPrefs.GetInt(RESOURCES_LEVEL_START, 0);
        resourcesLevelStop = PlayerPrefs.GetInt(RESOURCES_LEVEL_STOP, 0);

        // toggleMusic and toggleSounds change only the flags and do not call setAudio.
        if (FindObjectOfType<Audio>() != null) setAudio();
	}

    public static bool toggleMusic() {
        instance.musicOn = !instance.musicOn;
        return instance.musicOn;
    }

    public static bool isMusic() {
        return instance.musicOn;
    }

    public static bool toggleSounds() {
        instance.soundsOn = !instance.soundsOn;
        return instance.soundsOn;
    }

    public static bool isSounds() {
        return instance.soundsOn;
    }

    public static void setPhoneNumber(String phoneNumber) {
        instance.phoneNumber = phoneNumber;
    }

    public static String getPhoneNumber() {
        return instance.phoneNumber;
    }

    public static void setWebMoneyNumber(String wmNumber) {
        instance.webMoneyNumber = wmNumber;
    }

    public static String getWebMoneyNumber() {
        return instance.webMoneyNumber;
    }

    /// <summary>
    /// Counts how often the hint has been shown. isPotHintShowed turns true at three, so a stored 2
    /// plus one call gives 3 and true.
    /// </summary>
    public static void setPotHintShowed() {
        instance.potHintShowed++;
    }

    public static bool isPotHintShowed() {
        return instance.potHintShowed >= 3;
    }

    public static void save() {
        PlayerPrefs.SetInt(MUSIC_PREF, instance.musicOn ? 1 : 0);
        PlayerPrefs.SetInt(SOUNDS_PREF, instance.soundsOn ? 1 : 0);

        // A null number is skipped, and the stored value stays as it was. Start reads a missing
        // key back as an empty string, not null.
        if (instance.phoneNumber != null) 
            PlayerPrefs.SetString(PHONE_NUMBER_PREF, instance.phoneNumber);
        if (instance.webMoneyNumber != null)
            PlayerPrefs.SetString(WM_NUMBER_PREF, instance.webMoneyNumber);

        PlayerPrefs.SetInt(POT_HINT_SHOWED_PREF, instance.potHintShowed);
        PlayerPrefs.SetInt(RESOURCES_LEVEL, instance.resourcesLevel);
        PlayerPrefs.SetInt(RESOURCES_SEND, instance.needToSendResourcesVersion ? 1 : 0);

        PlayerPrefs.SetInt(RESOURCES_LEVEL_START, instance.resourcesLevelStart);
        PlayerPrefs.SetInt(RESOURCES_LEVEL_STOP, instance.resourcesLevelStop);

        // PlayerPrefs.Save writes the pending values to disk now instead of waiting for the
        // application to quit.
        PlayerPrefs.Save();
    }

    public static int getResourcesLevel() {
        return instance.resourcesLevel;
    }

    public static void setResourcesLevel(int resourcesLevel) {
        instance.resourcesLevel = resourcesLevel;
    }

    public static bool isNeedToSendResourcesVersion() {
        return instance.needToSendResourcesVersion;
    }

    /// <summary>
    /// Sets the flag that isNeedToSendResourcesVersion returns; save stores it as 1 or 0.
    /// </summary>
    public static void sendNeedToSendResourcesVersion(bool value) {
        instance.needToSendResourcesVersion = value;
    }

    public static int getResourcesLevelStart() {
        return instance.resourcesLevelStart;
    }

    public static void setResourcesLevelStart(int resourcesLevelStart) {
        instance.resourcesLevelStart = resourcesLevelStart;
    }

    public static int getResourcesLevelStop() {
        return instance.resourcesLevelStop;
    }

    public static void setResourcesLevelStop(int resourcesLevelStop) {
        instance.resourcesLevelStop = resourcesLevelStop;
    }
    
    /// <summary>
    /// Copies the two in-memory flags to Audio's static switches.
    /// </summary>
    public void setAudio() {
        Audio.setMusicEnabled(musicOn);
        Audio.setSoundsEnabled(soundsOn);
    }
}
