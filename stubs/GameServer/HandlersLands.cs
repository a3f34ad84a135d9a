// Stand-in for the game server's land requests: a location's land in its phase, registration for its fights.
using System.Collections.Generic;
using System.Linq;

public partial class Session {
	private void onPacketLandRequest(PacketLandRequest p) {
		if (account == null) return;
		Land l = world.land(p.id);
		send(l == null ? new PacketLand { loc = p.id, state = PacketLand.State.CLOSED } : landPacket(l));
	}

	// the hero registers or unregisters at the land of the location it stands in
	private void onPacketLandAction(PacketLandAction p) {
		if (account == null) return;
		Land l = world.land(account.hero.locationId);
		if (l == null) {
			send(new PacketLand { loc = account.hero.locationId, state = PacketLand.State.CLOSED });
			return;
		}
		List<long> list = landList(l);
		long id = account.hero.id;
		if (p.action == (int) PacketLandAction.Type.REGISTER && landShare(l) == PacketLand.Share.OPEN) list.Add(id);
		else if (p.action == (int) PacketLandAction.Type.UNREGISTER && list != null) list.Remove(id);
		send(landPacket(l));
	}

	// where the hero's name goes in this phase: the qualification, or its clan's side of the capture
	private List<long> landList(Land l) {
		Clan c = myClan;
		if (l.state == PacketLand.State.QUALIFICATION_REG) return c != null && c.id != l.owner ? l.qualification : null;
		if (l.state == PacketLand.State.CAPTURE_REG && c != null) return c.id == l.owner ? l.defend : c.id == l.attacker ? l.attack : null;
		return null;
	}

	private PacketLand.Share landShare(Land l) {
		List<long> list = landList(l);
		return list == null ? PacketLand.Share.CLOSE : list.Contains(account.hero.id) ? PacketLand.Share.REGISTERED : PacketLand.Share.OPEN;
	}

	private PacketLand landPacket(Land l) {
		Clan owner = world.clan(l.owner), attacker = world.clan(l.attacker);
		return new PacketLand { loc = l.loc, clan = l.owner, name = owner == null ? null : owner.name, day = l.day, state = l.state, share = landShare(l),
			attackId = l.attacker, attackName = attacker == null ? null : attacker.name, fightId = l.fightId,
			qualification = landUsers(l.qualification), defend = landUsers(l.defend), attack = landUsers(l.attack) };
	}

	private List<PacketUser> landUsers(List<long> ids) {
		return ids.Select(id => world.hero(id)).Select(h => new PacketUser { id = h.id, name = h.name, race = h.race, level = h.level }).ToList();
	}

	// a land's fight: the qualification's heroes, or the owners against the attackers
	private void landFightDetails(long fightId) {
		Land l = world.lands.Values.FirstOrDefault(x => x.fightId == fightId && fightId != 0);
		if (l == null) return;
		System.Func<List<long>, List<PacketFightDetailingItem>> rows = ids => ids.Select(id => world.hero(id)).Select(h => new PacketFightDetailingItem { name = h.name, race = h.race, hits = h.health }).ToList();
		bool capture = l.state == PacketLand.State.CAPTURE;
		Clan owner = world.clan(l.owner), attacker = world.clan(l.attacker);
		send(new PacketFightDetailing { items1 = rows(capture ? l.defend : l.qualification), items2 = capture ? rows(l.attack) : null,
			fightName = world.places[l.loc].name + (capture ? ": " + owner?.name + " - " + attacker?.name : "") });
	}

	// the clan's lands: owned (under attack or not) and the one it tries to capture
	public PacketLandOwnList landOwnList(Clan c) {
		return new PacketLandOwnList { list = world.lands.Keys.Select(loc => world.land(loc)).Where(l => l.owner == c.id || l.attacker == c.id).Select(l => {
			bool owner = l.owner == c.id;
			Clan other = world.clan(owner ? l.attacker : l.owner);
			return new PacketLandOwn { id = l.loc, day = l.day, attackClanId = other == null ? 0 : other.id, attackClanName = other?.name,
				state = !owner ? PacketLandOwn.State.TRY_CAPTURE : l.attacker != 0 ? PacketLandOwn.State.DEFENCE : PacketLandOwn.State.NONE };
		}).ToList() };
	}
}
