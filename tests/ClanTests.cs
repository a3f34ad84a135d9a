using System.Linq;
using UnityEngine;
using Xunit;
using static SocialTests;

// Clans: Ragnar plays through the client; the seeded clan "Wolves" (Olaf heads it, Freya is in it) lives on the same server.
public class ClanTests {
	static World world { get { return server.world; } }

	static Clan wolves { get { return world.clans.First(c => c.name == "Wolves"); } }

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

	[Fact]
	public void explore() {
		place(PacketClanUser.Status.HEAD);
		click("button-bottom-clans");
		until(() => current() == "ScreenClan");
		System.IO.File.WriteAllText("/tmp/clan-list.txt", Commands.screen());
		click("treasury");
		System.IO.File.WriteAllText("/tmp/clan-treasury.txt", Commands.screen());
		click("totem");
		System.IO.File.WriteAllText("/tmp/clan-totem.txt", Commands.screen());
		click("property");
		System.IO.File.WriteAllText("/tmp/clan-land.txt", Commands.screen());
	}
}
