/*
 * A persistent singleton plays background music on one AudioSource and one sound effect at a time
 * on another, loading clips by name from the "Audio" asset bundle. Its static methods all go
 * through the instance I, so they need Awake to have run first. When a level loads, or the app
 * resumes from pause, a coroutine picks the music from the scene name and starts or stops it
 * according to the music flag. In the "Fight" scene it first instantiates the FightAudio prefab.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Audio : MonoBehaviour {
	private const string FIGHT = "Fight";

	/// <summary>
	/// Set by the first instance to wake; any later copy removes its own component in Awake.
	/// </summary>
	private static Audio I;
	
	public AudioSource mainAudio;
	public AudioSource secondAudio;

	private bool musicEnabled;
	private bool soundsEnabled;
	
	public static void PlayMain() {
			if(I.mainAudio.clip != null) 
				I.mainAudio.Play();
			else
				Debug.LogError("Audio. Can't play. Audio clip is Null.");
	}

	public static void StopMain() {
		I.mainAudio.Stop();
	}

	public static void playMain(AudioClip clip) {
		if (I.mainAudio.isPlaying) StopMain();

		I.mainAudio.clip = clip;
		PlayMain();
	}

	public static void playMain(string clipName) {

		if (I.mainAudio.isPlaying) I.mainAudio.Stop();

		// If the current clip already has this name it is replayed as is, with no bundle load.
		if(I.mainAudio.clip == null || !I.mainAudio.clip.name.Equals(clipName)) {
			I.mainAudio.clip = loadClip(clipName);
		}

		PlayMain();
	}
	
	public static void play(string clipName, bool loop = false) {
		// The sounds flag is checked here before the bundle load, and again in Play.
		if (!I.soundsEnabled) return;
		
		play(loadClip(clipName), loop);
	}

	public static void Stop() {
		I.secondAudio.Stop();
	}

	public static void Stop(string clipName) {		
		// Stops only when the effect source currently holds a clip with this name.
		if(I.secondAudio.clip != null && I.secondAudio.clip.name == clipName) {
			I.secondAudio.Stop();
		}
	}
	
	private static void play(AudioClip clip, bool loop = false) {
		if (I.secondAudio.isPlaying) Stop();

		I.secondAudio.clip = clip;
		I.secondAudio.loop = loop;
		Play();
	}

	public static void Play() {
		if (!I.soundsEnabled) return;
		I.secondAudio.Play();
	}

	public static AudioClip loadClip(string clipName) {
		AssetBundle ab = AssetBundleManager.create("Audio");
		AudioClip clip = (AudioClip)ab.Load(clipName);
		// Unload(false) releases the bundle but keeps the loaded clip usable.
		ab.Unload(false);
		if(clip == null) {
			Debug.LogError(string.Format("Can't read clip {0} form AssetBundle {1}", clipName, "Audio"));
		}
		return clip;
	}

	private GameObject addAudio(GameObject prefab) {
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}


	/* SERVICE FUNCTIONS */

	void OnApplicationPause (bool pause)
	{
		if (pause) {
			StopMain();
		}
		else 
			OnLevelWasLoaded(Application.loadedLevel);
	}

	public void OnLevelWasLoaded (int levelNum)
	{
		// Coroutines started by name can only be stopped by name, so any earlier selection run is
		// stopped before a new one starts.
		StopCoroutine("OnLevelWasLoadedC");
		StartCoroutine("OnLevelWasLoadedC");
	}
	
	IEnumerator OnLevelWasLoadedC() { 
		string clipName= null;
        // In Init, InitResources or Start, clipName stays null, so the music is stopped; any other
        // non-fight scene gets the lobby clip.
        if (Application.loadedLevelName.Equals(FIGHT)) {
			clipName = "fight";

			yield return StartCoroutine(createFightSound());
        }
        else if (!Application.loadedLevelName.Equals("InitResources") &&
                 !Application.loadedLevelName.Equals("Init") &&
                 !Application.loadedLevelName.Equals("Start")) {
			clipName = "Mobattle_lobby_3";
        }

		// Music already playing the chosen clip keeps playing; anything else is stopped.
		if ((mainAudio.isPlaying) && mainAudio.clip != null) {
			if((clipName == null) || !clipName.Equals(mainAudio.clip.name)) {
				mainAudio.Stop();
			}
		}

		yield return new WaitForSeconds(0.3f);
		// Playback starts only if music is enabled and nothing is playing. With music off or no
		// clip chosen, it stops; otherwise the current track is left alone.
		if (musicEnabled && (!mainAudio.isPlaying) && clipName != null) {
			playMain(clipName);
		}
		else if (!musicEnabled || clipName == null) {
			StopMain();
		}
	}

	/* INIT FUNCTIONS */

	void Start () {
		Settings settings = FindObjectOfType<Settings>();
		if(settings != null) settings.setAudio();
	}

	void Awake() {
		// If no sources are set in the inspector, it falls back to the children named Main and
		// Second.
		if (mainAudio == null) mainAudio = transform.Find("Main").audio;
		if (secondAudio == null) secondAudio = transform.Find("Second").audio;
		if (I == null) {
			I = this;
			DontDestroyOnLoad (gameObject);
		}
		else {
			// Only this component is destroyed, not its GameObject.
			Destroy(this);
		}
	}
	

	
	public static void setMusicEnabled(bool enabled) {
		if(I != null)  {
			I.musicEnabled = enabled;
			if(I.musicEnabled) {
				// Turning music back on reruns the scene-based selection instead of resuming the
				// old clip.
				I.OnLevelWasLoaded(Application.loadedLevel);
			}
			else {
				StopMain();
			}
		}
	}
	
	public static void setSoundsEnabled(bool enabled) {
		if(I != null)  {
			I.soundsEnabled = enabled;
		}
	}
	
	public static bool isSoundsEnabled() {
		// Unlike the setters, this has no null check on I.
		return I.soundsEnabled;
	}
	

	IEnumerator createFightSound()
	{
		AssetBundle ab = AssetBundleManager.create("Audio");
		string assetName = "FightAudio";
		AssetBundleRequest req =  ab.LoadAsync(assetName, typeof(GameObject));
		
		// The async load is polled once per frame until done.
		while(!req.isDone) {
			yield return null;
		}
		
		if(req.asset != null) {
			GameObject envGo = (GameObject)Instantiate(req.asset);
			envGo.name = assetName;
			
		}
		else {
			// Argument {1} is the asset name and {0} the bundle name.
			Debug.LogError(string.Format("Can't load {1} from {0}.", "Audio", assetName));
		}
		ab.Unload(false);
	}
}
