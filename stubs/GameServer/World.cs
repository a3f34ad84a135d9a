// Stand-in for the game server's world: accounts, heroes, locations, shop, monsters and quests, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

public class Hero {
	public long id;
	public string name;
	public int characterId, race, level = 1, experience, health, moneyGame = 100, moneyReal, locationId;
	public Dictionary<int, Quest.State> quests = new Dictionary<int, Quest.State>();
	// fights won and lost: against monsters, then against players
	public readonly int[] fights = new int[4];
	public int healthMax { get { return 40 + 10 * level; } }
}

public class UserAccount {
	public string login, password;
	public Hero hero;
	public long lastLogin, created = World.now();
}

public class Place {
	public int id, sceneId, minLevel;
	public string name, image;
	public int[] transitions;
	public bool school;
}

public class Monster {
	public long id;
	public int level, imageId, locationId;
	public string name;
}

public partial class World {
	public long revision = 1;
	public int defaultRace = 1;
	public int schoolLocation = 1;
	public readonly List<UserAccount> accounts = new List<UserAccount>();
	public readonly Dictionary<int, Place> places = new Dictionary<int, Place>();
	public readonly Dictionary<int, PacketThingType> thingTypes = new Dictionary<int, PacketThingType>();
	public readonly Dictionary<int, PacketShop> shops = new Dictionary<int, PacketShop>();
	public readonly Dictionary<int, PacketQuest> quests = new Dictionary<int, PacketQuest>();
	public readonly List<Monster> monsters = new List<Monster>();
	private long nextId = 1000;

	public World() {
		place(0, "Registration", "school1", 13, 0, false);
		place(1, "School yard", "school1", 13, 0, true, 2, 0);
		place(2, "School arena", "school2", 13, 0, true, 1, 0);
		place(10, "Farmstead", "hutor1", 5, 1, false, 11, 12);
		place(11, "Swamp", "swamp1", 0, 3, false, 10, 12);
		place(12, "Cemetery", "cemetery1", 1, 6, false, 10, 11);
		thing(101, "Short sword", PacketThingType.UsesType.WEAPON, 2, 40, 0, 5);
		thing(102, "Round shield", PacketThingType.UsesType.SHIELD, 2, 35, 0, 0);
		thing(103, "Leather armour", PacketThingType.UsesType.ARMOUR, 2, 60, 0, 0);
		thing(104, "Iron helmet", PacketThingType.UsesType.HELMET, 3, 45, 0, 0);
		thing(105, "Health potion", PacketThingType.UsesType.POT, 1, 10, 0, 0);
		thing(106, "Copper ring", PacketThingType.UsesType.RING, 3, 0, 5, 0);
		thingTypes[101].geometry = 1; thingTypes[102].geometry = 4; thingTypes[105].initValue = 3;
		shops[10] = new PacketShop { shopId = 10, factorBuy = 0.5f, factorSell = 1f, factorPlatinaBuy = 0.5f, factorPlatinaSell = 1f, types = new List<int> { 101, 102, 103, 105, 106 } };
		quest(201, "First steps", "Beat the training dummy", 1);
		quest(202, "Rats in the barn", "Clear the barn of rats", 10);
		monster("Training dummy", 1, 9, 1);
		monster("Rat", 2, 5, 10);
		monster("Wolf", 3, 11, 10);
		monster("Swamp troll", 4, 16, 11);
		UserAccount a = newAccount(1);
		a.login = "ragnar"; a.password = "secret";
		a.hero.name = "Ragnar"; a.hero.level = 3; a.hero.experience = 350; a.hero.moneyGame = 30000; a.hero.moneyReal = 20; a.hero.locationId = 10;
		a.hero.health = a.hero.healthMax;
		// a helmet worn down to its last fight
		wearNew(a.hero, giveThing(a.hero, 104)).durabilityCurrent = 1;
		a.hero.quests[202] = Quest.State.AVAILABLE;
		seedHub();
		seedSocial();
		seedFight();
		seedTournament();
	}

	private void place(int id, string name, string image, int sceneId, int minLevel, bool school, params int[] transitions) {
		places[id] = new Place { id = id, name = name, image = image, sceneId = sceneId, minLevel = minLevel, school = school, transitions = transitions };
	}

	private void thing(int id, string name, PacketThingType.UsesType uses, int level, int cost, int costReal, int attack) {
		thingTypes[id] = new PacketThingType { typeId = id, name = name, style = "", description = name, usesType = (int) uses, level = level,
			durabilityMax = 20, cost = new[] { cost, costReal }, bonusAttack = attack, effects = new string[0], maxCount = 1, shopItem = "" };
	}

	private void quest(int id, string name, string caption, int locationId) {
		quests[id] = new PacketQuest { questId = id, questName = name, caption = caption, captionStarted = caption, captionEnded = "Done: " + caption,
			msgClose = "", locationId = locationId };
	}

	private void monster(string name, int level, int imageId, int locationId) {
		monsters.Add(new Monster { id = nextId++, name = name, level = level, imageId = imageId, locationId = locationId });
	}

	public static long now() {
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}

	// characterId as the select screen sends it: 0/1 race 1, 5/6 race 2 (man/woman); the hero keeps its model of the client's heroAB (2/3 for race 2).
	public UserAccount newAccount(int characterId) {
		long id = nextId++;
		Hero h = new Hero { id = id, characterId = characterId >= 5 ? characterId - 3 : characterId, race = characterId >= 5 ? 2 : 1, name = "Novice" + id, locationId = schoolLocation };
		h.health = h.healthMax;
		foreach (PacketQuest q in quests.Values) {
			if (places[q.locationId].school) h.quests[q.questId] = Quest.State.AVAILABLE;
		}
		UserAccount a = new UserAccount { login = "u" + id, password = Guid.NewGuid().ToString("N").Substring(0, 10), hero = h };
		accounts.Add(a);
		return a;
	}

	public UserAccount find(string login) {
		return accounts.FirstOrDefault(a => a.login == login);
	}

	public static int experienceFor(int level) {
		return level <= 1 ? 0 : 50 * level * (level - 1);
	}

	public List<List<int>> blows(Hero h) {
		List<List<int>> list = new List<List<int>> { new List<int> { 1, 2, 3 } };
		if (h.level >= 3) list.Add(new List<int> { 3, 3, 1 });
		if (h.level >= 6) list.Add(new List<int> { 2, 1, 2, 3 });
		return list;
	}

	public bool canEnter(Hero h, int locationId) {
		Place from, to;
		return places.TryGetValue(locationId, out to) && locationId != 0 && to.minLevel <= h.level
			&& (locationId == h.locationId || places.TryGetValue(h.locationId, out from) && from.transitions.Contains(locationId));
	}
}
