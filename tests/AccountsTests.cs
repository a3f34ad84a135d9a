/*
 * Runs the game client through its account screens against a test server that all these tests
 * share, and checks both what the client shows and what the server received or stored. start()
 * gives each test a fresh client that has reached the start screen. When accounts are passed, it
 * saves them on the device and forces a reconnect so one of them logs in. The tests then press
 * Escape, click by localized text or by path, type into inputs and wait with until. They assert on
 * server.receivedPackets, on server.world and on client singletons such as AccountManager, and end
 * with Host.Reset().
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestClient;

// Accounts: switch character, registration after the school, e-mail binding with a PIN, exit and sound settings, resources update.
public class AccountsTests {
	// the client started afresh against this class's server with `saved` as the device's accounts (the first one logs in)
	static void start(params UserAccount[] saved) {
		TestClient.init(server.port);
		File.Delete(SavedData.getFullFileName("accounts.dat2"));
		Assert.True(TestClient.start(server.port, false, () => ScreenManager.Instance != null && ScreenManager.Instance.getCurrentScreen() == ScreenStartSelect.Instance, 60));
		if (saved.Length == 0) return;
		// Saves the accounts from last to first, with timestamps counting down from saved.Length
		// to 1. With two accounts, saved[1] gets timestamp 1 and saved[0] gets 2, so the first
		// argument has the highest timestamp and is the one expected to log in.
		for (int i = saved.Length - 1; i >= 0; i--) AccountManager.saveAccount(toAccount(saved[i], saved.Length - i));
		// Takes the hello count before dropping the connection, so that the until below waits for
		// a PacketHello from the new connection and not an old one.
		int hellos = count<PacketHello>();
		NetworkManagerAsync.instance.disconnect(true);
		NetworkManagerAsync.instance.connectShedule();
		until(() => count<PacketHello>() > hellos);
		hub();
	}

	static Account toAccount(UserAccount a, long timestamp) {
		// Name, level and race are copied from the server's hero, so the device's saved entry
		// matches what the server holds.
		return new Account { Login = a.login, Password = a.password, Name = a.hero.name, Level = a.hero.level, Race = a.hero.race, Timestamp = timestamp };
	}

	static UserAccount novice(string name) {
		// The world is changed under its lock because the server uses the same world object while
		// the client runs.
		lock (server.world) {
			UserAccount a = server.world.newAccount(0);
			a.hero.name = name;
			return a;
		}
	}

	static int count<T>() {
		// Counts every packet of type T received so far; the tests compare this count before and
		// after an action to wait for a new packet.
		return server.receivedPackets.Count(p => p is T);
	}

	// a label's text on screen
	static bool shows(string text) {
		// Commands.screen prints a label's text between double quotes, so the quoted form matches
		// a label's text and not an object's name.
		return TestClient.shows("\"" + text + "\"");
	}

	static void type(string name, string text) {
		// The localized name is quoted so that a name with spaces stays whole; Commands splits off
		// everything after the closing quote as the text.
		Assert.StartsWith("typed", Commands.run("type \"" + Localization.Get(name) + "\" " + text));
	}

	static void exitDialog(string button) {
		// Escape opens the exit dialog, whose buttons lead to the other settings and account
		// screens.
		Host.PressKey(KeyCode.Escape);
		until(() => current() == "ScreenExitDialogBox");
		click(Localization.Get(button));
	}

	// ScreenEmailBind with the e-mail typed twice -> ScreenEmailBindVerify
	static void bindUntilVerify(string email) {
		exitDialog("diff_personage");
		until(() => current() == "ScreenPersonageManage" && shows(Localization.Get("my_account")));
		click(Localization.Get("my_account"));
		until(() => current() == "ScreenEmailBind");
		type("enter_email", email);
		type("reenter_email", email);
		click(Localization.Get("send_bind"));
		until(() => current() == "ScreenEmailBindVerify");
	}

	static string pinOf(string email) {
		// Takes the last matching record, so when an email has been sent more than one PIN, the
		// newest one is used.
		lock (server.world) return server.world.pins.Last(r => r.email == email).pin;
	}

	[Fact]
	public void switchCharacterLogsInTheSavedAccount() {
		// Halfdan is listed first, so he gets the higher timestamp and is the one who logs in.
		start(novice("Halfdan"), novice("Sigrid"));
		Assert.Equal("Halfdan", UserState.Instance.Name);
		exitDialog("diff_personage");
		until(() => current() == "ScreenPersonageManage" && shows("Halfdan") && shows("Sigrid"));
		int logins = count<PacketLogin>();
		click("Sigrid");
		until(() => count<PacketLogin>() > logins);
		hub();
		until(() => UserState.Instance.Name == "Sigrid" && TestClient.shows("[F2CE3D]1[-]"));
		exitDialog("diff_personage");
		click(Localization.Get("new_personage"));
		until(() => current() == "ScreenStartSelect");
		// Leaves through new_personage back to the start screen before the reset.
		Host.Reset();
	}

	[Fact]
	public void registrationAfterTrainingNamesTheHeroAndAnEmptyNameIsRefused() {
		// A random six-hex-digit suffix keeps this name apart from the other accounts in the
		// shared world.
		UserAccount a = novice("Pupil" + Guid.NewGuid().ToString("N").Substring(0, 6));
		start(a);
		click("Registration");
		until(() => current() == "ScreenRegistrationAfterTraining");
		click(Localization.Get("start_game"));
		until(() => current() == "ScreenPersonageManage");
		// Pressing start_game with nothing typed sends a registration with an empty name, and the
		// client goes back to character management instead of entering the game.
		Assert.Equal("", server.receivedPackets.OfType<PacketStartNewRegistration>().Last().name);
		click(a.hero.name);
		hub();
		click("Registration");
		type("Input", "Bjorn" + a.hero.id);
		click(Localization.Get("start_game"));
		until(() => UserState.Instance.Name == "Bjorn" + a.hero.id && shows("Farmstead"));
		// The device keeps a single saved account, now under the new name.
		Assert.Equal("Bjorn" + a.hero.id, AccountManager.getAccounts().Single().Name);
		Host.Reset();
	}

	[Fact]
	public void bindEmailRefusesAMismatchThenIssuesAPin() {
		UserAccount a = novice("Astrid");
		start(a);
		exitDialog("diff_personage");
		until(() => shows(Localization.Get("my_account")));
		click(Localization.Get("my_account"));
		until(() => current() == "ScreenEmailBind");
		type("enter_email", "astrid@x.org");
		// The second address differs on purpose, to trigger the mismatch dialog.
		type("reenter_email", "astra@x.org");
		int lists = count<PacketLoginList>();
		click(Localization.Get("send_bind"));
		until(() => shows(Localization.Get("emails_nequals_dialog")));
		// No PacketLoginList is sent, so the mismatch is refused before anything reaches the
		// server.
		Assert.Equal(lists, count<PacketLoginList>());
		click("UI Root (2D)/Camera/PanelMsgBox/SystemPanel/button");
		// The second input is found here by the mistyped address it still shows, since find also
		// matches an object by the text of its label.
		type("astra@x.org", "astrid@x.org");
		click(Localization.Get("send_bind"));
		until(() => current() == "ScreenEmailBindVerify");
		Assert.Equal(PacketEmailPinState.State.PIN, AccountManager.Instance.PinState);
		Host.Reset();
	}

	[Fact]
	public void theRightPinGivesTheAccountsBackAndWrongOnesCountUp() {
		UserAccount a = novice("Ingrid");
		start(a);
		bindUntilVerify("ingrid@x.org");
		string pin = pinOf("ingrid@x.org");
		// Picks a PIN that is sure to differ from the issued one, so exactly one wrong attempt is
		// counted.
		type("pin_code", pin == "1111" ? "2222" : "1111");
		click(Localization.Get("send_bind"));
		until(() => shows("Wrong PIN. Attempts left: 2"));
		click("UI Root (2D)/Camera/PanelMsgBox/SystemPanel/button");
		// After the message box closes, the PIN field is found by its object name, Input.
		type("Input", pin);
		click(Localization.Get("send_bind"));
		until(() => current() == "ScreenPersonageManage" && AccountManager.isLinked());
		Assert.Equal(a.login, AccountManager.getAccounts().Single().Login);

		click(Localization.Get("my_account"));
		until(() => current() == "ScreenEmailRebind");
		type("enter_email", "ingrid2@x.org");
		click(Localization.Get("send_bind"));
		until(() => current() == "ScreenEmailBindVerify");
		// Makes World.PIN_ATTEMPTS wrong tries in a row. The message box is closed before every
		// try but the first, and each try gets half a second of frames for the server's answer.
		for (int i = 0; i < World.PIN_ATTEMPTS; i++) {
			if (i > 0) click("UI Root (2D)/Camera/PanelMsgBox/SystemPanel/button");
			type("Input", "0");
			click(Localization.Get("send_bind"));
			Host.RunFor(0.5f);
		}
		until(() => AccountManager.Instance.PinState == PacketEmailPinState.State.TO_MANY_ATTEMPTS && current() == "ScreenPersonageManage");
		click(Localization.Get("my_account"));
		until(() => shows(Localization.Get("eb_many_atempts")));
		Host.Reset();
	}

	[Fact]
	public void cancelResetsThePin() {
		start(novice("Gudrun"));
		bindUntilVerify("gudrun@x.org");
		click(Localization.Get("Cancel"));
		// Cancel must send a PIN reset and go back to the start screen.
		until(() => count<PacketEmaiPinReset>() > 0 && current() == "ScreenStartSelect");
		// Gives the server half a second to drop the PIN record before the world is checked.
		Host.RunFor(0.5f);
		Assert.DoesNotContain(server.world.pins, r => r.email == "gudrun@x.org");
		Assert.Equal(PacketEmailPinState.State.NO_PIN, AccountManager.Instance.PinState);
		Host.Reset();
	}

	[Fact]
	public void aNewDeviceGetsItsAccountsByEmailAndChangesTheEmail() {
		UserAccount a = novice("Freydis");
		// Binds the email on the server only. start() with no accounts stays on the start screen,
		// like a new device.
		lock (server.world) server.world.emails[a.login] = "freydis@x.org";
		start();
		until(() => shows(Localization.Get("my_account")));
		click(Localization.Get("my_account"));
		until(() => current() == "ScreenEmailSimpleBind");
		type("enter_email", "freydis@x.org");
		click(Localization.Get("send_bind"));
		until(() => current() == "ScreenEmailBindVerify");
		// A wrong PIN first; the test then waits for the screen to unlock before typing the right
		// one.
		type("pin_code", "0");
		click(Localization.Get("send_bind"));
		until(() => !ScreenParent.isLocked());
		type("pin_code", pinOf("freydis@x.org"));
		click(Localization.Get("send_bind"));
		until(() => current() == "ScreenPersonageManage" && shows("Freydis"));
		click(Localization.Get("my_account"));
		until(() => current() == "ScreenEmailRebind");
		type("enter_email", "freydis@y.org");
		click(Localization.Get("send_bind"));
		until(() => current() == "ScreenEmailBindVerify");
		type("pin_code", pinOf("freydis@y.org"));
		click(Localization.Get("send_bind"));
		until(() => current() == "ScreenPersonageManage" && AccountManager.Instance.getEmail() == "freydis@y.org");
		Host.Reset();
	}

	[Fact]
	public void anEmailWithoutAccountsOffersItsPinAgain() {
		start();
		until(() => shows(Localization.Get("my_account")));
		click(Localization.Get("my_account"));
		type("enter_email", "nobody@x.org");
		click(Localization.Get("send_bind"));
		until(() => current() == "ScreenEmailBindVerify");
		type("pin_code", pinOf("nobody@x.org"));
		click(Localization.Get("send_bind"));
		until(() => current() == "ScreenEmailStartPin");
		// The button is found by its localized text, which includes the address.
		click(FormatUtils.localizeFormat("send_pin_format", "nobody@x.org"));
		until(() => current() == "ScreenEmailBindVerify");
		Host.Reset();
	}

	[Fact]
	public void musicAndSoundPersistAndExitTellsTheServer() {
		start(novice("Leif"));
		// In the exit dialog, clicking music and then sound turns both off.
		exitDialog("music");
		click("sound");
		Assert.False(Settings.isMusic());
		Assert.False(Audio.isSoundsEnabled());
		Assert.Contains("sprite:a1_music-off", Commands.screen());
		// With sounds off, no click-sound component may stay enabled.
		Assert.DoesNotContain(NGUITools.FindActive<UICustomPlaySound>(), c => c.enabled);
		// A second start with a new account checks that both settings were kept on the device.
		start(novice("Leif2"));
		Assert.False(Settings.isMusic());
		Assert.False(Settings.isSounds());
		exitDialog("music");
		click("sound");
		Assert.True(Settings.isMusic() && Settings.isSounds());
		// Clicks exit_game directly and runs no frames afterwards, so QuitRequested must already
		// be set.
		Commands.click(Commands.find(Localization.Get("exit_game")));
		Assert.True(Host.QuitRequested);
		// The EXIT app state may reach the server after the quit, so this polls up to 50 times at
		// 100 ms, about five seconds.
		for (int i = 0; i < 50 && !server.receivedPackets.OfType<PacketAppState>().Any(p => p.state == (int) PacketAppState.State.EXIT); i++) System.Threading.Thread.Sleep(100);
		Assert.Contains(server.receivedPackets.OfType<PacketAppState>(), p => p.state == (int) PacketAppState.State.EXIT);
		Host.Reset();
	}

	static void withoutLevel2() {
		TestClient.init(server.port);
		// Every line of AssetBundlesTable.txt starting with "2;" names a bundle in its second
		// field, and that bundle's file is deleted.
		foreach (string line in File.ReadAllLines(Path.Combine(Application.dataPath, "Resources", "AssetBundlesTable.txt")).Where(l => l.StartsWith("2;"))) {
			string name = line.Split(';')[1];
			File.Delete(AssetBundleManager.getFullAssetBundleName(name, AssetBundleManager.isHvAsset(name)));
		}
	}

	[Fact]
	public void resourcesUpdateDownloadsTheNextLevelAndTheServerConfirms() {
		UserAccount a = novice("Ragna");
		// A level of 2 makes the hero need the bundles that withoutLevel2 has just deleted.
		a.hero.level = 2;
		withoutLevel2();
		start(a);
		until(() => showsResources("start"));
		click("UI Root (2D)/Camera/PanelMsgBox/SystemPanel/button");
		// The server must receive button 1 on the resources-update message box before the client
		// switches to ResourceLoading.
		until(() => server.receivedPackets.OfType<PacketMsgBoxAction>().Any(p => p.msgBoxId == ScreenMsgBox.RESOURCES_UPDATE && p.buttonId == 1));
		until(() => Application.loadedLevelName == "ResourceLoading");
		// The download can take a while, so this wait allows 60 seconds.
		until(() => Application.loadedLevelName == "Location", 60);
		until(() => showsResources("stop_1"));
		Assert.True(File.Exists(AssetBundleManager.getFullAssetBundleName("Cemetery", true)));
		click("UI Root (2D)/Camera/PanelMsgBox/SystemPanel/button");
		until(() => !ScreenMsgBox.Instance.isShowed());
		Host.Reset();
	}

	// Ragnar's account loaded his level's bundles elsewhere: a new device is offered them, with no bonus
	[Fact]
	public void aNewDeviceIsOfferedTheBundlesOfTheHerosLevel() {
		// Uses the existing account ragnar as it is in the world, with its level left unchanged.
		UserAccount a = server.world.find("ragnar");
		withoutLevel2();
		start(a);
		// The offer differs from the one in the previous test, start_N instead of start, and the
		// stop message is checked as stop_N.
		until(() => showsResources("start_N"));
		click("UI Root (2D)/Camera/PanelMsgBox/SystemPanel/button");
		until(() => Application.loadedLevelName == "Location" && showsResources("stop_N"), 60);
		Host.Reset();
	}
}
