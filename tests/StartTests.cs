using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The client as the player runs it, in this process: one data folder and one resource server for all tests;
// each test class gets a game server of its own and a fresh start of the client against it.
public static class TestClient {
	public static ResourceServer resources;
	public static string data;
	static GameServer classServer;
	static Type serverOwner;
	static int startedFor;
	static GameServer startedOnce;

	public static void init(int gamePort) {
		// Only the first call in a process sets the program up; a set PersistentDataPath marks it
		// as done.
		if (Host.PersistentDataPath == null) {
			// The working folder becomes the parent of this file's folder, so "src/Assets" below
			// resolves against it.
			Directory.SetCurrentDirectory(Path.GetFullPath(Path.Combine(Path.GetDirectoryName(sourceFile()), "..")));
			Host.DataPath = Path.GetFullPath("src/Assets");
			// Port 0 lets the system pick a free port; resources.port then gives the one chosen.
			resources = new ResourceServer(0, ServerMain.bundlesFolder());
			resources.start();
			// The data folder is named by process id, so two test processes never share one.
			Program.setup(Path.Combine(Path.GetTempPath(), "client-tests-" + System.Environment.ProcessId), "127.0.0.1:" + gamePort, "127.0.0.1:" + resources.port + "/res");
			Scenes.registerAll();
		}
		data = Host.PersistentDataPath;
		// Set on every call, since each test class brings its own game port.
		ConnectUrl.URL = new ConnectUrl("127.0.0.1", gamePort);
	}

	// the running test class's game server: a new one (the seeded world) for the first test of each class
	public static GameServer server {
		get {
			// GetFrames lists the innermost frame first, so Last gives the outermost [Fact]
			// method; a helper called from a test still resolves to that test's class.
			Type owner = new System.Diagnostics.StackTrace().GetFrames().Select(f => f.GetMethod()).Last(m => m != null && m.IsDefined(typeof(FactAttribute), false)).DeclaringType;
			if (owner != serverOwner) {
				// The previous class's server is stopped before the next one starts, so only one
				// runs at a time.
				if (classServer != null) classServer.stop();
				classServer = new GameServer(0) { pingSeconds = 1 };
				classServer.start();
				serverOwner = owner;
			}
			return classServer;
		}
	}

	// a fresh start of the program (wipe: as on a new device), run until the Start scene or a timeout;
	// what a new process would not have is dropped: the old objects, the location frame, boxes, the player's state
	public static bool start(int gamePort, bool wipe, Func<bool> until = null, float seconds = 60) {
		init(gamePort);
		Host.Reset();
		ScreenParent.clean();
		// startedFor stays 0 until the first start, so the first start has no earlier state to
		// drop.
		if (startedFor != 0) freshState();
		startedFor = gamePort;
		if (wipe) {
			// Only files are deleted; the folders stay.
			foreach (string f in Directory.GetFiles(data, "*", SearchOption.AllDirectories)) File.Delete(f);
		}
		Host.LoadScene("CheckResourcesOnStart");
		return Host.RunUntil(until ?? (() => Application.loadedLevelName == "Start"), seconds);
	}

	// the player's state as a new process has it: what the program itself drops on a relogin, the hub's and the boxes'
	// singletons made anew, the screens' shared statics cleared
	static void freshState() {
		new PacketRelogin().doJob(null);
		renew(ScreenLocation.Instance);
		renew(ScreenMsgBox.Instance);
		unset(typeof(ScreenParent), "location", "locationId", "waitForDirectUnlock");
		unset(typeof(ScreenManager), "messageBox");
		((System.Collections.Generic.HashSet<int>) typeof(ScreenParent).GetField("notifyLocationIds", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
	}

	static void unset(Type type, params string[] fields) {
		foreach (string name in fields) {
			FieldInfo f = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
			// Each name must be a static field of the type; value types get their default and
			// references get null.
			f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		}
	}

	static void renew(object single) {
		// The instance itself is kept and only its fields are overwritten, so anything still
		// holding it sees the fresh values.
		object fresh = Activator.CreateInstance(single.GetType(), true);
		// DeclaredOnly lists one class at a time, so the base classes are walked to reach their
		// private fields as well.
		for (Type c = single.GetType(); c != typeof(object); c = c.BaseType) {
			foreach (FieldInfo x in c.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)) x.SetValue(single, x.GetValue(fresh));
		}
	}

	// the client started afresh against the class's server, unless it already runs against it
	public static bool startOnce(Func<bool> until = null, float seconds = 60) {
		GameServer s = server;
		// A running network manager on the same server and port, with no quit requested, means the
		// earlier start still holds.
		if (startedOnce == s && startedFor == s.port && NetworkManagerAsync.instance != null && !Host.QuitRequested) return true;
		startedOnce = s;
		return start(s.port, false, until, seconds);
	}

	/// <summary>
	/// CallerFilePath fills in this file's path at compile time.
	/// </summary>
	private static string sourceFile([System.Runtime.CompilerServices.CallerFilePath] string path = null) {
		return path;
	}

	public static int freePort() {
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint) l.LocalEndpoint).Port;
		// The port was free when the listener stopped; nothing listens on it afterwards.
		l.Stop();
		return port;
	}

	// ---- what a user does and sees, shared by the job tests ----

	public static void until(Func<bool> cond, float seconds = 15) {
		Assert.True(Host.RunUntil(cond, seconds), "timed out in " + Application.loadedLevelName + " " + current() + (Host.QuitRequested ? " (quit)" : "")
			+ " q=" + NetworkManagerAsync.instance?.getQueryLength() + "; got " + string.Join(" ", server.received.Reverse().Take(30).Reverse()) + "; screen:\n" + Commands.screen());
	}

	public static string current() {
		ScreenParent s = ScreenManager.Instance == null ? null : ScreenManager.Instance.getCurrentScreen();
		return s == null ? null : s.GetType().Name;
	}

	public static bool shows(string text) {
		return Commands.screen().Contains(text);
	}

	// as a user, once the click reaches it (no lock or fade over it)
	public static void click(string name, float then = 0.2f) {
		GameObject go = null;
		until(() => (go = Commands.find(name)) != null && UIClick.reaches(go, UIClick.cover()), 30);
		Commands.click(go);
		Host.RunFor(then);
	}

	// the hub's rating, then a hero's row there, whatever its place
	public static void clickRating(string name) {
		click("button-bottom-raiting");
		string row = null;
		// A row reads "N. name   level" with three spaces; Groups[1] is "" while no row matches.
		until(() => current() == "ScreenTop" && (row = Regex.Match(Commands.screen(), "\"(\\d+\\. " + name + "   \\d+)\"").Groups[1].Value) != "");
		click(row);
	}

	// the device's back key
	public static void back() {
		Host.PressKey(KeyCode.Escape);
		Host.RunFor(0.3f);
	}

	public static int count(PacketType type) {
		return server.received.Count(t => t == type);
	}

	public static int sent<T>(Func<T, bool> match) where T : Packet {
		return server.receivedPackets.OfType<T>().Count(match);
	}

	public static T last<T>() where T : Packet {
		return server.receivedPackets.OfType<T>().LastOrDefault();
	}

	// a new account on the class's server: its hero of the level at the place, healthy, with no quests; `setup` changes more
	public static UserAccount newHero(int level, int locationId, Action<Hero> setup = null) {
		// The server runs on other threads, so the world is changed under its lock.
		lock (server.world) {
			UserAccount a = server.world.newAccount(1);
			Hero h = a.hero;
			// Experience is set to match the level.
			h.level = level; h.experience = World.experienceFor(level); h.locationId = locationId; h.health = h.healthMax;
			h.quests.Clear();
			if (setup != null) setup(h);
			return a;
		}
	}

	// the link is dropped and made again with `saved` as the device's only account (none: the select screen), as after a restart
	public static void relogin(Account saved, float seconds = 20) {
		// Open boxes are cleared so none covers the screen after the new link.
		ScreenMsgBox.Instance.clearFull();
		ScreenMsgBox.Instance.hide(ScreenManager.Instance);
		ScreenManager.Instance.popMsgBox();
		AccountManager.removeAccounts();
		if (saved != null) AccountManager.saveAccount(saved);
		// With no saved account the client only says hello; with one it starts a login.
		PacketType request = saved == null ? PacketType.HELLO : PacketType.START_LOGIN;
		// Counted before the reconnect, so an earlier packet of the same type does not end the
		// wait.
		int before = count(request);
		NetworkManagerAsync.instance.disconnect(true);
		NetworkManagerAsync.instance.connectShedule();
		until(() => count(request) > before, seconds);
	}

	public static void loginAs(UserAccount a) {
		relogin(new Account { Login = a.login, Password = a.password, Name = a.hero.name, Level = a.hero.level, Race = a.hero.race });
	}

	// the hub after a login: the day's bonus, when the server offers it, is taken first
	public static void hub() {
		until(() => Application.loadedLevelName == "Location" && (current() == "ScreenLocation" || current() == "ScreenBonus"), 30);
		if (current() == "ScreenBonus") click(Localization.Get("take_bonus"));
		until(() => current() == "ScreenLocation");
	}

	// a resources box of that kind (start or stop, _1 or _N) shows, its $ values filled in
	public static bool showsResources(string kind) {
		// An empty kind matches all four. Regex.Escape turns "$SIZE" into "\$SIZE", and that is
		// replaced by ".+", so any filled-in value matches.
		return new[] { "start_1", "start_N", "stop_1", "stop_N" }.Any(k => k.Contains(kind)
			&& Regex.IsMatch(Commands.screen(), Regex.Replace(Regex.Escape(Localization.Get("resources_download_" + k)), @"\\\$[A-Z]+", ".+")));
	}

	// the boxes offering the resources of a new level (not the hub's) are answered as a user would; a download runs to its end
	public static void settle() {
		// At most three boxes are answered, each one either a start or a stop box.
		for (int i = 0; i < 3 && showsResources(""); i++) {
			bool download = showsResources("start");
			click("button");
			if (download) until(() => Application.loadedLevelName == "Location" && current() != null && NetworkManagerAsync.instance.getQueryLength() == 0, 60);
			Host.RunFor(0.5f);
		}
	}

	// a second player of the world on a plain link: logs in, sends requests, keeps what the server sends
	internal class Player : IDisposable {
		readonly System.Net.Sockets.TcpClient tcp;
		readonly List<Packet> got = new List<Packet>();

		public Player(string login, string password = "secret") {
			tcp = new System.Net.Sockets.TcpClient("127.0.0.1", server.port);
			// A background thread does not keep the process alive once the tests end.
			new System.Threading.Thread(read) { IsBackground = true }.Start();
			send(new PacketHello("203"), new PacketStartLogin(login, password));
			wait<PacketInitOk>(p => p.path == "Location");
		}

		void read() {
			PacketCodec codec = new PacketCodec();
			byte[] buf = new byte[8192];
			try {
				int n;
				while ((n = tcp.GetStream().Read(buf, 0, buf.Length)) > 0) {
					// The list is locked because the test thread reads it while this thread adds
					// to it.
					foreach (Packet p in codec.read(buf, n)) lock (got) got.Add(p);
				}
			} catch (Exception) { }
		}

		public void send(params Packet[] packets) {
			foreach (Packet p in packets) {
				byte[] b = System.Text.Encoding.UTF8.GetBytes(PacketCodec.encode(p));
				tcp.GetStream().Write(b, 0, b.Length);
			}
		}

		public List<T> all<T>() where T : Packet {
			lock (got) return got.OfType<T>().ToList();
		}

		// runs the client's frames until this player has received a matching packet
		public T wait<T>(Func<T, bool> match = null) where T : Packet {
			T found = null;
			until(() => (found = all<T>().LastOrDefault(p => match == null || match(p))) != null);
			return found;
		}

		public void Dispose() {
			tcp.Close();
		}
	}
}

public class StartTests {
	[Fact]
	public void firstStartDownloadsTheBundlesSecondStartSkipsThem() {
		// No game server listens on this port, so the start only covers the resources.
		int noServer = TestClient.freePort();
		string progress = null;
		Assert.True(TestClient.start(noServer, true, () => {
			GameObject count = GameObject.Find("LabelCount");
			if (count != null) progress = count.GetComponent<UILabel>().text;
			return Application.loadedLevelName == "Start";
		}));
		// This is the last value the label showed before Start.
		Assert.Equal("11 / 11", progress);
		Assert.True(File.Exists(AssetBundleManager.getFullAssetBundleName("Heroes", true)));
		Assert.True(Host.RunUntil(() => GameObject.Find("Weapons") != null && ScreenMsgBox.Instance.isShowed(), 20));

		bool downloaded = false;
		Assert.True(TestClient.start(noServer, false, () => {
			// The same data folder is used without a wipe, so the bundles are already on disk.
			downloaded |= Application.loadedLevelName == "ResourceLoading";
			return Application.loadedLevelName == "Start";
		}, 20));
		Assert.False(downloaded);
		// Reset so the next test does not inherit this client.
		Host.Reset();
	}
}
