using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static FightTests;
using static TestClient;

// Tournaments (register, unregister, the wait screens, the start) and the rating tops (level, online, glory wall).
public class TournamentTests {
	// tournament i as the world seeds it (not started; Olaf waits in the survival, Freya at the wall), or with nobody in it
	static void seeded(int i, bool empty = false) {
		Tournament t = server.world.tournaments[i];
		t.started = false;
		t.players.Clear();
		if (!empty) t.players.Add(server.world.find(i == 0 ? "olaf" : "freya").hero);
	}

	static void openRegistration(string kind, string name) {
		click("button-bottom-duels");
		until(() => current() == "ScreenDuels");
		click(Localization.Get("tournament"));
		until(() => current() == "ScreenTournament");
		click(Localization.Get(kind));
		until(() => current() == "ScreenTournamentRegistration" && Commands.screen().Contains(name));
	}

	// the one player the tournament waits for registers: it starts, the player fights its seeded player to the result
	static void registerAndFightTheSeeded(Hero h, string rival) {
		click(Localization.Get("register"));
		ready();
		until(() => ScreenFight.Instance.fightControl.labelNameRight.text == rival);
		toTheResult(h);
		until(() => UserState.Instance.Tournament == null);
		click("forward");
		until(() => current() == "ScreenLocation");
	}

	[Fact]
	public void registerPaysTheFeeDuelsShowTheTournamentAndUnregisterGivesItBack() {
		Hero h = enter(3, 10, x => seeded(0, true));
		int money = h.moneyGame;
		openRegistration("survival", "Village survival");
		click(Localization.Get("register"));
		until(() => current() == "ScreenTournamentSurvival" && UserState.Instance.Tournament != null);
		Assert.Equal(money - 50, h.moneyGame);
		Assert.Contains(h, server.world.tournaments[0].players);
		click("back");
		until(() => current() == "ScreenLocation");
		click("button-bottom-duels");
		until(() => current() == "ScreenTournamentSurvival" && Commands.screen().Contains(h.name) && count(PacketType.TOURNAMENT_REGISTER) > 1);
		click(Localization.Get("unregister"));
		until(() => UserState.Instance.Tournament == null && !server.world.tournaments[0].players.Contains(h));
		Assert.Equal(money, h.moneyGame);
	}

	[Fact]
	public void aFeeTooHighIsRefusedByTheClient() {
		Hero h = enter(3, 10, x => { x.moneyReal = 0; seeded(1); });
		openRegistration("faceOff", "Wall to wall");
		int registers = count(PacketType.TOURNAMENT_REGISTER);
		click(Localization.Get("register"));
		until(() => Commands.screen().Contains(Localization.Get("not_enough_money_msg_text")));
		Assert.Equal(registers, count(PacketType.TOURNAMENT_REGISTER));
	}

	[Fact]
	public void theSurvivalStartsWhenTheLastPlayerRegisters() {
		Hero h = enter(3, 10, x => seeded(0));
		openRegistration("survival", "Village survival");
		registerAndFightTheSeeded(h, "Olaf");
		Assert.True(server.world.tournaments[0].started);
	}

	// Ragnar pays the wall's platinum fee and meets Freya from the other wall
	[Fact]
	public void wallToWallStartsWhenTheOtherWallIsMet() {
		seeded(1);
		ShopTests.boot();
		Hero h = ShopTests.ragnar;
		int real = h.moneyReal;
		openRegistration("faceOff", "Wall to wall");
		registerAndFightTheSeeded(h, "Freya");
		Assert.Equal(real - 1, h.moneyReal);
		Assert.True(server.world.tournaments[1].started);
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
