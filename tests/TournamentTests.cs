using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static FightTests;
using static TestClient;

// Tournaments (register, unregister, the wait screens, the start) and the rating tops (level, online, glory wall).
public class TournamentTests {
	// the village survival as the world seeds it: not started, Olaf alone registered
	static void freshSurvival(Hero h) {
		Tournament t = server.world.tournaments[0];
		t.started = false;
		t.players.RemoveAll(x => x.name != "Olaf");
	}

	[Fact]
	public void registerPaysTheFeeAndUnregisterGivesItBack() {
		Hero h = enter(3, 10, freshSurvival);
		int money = h.moneyGame;
		click("button-bottom-duels");
		until(() => current() == "ScreenDuels");
		click(Localization.Get("tournament"));
		until(() => current() == "ScreenTournament");
		click(Localization.Get("survival"));
		until(() => current() == "ScreenTournamentRegistration" && Commands.screen().Contains("Village survival"));
		click(Localization.Get("register"));
		until(() => current() == "ScreenTournamentSurvival" && UserState.Instance.Tournament != null);
		Assert.Equal(money - 50, h.moneyGame);
		Assert.Contains(h, server.world.tournaments[0].players);
		until(() => Commands.screen().Contains(h.name) && Commands.screen().Contains("Olaf"));
		click(Localization.Get("unregister"));
		until(() => UserState.Instance.Tournament == null && !server.world.tournaments[0].players.Contains(h));
		Assert.Equal(money, h.moneyGame);
	}

	[Fact]
	public void aFeeTooHighIsRefusedByTheClient() {
		Hero h = enter(3, 10, x => x.moneyReal = 0);
		click("button-bottom-duels");
		click(Localization.Get("tournament"));
		click(Localization.Get("faceOff"));
		until(() => current() == "ScreenTournamentRegistration" && Commands.screen().Contains("Wall to wall"));
		int registers = count(PacketType.TOURNAMENT_REGISTER);
		click(Localization.Get("register"));
		until(() => Commands.screen().Contains(Localization.Get("not_enough_money_msg_text")));
		Assert.Equal(registers, count(PacketType.TOURNAMENT_REGISTER));
	}

	[Fact]
	public void whileRegisteredDuelsShowTheTournamentAndItStartsWhenFull() {
		Hero h = enter(3, 10, freshSurvival);
		click("button-bottom-duels");
		click(Localization.Get("tournament"));
		click(Localization.Get("survival"));
		until(() => current() == "ScreenTournamentRegistration" && Commands.screen().Contains("Village survival"));
		click(Localization.Get("register"));
		until(() => current() == "ScreenTournamentSurvival" && UserState.Instance.Tournament != null);
		click("back");
		until(() => current() == "ScreenLocation");
		click("button-bottom-duels");
		until(() => current() == "ScreenTournamentSurvival" && Commands.screen().Contains(h.name) && count(PacketType.TOURNAMENT_REGISTER) > 1);
		Hero bot;
		lock (server.world) {
			bot = server.world.newAccount(1).hero;
			bot.name = "Bjorn"; bot.level = 3; bot.health = bot.healthMax;
			server.world.tournaments[0].players.Add(bot);
		}
		click(Localization.Get("refresh"));
		until(() => Application.loadedLevelName == "Fight" && ScreenFight.Instance.fightControl != null && ScreenFight.Instance.fightControl.labelNameRight.text != "", 30);
		Assert.True(server.world.tournaments[0].started);
		Assert.Contains(ScreenFight.Instance.fightControl.labelNameRight.text, new[] { "Olaf", "Bjorn" });
		for (int i = 0; i < 30 && server.world.fightOf(h) != null; i++) {
			int blows = count(PacketType.FIGHT_ACTION);
			Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<FightStateManager>().isActive, 20);
			click("buttonAttackTop");
			until(() => count(PacketType.FIGHT_ACTION) > blows);
		}
		until(() => current() == "ScreenFightResult" && UserState.Instance.Tournament == null, 30);
		click("forward");
		until(() => current() == "ScreenLocation");
	}

	[Fact]
	public void theRatingShowsTheTopAndItsTabs() {
		enter(3, 10);
		click("button-bottom-raiting");
		until(() => current() == "ScreenTop" && Commands.screen().Contains("Olaf"));
		click("MyLevel");
		until(() => !Commands.screen().Contains("Olaf") && !Commands.screen().Contains("Freya"));
		Assert.Contains("Ragnar", Commands.screen());
	}

	// the rules of the tops, read off the wire
	[Fact]
	public void theTopsFilterByLevelAndOnlineAndTheGloryWallCountsTournamentWins() {
		GameServer g = new GameServer(0);
		g.start();
		try {
			using (System.Net.Sockets.TcpClient tcp = new System.Net.Sockets.TcpClient("127.0.0.1", g.port)) {
				PacketCodec codec = new PacketCodec();
				Func<PacketTopRequest, PacketTop> top = r => {
					byte[] b = System.Text.Encoding.UTF8.GetBytes(PacketCodec.encode(r));
					tcp.GetStream().Write(b, 0, b.Length);
					byte[] buf = new byte[65536];
					tcp.ReceiveTimeout = 5000;
					while (true) {
						int n = tcp.GetStream().Read(buf, 0, buf.Length);
						PacketTop t = codec.read(buf, n).OfType<PacketTop>().FirstOrDefault();
						if (t != null) return t;
					}
				};
				byte[] hello = System.Text.Encoding.UTF8.GetBytes(PacketCodec.encode(new PacketHello("203")) + PacketCodec.encode(new PacketStartLogin("ragnar", "secret")));
				tcp.GetStream().Write(hello, 0, hello.Length);
				PacketTop all = top(new PacketTopRequest(0, false, 0, 2, false));
				Assert.Equal(g.world.accounts.Count, all.size);
				Assert.Equal(2, all.list.Count);
				Assert.True(all.list[0].value >= all.list[1].value);
				PacketTop level3 = top(new PacketTopRequest(3, false, 0, 50, false));
				Assert.All(level3.list, r => Assert.Equal(3, g.world.hero(r.userId).level));
				Assert.Contains(level3.list, r => r.name == "Ragnar");
				PacketTop online = top(new PacketTopRequest(0, true, 0, 50, false));
				Assert.Equal(new[] { "Ragnar" }, online.list.Select(r => r.name));
				PacketTop glory = top(new PacketTopRequest(0, false, 0, 50, true));
				Assert.Equal(new[] { "Olaf 5", "Freya 3" }, glory.list.Select(r => r.name + " " + r.value));
			}
		} finally {
			g.stop();
		}
	}
}
