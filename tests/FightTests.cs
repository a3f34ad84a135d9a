/*
 * Plays fights through the client against the running server. enter creates a new hero and logs it
 * in; attack or the duel buttons start a fight; blow and strike make one move and wait for the
 * server to take it before the next. fightOf reads the server's Fight under a lock on the world,
 * and values on screen are compared with the server's Fighter objects. enter, ready, toTheResult
 * and click are internal, and the clan tests reuse them.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestClient;

// Fights: attack a monster, blows, shield and potions, the end and result, dead in a fight, duels, current fights, pause.
public class FightTests {
	// a hero of its own for each test, logged in through the client up to the hub
	internal static Hero enter(int level, int locationId, Action<Hero> setup = null) {
		// startOnce must report success, and the first screen wait is given a longer limit of 30.
		Assert.True(TestClient.startOnce());
		until(() => current() != null, 30);
		return login(newHero(level, locationId, h => {
			// The hub's bonus is marked as taken at this moment, before any setup runs.
			server.world.hub(h).bonusTaken = DateTime.UtcNow;
			if (setup != null) setup(h);
		}));
	}

	static Hero login(UserAccount a) {
		loginAs(a);
		// The hub counts as ready only when the Location scene and screen are up and no network
		// query is queued; half a second and settle follow before the hero is returned.
		until(() => Application.loadedLevelName == "Location" && current() == "ScreenLocation" && NetworkManagerAsync.instance.getQueryLength() == 0, 30);
		Host.RunFor(0.5f);
		settle();
		return a.hero;
	}

	internal static void click(string name) {
		TestClient.click(name, 0.3f);
	}

	static Fight fightOf(Hero h) {
		// The world is locked during the lookup; a null result is treated throughout as the hero
		// being in no fight.
		lock (server.world) return server.world.fightOf(h);
	}

	static Fighter rival(Hero h) {
		Fight f = fightOf(h);
		// The hero's own fighter is found in all and its opponent requested; First throws if the
		// hero is not in the fight.
		return f.opponent(f.all.First(x => x.hero == h));
	}

	static FightControl control { get { return ScreenFight.Instance.fightControl; } }

	// the fight is on screen and waits for the hero's move
	internal static void ready() {
		// The scene must be Fight, the control built and the state manager active, so a click
		// counts as a move.
		until(() => Application.loadedLevelName == "Fight" && control != null && FindFight() != null && FindFight().isActive, 30);
	}

	static FightStateManager FindFight() {
		return UnityEngine.Object.FindObjectOfType<FightStateManager>();
	}

	static void blow(string button, Hero h) {
		strike(() => click(button), h);
	}

	static void strike(Action act, Hero h) {
		// The action count taken before the act lets the wait see a new FIGHT_ACTION.
		int blows = count(PacketType.FIGHT_ACTION);
		act();
		until(() => count(PacketType.FIGHT_ACTION) > blows);
		// After that, one of three outcomes ends the wait: the fight is gone, it waits for the
		// next move, or the exit button shows because the hero fell.
		until(() => fightOf(h) == null || FindFight() != null && FindFight().isActive || Commands.screen().Contains("buttonExit"), 20);
	}

	internal static void attack(string monster) {
		click("button-bottom-hunter");
		until(() => current() == "ScreenHunterSelect");
		click(monster);
		until(() => current() == "ScreenHunterBot");
		click("yes");
		ready();
	}

	// blows until the fight is over, then forward from the result to the hub
	static void toTheEnd(Hero h) {
		toTheResult(h);
		click(Localization.Get("forward"));
		until(() => current() == "ScreenLocation");
	}

	internal static void toTheResult(Hero h) {
		// Up to 30 blows cycle centre, bottom, top (i = 0 centre, 1 bottom, 2 top, 3 centre
		// again), and the loop stops once the server has no fight for the hero.
		for (int i = 0; i < 30 && fightOf(h) != null; i++) blow(i % 3 == 0 ? "buttonAttackCenter" : i % 3 == 1 ? "buttonAttackBottom" : "buttonAttackTop", h);
		until(() => Application.loadedLevelName == "Location" && current() == "ScreenFightResult", 30);
	}

	[Fact]
	public void attackAMonsterBeatItWithBlowsAndGoForward() {
		Hero h = enter(3, 10);
		int money = h.moneyGame, experience = h.experience;
		attack("Rat");
		Assert.Equal("Rat", control.labelNameRight.text);
		Fighter rat = rival(h);
		// a hit jolts the fight camera and splashes blood
		Transform camera = GameObject.Find("Main Camera").transform;
		// The camera and blood checks run inside the act, between the click and the wait for the
		// action count.
		strike(() => { click("buttonAttackTop"); until(() => camera.localPosition != Vector3.zero && GameObject.Find("Blood(Clone)") != null); }, h);
		// Both health bars must read health / max from the server's fighters.
		until(() => control.progressBarRight.label.text == rat.health + " / " + rat.healthMax);
		until(() => control.progressBarLeft.label.text == h.health + " / " + h.healthMax);
		for (int i = 0; i < 10 && fightOf(h) != null; i++) blow(i % 3 == 0 ? "buttonAttackCenter" : i % 3 == 1 ? "buttonAttackBottom" : "buttonAttackTop", h);
		until(() => Application.loadedLevelName == "Location" && current() == "ScreenFightResult", 30);
		Assert.Contains("Rat", Commands.screen());
		// The result screen must show the gains, compared as differences from the values before
		// the fight.
		Assert.Contains("label-a1_money-bronze \"" + (h.moneyGame - money) + "\"", Commands.screen());
		Assert.Contains("exp \"" + (h.experience - experience) + "\"", Commands.screen());
		click(Localization.Get("forward"));
		until(() => current() == "ScreenLocation" && count(PacketType.FIGHT_RESULT_OK) > 0);
		until(() => UserState.Instance.Health == h.health && CharacterState.Instance.winbot == "1");
	}

	static void swipe(float x0, float y0, float x1, float y1) {
		Host.Drag(new Vector3(x0, y0, 0), new Vector3(x1, y1, 0), 6);
		Host.RunFor(0.5f);
	}

	// a swipe to the right of a third of the screen's height strikes by its slope; a shorter one or one to the left does not
	[Fact]
	public void aLongSwipeToTheRightStrikesByItsSlope() {
		Hero h = enter(3, 10);
		attack("Rat");
		int blows = count(PacketType.FIGHT_ACTION);
		// In the 800x480 layout a third of the height is 160, so 150 to the right is too short,
		// and the right-to-left swipe is ignored; neither sends an action.
		swipe(100, 240, 250, 240);
		swipe(600, 240, 100, 240);
		Assert.Equal(blows, count(PacketType.FIGHT_ACTION));
		// A flat swipe gives blow 2, rising y gives 1 and falling y gives 3.
		strike(() => swipe(100, 240, 600, 250), h);
		Assert.Equal(2, last<PacketFightAction>().blowId);
		strike(() => swipe(100, 100, 500, 300), h);
		Assert.Equal(1, last<PacketFightAction>().blowId);
		strike(() => swipe(100, 300, 500, 100), h);
		Assert.Equal(3, last<PacketFightAction>().blowId);
		toTheEnd(h);
	}

	[Fact]
	public void theShieldCountsDownAndAPotionHeals() {
		Hero h = enter(3, 10);
		attack("Wolf");
		// me is the server's fighter, and its fields are read live as the fight goes on.
		Fighter me = fightOf(h).all.First(x => x.hero == h);
		click("shieldButton");
		// The shield's button counts down: 2 after it is raised and 1 after one blow.
		until(() => me.shield && control.shieldBtn.label.text == "2");
		blow("buttonAttackTop", h);
		// Health is read after the blow, so the bar must show what the shielded blow left.
		int health = me.health;
		until(() => control.shieldBtn.label.text == "1" && control.progressBarLeft.label.text == health + " / " + me.healthMax);
		// Leaving for the team list and then the chat must each return to the fight with its
		// attack buttons.
		click("a2_teamlist");
		until(() => current() == "ScreenActiveFight" && Commands.screen().Contains("Wolf") && Commands.screen().Contains(h.name));
		click("back");
		until(() => current() == "ScreenFight" && Commands.find("buttonAttackTop") != null);
		click("buttonChat");
		until(() => current() == "ScreenChat");
		click("back");
		until(() => current() == "ScreenFight" && Commands.find("buttonAttackTop") != null);
		// The hero must carry exactly one potion; Single throws otherwise.
		PacketThing pot = server.world.pots(h).Single();
		int uses = pot.value;
		click("a1_slot0");
		// The slot label shows the uses left, one fewer after the click.
		until(() => pot.value == uses - 1 && control.beltControl[0].label.text == (uses - 1).ToString());
		until(() => control.progressBarLeft.label.text == me.health + " / " + me.healthMax);
		Assert.True(me.health > health);
		toTheEnd(h);
	}

	[Fact]
	public void aLostFightWearsTheThingsDownAndTellsWhatBroke() {
		// Setup: 8 health, the thing of type 103 at one durability point, and 205 added to the
		// hub's done set.
		Hero h = enter(3, 13, x => { x.health = 8; server.world.thingsOf(x).First(t => t.typeId == 103).durabilityCurrent = 1; server.world.hub(x).done.Add(205); });
		PacketThing sword = server.world.thingsOf(h).First(t => t.typeId == 101);
		int durability = sword.durabilityCurrent;
		attack("Goblin");
		blow("buttonAttackTop", h);
		until(() => Application.loadedLevelName == "Location" && current() == "ScreenFightResult", 30);
		// The sword, type 101, must lose one durability point in the lost fight.
		Assert.Equal(durability - 1, CharacterState.Instance.getWornThings().First(t => t.thingId == sword.thingId).durabilityCurrent);
		click(Localization.Get("forward"));
		until(() => current() == "ScreenLocation" && Commands.screen().Contains(Localization.Get("first_defeat")));
		click("ok");
		// Leather armour must then be named as what broke.
		until(() => Commands.screen().Contains("Leather armour"));
	}

	[Fact]
	public void joinARunningHuntThenDieAndLeave() {
		Hero h = enter(3, 10, x => x.health = 9);
		click("button-bottom-hunter");
		until(() => current() == "ScreenHunterSelect");
		click("hunts");
		until(() => current() == "ScreenCurrentFights" && Commands.screen().Contains("Swamp troll"));
		// The row text carries the list's colour tags and must match them exactly.
		click("[FFFFFF]Olaf [BBDD33]VS[-] Swamp troll");
		until(() => current() == "ScreenActiveFight" && Commands.screen().Contains("Swamp troll"));
		click("joinFight");
		ready();
		Assert.Equal("Swamp troll", control.labelNameRight.text);
		blow("buttonAttackTop", h);
		// With 9 health, one blow is enough to leave the hero with only the exit button.
		until(() => Commands.screen().Contains("buttonExit"));
		click("buttonExit");
		until(() => count(PacketType.FIGHT_LEAVE) > 0 && Application.loadedLevelName == "Location" && current() == "ScreenLocation", 30);
		// the server's answer ends the fight on the client: the next attack is held back by the wounds alone
		click("ok");
		click("button-bottom-hunter");
		click("Rat");
		click("yes");
		until(() => shows(Localization.Get("not_enough_health_msg_text")));
		Assert.False(UserState.Instance.InFight);
	}

	[Fact]
	public void joiningAFightThatEndedIsRefused() {
		Hero h = enter(3, 10);
		Fight f;
		lock (server.world) {
			// The fight is built by hand on the server under the lock, with Freya on the left
			// against a Wolf.
			f = server.world.newFight(10, false, true);
			f.left.Add(server.world.heroFighter(server.world.find("freya").hero, null));
			f.right.Add(server.world.monsterFighter(server.world.monsters.First(m => m.name == "Wolf")));
		}
		click("button-bottom-hunter");
		until(() => current() == "ScreenHunterSelect");
		click("hunts");
		click("[FFFFFF]Freya [BBDD33]VS[-] Wolf");
		until(() => current() == "ScreenActiveFight" && Commands.screen().Contains("Wolf"));
		lock (server.world) {
			// The fight is ended and removed only after the client shows it, so the join targets a
			// fight that is gone.
			f.over = true;
			server.world.fights.Remove(f);
		}
		int joins = count(PacketType.FIGHT_JOIN);
		click("joinFight");
		// The client must send the join and unlock, stay on the fight's screen, and the server
		// must place the hero in no fight.
		until(() => count(PacketType.FIGHT_JOIN) > joins && !ScreenParent.isLocked());
		Assert.Equal("ScreenActiveFight", current());
		Assert.Null(fightOf(h));
	}

	[Fact]
	public void aDuelFindsABotAfterAWaitAndCanBeCancelled() {
		Hero h = enter(3, 10);
		click("button-bottom-duels");
		until(() => current() == "ScreenDuels");
		// The duel wait is cut to 500 ms so a bot comes soon.
		server.world.duelWaitMs = 500;
		// with every other hero online the wait goes on until back
		System.Collections.Generic.List<Player> others = server.world.accounts.Where(a => a.hero != h).Select(a => new Player(a.login, a.password)).ToList();
		click(Localization.Get("fightBegin"));
		until(() => current() == "ScreenWait");
		Host.RunFor(1.5f);
		click("back");
		until(() => current() == "ScreenDuels" && count(PacketType.DUELS_CANCEL_REQUEST) > 0 && !ScreenParent.isLocked());
		// Once the other connections are closed, the second search ends in a fight against a bot
		// hero.
		others.ForEach(p => p.Dispose());
		Host.RunFor(1);
		Assert.Null(fightOf(h));
		click(Localization.Get("fightBegin"));
		ready();
		Fighter bot = rival(h);
		Assert.NotNull(bot.hero);
		Assert.Equal(bot.name, control.labelNameRight.text);
		// a pause drops the opponent from the screen; resuming brings it back
		Commands.run("pause");
		// Pause takes effect at once, so this is checked without a wait.
		Assert.True(control.labelNameRight.text != bot.name && shows("opponentWait"));
		Commands.run("resume");
		until(() => count(PacketType.FIGHT_APP_RESUME) > 0 && control.labelNameRight.text == bot.name, 20);
		toTheEnd(h);
	}

	// the hero fights on another device: the open duel is refused with its reason, and back from the wait is answered
	[Fact]
	public void aDuelWhileFightingOnAnotherDeviceIsRefusedWithItsReason() {
		Hero h = enter(3, 10);
		UserAccount a = server.world.accounts.First(x => x.hero == h);
		using (Player other = new Player(a.login, a.password)) {
			other.send(new PacketAttackMonster(10, server.world.monsters.First(m => m.name == "Rat" && m.locationId == 10).id));
			// The other device's fight must be running before the duel is opened.
			other.wait<PacketInitOk>(p => p.path == "Fight");
			click("button-bottom-duels");
			click(Localization.Get("openFight"));
			until(() => current() == "ScreenWait" && shows("msg \"You are in a fight already.\""));
			click("SystemPanel/button");
			click("back");
			until(() => current() == "ScreenDuels" && !ScreenParent.isLocked());
		}
	}

	// Olaf, a bot in the seeded swamp hunt, hunts himself; after a relogin the fight he left running keeps him from another until he leaves it
	[Fact]
	public void olafHuntsAndLeavesTheFightHeLeftRunning() {
		Assert.True(TestClient.startOnce());
		until(() => current() != null, 30);
		// Olaf logs in twice: the first session starts a Rat fight, and the second finds it still
		// running.
		login(server.world.find("olaf"));
		attack("Rat");
		login(server.world.find("olaf"));
		click("button-bottom-hunter");
		click("Rat");
		click("yes");
		until(() => shows(Localization.Get("fight_not_allowed_msg_text")));
		// buttonLeft on the refusal box leaves the running fight, after which yes starts the new
		// one.
		click("buttonLeft");
		until(() => !UserState.Instance.InFight);
		click("yes");
		ready();
	}

	// the client keeps a hero without endurance from fights
	[Fact]
	public void noEnduranceKeepsTheHeroFromFights() {
		// Endurance is spent until spendEndurance returns false, leaving 0 of ENDURANCE_MAX.
		enter(3, 10, x => { while (server.world.spendEndurance(x)) { } });
		click("a1_button-social-character");
		click("tab-info");
		until(() => shows("\"0/" + World.ENDURANCE_MAX + "\""));
		click("back");
		int attacks = count(PacketType.ATTACK_MONSTER);
		click("button-bottom-hunter");
		click("Rat");
		click("yes");
		until(() => shows(Localization.Get("not_enough_endurance_msg_text")));
		// No attack packet may be sent at all.
		Assert.Equal(attacks, count(PacketType.ATTACK_MONSTER));
	}

	// the duel's rival wears its sword in the fight; a like on the result counts on its card
	[Fact]
	public void aLikeAfterADuelCountsOnTheRivalsCard() {
		Hero h = enter(3, 10);
		server.world.duelWaitMs = 500;
		click("button-bottom-duels");
		click(Localization.Get("fightBegin"));
		ready();
		Hero bot = rival(h).hero;
		// The right-hand hero must carry the sword named 1_sword before the fight is played out.
		until(() => GameObject.Find("heroRight")?.GetComponent<Armament>().getArm()?.name == "1_sword");
		toTheResult(h);
		// Likes are counted on the result screen before the like is clicked.
		int likes = server.world.votesFor(bot, PacketVote.Vote.GOOD);
		click("a1_like");
		until(() => server.world.votesFor(bot, PacketVote.Vote.GOOD) == likes + 1);
		click(Localization.Get("forward"));
		until(() => current() == "ScreenLocation");
		clickRating(bot.name);
		// The card shows good votes in green and bad votes in red.
		until(() => shows("[00FF00]" + server.world.votesFor(bot, PacketVote.Vote.GOOD) + "[-] / [ff5e5e]" + server.world.votesFor(bot, PacketVote.Vote.BAD) + "[-]"));
		back();
	}
}
