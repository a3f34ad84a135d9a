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

	// the glory wall counts the world's tournament wins
	[Fact]
	public void theRatingShowsTheTopItsFiltersAndTheGloryWall() {
		Hero h = enter(3, 10);
		click("button-bottom-raiting");
		until(() => current() == "ScreenTop" && Commands.screen().Contains("Olaf"));
		click("MyLevel");
		until(() => !Commands.screen().Contains("Olaf") && !Commands.screen().Contains("Freya"));
		Assert.Contains("Ragnar", Commands.screen());
		click("show_only_online");
		until(() => Commands.screen().Contains("\"1. " + h.name + "   ") && !Commands.screen().Contains("Ragnar"));
		back();
		click("button-bottom-duels");
		click(Localization.Get("tournament"));
		click("gloryWall");
		Func<string, int> glory = login => server.world.glory[server.world.find(login).hero.id];
		until(() => current() == "ScreenTop" && Commands.screen().Contains("\"1. Olaf   " + glory("olaf") + "\"") && Commands.screen().Contains("\"2. Freya   " + glory("freya") + "\""));
	}
}
