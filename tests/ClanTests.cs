/*
 * Runs clan features end to end: the client, logged in as Ragnar, clicks through the clan screens
 * while the test reads and edits the server's World and opens extra Player connections for Olaf or
 * a new hero. The place helper fixes Ragnar's membership and rank, then boots so the client sees
 * the change. Most steps click and then wait on both the server's state and the client's
 * ClanManager or UserState, so each side is checked. The world and wolves accessors are internal
 * and also serve ClanMembersTests.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static SocialTests;
using static TestClient;

// Clans: Ragnar plays through the client; the seeded clan "Wolves" (Olaf heads it, Freya is in it) lives on the same server.
public class ClanTests {
	internal static World world { get { return server.world; } }

	/// <summary>
	/// The clan is looked up by name on each read, so it is found after clans are removed; First
	/// throws if no Wolves exist.
	/// </summary>
	internal static Clan wolves { get { return world.clans.First(c => c.name == "Wolves"); } }

	// Ragnar in no clan, or in the Wolves with a rank
	static void place(PacketClanUser.Status? status) {
		boot();
		long id = hero("ragnar").id;
		// A copy of the matching clans is iterated while Ragnar leaves each one.
		foreach (Clan c in world.clans.Where(c => c.members.Contains(id)).ToList()) world.leave(c, id);
		world.clans.RemoveAll(c => c.members.Count == 0);
		// Olaf is reset to head; when Ragnar is made head, Olaf is demoted so there is one head.
		wolves.status[hero("olaf").id] = PacketClanUser.Status.HEAD;
		if (status != null) {
			world.join(wolves, id);
			wolves.status[id] = status.Value;
			if (status == PacketClanUser.Status.HEAD) wolves.status[hero("olaf").id] = PacketClanUser.Status.MEMBER;
		}
		boot();
	}

	[Fact]
	public void createAClanChecksNameMoneyAndTheServerAnswer() {
		// a new hero has no platinum
		ClanManager.recreate();
		FightTests.enter(3, 10);
		click("button-bottom-clans");
		until(() => current() == "ScreenClanNotExist" && shows(Localization.Get("create")));
		Commands.run("type Input Ravens");
		click(Localization.Get("create"));
		until(() => ScreenMsgBox.Instance.isShowed() && shows(Localization.Get("not_enough_money_msg_text")));
		click(Localization.Get("no"));
		// Ragnar's platinum is read before place, so the creation cost can be checked at the end.
		int real = hero("ragnar").moneyReal;
		place(null);
		click("button-bottom-clans");
		until(() => current() == "ScreenClanNotExist" && shows(Localization.Get("create")));
		// A name with a space and "!" is refused with a box before any confirm question.
		Commands.run("type Input Bad name!");
		click(Localization.Get("create"));
		until(() => shows(Localization.Get("wrong_clan_name_msg_text")));
		click(Localization.Get("ok"));
		// A taken name passes the client and is refused only by the server's answer after yes.
		Commands.run("type Input Wolves");
		click(Localization.Get("create"));
		click(Localization.Get("yes"));
		until(() => shows("The name is taken"));
		click(Localization.Get("ok"));
		Commands.run("type Input Ravens");
		click(Localization.Get("create"));
		click(Localization.Get("yes"));
		until(() => current() == "ScreenClan" && shows("Ravens") && shows("1. Ragnar[3]"));
		// The creation cost comes off platinum and Ragnar becomes head of the new clan.
		until(() => UserState.Instance.MoneyReal == real - World.CLAN_CREATE_COST && ClanManager.Instance.UserStatus == PacketClanUser.Status.HEAD);
	}

	static void openClan() {
		click("button-bottom-clans");
		until(() => current() == "ScreenClan" && shows("Wolves"));
	}

	[Fact]
	public void ownClanShowsItsTabs() {
		place(PacketClanUser.Status.MEMBER);
		openClan();
		// Ragnar joined last, so he is listed third after Olaf and Freya.
		until(() => shows("1. Olaf[5]") && shows("2. Freya[4]") && shows("3. Ragnar[3]"));
		Assert.False(shows("foreman [ ]") || shows("foreman#1 [ ]"), "a member assigns no foremen");
		click(Localization.Get("property"));
		until(() => shows("\"" + Localization.Get("empty_clan_lands") + "\""));
		Assert.False(shows(Localization.Get("revenue")), "the seeded Wolves hold and attack no land");
		click(Localization.Get("treasury"));
		until(() => shows(Localization.Get("add_to_treasury")));
		Assert.Equal(wolves.purse, ClanManager.Instance.Purse);
		click(Localization.Get("totem"));
		until(() => shows("a1_clan-noactive") && shows("\"50\""));
		Assert.False(shows(FormatUtils.localizeFormat("totem_format", wolves.totem + 1)), "only the head buys totems");
	}

	[Fact]
	public void leaveTakesADayAndTheMemberComesBack() {
		place(PacketClanUser.Status.MEMBER);
		long id = hero("ragnar").id;
		openClan();
		click(Localization.Get("leave_clan"));
		click(Localization.Get("yes"));
		// Leaving is only a request: the server records it in leaving, and the client keeps the
		// clan id with a leave timestamp set.
		until(() => sent<PacketClanLeave>(l => !l.cancel) > 0 && wolves.leaving.ContainsKey(id));
		until(() => ClanManager.Instance.Id == wolves.id && ClanManager.Instance.LeaveServerTimestamp != 0);
		// If the client is not on the hub, back is pressed once before the clan button.
		if (current() != "ScreenLocation") back();
		click("button-bottom-clans");
		// Reopening the clan while the leave is pending shows a box first.
		until(() => current() == "ScreenClan" && ScreenMsgBox.Instance.isShowed());
		click(Localization.Get("ok"));
		click(Localization.Get("reenter_clan"));
		// Re-entering sends a cancelling leave packet, clears the server's record and brings back
		// the leave button.
		until(() => sent<PacketClanLeave>(l => l.cancel) > 0 && !wolves.leaving.ContainsKey(id) && shows(Localization.Get("leave_clan")));
	}

	[Fact]
	public void theHeadAssignsAndUnassignsForemen() {
		place(PacketClanUser.Status.HEAD);
		long olaf = hero("olaf").id;
		openClan();
		// The first click makes Olaf a master; the second sets him back to member, on the server
		// and in the client's list.
		click("foreman");
		until(() => wolves.status[olaf] == PacketClanUser.Status.MASTER);
		Assert.Equal((int) PacketClanAssign.AssignType.SET_MASTER, last<PacketClanAssign>().assignType);
		until(() => ClanManager.Instance.Members.First(m => m.id == olaf).status == PacketClanUser.Status.MASTER);
		click("foreman");
		until(() => ClanManager.Instance.Members.First(m => m.id == olaf).status == PacketClanUser.Status.MEMBER);
	}

	[Fact]
	public void treasuryTakesTheMembersGold() {
		place(PacketClanUser.Status.MEMBER);
		Hero h = hero("ragnar");
		int purse = wolves.purse, money = h.moneyGame;
		openClan();
		click(Localization.Get("treasury"));
		click(Localization.Get("add_to_treasury"));
		until(() => ScreenMsgBox.Instance.isShowed());
		// The box takes a count, not gold: 2 becomes 20000 gold, so one unit is 10000.
		Commands.run("type Input 2");
		click(Localization.Get("yes"));
		// Both sides are awaited: purse and gold on the server, then the same figures on the
		// client.
		until(() => wolves.purse == purse + 20000 && h.moneyGame == money - 20000);
		until(() => UserState.Instance.MoneyGame == money - 20000 && ClanManager.Instance.Purse == purse + 20000);
	}

	// the seeded purse is short of the first totem until Olaf adds his gold
	[Fact]
	public void theHeadBuysATotemOnceTheTreasuryReachesIt() {
		place(PacketClanUser.Status.HEAD);
		openClan();
		click(Localization.Get("totem"));
		// The first totem is labelled with totem_format 1, while the client's index for it reads 0
		// once it is bought.
		click(FormatUtils.localizeFormat("totem_format", 1));
		click(Localization.Get("yes"));
		until(() => shows(Localization.Get("not_enough_purse_msg_text")));
		click(Localization.Get("ok"));
		int purse = wolves.purse;
		using (Player olaf = new Player("olaf")) {
			// Olaf pays 10 units, which is 100000 gold, into the purse over his own connection.
			olaf.send(new PacketClanPursePay(10));
			until(() => ClanManager.Instance.Purse == purse + 100000);
		}
		click(FormatUtils.localizeFormat("totem_format", 1));
		click(Localization.Get("yes"));
		// The first totem's price is totemCost[0], taken from the purse Olaf filled.
		until(() => wolves.totem == 1 && ClanManager.Instance.TotemIndex == 0 && ClanManager.Instance.Purse == purse + 100000 - world.totemCost[0]);
		// Totem and ratio are reset so the clan top and the totem tab stay as seeded for other
		// tests.
		wolves.totem = 0;
		wolves.ratio = 0;
	}

	[Fact]
	public void clanChatOpensFromTheClanAndCarriesAMessage() {
		place(PacketClanUser.Status.MEMBER);
		openClan();
		click(Localization.Get("Chat"));
		// The chat must be opened with the clan chat id.
		until(() => current() == "ScreenChat" && sent<PacketChatStart>(c => c.chatId == ScreenChat.CLAN_CHAT_ID) > 0);
		until(() => shows(Localization.Get("clan")));
		Commands.run("type Input On my way");
		until(() => shows("On my way"));
	}

	[Fact]
	public void robberyAmbushIsCancelledByThePlayerOrForWantOfVictims() {
		place(PacketClanUser.Status.MEMBER);
		openClan();
		click(Localization.Get("Robberies"));
		until(() => current() == "ScreenClanRobbery" && shows(Localization.Get("to_ambush")));
		click(Localization.Get("to_ambush"));
		// Going into ambush shows a box while the server lists Ragnar as ambushing.
		until(() => ScreenMsgBox.Instance.isShowed() && world.ambushing.Contains(hero("ragnar").id));
		click(Localization.Get("Cancel"));
		// Cancel sends the robbery cancel packet, and the server drops Ragnar from the ambush
		// list.
		until(() => count(PacketType.CLAN_ROBBERY_CANCEL) > 0 && !world.ambushing.Contains(hero("ragnar").id));
		until(() => !ScreenMsgBox.Instance.isShowed() && Commands.find(Localization.Get("to_ambush")) != null);
		click(Localization.Get("to_ambush"));
		// This wait is given a longer limit of 10, because the box comes only when no victim turns
		// up.
		until(() => shows(Localization.Get("ambush_no_victims_msg_text")), 10);
	}

	// a hero of no clan who comes where Ragnar lies in ambush is caught and fights him; a wounded one escapes
	[Fact]
	public void anAmbushCatchesTheHeroWhoComesUnlessHeCannotFight() {
		place(PacketClanUser.Status.MEMBER);
		// Ragnar's location is where both victims are sent.
		int at = hero("ragnar").locationId;
		openClan();
		click(Localization.Get("Robberies"));
		click(Localization.Get("to_ambush"));
		until(() => world.ambushing.Contains(hero("ragnar").id));
		// A hero with 3 health cannot fight, so he escapes and Ragnar is told.
		UserAccount wounded = newHero(1, 11, x => x.health = 3);
		using (Player p = new Player(wounded.login, wounded.password)) {
			p.send(new PacketLocationEnter(at));
			until(() => shows(Localization.Get("ambush_victim_escape_msg_text")));
		}
		click(Localization.Get("ok"));
		// Ragnar lies in ambush again before the second hero comes.
		click(Localization.Get("to_ambush"));
		until(() => world.ambushing.Contains(hero("ragnar").id));
		UserAccount victim = newHero(1, 11);
		using (Player p = new Player(victim.login, victim.password)) {
			p.send(new PacketLocationEnter(at));
			// The fight opens on Ragnar's client with the victim on the right, and the victim's
			// connection receives Ragnar as its rival.
			FightTests.ready();
			Assert.Equal(victim.hero.name, ScreenFight.Instance.fightControl.labelNameRight.text);
			Assert.Equal("Ragnar", p.wait<PacketFightHeroR>().data.name);
			FightTests.toTheResult(hero("ragnar"));
			Assert.Contains(victim.hero.name, Commands.screen());
		}
	}

	// a hero of no clan walks into the Swamp where Olaf of the Wolves lies in ambush: the fight begins on his screen
	[Fact]
	public void aHeroComingWhereAnotherClanLiesInAmbushIsCaught() {
		Hero h = FightTests.enter(3, 10);
		using (Player olaf = new Player("olaf")) {
			// Both packets go in one send: Olaf moves to location 11, the Swamp, and starts an
			// ambush there.
			olaf.send(new PacketLocationEnter(11), new PacketClanRobberyStart());
			until(() => world.ambushing.Contains(hero("olaf").id) && hero("olaf").locationId == 11);
			click("Swamp");
			FightTests.ready();
			Assert.Equal("Olaf", ScreenFight.Instance.fightControl.labelNameRight.text);
			click("buttonAttackTop");
			// Olaf's connection must see a blow with directionLeft set after Ragnar attacks.
			until(() => olaf.all<PacketFightBlow>().Any(b => b.directionLeft));
			FightTests.toTheResult(h);
			Assert.Contains("Olaf", Commands.screen());
		}
	}

	// Freya sees the running fights of the Wolves; where Olaf lies in ambush her hub shows the battle icon
	[Fact]
	public void robberiesListTheClansFightsAndTheHubShowsItsAmbush() {
		boot("freya");
		openClan();
		click(Localization.Get("Robberies"));
		until(() => current() == "ScreenClanRobbery" && shows("Olaf [BBDD33]VS[-] Swamp troll"));
		back();
		back();
		click("Swamp");
		until(() => shows("label-location-name \"Swamp\""));
		// No battle icon shows before Olaf lies in ambush.
		Assert.Null(Commands.find("battle"));
		using (Player olaf = new Player("olaf")) {
			olaf.send(new PacketClanRobberyStart());
			until(() => world.ambushing.Contains(hero("olaf").id));
			// Freya moves on to the Farmstead, where the icon is awaited once Olaf ambushes.
			click("Farmstead");
			until(() => Commands.find("battle") != null);
		}
	}
}
