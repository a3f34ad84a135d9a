/*
 * Tests clan membership actions that start from another player's character screen or from another
 * clan's screen. Ragnar plays through the client, while Olaf or Freya act over their own Player
 * connections. The place helper resets the server's clans to a known layout and boots again; tests
 * call it midway to change Ragnar's rank. Shared members such as wolves and world come in through
 * static imports.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static SocialTests;
using static TestClient;
using static ClanTests;

// Clan members through another player's character: removing, inviting and joining, and other clans' screens.
public class ClanMembersTests {
	// Ragnar out of every clan; with a status, in the Wolves (a head takes Olaf's place)
	static void place(PacketClanUser.Status? status) {
		boot();
		long id = hero("ragnar").id, olaf = hero("olaf").id;
		// The matches are copied with ToList before Ragnar leaves each clan, so the loop does not
		// enumerate a collection that leave may change.
		foreach (Clan c in world.clans.Where(c => c.members.Contains(id)).ToList()) world.leave(c, id);
		// Clans left with no members are dropped, for example one Ragnar founded in another test.
		world.clans.RemoveAll(c => c.members.Count == 0);
		// Olaf and Freya are rejoined only when they are missing, since a test here removes Freya.
		foreach (long m in new[] { olaf, hero("freya").id }) if (!wolves.members.Contains(m)) world.join(wolves, m);
		wolves.invited.Clear();
		// Olaf is made head every time; when Ragnar is made head, Olaf drops to member so the clan
		// keeps a single head.
		wolves.status[olaf] = PacketClanUser.Status.HEAD;
		if (status != null) {
			world.join(wolves, id);
			wolves.status[id] = status.Value;
			if (status == PacketClanUser.Status.HEAD) wolves.status[olaf] = PacketClanUser.Status.MEMBER;
		}
		// Booting again after the edits lets the client load the changed clans.
		boot();
	}

	[Fact]
	public void theHeadRemovesAMemberFromHerCharacter() {
		place(PacketClanUser.Status.HEAD);
		long freya = hero("freya").id;
		click("button-bottom-clans");
		until(() => current() == "ScreenClan" && shows("Freya[4]"));
		// Rows are numbered from 1 in member order, so Freya at index 1 is the row "2. Freya".
		clickRow(wolves.members.IndexOf(freya) + 1 + ". Freya");
		until(() => current() == "ScreenUserCharacter" && shows(Localization.Get("removeFromClan")));
		click(Localization.Get("removeFromClan"));
		click(Localization.Get("yes"));
		// The wait covers both the server's member list and the button's removal from her screen.
		until(() => !wolves.members.Contains(freya) && !shows(Localization.Get("removeFromClan")));
		Assert.Equal((int) PacketClanAssign.AssignType.REMOVE, last<PacketClanAssign>().assignType);
		until(() => ClanManager.Instance.Members.All(m => m.id != freya));
		// Freya is put back so the seeded clan is whole for later tests.
		world.join(wolves, freya);
		// removed by the head, Ragnar may found a clan at once
		place(PacketClanUser.Status.MEMBER);
		using (Player olaf = new Player("olaf")) {
			// Olaf, as head, removes Ragnar over his own connection, and the client must notice
			// this without any click.
			olaf.send(new PacketClanAssign(hero("ragnar").id, PacketClanAssign.AssignType.REMOVE));
			until(() => ClanManager.Instance.CanCreate);
		}
		click("button-bottom-clans");
		until(() => current() == "ScreenClanNotExist" && shows(Localization.Get("create")));
	}

	[Fact]
	public void aFriendIsInvitedAndJoinsThroughTheBox() {
		place(null);
		using (Player olaf = new Player("olaf")) {
			// Olaf invites Ragnar, who is in no clan, and the invitation reaches Ragnar as a
			// message box.
			olaf.send(new PacketClanInvite(hero("ragnar").id, false));
			until(() => ScreenMsgBox.Instance.isShowed() && shows("The clan Wolves invites you to join it."));
			click("Join");
			until(() => wolves.members.Contains(hero("ragnar").id) && ClanManager.Instance.Id == wolves.id);
			// Olaf's connection must also be told that Ragnar was added.
			olaf.wait<PacketClanChange>(c => c.type == PacketClanChange.Type.ADD && c.userId == hero("ragnar").id);
		}
		place(PacketClanUser.Status.HEAD);
		long olafId = hero("olaf").id;
		// Olaf leaves the clan so that Ragnar, now head, can invite him.
		world.leave(wolves, olafId);
		using (Player olaf = new Player("olaf")) {
			// Olaf enters the common chat before Ragnar opens the tavern, where Olaf's name is
			// then awaited.
			olaf.send(new PacketChatStart(ScreenChat.COMMON_CHAT_ID));
			click("button-bottom-chat");
			until(() => current() == "ScreenChat");
			click(Localization.Get("tavern"));
			until(() => current() == "ScreenTavern" && shows("\"Olaf\""));
			click("Olaf");
			until(() => current() == "ScreenUserCharacter" && shows(Localization.Get("inviteClan")));
			click(Localization.Get("inviteClan"));
			until(() => wolves.invited.Contains(olafId) && shows(Localization.Get("cancelInviteClan")));
			// The invitation reaches Olaf as the clan invite box before Ragnar withdraws it.
			olaf.wait<PacketMsgBox>(b => b.id == World.CLAN_INVITE_BOX);
			click(Localization.Get("cancelInviteClan"));
			until(() => !wolves.invited.Contains(olafId) && shows(Localization.Get("inviteClan")));
		}
		// Olaf is rejoined so the seeded clan is whole again.
		world.join(wolves, olafId);
	}

	[Fact]
	public void anotherClanFromItsLandTheTopAndACharacter() {
		// The setup gives land 12 to the Wolves, in its info phase, ending one full phase from
		// now.
		FightTests.enter(5, 12, h => {
			Land l = world.lands[12];
			l.state = PacketLand.State.INFO;
			l.phaseEnds = World.now() + World.LAND_PHASE_MS;
			l.owner = wolves.id;
		});
		click("button-bottom-duels");
		until(() => current() == "ScreenDuels");
		click(Localization.Get("land"));
		until(() => current() == "ScreenLand" && shows(Localization.Get("Owner")));
		click("Wolves");
		until(() => current() == "ScreenClanAnother" && shows("Freya"));
		// The land's owner is cleared before place boots again.
		world.lands[12].owner = 0;
		place(null);
		click("button-bottom-raiting");
		until(() => current() == "ScreenTop");
		click(Localization.Get("Clans"));
		until(() => shows("Wolves"));
		// The expected row follows the top's order: ratio highest first, ties by id, numbered from
		// 1.
		clickRow(world.clans.OrderByDescending(c => c.ratio).ThenBy(c => c.id).ToList().IndexOf(wolves) + 1 + ". Wolves");
		until(() => current() == "ScreenClanAnother" && shows("Freya"));
		Assert.Equal(wolves.id, last<PacketClanInfoRequest>().clanId);
		back();
		back();
		using (Player freya = new Player("freya")) {
			openFreya(freya);
			until(() => shows("\"Wolves\""));
			Assert.True(shows("clan \"Member\""), "Freya's rank reads as a text");
			click("Wolves");
			until(() => current() == "ScreenClanAnother" && shows("Olaf"));
		}
	}
}
