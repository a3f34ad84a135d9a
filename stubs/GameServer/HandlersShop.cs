// Stand-in for the game server's shop and character requests: buy, sell, repair, wear, own and other players' characters.
using System.Collections.Generic;
using System.Linq;

public partial class Session {
	// the hero's things, then the card (its bag count needs the things), sent with the hub
	private void sendCharacter(Hero h) {
		List<PacketThing> all = world.thingsOf(h);
		if (!cached) foreach (int t in all.Select(x => x.typeId).Distinct()) send(world.thingTypes[t]);
		System.Func<PacketThingType.UsesType[], PacketThing[]> of = uses => all.Where(t => uses.Contains((PacketThingType.UsesType) world.thingTypes[t.typeId].usesType)).ToArray();
		send(new PacketCharacterState { weapon = of(new[] { PacketThingType.UsesType.WEAPON }), shield = of(new[] { PacketThingType.UsesType.SHIELD }),
			amulet = of(new[] { PacketThingType.UsesType.AMULET }), ring = of(new[] { PacketThingType.UsesType.RING }), helmet = of(new[] { PacketThingType.UsesType.HELMET }),
			armour = of(new[] { PacketThingType.UsesType.ARMOUR }), gloves = of(new[] { PacketThingType.UsesType.GLOVES }), boots = of(new[] { PacketThingType.UsesType.BOOTS }),
			pots = of(new[] { PacketThingType.UsesType.POT, PacketThingType.UsesType.SCROLL }),
			quest = of(new[] { PacketThingType.UsesType.QUEST, PacketThingType.UsesType.MISC }), weared = world.wornOf(h).ToArray() });
		send(characterInfo(account));
	}

	// the card, sent again when it changes: the account's age in days, the fights lost; the blow's damage, the shield's charges and health as the hero's fights have them
	// (the client adds the worn things' own bonuses; the world has no accuracy, stunning, dodge or armour of the hero's own)
	private PacketCharacterInfo characterInfo(UserAccount a) {
		Hero h = a.hero;
		Fighter f = world.heroFighter(h, null);
		return new PacketCharacterInfo { level = h.level, capacity = world.bagCapacity, racename = h.race == 2 ? "Elf" : "Human", ratio = world.ratio(h),
			reputation = world.reputation(h), experience = h.experience.ToString(), endurance = world.endurance(h), enduranceMax = World.ENDURANCE_MAX, enduranceTime = world.enduranceTime(h),
			tournament = world.glory.GetValueOrDefault(h.id).ToString(), winbot = h.fights[0].ToString(), winplayer = h.fights[2].ToString(), age = ((World.now() - a.created) / 86400000L).ToString(),
			bonus_loss = f.damage, bonus_block = f.shieldCount, bonus_hitmax = f.healthMax, failCounter = h.fights[1] + h.fights[3] };
	}

	private void onPacketThingBuy(PacketThingBuy p) {
		if (account == null) return;
		Hero h = account.hero;
		PacketShop shop;
		PacketThingType t;
		int left;
		bool limited = world.stock.TryGetValue((p.locationId, p.typeId), out left);
		string why = !world.shops.TryGetValue(p.locationId, out shop) || !shop.types.Contains(p.typeId) && !limited || !world.thingTypes.TryGetValue(p.typeId, out t) ? "The shop does not sell it."
			: limited && left <= 0 ? t.name + " is sold out." : t.level > h.level ? t.name + " is above your level." : world.thingsOf(h).Count >= world.bagCapacity ? "Your bag is full."
			: !world.pay(h, (int) (shop.factorPlatinaSell * t.cost[1]), (int) (shop.factorSell * t.cost[0])) ? "You have not enough money." : null;
		if (why != null) {
			server.log("buy refused: " + p.typeId + " for " + h.name);
			send(statusBar(h));
			refuse(why);
			return;
		}
		PacketThing thing = world.giveThing(h, p.typeId);
		if (p.wear) wear(h, thing);
		send(new PacketThingAdd { thingId = thing.thingId, typeId = thing.typeId, wear = p.wear, creation = thing.creation });
		send(statusBar(h));
		if (limited && (world.stock[(p.locationId, p.typeId)] = left - 1) == 0) server.sendAll(new PacketShopThingRemove { locationId = p.locationId, typeId = p.typeId });
	}

	// wearing a thing takes off the one worn in its place, as the client's CharacterState does (belt: 7 pots, 2 rings)
	private void wear(Hero h, PacketThing thing) {
		List<long> worn = world.wornOf(h);
		int uses = world.thingTypes[thing.typeId].usesType;
		int mask = (uses & 3072) != 0 ? 3072 : uses;
		List<long> same = worn.Where(id => (world.thingTypes[world.findThing(h, id).typeId].usesType & mask) != 0).ToList();
		int max = mask == 3072 ? 7 : mask == 8 ? 2 : 1;
		if (same.Count >= max) worn.Remove(same[0]);
		worn.Add(thing.thingId);
	}

	private void onPacketThingSell(PacketThingSell p) {
		if (account == null) return;
		Hero h = account.hero;
		PacketShop shop;
		PacketThing thing = world.findThing(h, p.thingId);
		if (thing == null || !world.shops.TryGetValue(p.locationId, out shop)) {
			server.log("sell refused: " + p.thingId);
			return;
		}
		PacketThingType t = world.thingTypes[thing.typeId];
		world.thingsOf(h).Remove(thing);
		world.wornOf(h).Remove(thing.thingId);
		h.moneyGame += (int) (shop.factorBuy * t.cost[0]);
		h.moneyReal += (int) (shop.factorPlatinaBuy * t.cost[1]);
		send(statusBar(h));
	}

	private void onPacketThingRepair(PacketThingRepair p) {
		if (account == null) return;
		Hero h = account.hero;
		PacketThing thing = world.findThing(h, p.thingId);
		if (thing == null) return;
		int cost = world.repairCost(thing);
		if (cost > h.moneyGame) {
			server.log("repair refused: " + p.thingId);
		} else {
			h.moneyGame -= cost;
			thing.durabilityCurrent = world.thingTypes[thing.typeId].durabilityMax;
		}
		send(statusBar(h));
	}

	// the client sends every worn thing's id; only the hero's own things are kept
	private void onPacketThingsWeared(PacketThingsWeared p) {
		if (account == null || p.weared == null) return;
		Hero h = account.hero;
		List<long> worn = world.wornOf(h);
		worn.Clear();
		worn.AddRange(p.weared.Where(id => world.findThing(h, id) != null).Distinct());
		send(characterInfo(account));
	}

	private void onPacketCharacterOtherRequest(PacketCharacterOtherRequest p) {
		Hero o = world.hero(p.id);
		if (o == null) return;
		Dictionary<string, ColoredLabel> weared = new Dictionary<string, ColoredLabel>();
		foreach (long id in world.wornOf(o)) {
			PacketThingType t = world.thingTypes[world.findThing(o, id).typeId];
			string slot = World.slotNames[(PacketThingType.UsesType) t.usesType];
			while (weared.ContainsKey(slot)) slot += " ";
			weared[slot] = new ColoredLabel { color = t.color, text = t.name };
		}
		PacketCharacterOther other = new PacketCharacterOther { userId = o.id, name = o.name, race = o.race, level = o.level, ration = world.ratio(o), reputation = world.reputation(o),
			weared = weared, voitesP = world.votesFor(o, PacketVote.Vote.GOOD), voitesM = world.votesFor(o, PacketVote.Vote.BAD), fightMonsterW = o.fights[0], fightMonsterF = o.fights[1],
			fightPlayerW = o.fights[2], fightPlayerF = o.fights[3], clanName = "", clanStatus = "" };
		clanView(other);
		send(other);
	}
}
