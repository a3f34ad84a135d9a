// Stand-in for the game server's shop and character state: each hero's things, what is worn, the shops' stock.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class World {
	public int bagCapacity = 20;
	public int exchangeRate = 100;
	public readonly Dictionary<long, List<PacketThing>> things = new Dictionary<long, List<PacketThing>>();
	public readonly Dictionary<long, List<long>> worn = new Dictionary<long, List<long>>();
	// (shop, type) -> things left of a limited thing, offered apart from the shop's list
	public readonly Dictionary<(int, int), int> stock = new Dictionary<(int, int), int> { { (10, 104), 1 } };
	public static readonly Dictionary<PacketThingType.UsesType, string> slotNames = new Dictionary<PacketThingType.UsesType, string> {
		{ PacketThingType.UsesType.WEAPON, "Weapon" }, { PacketThingType.UsesType.SHIELD, "Shield" }, { PacketThingType.UsesType.HELMET, "Helmet" },
		{ PacketThingType.UsesType.ARMOUR, "Armour" }, { PacketThingType.UsesType.GLOVES, "Gloves" }, { PacketThingType.UsesType.BOOTS, "Boots" },
		{ PacketThingType.UsesType.AMULET, "Amulet" }, { PacketThingType.UsesType.RING, "Ring" }, { PacketThingType.UsesType.POT, "Pot" } };

	// a hero's bag, filled on first use: a worn sword and a potion on the belt; from level 3 a worn-down armour too
	public List<PacketThing> thingsOf(Hero h) {
		List<PacketThing> list;
		if (things.TryGetValue(h.id, out list)) return list;
		things[h.id] = list = new List<PacketThing>();
		worn[h.id] = new List<long>();
		wearNew(h, giveThing(h, 101));
		wearNew(h, giveThing(h, 105));
		if (h.level >= 3) wearNew(h, giveThing(h, 103)).durabilityCurrent = 12;
		return list;
	}

	public List<long> wornOf(Hero h) {
		thingsOf(h);
		return worn[h.id];
	}

	public PacketThing giveThing(Hero h, int typeId) {
		PacketThingType t = thingTypes[typeId];
		PacketThing thing = new PacketThing { typeId = typeId, thingId = nextId++, durabilityCurrent = t.durabilityMax, value = t.initValue, creation = now() };
		thingsOf(h).Add(thing);
		return thing;
	}

	private PacketThing wearNew(Hero h, PacketThing thing) {
		worn[h.id].Add(thing.thingId);
		return thing;
	}

	// Pays `game` from the game money, changing platinum at the exchange rate for what is missing; false if both don't cover it.
	public bool pay(Hero h, int real, int game) {
		int exchange = game > h.moneyGame ? (game - h.moneyGame + exchangeRate - 1) / exchangeRate : 0;
		if (real + exchange > h.moneyReal) return false;
		h.moneyReal -= real + exchange;
		h.moneyGame += exchange * exchangeRate - game;
		return true;
	}

	public PacketThing findThing(Hero h, long thingId) {
		return thingsOf(h).FirstOrDefault(t => t.thingId == thingId);
	}

	public int repairCost(PacketThing thing) {
		PacketThingType t = thingTypes[thing.typeId];
		return t.durabilityMax == 0 ? 0 : t.cost[0] * (t.durabilityMax - thing.durabilityCurrent) / (2 * t.durabilityMax);
	}
}
