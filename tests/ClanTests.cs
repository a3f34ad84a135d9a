using System.Linq;
using UnityEngine;
using Xunit;
using static SocialTests;
using static TestClient;

// Clans: Ragnar plays through the client; the seeded clan "Wolves" (Olaf heads it, Freya is in it) lives on the same server.
public class ClanTests {
	internal static World world { get { return server.world; } }

	internal static Clan wolves { get { return world.clans.First(c => c.name == "Wolves"); } }

	// Ragnar in no clan, or in the Wolves with a rank
	static void place(PacketClanUser.Status? status) {
		boot();
		long id = hero("ragnar").id;
		foreach (Clan c in world.clans.Where(c => c.members.Contains(id)).ToList()) world.leave(c, id);
		world.clans.RemoveAll(c => c.members.Count == 0);
		wolves.status[hero("olaf").id] = PacketClanUser.Status.HEAD;
		if (status != null) {
			world.join(wolves, id);
			wolves.status[id] = status.Value;
			if (status == PacketClanUser.Status.HEAD) wolves.status[hero("olaf").id] = PacketClanUser.Status.MEMBER;
		}
		boot();
	}

	static Session ragnarSession() {
		return server.snapshot().First(s => s.account != null && s.account.login == "ragnar");
	}

	[Fact]
	public void createAClanChecksNameMoneyAndTheServerAnswer() {
		place(null);
		Hero h = hero("ragnar");
		h.moneyReal = 0;
		click("button-bottom-clans");
		until(() => current() == "ScreenClanNotExist" && shows("create"));
		Commands.run("type Input Ravens");
		click("create");
		until(() => ScreenMsgBox.Instance.isShowed() && shows(Localization.Get("not_enough_money_msg_text")));
		click(Localization.Get("no"));
		h.moneyReal = 20;
		ragnarSession().send(Session.statusBar(h));
		until(() => UserState.Instance.MoneyReal == 20);
		Commands.run("type Input Bad name!");
		click("create");
		until(() => shows(Localization.Get("wrong_clan_name_msg_text")));
		click(Localization.Get("ok"));
		Commands.run("type Input Wolves");
		click("create");
		click(Localization.Get("yes"));
		until(() => shows("The name is taken"));
		click(Localization.Get("ok"));
		Commands.run("type Input Ravens");
		click("create");
		click(Localization.Get("yes"));
		until(() => current() == "ScreenClan" && shows("Ravens") && shows("1. Ragnar[3]"));
		Assert.Equal(20 - World.CLAN_CREATE_COST, h.moneyReal);
		Assert.Equal(PacketClanUser.Status.HEAD, world.clans.First(c => c.name == "Ravens").status[h.id]);
	}

	static void openClan() {
		click("button-bottom-clans");
		until(() => current() == "ScreenClan" && shows("Wolves"));
	}

	[Fact]
	public void ownClanShowsItsTabs() {
		place(PacketClanUser.Status.MEMBER);
		openClan();
		until(() => shows("1. Olaf[5]") && shows("2. Freya[4]") && shows("3. Ragnar[3]"));
		Assert.False(shows("foreman [ ]") || shows("foreman#1 [ ]"), "a member assigns no foremen");
		click("property");
		until(() => shows("empty_clan_lands") || shows("revenue"));
		click("treasury");
		until(() => shows("add_to_treasury"));
		Assert.Equal(wolves.purse, ClanManager.Instance.Purse);
		click("totem");
		until(() => shows("a1_clan-noactive") && shows("\"50\""));
		Assert.False(shows("totem_format"), "only the head buys totems");
	}

	[Fact]
	public void leaveTakesADayAndTheMemberComesBack() {
		place(PacketClanUser.Status.MEMBER);
		long id = hero("ragnar").id;
		openClan();
		click("leave_clan");
		click(Localization.Get("yes"));
		until(() => sent<PacketClanLeave>(l => !l.cancel) > 0 && wolves.leaving.ContainsKey(id));
		until(() => ClanManager.Instance.Id == wolves.id && ClanManager.Instance.LeaveServerTimestamp != 0);
		if (current() != "ScreenLocation") back();
		click("button-bottom-clans");
		until(() => current() == "ScreenClan" && ScreenMsgBox.Instance.isShowed());
		click(Localization.Get("ok"));
		click("reenter_clan");
		until(() => sent<PacketClanLeave>(l => l.cancel) > 0 && !wolves.leaving.ContainsKey(id) && shows("leave_clan"));
	}

	[Fact]
	public void theHeadAssignsAndUnassignsForemen() {
		place(PacketClanUser.Status.HEAD);
		long olaf = hero("olaf").id;
		openClan();
		click("foreman");
		until(() => wolves.status[olaf] == PacketClanUser.Status.MASTER);
		Assert.Equal((int) PacketClanAssign.AssignType.SET_MASTER, last<PacketClanAssign>().assignType);
		until(() => ClanManager.Instance.Members.First(m => m.id == olaf).status == PacketClanUser.Status.MASTER);
		click("foreman");
		until(() => wolves.status[olaf] == PacketClanUser.Status.MEMBER);
		Assert.Equal(olaf, last<PacketClanAssign>().userId);
	}

	[Fact]
	public void treasuryTakesTheMembersGold() {
		place(PacketClanUser.Status.MEMBER);
		Hero h = hero("ragnar");
		h.moneyGame = 30000;
		ragnarSession().send(Session.statusBar(h));
		until(() => UserState.Instance.MoneyGame == 30000);
		int purse = wolves.purse;
		openClan();
		click("treasury");
		click("add_to_treasury");
		until(() => ScreenMsgBox.Instance.isShowed());
		Commands.run("type Input 2");
		click(Localization.Get("yes"));
		until(() => wolves.purse == purse + 20000 && h.moneyGame == 10000);
		until(() => UserState.Instance.MoneyGame == 10000 && ClanManager.Instance.Purse == purse + 20000);
	}

	[Fact]
	public void theHeadBuysTotemsUpToTheTop() {
		wolves.purse = 50000;
		wolves.totem = 0;
		place(PacketClanUser.Status.HEAD);
		openClan();
		click("totem");
		click("totem_format");
		click(Localization.Get("yes"));
		until(() => shows(Localization.Get("not_enough_purse_msg_text")));
		click(Localization.Get("ok"));
		wolves.purse = 2000000;
		place(PacketClanUser.Status.HEAD);
		openClan();
		click("totem");
		for (int i = 1; i <= 3; i++) {
			click("totem_format");
			click(Localization.Get("yes"));
			until(() => wolves.totem == i && ClanManager.Instance.TotemIndex == i - 1);
		}
		Assert.Equal(2000000 - 1300000, wolves.purse);
		Assert.False(shows("totem_format"), "no totem above the top");
		wolves.totem = 0;
		wolves.ratio = 0;
	}

	static string newcomer() {
		UserAccount a;
		lock (world) a = world.newAccount(1);
		a.password = "secret";
		return a.login;
	}

	[Fact]
	public void clanChatIsTheClansOwn() {
		place(PacketClanUser.Status.MEMBER);
		using (Player freya = new Player("freya"))
		using (Player stranger = new Player(newcomer())) {
			openClan();
			click("Chat");
			until(() => current() == "ScreenChat" && sent<PacketChatStart>(c => c.chatId == ScreenChat.CLAN_CHAT_ID) > 0);
			until(() => shows("clan"));
			freya.send(new PacketChatStart(ScreenChat.CLAN_CHAT_ID), new PacketChatMessage(ScreenChat.CLAN_CHAT_ID, "Wolves, gather"));
			stranger.send(new PacketChatStart(ScreenChat.CLAN_CHAT_ID), new PacketChatMessage(ScreenChat.CLAN_CHAT_ID, "Let me in"));
			until(() => shows("Wolves, gather"));
			Commands.run("type Input On my way");
			freya.wait<PacketChatMessage>(m => m.message == "On my way");
			Assert.False(shows("Let me in"));
			Assert.DoesNotContain(stranger.all<PacketChatMessage>(), m => m.message == "On my way" || m.message == "Wolves, gather");
		}
	}

	[Fact]
	public void robberyAmbushIsCancelledByThePlayerOrForWantOfVictims() {
		place(PacketClanUser.Status.MEMBER);
		openClan();
		click("Robberies");
		until(() => current() == "ScreenClanRobbery" && shows("to_ambush"));
		click("to_ambush");
		until(() => ScreenMsgBox.Instance.isShowed() && world.ambushing.Contains(hero("ragnar").id));
		click(Localization.Get("Cancel"));
		until(() => count(PacketType.CLAN_ROBBERY_CANCEL) > 0 && !world.ambushing.Contains(hero("ragnar").id));
		until(() => !ScreenMsgBox.Instance.isShowed() && Commands.find("to_ambush") != null);
		click("to_ambush");
		until(() => shows(Localization.Get("ambush_no_victims_msg_text")), 10);
	}

	// the client's ScreenUserCharacter sends these (its buttons follow PacketCharacterOther's clan flags); here the head Olaf sends them
	[Fact]
	public void theHeadInvitesAFriendWhoSeesTheInvitationAndRemovesAMember() {
		place(null);
		long ragnar = hero("ragnar").id, freya = hero("freya").id;
		using (Player olaf = new Player("olaf"))
		using (Player freyaLink = new Player("freya")) {
			olaf.send(new PacketClanInvite(ragnar, false));
			until(() => ScreenMsgBox.Instance.isShowed() && shows("The clan Wolves invites you to join it."));
			Assert.Contains(ragnar, wolves.invited);
			olaf.send(new PacketClanInvite(ragnar, true));
			until(() => !wolves.invited.Contains(ragnar));
			olaf.send(new PacketClanInvite(freya, false));
			Host.RunFor(0.3f);
			Assert.DoesNotContain(freya, wolves.invited);
			olaf.send(new PacketClanAssign(freya, PacketClanAssign.AssignType.REMOVE));
			freyaLink.wait<PacketClan>(c => c.id == 0);
			olaf.wait<PacketClanChange>(c => c.type == PacketClanChange.Type.REMOVE && c.userId == freya);
			Assert.DoesNotContain(freya, wolves.members);
		}
		back();
		world.join(wolves, freya);
	}
}
