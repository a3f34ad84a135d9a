// Stand-in for the game server's fights: two sides of fighters (heroes, monsters, bots), their health, blows, shield, potions and endurance.
using System;
using System.Collections.Generic;
using System.Linq;

public class Fighter {
	public long id;
	public string name;
	public int race, level, imageId, health, healthMax, damage, shieldCount, hits;
	public bool shield, potDrunk;
	public Session session;
	public Hero hero;
	public Monster monster;
	public readonly List<int> history = new List<int>(), usedCombos = new List<int>();
	public bool alive { get { return health > 0; } }
}

public class Fight {
	public long id;
	public bool duel, open, over;
	public int tournamentId;
	public int locationId;
	public readonly List<Fighter> left = new List<Fighter>(), right = new List<Fighter>();
	public List<Fighter> side(Fighter f) { return left.Contains(f) ? left : right; }
	public List<Fighter> other(Fighter f) { return left.Contains(f) ? right : left; }
	public Fighter opponent(Fighter f) { return other(f).FirstOrDefault(x => x.alive); }
	public IEnumerable<Fighter> all { get { return left.Concat(right); } }
}

public partial class World {
	public const int ENDURANCE_MAX = 10, ENDURANCE_SECONDS = 300, HEALTH_SECONDS = 5;
	public readonly List<Fight> fights = new List<Fight>();
	// hero id -> endurance left after the last fight and when; one point comes back every ENDURANCE_SECONDS
	public readonly Dictionary<long, (int left, long at)> enduranceLeft = new Dictionary<long, (int, long)>();
	// hero id -> since when the health lost in the last fight comes back, one point every HEALTH_SECONDS until full
	public readonly Dictionary<long, long> healing = new Dictionary<long, long>();
	// (voter, hero) -> the voter's last vote after a fight with the hero
	public readonly Dictionary<(long voter, long hero), PacketVote.Vote> votes = new Dictionary<(long, long), PacketVote.Vote>();
	public readonly Random dice = new Random(7);
	public int duelWaitMs = 1500;

	private void seedFight() {
		// a hunt already running in the swamp: Olaf against the troll, to watch or join
		Hero olaf = find("olaf")?.hero;
		Monster troll = monsters.FirstOrDefault(m => m.name == "Swamp troll");
		if (olaf != null && troll != null) {
			Fight f = newFight(troll.locationId, false, true);
			f.left.Add(heroFighter(olaf, null));
			f.right.Add(monsterFighter(troll));
		}
	}

	public Fight newFight(int locationId, bool duel, bool open) {
		Fight f = new Fight { id = nextId++, locationId = locationId, duel = duel, open = open };
		fights.Add(f);
		return f;
	}

	public Fighter heroFighter(Hero h, Session s) {
		int bonus = thingsOf(h).Where(t => wornOf(h).Contains(t.thingId)).Sum(t => thingTypes[t.typeId].bonusAttack);
		bool shield = thingsOf(h).Any(t => wornOf(h).Contains(t.thingId) && thingTypes[t.typeId].usesType == (int) PacketThingType.UsesType.SHIELD);
		return new Fighter { id = h.id, name = h.name, race = h.race, level = h.level, imageId = h.characterId, health = Math.Max(health(h), 0), healthMax = h.healthMax,
			damage = 3 + 2 * h.level + bonus, shieldCount = shield ? 5 : 2, session = s, hero = h };
	}

	public Fighter monsterFighter(Monster m) {
		return new Fighter { id = m.id, name = m.name, race = 0, level = m.level, imageId = m.imageId, health = 20 + 15 * m.level, healthMax = 20 + 15 * m.level,
			damage = 2 + 2 * m.level, monster = m };
	}

	// the fight the hero's own session is in (not one where the world has him as a bot)
	public Fight fightOf(Hero h) {
		return fights.FirstOrDefault(f => !f.over && f.all.Any(x => x.hero == h && x.session != null && x.alive));
	}

	public int endurance(Hero h) {
		(int left, long at) e;
		return enduranceLeft.TryGetValue(h.id, out e) ? (int) Math.Min(ENDURANCE_MAX, e.left + (now() - e.at) / (ENDURANCE_SECONDS * 1000L)) : ENDURANCE_MAX;
	}

	// when the last point counted in endurance(h) came back: the client adds what comes after it
	public long enduranceTime(Hero h) {
		(int left, long at) e;
		return enduranceLeft.TryGetValue(h.id, out e) ? e.at + (now() - e.at) / (ENDURANCE_SECONDS * 1000L) * ENDURANCE_SECONDS * 1000L : now();
	}

	// the hero's health with what came back since the last fight
	public int health(Hero h) {
		long at;
		if (healing.TryGetValue(h.id, out at)) {
			long points = (now() - at) / (HEALTH_SECONDS * 1000L);
			h.health = (int) Math.Min(h.healthMax, h.health + points);
			healing[h.id] = at + points * HEALTH_SECONDS * 1000L;
			if (h.health >= h.healthMax) healing.Remove(h.id);
		}
		return h.health;
	}

	// a fight costs one endurance
	public bool spendEndurance(Hero h) {
		if (endurance(h) <= 0) return false;
		enduranceLeft[h.id] = (endurance(h) - 1, now());
		return true;
	}

	// a fight over: each hero's win or loss, against monsters or players
	public void record(Fight f, List<Fighter> winners) {
		foreach (Fighter x in f.all.Where(x => x.hero != null)) x.hero.fights[(f.other(x).Any(o => o.hero != null) ? 2 : 0) + (winners.Contains(x) ? 0 : 1)]++;
	}

	public int votesFor(Hero h, PacketVote.Vote v) {
		return votes.Count(x => x.Key.hero == h.id && x.Value == v);
	}

	public string reputation(Hero h) {
		return (votesFor(h, PacketVote.Vote.GOOD) - votesFor(h, PacketVote.Vote.BAD)).ToString();
	}

	// wins of all fights, in per cent
	public string ratio(Hero h) {
		int won = h.fights[0] + h.fights[2], all = h.fights.Sum();
		return (all == 0 ? 0 : 100 * won / all).ToString();
	}

	// the place in the experience rating
	public int rank(Hero h) {
		return 1 + accounts.Count(a => a.hero.experience > h.experience || a.hero.experience == h.experience && a.hero.id < h.id);
	}

	// what the model wears: helmet, gloves, armour, boots, weapon, shield (the things' geometry)
	public int[] armour(Hero h) {
		PacketThingType.UsesType[] places = { PacketThingType.UsesType.HELMET, PacketThingType.UsesType.GLOVES, PacketThingType.UsesType.ARMOUR,
			PacketThingType.UsesType.BOOTS, PacketThingType.UsesType.WEAPON, PacketThingType.UsesType.SHIELD };
		int[] a = new int[6];
		if (h != null) foreach (long id in wornOf(h)) {
			PacketThingType t = thingTypes[findThing(h, id).typeId];
			int i = Array.IndexOf(places, (PacketThingType.UsesType) t.usesType);
			if (i >= 0) a[i] = t.geometry;
		}
		return a;
	}

	// the belt: worn potions with uses left
	public List<PacketThing> pots(Hero h) {
		return thingsOf(h).Where(t => wornOf(h).Contains(t.thingId) && thingTypes[t.typeId].usesType == (int) PacketThingType.UsesType.POT && t.value > 0).ToList();
	}

	// a combo: the blows ending the history that make one of the hero's super blows not used yet in this fight; -1 if none
	public int combo(Fighter f) {
		if (f.hero == null) return -1;
		List<List<int>> list = blows(f.hero);
		for (int i = 0; i < list.Count; i++) {
			List<int> c = list[i];
			if (!f.usedCombos.Contains(i + 2) && f.history.Count >= c.Count && f.history.Skip(f.history.Count - c.Count).SequenceEqual(c)) return i;
		}
		return -1;
	}

	// a lost fight wears each worn thing down by one; worn-out things come off
	public void wearDown(Hero h) {
		foreach (PacketThing t in thingsOf(h).Where(t => wornOf(h).Contains(t.thingId)).ToList()) {
			if (thingTypes[t.typeId].durabilityMax > 0 && t.durabilityCurrent > 0 && --t.durabilityCurrent == 0) wornOf(h).Remove(t.thingId);
		}
	}
}
