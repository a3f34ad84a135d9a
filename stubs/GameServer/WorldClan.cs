// Stand-in for the game server's clans: members and ranks, treasury, totems, invitations, delayed leaving and ambushes.
using System.Collections.Generic;
using System.Linq;

public class Clan {
	public int id, race, ratio, purse, totem;
	public string name;
	public readonly List<long> members = new List<long>();
	public readonly Dictionary<long, PacketClanUser.Status> status = new Dictionary<long, PacketClanUser.Status>();
	public readonly Dictionary<long, long> leaving = new Dictionary<long, long>();
	public readonly HashSet<long> invited = new HashSet<long>();
}

public partial class World {
	public const int CLAN_CREATE_LEVEL = 3, CLAN_JOIN_LEVEL = 2, CLAN_CREATE_COST = 5, CLAN_MAX_MASTERS = 2, ROBBERY_WAIT_MS = 3000, CLAN_INVITE_BOX = 70;
	public const long CLAN_LEAVE_DELAY = 86400000L;
	public const string CLAN_NAME = "^[a-zA-Zа-яА-Я0-9]{1,19}$";
	public readonly List<Clan> clans = new List<Clan>();
	// totem levels: thing type, rating, price and daily fee (bronze)
	public readonly int[] totemTypes = { 301, 302, 303 }, totemRatio = { 10, 25, 50 }, totemCost = { 100000, 300000, 900000 }, totemFee = { 10000, 20000, 40000 };
	public readonly HashSet<long> ambushing = new HashSet<long>();
	private int nextClanId = 1;

	// the clan "Wolves": Olaf heads it with gold for the treasury, Freya is in it
	private void seedClan() {
		thing(301, "Totem of the wolf", PacketThingType.UsesType.MISC, 1, 0, 0, 1);
		thing(302, "Totem of the bear", PacketThingType.UsesType.MISC, 1, 0, 0, 2);
		thing(303, "Totem of the eagle", PacketThingType.UsesType.MISC, 1, 0, 0, 3);
		Clan wolves = newClan("Wolves", find("olaf").hero);
		join(wolves, find("freya").hero.id);
		wolves.purse = 50000;
		find("olaf").hero.moneyGame = 100000;
	}

	public Clan newClan(string name, Hero head) {
		Clan c = new Clan { id = nextClanId++, name = name, race = head.race };
		clans.Add(c);
		join(c, head.id);
		c.status[head.id] = PacketClanUser.Status.HEAD;
		return c;
	}

	public void join(Clan c, long heroId) {
		c.members.Add(heroId);
		c.status[heroId] = PacketClanUser.Status.MEMBER;
		c.invited.Remove(heroId);
	}

	public void leave(Clan c, long heroId) {
		c.members.Remove(heroId);
		c.status.Remove(heroId);
		c.leaving.Remove(heroId);
	}

	// a delayed leave whose time has come is done on the next look at the clan
	public Clan clanOf(long heroId) {
		Clan c = clans.FirstOrDefault(x => x.members.Contains(heroId));
		long at;
		if (c != null && c.leaving.TryGetValue(heroId, out at) && at <= now()) {
			leave(c, heroId);
			return null;
		}
		return c;
	}

	public Clan clan(int id) {
		return clans.FirstOrDefault(c => c.id == id);
	}
}
