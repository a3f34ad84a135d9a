/*
 * Each test drives the game client through the location hub. A fresh hero is created on the test
 * server, with its server-side state set in a setup callback before login. The test then logs in
 * and waits until the location screen is idle. After that it clicks objects by name or by
 * localized caption, and uses until to wait for screens, labels, compass arrows, the client's
 * money and health, and packets the server received. enter is the shared way in, and compass and
 * label read the hub's UI for the checks.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestClient;

// The location hub: moves, quests and compass, hunter list, help, daily bonus, server message boxes, status frame.
public class HubTests {
	// a hero of its own for each test, logged in through the client up to the hub
	static Hero enter(int level, int locationId, Action<Hero> setup = null, string screen = "ScreenLocation") {
		Assert.True(TestClient.startOnce());
		until(() => current() != null, 30);
		UserAccount a = newHero(level, locationId, setup);
		loginAs(a);
		// The wait also requires an empty network query queue, so no request from the login is
		// still pending when the first click comes. The screen argument lets the bonus test wait
		// for ScreenBonus instead of ScreenLocation.
		until(() => Application.loadedLevelName == "Location" && current() == screen && NetworkManagerAsync.instance.getQueryLength() == 0, 20);
		Host.RunFor(0.5f);
		settle();
		return a.hero;
	}

	static void click(string name) {
		// Every click in these hub tests goes through this wrapper and passes 0.3f to
		// TestClient.click.
		TestClient.click(name, 0.3f);
	}

	static string label(string name) {
		GameObject go = Commands.find(name);
		// Returns null when no object has that name, so label comparisons inside until stay false
		// instead of throwing.
		return go == null ? null : go.GetComponent<UILabel>().text;
	}

	[Fact]
	public void moveThroughArrowsAndAFlaggedPlace() {
		// Putting 205 into the hub's done set keeps the move to Crossroads from opening the
		// arrival quest that the last test in this file meets there.
		enter(4, 10, x => server.world.hub(x).done.Add(205));
		Assert.False(Commands.click(Commands.find("Cemetery")), "a locked arrow's collider is off");
		click("Crossroads");
		// Besides the new name, the wait requires the screen to be unlocked and no darkening to be
		// running, so the next click lands on a ready screen.
		until(() => label("label-location-name") == "Crossroads" && shows("Old castle") && !ScreenParent.isLocked() && !ScreenParent.darkInProgress());
		Assert.False(shows("Swamp"));
		// Each move adds one LOCATION_NOTIFY to this count, so two moves later the count is
		// notifies + 2.
		int notifies = count(PacketType.LOCATION_NOTIFY);
		click("Old castle");
		until(() => label("label-location-name") == "Old castle" && !ScreenParent.isLocked() && !ScreenParent.darkInProgress());
		Assert.Equal(notifies + 1, count(PacketType.LOCATION_NOTIFY));
		click("Crossroads");
		until(() => label("label-location-name") == "Crossroads" && !ScreenParent.isLocked());
		Assert.Equal(notifies + 2, count(PacketType.LOCATION_NOTIFY));
	}

	[Fact]
	public void takeAWaitingQuestFollowItsCompassAndHandItIn() {
		// Quests 203 and 204 start out available, and 205 is marked done so Crossroads does not
		// open its arrival quest.
		Hero h = enter(3, 10, x => { x.quests[203] = Quest.State.AVAILABLE; x.quests[204] = Quest.State.AVAILABLE; server.world.hub(x).done.Add(205); });
		click(Localization.Get("Quests"));
		until(() => current() == "ScreenQuestSelect" && shows("Night watch") && shows("Road to the crossroads"));
		click("Night watch");
		until(() => current() == "ScreenQuestInfo");
		click("a1_quest-yes");
		until(() => current() == "ScreenLocation" && h.quests[204] == Quest.State.STARTED);
		// The quest counter carries an NGUI colour tag in front of the count of one started quest.
		Assert.Contains("[81d071]1", label("questCount"));
		// Quest 204 ends on its own within 8 seconds, and by then the server must have received a
		// QUEST_CHECK.
		until(() => h.quests[204] == Quest.State.ENDED, 8);
		Assert.Contains(PacketType.QUEST_CHECK, server.received);
		// The balance is read before handing in, so the later wait checks for exactly 50 more.
		int money = h.moneyGame;
		while (ScreenMsgBox.Instance.isShowed()) click("button");
		click(Localization.Get("Quests"));
		// Once ended, the quest is listed with the a1_quest_end mark, and a compass arrow sits on
		// its button.
		until(() => current() == "ScreenQuestSelect" && shows("a1_quest_end") && compass("Night watch"));
		click("Night watch");
		until(() => current() == "ScreenQuestInfo");
		click("a1_quest-yes");
		// Handing in removes 204 from the hero's quests on the server and raises the client's
		// money by the reward.
		until(() => !h.quests.ContainsKey(204) && UserState.Instance.MoneyGame == money + 50);
		while (ScreenMsgBox.Instance.isShowed()) click("button");
		click(Localization.Get("Quests"));
		click("Road to the crossroads");
		click("a1_quest-yes");
		until(() => h.quests[203] == Quest.State.STARTED && current() == "ScreenLocation" && compass("Crossroads"));
		Assert.False(compass("Swamp"));
		click("Ok");
		click("Crossroads");
		// Arriving at Crossroads ends quest 203, and the compass moves on to Farmstead.
		until(() => h.quests[203] == Quest.State.ENDED && label("label-location-name") == "Crossroads" && compass("Farmstead"));
	}

	// a compass arrow points at the button
	static bool compass(string name) {
		GameObject go = Commands.find(name);
		// Only sprites active in the hierarchy count, so a hidden arrow under the button does not
		// match.
		return go != null && go.GetComponentsInChildren<UISprite>().Any(s => s.gameObject.activeInHierarchy && s.spriteName == "a1_compas-direction");
	}

	[Fact]
	public void hunterListOpensTheBotAndAnEmptyPlaceSaysSo() {
		enter(3, 10);
		click("button-bottom-hunter");
		until(() => current() == "ScreenHunterSelect" && shows("Rat") && shows("Wolf"));
		click("Wolf");
		until(() => current() == "ScreenHunterBot");
		// A second enter in the same test logs in another hero, at level 1 and location 2, whose
		// hunter list is empty.
		enter(1, 2);
		click("button-bottom-hunter");
		until(() => shows(Localization.Get("empty_hunter_list")));
		// The empty list shows a message instead of opening ScreenHunterSelect.
		Assert.Equal("ScreenLocation", current());
	}

	[Fact]
	public void helpShowsATopicAndGoesBack() {
		enter(3, 10);
		click("help");
		// Help topics are matched by their captions exactly as the client shows them.
		until(() => current() == "ScreenSupport" && shows("\"Удары\""));
		click("Задания");
		until(() => current() == "ScreenSupportItem" && shows("item \"Задания\"") && shows("item \"Задания дают жители локаций, за выполненное задание полагается награда."));
		click("back");
		until(() => current() == "ScreenSupport");
	}

	// after the week's last day the next day's bonus is the first day's
	[Fact]
	public void dailyBonusOfTheNextDayIsCredited() {
		// Day 7 taken a day ago makes the login stop at ScreenBonus, and the bonus offered is day
		// 1's.
		Hero h = enter(3, 10, x => { HubState s = server.world.hub(x); s.bonusDay = 7; s.bonusTaken = DateTime.UtcNow.AddDays(-1); }, "ScreenBonus");
		until(() => current() == "ScreenBonus");
		int money = h.moneyGame;
		click(Localization.Get("take_bonus"));
		until(() => current() == "ScreenLocation" && UserState.Instance.MoneyGame == money + 50);
		Assert.Equal("1", label("label-money-silver"));
		Assert.Equal("50", label("label-money-bronze"));
	}

	[Fact]
	public void serverBoxesAnnouncementHealerAndNewLevel() {
		// The hero starts 10 experience short of level 4 with quest 204 already ended, so handing
		// it in raises the level after the reward box.
		Hero h = enter(3, 10, x => { server.world.announcement = "Servers restart at noon"; x.health = 20; x.experience = World.experienceFor(4) - 10; x.quests[204] = Quest.State.ENDED; server.world.hub(x).done.Add(205); });
		until(() => shows("Servers restart at noon"));
		click(Localization.Get("ok"));
		until(() => !shows("Servers restart at noon"));
		server.world.announcement = null;
		click("Swamp");
		until(() => shows("The healer will treat your wounds"));
		click("Heal");
		// The wait needs full health both on the server hero and in the client's UserState.
		until(() => h.health == h.healthMax && UserState.Instance.Health == h.healthMax && !ScreenParent.isLocked());
		click(Localization.Get("Quests"));
		click("Night watch");
		until(() => current() == "ScreenQuestInfo");
		click("a1_quest-yes");
		until(() => shows("Reward for \"Night watch\" received"));
		click("Ok");
		until(() => shows("You have reached level 4!"));
		click(Localization.Get("ok"));
		// Dismissing the level box must send the server a PacketMsgBoxAction carrying
		// NEW_LEVEL_ID.
		until(() => server.receivedPackets.OfType<PacketMsgBoxAction>().Any(p => p.msgBoxId == ScreenMsgBox.NEW_LEVEL_ID));
		Assert.Equal("4", label("level"));
	}

	// the compass points at the goal there, and from further off at the next place on the way
	[Fact]
	public void arrivalQuestOpensAtOnceAndItsCompassShowsTheWay() {
		Hero h = enter(3, 10);
		click("Crossroads");
		// With no setup, 205 is not done, so arriving at Crossroads opens its quest at once.
		until(() => current() == "ScreenQuestInfo" && shows("Highwaymen block the road"));
		click("a1_quest-yes");
		until(() => h.quests[205] == Quest.State.STARTED && current() == "ScreenLocation");
		until(() => shows("a1_compas-direction") && shows("Quest taken: "));
		click("Ok");
		click("button-bottom-hunter");
		until(() => current() == "ScreenHunterSelect");
		click("back");
		click("Farmstead");
		// From Farmstead the arrow points back at Crossroads, and from Swamp at Farmstead, one
		// step along the way each time.
		until(() => label("label-location-name") == "Farmstead" && compass("Crossroads") && !ScreenParent.darkInProgress());
		click("Swamp");
		until(() => label("label-location-name") == "Swamp" && compass("Farmstead") && !ScreenParent.darkInProgress());
	}

}
