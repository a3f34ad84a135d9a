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
		click(Localization.Get("forward"));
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

	// the glory wall counts the world's tournament wins
	[Fact]
	public void theRatingShowsTheTopItsFiltersAndTheGloryWall() {
		Hero h = enter(3, 10);
		click("button-bottom-raiting");
		until(() => current() == "ScreenTop" && Commands.screen().Contains("Olaf"));
		click(Localization.Get("MyLevel"));
		until(() => !Commands.screen().Contains("Olaf") && !Commands.screen().Contains("Freya"));
		Assert.Contains("Ragnar", Commands.screen());
		click(Localization.Get("show_only_online"));
		until(() => Commands.screen().Contains("\"1. " + h.name + "   ") && !Commands.screen().Contains("Ragnar") && !ScreenParent.isLocked());
		back();
		click("button-bottom-duels");
		click(Localization.Get("tournament"));
		click(Localization.Get("gloryWall"));
		Func<string, int> glory = login => server.world.glory[server.world.find(login).hero.id];
		until(() => current() == "ScreenTop" && Commands.screen().Contains("\"1. Olaf   " + glory("olaf") + "\"") && Commands.screen().Contains("\"2. Freya   " + glory("freya") + "\""));
	}
}
