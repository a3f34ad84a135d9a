/*
 * Runs the client through its first jobs against the class's game server: the select screen after
 * a plain connect, a new character, a saved login, a refused password and the revision cache.
 * Every test first boots the shared client. Then relogin sets the device's saved account, or none,
 * and reconnects, and the checks wait on both the screen and the packets the server received. The
 * tests of this class share one server, so an account made in one test stays in its world for the
 * next.
 */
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
		// The screen manager must also be enabled, since current() and the clicks read its current
		// screen; 30 seconds leaves room for a full restart.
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
		// With no saved account the client sends HELLO and stays on the select screen.
		relogin(null);
		until(selectShown);
		Assert.Null(GameObject.Find("UI Root 2D Resources"));
		Assert.Equal(server.world.defaultRace, ScreenStartSelect.defaultRace);
		// A reconnect sent by the server must bring a fresh HELLO without the reconnect error box;
		// only a dropped link shows that box.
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
		// With defaultRace 1 the name checked is sheyvane, and the woman's start later sends
		// characterId 6 and loads HeroWoman2; otherwise it is narmase, 1 and HeroWoman.
		string race = ScreenStartSelect.defaultRace == 1 ? "sheyvane" : "narmase";
		// the race arrows and the woman's start_game share the man's name "item": the screen numbers them
		click("item#3");
		Assert.False(showsKey(race));
		click("item#2");
		hub();
		Assert.Equal(ScreenStartSelect.defaultRace == 1 ? 6 : 1, last<PacketStartNew>().characterId);
		Assert.Equal(ScreenStartSelect.defaultRace == 1 ? "HeroWoman2" : "HeroWoman", ScreenManager.Instance.heroAB[UserState.Instance.CharacterId][1]);
		// The newest server account must be the one the client saved as its default account.
		UserAccount account = server.world.accounts.Last();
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
		until(() => showsKey("Farmstead"));
	}
}
