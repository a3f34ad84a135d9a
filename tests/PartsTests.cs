/*
 * Each test starts the client from scratch with no saved account and takes a new character into
 * the hub. From there one test checks the lobby and fight music, and one checks the music and
 * sound toggles in the exit dialog. Two tests check how the school yard's Env changes its detail
 * under fast or slow frames and saves a setting under the PlayerPrefs key epic.Env14. The last
 * runs the CreateCSV tool on a temporary project folder and reads the merged languages back
 * through Localization.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using static TestClient;

// Music and sounds, fight scene detail and the localization tool.
public class PartsTests {
	static void click(string name) {
		// These tests click with a 0.1f argument instead of the hub tests' 0.3f.
		TestClient.click(name, 0.1f);
	}

	// a fresh start of the program with no saved account; a new character enters the hub
	static void hub() {
		TestClient.init(server.port);
		// Deleting every accounts.dat file makes the start stop at ScreenStartSelect instead of
		// logging in.
		foreach (string f in Directory.GetFiles(TestClient.data, "accounts.dat*")) File.Delete(f);
		Assert.True(TestClient.start(server.port, false, () => current() == "ScreenStartSelect", 60));
		click(Localization.Get("start_game"));
		TestClient.hub();
	}

	static Audio audio() {
		return GameObject.Find("Audio").GetComponent<Audio>();
	}

	// the hero attacks the training dummy of the school yard; the fight scene prefab of the location comes up
	static Env fightScene() {
		click("button-bottom-hunter");
		until(() => current() == "ScreenHunterSelect");
		click("Training dummy");
		until(() => current() == "ScreenHunterBot");
		click("yes");
		Env env = null;
		// The condition stores the Env it finds, so the scene is returned as soon as it exists.
		until(() => (env = UnityEngine.Object.FindObjectOfType<Env>()) != null);
		return env;
	}

	[Fact]
	public void hubPlaysTheLobbyMusicAndFightTheFightMusic() {
		hub();
		AudioSource main = audio().mainAudio;
		until(() => main.isPlaying && main.clip.name == "Mobattle_lobby_3");
		fightScene();
		// The same mainAudio source switches to the fight clip, and a FightAudio object must exist
		// as well.
		until(() => main.isPlaying && main.clip.name == "fight" && GameObject.Find("FightAudio") != null);
	}

	static bool soundPlaying() {
		GameObject source = GameObject.Find("NGUI Sound");
		// A button sound is detected through the NGUI Sound object and whether its audio is
		// playing.
		return source != null && source.audio.isPlaying;
	}

	[Fact]
	public void buttonSoundsPlayOnlyWhileSoundsAreOn() {
		hub();
		AudioSource main = audio().mainAudio;
		Host.PressKey(KeyCode.Escape);
		until(() => current() == "ScreenExitDialogBox");
		// With sounds off, the music click that follows makes no button sound and stops the music.
		click("sound");
		Assert.False(Settings.isSounds());
		until(() => !soundPlaying(), 3);
		click("music");
		Assert.False(main.isPlaying);
		Assert.False(soundPlaying());
		click("sound");
		until(() => !soundPlaying(), 3);
		// With sounds back on, this click makes a button sound and the lobby music resumes.
		click("music");
		Assert.True(soundPlaying());
		until(() => main.isPlaying && main.clip.name == "Mobattle_lobby_3");
		Assert.True(Settings.isSounds() && Settings.isMusic());
	}

	// frames stepped with sleepMs between them (the fps the Env sees)
	static void runFrames(int sleepMs, Func<bool> cond, float seconds = 10) {
		System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
		while (!cond()) {
			Assert.True(sw.Elapsed.TotalSeconds < seconds, "timed out");
			Thread.Sleep(sleepMs);
			Host.Step();
		}
	}

	static bool on(Env env, string child) {
		// A missing child makes Find return null and the access throw.
		return env.transform.Find(child).gameObject.activeSelf;
	}

	[Fact]
	public void fightSceneRaisesItsDetailWhileFramesAreFastAndKeepsTheLevel() {
		hub();
		// Removing the saved key makes the scene measure frames from its starting detail.
		PlayerPrefs.DeleteKey("epic.Env14");
		Env env = fightScene();
		Assert.IsType<School>(env);
		// Shortening both delays to 0.3 seconds makes the frame-rate checks come quickly.
		env.firstDelay = env.fpsInterval = 0.3f;
		runFrames(2, () => PlayerPrefs.GetString("epic.Env14") != "");
		Assert.Equal("14_0_3_1_1_0", PlayerPrefs.GetString("epic.Env14"));
		Assert.True(on(env, "FlagFXtest1") && on(env, "FlagFXtest2") && on(env, "FlagFXtest3"));

		// This time the key is kept, so the second scene starts from the saved setting, and one
		// step is enough to see FlagFXtest3 on.
		hub();
		env = fightScene();
		Host.Step();
		Assert.True(on(env, "FlagFXtest3"));
		Assert.Equal("14_0_3_1_2_0", PlayerPrefs.GetString("epic.Env14"));
	}

	[Fact]
	public void slowFramesLowerTheDetailOneStepAndStopChecking() {
		hub();
		PlayerPrefs.DeleteKey("epic.Env14");
		Env env = fightScene();
		env.firstDelay = env.fpsInterval = 0.3f;
		Host.Step();
		Assert.False(on(env, "FlagFXtest1") || on(env, "FlagFXtest2"));
		// Fast frames first bring FlagFXtest2 on. Then 70 ms frames run until a setting is saved,
		// leaving only FlagFXtest1 on.
		runFrames(2, () => on(env, "FlagFXtest2"));
		runFrames(70, () => PlayerPrefs.GetString("epic.Env14") != "");
		Assert.Equal("14_0_1_1_1_0", PlayerPrefs.GetString("epic.Env14"));
		Assert.True(on(env, "FlagFXtest1") && !on(env, "FlagFXtest2") && !on(env, "FlagFXtest3"));
	}

	// The Unity editor runs CreateCSV's Execute from its context menu in the project folder: here the test does.
	[Fact]
	public void createCsvMergesLanguagesForLocalization() {
		// A unique folder name keeps runs from sharing files.
		string project = Path.Combine(Path.GetTempPath(), "parts-csv-" + Guid.NewGuid().ToString("N"));
		string resources = Path.Combine(project, "Assets", "Resources");
		Directory.CreateDirectory(resources);
		// The English file has a comment line, an escaped newline, and a value with quotes and a
		// comma, which the merge must keep intact.
		File.WriteAllText(Path.Combine(resources, "English.txt"), "ok = OK\nexit = Exit\n// a comment\nmulti = Two\\nlines\nquote = Say \"hi\", friend\n");
		File.WriteAllText(Path.Combine(resources, "Russian.txt"), "ok = ОК\nexit = Выход\n");
		string dataPath = Host.DataPath, cwd = Directory.GetCurrentDirectory();
		try {
			// The data path and working directory point at the temporary project while the tool
			// runs, and finally restores both.
			Host.DataPath = Path.Combine(project, "Assets");
			Directory.SetCurrentDirectory(project);
			CreateCSV tool = new GameObject("tool").AddComponent<CreateCSV>();
			tool.assets = new[] { Resources.Load<TextAsset>("English"), Resources.Load<TextAsset>("Russian") };
			tool.Execute();
			Localization.language = "Russian";
			Assert.Equal("Выход", Localization.Get("exit"));
			// A key absent from Russian comes back as the key itself.
			Assert.Equal("multi", Localization.Get("multi"));
			Localization.language = "English";
			Assert.Equal("Exit", Localization.Get("exit"));
			Assert.Equal("Two\nlines", Localization.Get("multi"));
			Assert.Equal("Say \"hi\", friend", Localization.Get("quote"));
		} finally {
			Directory.SetCurrentDirectory(cwd);
			Host.DataPath = dataPath;
			// The language is set back to Russian, not to whatever it was before the test.
			Localization.language = "Russian";
		}
	}
}
