using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static FightTests;
using static TestClient;

// Tournaments (register, unregister, the wait screens, the start) and the rating tops (level, online, glory wall).
public class TournamentTests {
	// tournament i as the world seeds it: not started; Olaf waits in the village's survival (1), Freya at the wall (2)
	static void seeded(int i) {
		// The class's server is shared by its tests, so each test puts the tournament back as
		// seeded.
		Tournament t = server.world.tournaments[i];
		t.started = false;
		t.players.Clear();
		// Tournament 0 is left with no players.
		if (i > 0) t.players.Add(server.world.find(i == 1 ? "olaf" : "freya").hero);
	}

	static void openRegistration(string kind, string name) {
		click("button-bottom-duels");
		until(() => current() == "ScreenDuels");
		click(Localization.Get("tournament"));
		until(() => current() == "ScreenTournament");
		click(Localization.Get(kind));
		until(() => current() == "ScreenTournamentRegistration" && Commands.screen().Contains(name));
	}

	// the farmstead's survival waits for more players: the first register button
	[Fact]
	public void registerPaysTheFeeDuelsShowTheTournamentAndUnregisterGivesItBack() {
		Hero h = enter(3, 10, x => seeded(0));
		openRegistration("survival", "Farmstead survival");
		int money = UserState.Instance.MoneyGame;
		click(Localization.Get("register"));
		// The fee taken is the tournament's moneyGame.
		until(() => current() == "ScreenTournamentSurvival" && UserState.Instance.Tournament != null && UserState.Instance.MoneyGame == money - UserState.Instance.Tournament.moneyGame);
		click("back");
		until(() => current() == "ScreenLocation");
		click("button-bottom-duels");
		// The wait is for more than one register request on the server, beyond the click itself.
		until(() => current() == "ScreenTournamentSurvival" && Commands.screen().Contains(h.name) && count(PacketType.TOURNAMENT_REGISTER) > 1);
		click(Localization.Get("unregister"));
		until(() => UserState.Instance.Tournament == null && UserState.Instance.MoneyGame == money);
	}

	// a beaten hero may not register; his health comes back with time in the status bar
	[Fact]
	public void aBeatenHeroIsRefusedAndHealthComesBackWithTime() {
		Hero h = enter(3, 10, x => { x.health = 8; seeded(0); });
		attack("Wolf");
		toTheResult(h);
		click(Localization.Get("forward"));
		click("ok");
		openRegistration("survival", "Farmstead survival");
		// Counted before the click, so the refused request is the one awaited.
		int registers = count(PacketType.TOURNAMENT_REGISTER);
		click(Localization.Get("register"));
		until(() => shows("msg \"Your wounds are too grave to fight.\""));
		click("SystemPanel/button");
		// The refusal is over once the register button is back and no lock remains.
		until(() => count(PacketType.TOURNAMENT_REGISTER) > registers && shows("\"" + Localization.Get("register") + "\"") && !ScreenParent.isLocked());
		Assert.Null(UserState.Instance.Tournament);
		// Health 0 after the lost fight, so any rise comes from regeneration.
		until(() => UserState.Instance.Health > 0);
	}

	[Fact]
	public void aFeeTooHighIsRefusedByTheClient() {
		// a new hero has no platinum
		enter(3, 10, x => seeded(2));
		openRegistration("faceOff", "Wall to wall");
		int registers = count(PacketType.TOURNAMENT_REGISTER);
		click(Localization.Get("register"));
		until(() => Commands.screen().Contains(Localization.Get("not_enough_money_msg_text")));
		// The count is unchanged: the client never sent the request.
		Assert.Equal(registers, count(PacketType.TOURNAMENT_REGISTER));
	}

	// the one player the village's survival waits for registers (its register button comes second): it starts, the player fights Olaf to the result
	[Fact]
	public void theSurvivalStartsWhenTheLastPlayerRegisters() {
		Hero h = enter(3, 10, x => seeded(1));
		openRegistration("survival", "Village survival");
		click("item#4");
		ready();
		until(() => ScreenFight.Instance.fightControl.labelNameRight.text == "Olaf");
		toTheResult(h);
		until(() => UserState.Instance.Tournament == null);
		click(Localization.Get("forward"));
		until(() => current() == "ScreenLocation");
	}

	// the glory wall counts the world's tournament wins
	[Fact]
	public void theRatingShowsTheTopItsFiltersAndTheGloryWall() {
		Hero h = enter(3, 10);
		click("button-bottom-raiting");
		until(() => current() == "ScreenTop" && Commands.screen().Contains("Olaf"));
		click(Localization.Get("MyLevel"));
		// MyLevel shows only heroes of about the same level: Ragnar, not Olaf or Freya.
		until(() => !Commands.screen().Contains("Olaf") && !Commands.screen().Contains("Freya"));
		Assert.Contains("Ragnar", Commands.screen());
		click(Localization.Get("show_only_online"));
		// With only online heroes listed, the test's hero comes first.
		until(() => Commands.screen().Contains("\"1. " + h.name + "   ") && !Commands.screen().Contains("Ragnar") && !ScreenParent.isLocked());
		back();
		click("button-bottom-duels");
		click(Localization.Get("tournament"));
		click(Localization.Get("gloryWall"));
		// Read from the server's world, so the expected numbers follow the seed.
		Func<string, int> glory = login => server.world.glory[server.world.find(login).hero.id];
		until(() => current() == "ScreenTop" && Commands.screen().Contains("\"1. Olaf   " + glory("olaf") + "\"") && Commands.screen().Contains("\"2. Freya   " + glory("freya") + "\""));
	}
}
