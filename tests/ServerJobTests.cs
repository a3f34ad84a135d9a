using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestClient;

// The first jobs against the game server stand-in: connect, create a character, start again, revision cache.
public class ServerJobTests {
	// the client shared by the tests (TestClient), started afresh against this class's server
	static void boot() {
		Assert.True(TestClient.startOnce());
		until(() => NetworkManagerAsync.instance != null && ScreenManager.Instance != null && ScreenManager.Instance.enabled, 30);
	}

	static bool showsKey(string key) {
		return shows(Localization.Get(key));
	}

	// the race arrows and the two start_game buttons
	static bool selectShown() {
		return current() == "ScreenStartSelect" && Host.Roots().Sum(r => r.GetComponentsInChildren<UILabel>().Count(l => l.text == Localization.Get("start_game"))) == 2
			&& Host.Roots().Sum(r => r.GetComponentsInChildren<UISprite>().Count(s => s.spriteName == "a1_arrow-1")) == 2;
	}

	[Fact]
	public void connectShowsSelectAndReconnects() {
		boot();
		relogin(null);
		until(selectShown);
		Assert.Equal(server.world.defaultRace, ScreenStartSelect.defaultRace);
		int before = count(PacketType.HELLO);
		server.sendAll(new PacketReconnect());
		until(() => count(PacketType.HELLO) > before);
		Assert.False(showsKey("connect_error_reconnect"));
		server.dropAll();
		until(() => showsKey("connect_error_reconnect"));
		int hellos = count(PacketType.HELLO);
		click(Localization.Get("reconnect"));
		until(() => count(PacketType.HELLO) > hellos);
	}

	[Fact]
	public void createCharacterEntersTheSchoolHub() {
		boot();
		relogin(null);
		until(selectShown);
		int accounts = server.world.accounts.Count;
		string race = ScreenStartSelect.defaultRace == 1 ? "sheyvane" : "narmase";
		// the race arrows and the woman's start_game share the man's name "item": the screen numbers them
		click("item#3");
		Assert.False(showsKey(race));
		click("item#2");
		hub();
		Assert.Equal(ScreenStartSelect.defaultRace == 1 ? 6 : 1, last<PacketStartNew>().characterId);
		UserAccount account = server.world.accounts.Last();
		Assert.Equal(accounts + 1, server.world.accounts.Count);
		Assert.Equal(account.login, AccountManager.getDefaultAccount().Login);
		Assert.Equal(account.password, AccountManager.getDefaultAccount().Password);
		until(() => showsKey("School yard") && showsKey("School arena"));
		Assert.Equal(1, UserState.Instance.Level);
	}

	[Fact]
	public void savedAccountGoesStraightToTheHubAndAWrongPasswordIsRefused() {
		boot();
		relogin(new Account { Login = "ragnar", Password = "secret", Name = "Ragnar", Level = 3, Race = 1 });
		hub();
		until(() => showsKey("Farmstead") && showsKey("Swamp") && showsKey("Cemetery"));
		Assert.Equal("ragnar", ((PacketStartLogin) server.receivedPackets.Last(p => p is PacketStartLogin)).login);
		relogin(new Account { Login = "ragnar", Password = "wrong", Name = "Ragnar", Level = 3, Race = 1 });
		until(() => current() == "ScreenPersonageManage");
	}

	[Fact]
	public void revisionCacheIsSavedAndUsed() {
		boot();
		Account ragnar = new Account { Login = "ragnar", Password = "secret", Name = "Ragnar", Level = 3, Race = 1 };
		server.world.revision++;
		relogin(ragnar);
		hub();
		until(() => RevisionManager.isRevisionPresent());
		LocationManager.Instance.getLocation(10).Name = "forgotten";
		relogin(ragnar);
		hub();
		Assert.Equal(server.world.revision, server.receivedPackets.OfType<PacketRevision>().Last().revision);
		Assert.True(server.sessions.Last().cached);
		until(() => showsKey("Farmstead"));
	}
}

// The server's answers read straight off the wire, without the client.
public class ServerWireTests : IDisposable {
	readonly GameServer server = new GameServer(0);
	readonly System.Net.Sockets.TcpClient tcp;
	readonly PacketCodec codec = new PacketCodec();
	readonly System.Collections.Generic.Queue<Packet> inbox = new System.Collections.Generic.Queue<Packet>();

	public ServerWireTests() {
		server.start();
		tcp = new System.Net.Sockets.TcpClient("127.0.0.1", server.port);
	}

	public void Dispose() {
		tcp.Close();
		server.stop();
	}

	void send(params Packet[] packets) {
		foreach (Packet p in packets) {
			byte[] b = System.Text.Encoding.UTF8.GetBytes(PacketCodec.encode(p));
			tcp.GetStream().Write(b, 0, b.Length);
		}
	}

	// the packets up to and including the first one `last` accepts, pings left out
	System.Collections.Generic.List<Packet> readUntil(Func<Packet, bool> last) {
		System.Collections.Generic.List<Packet> got = new System.Collections.Generic.List<Packet>();
		byte[] buf = new byte[8192];
		tcp.ReceiveTimeout = 5000;
		while (true) {
			while (inbox.Count > 0) {
				Packet p = inbox.Dequeue();
				if (p is PacketPing) continue;
				got.Add(p);
				if (last(p)) return got;
			}
			int n = tcp.GetStream().Read(buf, 0, buf.Length);
			Assert.True(n > 0, "link closed");
			foreach (Packet p in codec.read(buf, n)) inbox.Enqueue(p);
		}
	}

	// the packets' types in order, repeats and types outside `only` left out
	static string types(System.Collections.Generic.List<Packet> packets, string only = null) {
		return string.Join(" ", packets.Select(p => GameServer.typeOf(p).ToString()).Where(t => only == null || only.Split(' ').Contains(t)).Distinct());
	}

	[Fact]
	public void helloAloneGetsTheSelectScreen() {
		server.world.defaultRace = 2;
		send(new PacketHello("203"));
		var got = readUntil(p => p is PacketInitOk);
		Assert.Equal("INIT_CONF START_INIT EMAIL_PIN_STATE INITOK", types(got));
		Assert.Equal(2, ((PacketStartInit) got[1]).race);
		Assert.Equal("Select", ((PacketInitOk) got[3]).path);
	}

	[Fact]
	public void startNewMakesAnAccountAndSendsTheHubInOrder() {
		send(new PacketHello("203"), new PacketStartNew(6));
		var got = readUntil(p => p is PacketInitOk);
		string hub = "LOGIN INIT_CONF STATUSBAR SUPER_BLOWS_LIST LOCATION_NAME LOCATION_TRANSITIONS HUNTER_MONSTER_LIST QUEST QUEST_STATE LOCATION_SHOW INITOK";
		Assert.Equal(hub, types(got, hub));
		UserAccount a = server.world.accounts.Last();
		PacketLogin login = (PacketLogin) got[0];
		Assert.Equal(new[] { a.login, a.password }, new[] { login.login, login.password });
		Assert.Equal(2, a.hero.race);
		Assert.Equal(new[] { 1, 2, 0 }, got.OfType<PacketLocationName>().Select(n => n.locationId));
		Assert.Equal(1, ((PacketLocationShow) got[got.Count - 2]).locationId);
		Assert.Equal("Location", ((PacketInitOk) got.Last()).path);
		send(new PacketLocationEnter(2));
		Assert.IsType<PacketLocationLoaded>(readUntil(p => p is PacketLocationLoaded).Last());
		Assert.Equal(2, a.hero.locationId);
		send(new PacketLocationEnter(12));
		send(new PacketLocationEnter(1));
		Assert.Equal(1, ((PacketLocationLoaded) readUntil(p => p is PacketLocationLoaded).Last()).locationId);
	}

	[Fact]
	public void startLoginChecksThePassword() {
		send(new PacketHello("203"), new PacketStartLogin("ragnar", "wrong"));
		Assert.IsType<PacketLoginError>(readUntil(p => p is PacketLoginError).Last());
		send(new PacketStartLogin("ragnar", "secret"));
		var got = readUntil(p => p is PacketInitOk);
		Assert.Equal("Ragnar", got.OfType<PacketInitConf>().First().name);
		Assert.Equal(10, got.OfType<PacketLocationShow>().Single().locationId);
		Assert.Contains(got, p => p is PacketShop);
	}

	[Fact]
	public void revisionSendsTheCacheOnlyWhenStale() {
		send(new PacketRevision(0));
		var got = readUntil(p => p is PacketRevision);
		Assert.Equal("LOCATION_NAME THING_TYPE SHOP QUEST REVISION", types(got));
		Assert.Equal(server.world.revision, ((PacketRevision) got.Last()).revision);
		send(new PacketRevision(server.world.revision), new PacketStartLogin("ragnar", "secret"));
		Assert.Single(readUntil(p => p is PacketRevision));
		Assert.DoesNotContain(readUntil(p => p is PacketInitOk), p => p is PacketLocationName || p is PacketShop || p is PacketQuest);
	}
}
