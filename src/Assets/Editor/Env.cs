/*
 * Picks a detail level (step) for one scene environment from the measured frame rate and keeps it
 * between launches in PlayerPrefs. Start applies lightmaps, finds the scene's FPS component and
 * calls setQuality, which either reuses a saved level or runs a search. The search starts at level
 * 0, and each onFPS reading at or above fpsLimit raises the level by one until a reading falls
 * short or maxStep is reached. Once three measured sessions in a row end at the same level, later
 * launches sample the average frame rate and start over if it was under 25. Subclasses override
 * setStep to switch their effects with the static helpers.
 */
using System;
using UnityEngine;

public class Env : MonoBehaviour
{
	public int id; //Env id.
	public int version; //If the Env's specific configuration changes overtime you can use this to identify the env version.
	public int fpsLimit = 30; // desired FPS limit.
	public float firstDelay = 5f; //first check 'desired FPS exceeding' after this delay, level of details will increase if fps is exceeding. default is 5f.
	public float fpsInterval = 5f; //check desired FPS  with this interval in seconds, level of details will increase or decrease, default is 5f.
	public int maxStep; //max antialiasing/detail levels.
	public Texture2D lightmap; //Lightmap of this Env.

	//below are protected properties.
	protected const string ENV_PREFIX = "epic.Env";
	protected FPS fps; //Get this Env's current FPS. Can be null before start() finishes
	/// <summary>
	/// FPS window length found at Start; it is put back whenever a check stops.
	/// </summary>
	protected float oldFpsInterval;
	protected int step; //Env's LOD level, aka antialiasing level.

	// below are private fields.
	private int launches = 1;
	/// <summary>
	/// Level read from saved data, or -1 when there was none; save compares the current step with
	/// it.
	/// </summary>
	private int oldStep = -1;
	private int oldTargetFrameRate;
	/// <summary>
	/// Count of consecutive measured saves that kept the same level; it drops to 0 when the level
	/// changes.
	/// </summary>
	private int amt;
	/// <summary>
	/// onFPS readings handled since the last save; save changes amt only when this is above 0.
	/// </summary>
	private int operations;
	private int sumFPS;
	private int countSumFPS;
	private const int avgFpsLimit = 25;
	private int oldAvgFpsCount;
	private const int minStep = 0;
	private const string pathLightmaps = "Lightmaps/";

	#region lightmap

	/// <summary>
	/// Loads Resources/Lightmaps/LightmapFar-&lt;id&gt; and LightmapNear-&lt;id&gt;, e.g.
	/// LightmapFar-7 for id 7; a missing texture leaves its slot null.
	/// </summary>
	LightmapData createLightmapData() {
		string prefixFar = "LightmapFar-";
		string prefixNear = "LightmapNear-";
		LightmapData data = new LightmapData ();
		data.lightmapFar = Resources.Load<Texture2D> (pathLightmaps + prefixFar + id);
		data.lightmapNear = Resources.Load<Texture2D> (pathLightmaps + prefixNear + id);
		return data;
	}

	/// <summary>
	/// A name starting with LightmapFar- puts the texture in the far slot, and any other name puts
	/// it in the near slot.
	/// </summary>
	static LightmapData createLightmapData (Texture2D txtr) {
		string prefixFar = "LightmapFar-";
		LightmapData data = new LightmapData ();
		if (txtr.name.StartsWith (prefixFar)) {
			data.lightmapFar = txtr;
			data.lightmapNear = null;
		} else {
			data.lightmapFar = null;
			data.lightmapNear = txtr;
		}
		return data;
	}

	/// <summary>
	/// Installs one lightmap set, in single mode when there is no near map and in dual mode
	/// otherwise.
	/// </summary>
	static void setLightmaps (LightmapData lmd) {
		LightmapData[] lds = new LightmapData[1];
		lds [0] = lmd;
		if (lds [0].lightmapNear == null) {
			LightmapSettings.lightmapsMode = LightmapsMode.Single;
		} else {
			LightmapSettings.lightmapsMode = LightmapsMode.Dual;
		}
		LightmapSettings.lightmaps = lds;
	}

	static void setLightmaps (Texture2D txtr) {
		setLightmaps (createLightmapData (txtr));
	}

	void setLightmaps () {
		setLightmaps (createLightmapData ());
	}

	#endregion

	#region check FPS

	/// <summary>
	/// Both limit checks are false while fps is null.
	/// </summary>
	protected bool IsFpsExceedTheLimit
	{
		get { return fps != null && fps.Fps >= fpsLimit; }
	}

	protected bool IsFpsBelowTheLimit{
		get { return fps != null && fps.Fps < fpsLimit; }
	}

	/// <summary>
	/// Runs through Invoke after firstDelay; setting the interval restarts the FPS window, so the
	/// first reading covers only frames after the delay.
	/// </summary>
	private void checkFPS()
	{
		fps.setUpdateInterval (fpsInterval);
		fps.onFPS += onCheckFPS;
	}

	/// <summary>
	/// With maxStep 3 and fpsLimit 30, readings 40, 35 and 28 move the level 0→1→2, then back to 1,
	/// and the search stops. A maxStep of 0 or less stops at the first reading.
	/// </summary>
	private void onCheckFPS()
	{
		operations++;
		Debug.Log (string.Format ("{0} onCheckFPS: step={1}, Application.targetFrameRate={2}", GetType(),  step, Application.targetFrameRate));
		if (0<maxStep) {
			if (step == 0) {
				firstTimeCheck ();
			} else if (step == maxStep) {
				lastTimeCheck ();
			} else {
				midTimeCheck ();
			}
		} else {
			stopCheckFPS ();
		}
	}

	/// <summary>
	/// At level 0 a slow reading ends the search and keeps level 0.
	/// </summary>
	protected void firstTimeCheck()
	{
		if (IsFpsExceedTheLimit) {
			nextStep ();
		} else {
			stopCheckFPS ();
		}
	}

	protected void midTimeCheck()
	{
		if (IsFpsExceedTheLimit) {
			nextStep ();
		} else {
			previousStep ();
		}
	}

	/// <summary>
	/// At the top level a slow reading steps down once; either way the search ends here.
	/// </summary>
	protected void lastTimeCheck()
	{
		if (IsFpsBelowTheLimit) {
			setStep (step - 1);
		}
		stopCheckFPS ();
	}

	/// <summary>
	/// Restarting the window makes the next reading measure the new level only.
	/// </summary>
	protected void nextStep()
	{
		setStep (step+1);
		fps.setUpdateInterval (fpsInterval);
	}

	/// <summary>
	/// A drop always ends the search, so the level never climbs again afterwards.
	/// </summary>
	protected void previousStep()
	{
		setStep (step-1);
		stopCheckFPS ();
	}

	#endregion

	/// <summary>
	/// Starts a fresh search: it applies level 0 first and then schedules checkFPS after firstDelay
	/// seconds.
	/// </summary>
	private void lightweightStart(){
		Debug.Log (string.Format ("{0} start check FPS.", GetType())); 
		Application.targetFrameRate = 35;
		setStep (0);
		Invoke ("checkFPS", firstDelay);
	}

	#region check avg FPS

	/// <summary>
	/// Adds every reading at the original window length to the sum until a stop detaches it; save
	/// turns the samples into an average.
	/// </summary>
	private void checkAvgFPS()
	{
		fps.setUpdateInterval (oldFpsInterval);
		fps.onFPS += onCheckAvgFPS;
	}

	private void stopCheckAvgFPS()
	{
		fps.setUpdateInterval (oldFpsInterval);
		fps.onFPS -= onCheckAvgFPS;
	}

	private void onCheckAvgFPS()
	{
		operations++;
		sumFPS = sumFPS + fps.Fps;
		countSumFPS++;
	}

	/// <summary>
	/// Rounded mean of the samples, e.g. 20, 25 and 27 give 24; 0 when nothing was sampled, which
	/// save does not count as slow.
	/// </summary>
	private int avgFPS() {
		return countSumFPS > 0 ? Mathf.RoundToInt(1.0f *  sumFPS/countSumFPS ) : 0;
	}

	#endregion

	/// <summary>
	/// Detaching a handler that is not attached has no effect. The frame rate recorded at Start is
	/// restored only when no other active Env is found. The method always ends by saving.
	/// </summary>
	protected void stopCheckFPS()
	{
		fps.onFPS -= onCheckFPS;
		fps.onFPS -= onCheckAvgFPS;
		fps.setUpdateInterval (oldFpsInterval);
		var envs = FindObjectsOfType<Env> ();
		bool allStoped = true;
		if (envs != null && envs.Length > 0) {
			foreach (var env in envs) {
				if(this!=env){
					allStoped = false;
					break;
				}
			}
		}
		if (allStoped) {
			Application.targetFrameRate = oldTargetFrameRate;
		}
		Debug.Log (string.Format ("{0} stopCheckFPS: step={1}, Application.targetFrameRate={2}, envs.Length={3}", GetType (), 
		                          step, Application.targetFrameRate, envs.Length)); 
		save ();
	}

	/// <summary>
	/// Subclasses call this first, so step holds the new level before they switch their effects.
	/// </summary>
	protected virtual void setStep(int st)
	{
		step = st;
		Debug.Log (string.Format ("{0} setStep: step={1}", GetType (), step));
	}

	/// <summary>
	/// If saved level 2 had amt 2 and this session ends at level 2 after readings, amt becomes 3.
	/// An average under 25 raises oldAvgFpsCount, and any other average resets it. The saved string
	/// is id_version_step_amt_launches_avgCount.
	/// </summary>
	private void save()
	{
		if (operations > 0) {
			if (step == oldStep || oldStep == -1) {
				amt = amt + 1;
			} else {
				amt = 0;
			}
		}
		int avgFps = avgFPS ();
		if (avgFps>0) {
			if(avgFps<avgFpsLimit){
				oldAvgFpsCount = oldAvgFpsCount + 1;
			}else {
				oldAvgFpsCount = 0;
			}
		} else {
			oldAvgFpsCount = 0;
		}
		var envData = new EnvData (id, version, step);
		envData.Launches = launches;
		envData.Amt = amt;
		envData.AvgCount = oldAvgFpsCount;
		PlayerPrefs.SetString (getEnvKey(), envData.ToString ());
		operations = 0;
		Debug.Log (string.Format ("Env: id={0}, version={1}, step={2}, amt={3}, launches={4}, data saved. {5}={6}",
		                         id, version, step, amt, launches, getEnvKey(), envData.ToString()));
	}

	/// <summary>
	/// Returns null when the key is absent or empty.
	/// </summary>
	private EnvData load() {
		string str = PlayerPrefs.GetString (getEnvKey());
		return string.IsNullOrEmpty(str) ? null : EnvData.create (str);
	}

	protected void clearSavedData() {
		PlayerPrefs.DeleteKey (getEnvKey ());
	}

	private string getEnvKey() {
		return ENV_PREFIX + id;
	}

	/// <summary>
	/// Data that is missing or has another version starts a search. When amt is 3 or more, the
	/// saved level is reused, with the average sampled again above level 0; if the last average was
	/// slow, the data is wiped and the search restarts. Otherwise launches 1, 4, 7… rerun the
	/// search, and other launches apply the saved level and save at once.
	/// </summary>
	private void setQuality()
	{
		EnvData envData = load ();
		if (envData == null) {
			Debug.Log (string.Format ("Env: id={0}, version={1}, data not present.", id, version));
			lightweightStart ();
		} else {
			if (envData.Version != version) {
				Debug.Log (string.Format ("Env: id={0}, version={1}, step={2}, amt={3}, launches={4}, avgCount={5}, data not valid.",
				                          envData.Id, envData.Version, envData.Step, envData.Amt, envData.Launches, envData.AvgCount));
				clearSavedData ();
				lightweightStart ();
			} else {
				Debug.Log (string.Format ("Env: id={0}, version={1}, step={2}, amt={3}, launches={4}, avgCount={5}, data loaded.",
				                          envData.Id, envData.Version, envData.Step, envData.Amt, envData.Launches, envData.AvgCount));
				oldStep = envData.Step;
				amt = envData.Amt;
				launches = envData.Launches + 1;
				oldAvgFpsCount = envData.AvgCount;
				if(amt>=3){
					if(oldAvgFpsCount>=1){
						clearSavedData ();
						//start again from begining
						oldStep = -1;
						amt = 0;
						launches = 1;
						oldAvgFpsCount = 0;
						lightweightStart ();
					}else {
						setStep (oldStep);
						if(oldStep>0){
							checkAvgFPS ();
						}
					}
				} else {
					if(EnvData.isInStep(launches)){
						lightweightStart ();
					}else {
						setStep (oldStep);
						save ();
					}
				}
			}
		}
	}

	#region MonoBehaviour

	/// <summary>
	/// Subclass Awake has already run, so setStep can reach their children. Without an FPS
	/// component no level is applied and nothing is ever saved.
	/// </summary>
	void Start ()
	{
		oldTargetFrameRate = Application.targetFrameRate;
		if (lightmap == null) {
			setLightmaps ();
		} else {
			setLightmaps (lightmap);
		}
		fps = FindObjectOfType<FPS>();
		if (fps == null) {
			Debug.LogError ("Can't find FPS.");
			return;
		}
		oldFpsInterval = fps.updateInterval;
		setQuality ();
	}

	/// <summary>
	/// Cancels a pending checkFPS and saves through stopCheckFPS, so a session that ends mid-search
	/// keeps the level it reached.
	/// </summary>
	protected void OnDestroy() {
		if (IsInvoking ()) {
			CancelInvoke ();
		}
		if (fps != null) {
			stopCheckAvgFPS();
			stopCheckFPS();
		}
	}

	#endregion

	#region common for subclasses

	protected static void goAniOff(GameObject go) {
		if (go.animation != null && go.animation.isPlaying) {
			go.animation.Stop ();
		}
		go.SetActive (false);
	}

	/// <summary>
	/// An object without an Animation component is left in its current active state.
	/// </summary>
	protected static void goAniOn(GameObject go) {
		if (go.animation != null) {
			go.SetActive (true);
			go.animation.Play();
		}
	}

	/// <summary>
	/// Clearing removes particles that were already emitted, so none reappear when the object is
	/// reactivated.
	/// </summary>
	protected static void psOff(ParticleSystem ps) {
		ps.Stop ();
		ps.Clear ();
		ps.gameObject.SetActive (false);
	}
				
	protected static void psOn(ParticleSystem ps) {
		ps.gameObject.SetActive (true);
		ps.Play ();
	}

	protected static void peOn(ParticleEmitter pe) {
		pe.gameObject.SetActive (true);
		pe.emit = true;
	}
		
	protected static void peOff(ParticleEmitter pe) {
		pe.emit = false;
		pe.ClearParticles ();
		pe.gameObject.SetActive (false);
	}

	/// <summary>
	/// Sets the idle state's time before showing the flag; without an animation or an idle state
	/// nothing happens.
	/// </summary>
	protected static void flagOn(GameObject flag, float time) {
		var ani = flag.animation;
		if (ani != null) {
			var idle = ani["idle"];
			if(idle!=null){
				idle.time = time;
				goAniOn(flag);
			}
		}
	}

	protected class EnvData
	{
		/// <summary>
		/// Serves both as the number of required leading fields in create and as the launch period
		/// in isInStep.
		/// </summary>
		private const int st = 3;
		private const char sep = '_';
		
		private int id;
		private int version;
		private int step;
		private int launches;
		private int amt;
		private int avgCount;
		
		public EnvData(int id, int version, int step){
			this.id = id;
			this.version = version;
			this.step = step;
		}
		
		public int Id
		{
			get { return id; }
		}
		
		public int Version
		{
			get { return version; }
		}
		
		public int Step
		{
			get { return step; }
		}
		
		public int Amt
		{
			get { return amt; }
			set { amt = value; }
		}
		
		public int Launches
		{
			get { return launches; }
			set { launches = value; }
		}

		public int AvgCount
		{
			get { return avgCount; }
			set { avgCount = value; }
		}
		
		public override string ToString()
		{
			return id.ToString() + sep + version + sep + step + sep + amt + sep + launches + sep + avgCount;
		}

		/// <summary>
		/// True for launches 1, 4, 7 and so on.
		/// </summary>
		public static bool isInStep(int launch) {
			return launch > 0 && (launch - 1) % st == 0;
		}
		
		/// <summary>
		/// The first three fields are required; missing later fields stay 0, so "5_1_2" gives amt,
		/// launches and avgCount of 0.
		/// </summary>
		public static EnvData create(string str){
			var tokens = str.Split (sep);
			var envData = new EnvData (int.Parse (tokens [0]), int.Parse (tokens [1]), int.Parse (tokens [2]));
			if (tokens.Length > st)
				envData.Amt = int.Parse (tokens [st]);
			if (tokens.Length > st+1)
				envData.Launches = int.Parse (tokens [st+1]);
			if (tokens.Length > st+2)
				envData.AvgCount = int.Parse (tokens [st+2]);
			return envData;
		}
		
	}

	#endregion

}
