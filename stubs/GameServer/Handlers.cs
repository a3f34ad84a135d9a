// Stand-in for the game server's request handling: each client request answered from the world's state.
using System.Collections.Generic;
using System.Linq;
using System.Threading;

public partial class Session {
	private readonly HashSet<int> namesSent = new HashSet<int>();
	// the places this client was told its clan lies in ambush at
	private readonly HashSet<int> robberyShown = new HashSet<int>();
	private bool helloPending;
	private System.Threading.Timer helloTimer;

	private void handle(Packet p) {
		switch (p) {
			case PacketHello _: hello(); break;
			case PacketRevision r: revision(r.revision); break;
			case PacketStartNew sn: startNew(sn.characterId); break;
			case PacketStartLogin sl: login(sl.login, sl.password, false); break;
			case PacketLogin l: login(l.login, l.password, true); break;
			case PacketLocationEnter le: locationEnter(le.locationId); entered(); break;
			default: GetType().GetMethod("on" + p.GetType().Name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.Invoke(this, new object[] { p }); break;
		}
	}

	// A client with a saved account follows its hello with PacketStartLogin at once; a new player gets the select screen.
	private void hello() {
		helloPending = true;
		helloTimer = new System.Threading.Timer(_ => { lock (world) if (helloPending && account == null) newPlayer(new PacketInitOk { path = "Select" }); }, null, 300, Timeout.Infinite);
	}

	private void newPlayer(Packet last) {
		helloPending = false;
		send(new PacketInitConf { serverTime = World.now() });
		send(new PacketStartInit { race = world.defaultRace });
		sendPinState();
		send(last);
	}

	// The client's cache is at revision `rev`: a stale cache gets every cacheable packet, then the current revision.
	private void revision(long rev) {
		if (rev != world.revision) {
			foreach (Place pl in world.places.Values) send(locationName(pl));
			foreach (PacketThingType t in world.thingTypes.Values) send(t);
			foreach (PacketShop s in world.shops.Values) send(s);
			foreach (PacketQuest q in world.quests.Values) send(q);
		}
		cached = true;
		send(new PacketRevision(world.revision));
	}

	private void startNew(int characterId) {
		helloPending = false;
		account = world.newAccount(characterId);
		server.log("new account " + account.login + " hero " + account.hero.name);
		send(loginPacket(account, true));
		enterHub();
	}

	private void login(string login, string password, bool relogin) {
		helloPending = false;
		UserAccount a = world.find(login);
		if (a == null || a.password != password) {
			server.log("login refused: " + login);
			newPlayer(new PacketLoginError());
			return;
		}
		account = a;
		if (relogin) send(new PacketRelogin());
		send(loginPacket(a, false));
		enterHub(relogin);
	}

	private PacketLogin loginPacket(UserAccount a, bool init) {
		a.lastLogin = World.now();
		return new PacketLogin(a.hero.name, a.login, a.password, a.hero.level, init) { race = a.hero.race, lastLogin = a.lastLogin };
	}

	// The hub's order: conf, status, blows, names, transitions, monsters, shop, quests, show, "Location".
	// After a relogin the client's recreated state has lost its quests.
	private void enterHub(bool relogin = false) {
		Hero h = account.hero;
		namesSent.Clear();
		send(new PacketInitConf { id = h.id, name = h.name, race = h.race, characterId = h.characterId, serverTime = World.now(),
			enduranceTimeout = World.ENDURANCE_SECONDS, resourcesLevel = world.resourceLevel(account.login), fightNotAllowed = world.fightOf(h) != null });
		send(statusBar(h));
		send(new PacketSuperBlowsList { blows = world.blows(h) });
		sendPlace(h.locationId);
		if (!cached) {
			PacketShop shop;
			if (world.shops.TryGetValue(h.locationId, out shop)) {
				foreach (int t in shop.types) send(world.thingTypes[t]);
				send(shop);
			}
		}
		// the limited things in stock come apart from the shops' lists: the client then allows one buy of each
		foreach (KeyValuePair<(int, int), int> s in world.stock.Where(s => s.Value > 0)) {
			if (!cached) send(world.thingTypes[s.Key.Item2]);
			send(new PacketShopThingAdd { locationId = s.Key.Item1, typeId = s.Key.Item2 });
		}
		foreach (KeyValuePair<int, Quest.State> q in h.quests) {
			if (!cached || relogin) send(world.quests[q.Key]);
			send(new PacketQuestState { questId = q.Key, state = q.Value, lastAccess = World.now() });
		}
		sendCharacter(h);
		sendBank();
		send(new PacketLocationShow { locationId = h.locationId });
		send(new PacketInitOk { path = "Location" });
		accountHub();
		hubEntered();
		socialHub();
	}

	// What the client needs to show a location: its and its neighbours' names (again where the clan's ambush came or went), its transitions and monsters.
	private void sendPlace(int locationId) {
		Place pl = world.places[locationId];
		foreach (int id in new[] { locationId }.Concat(pl.transitions)) {
			bool robbery = robberyAt(id);
			if (!cached && namesSent.Add(id) || robbery != robberyShown.Contains(id)) send(locationName(world.places[id], robbery));
			if (robbery) robberyShown.Add(id); else robberyShown.Remove(id);
		}
		send(new PacketLocationTransitions { locationId = locationId, transitions = pl.transitions.ToList() });
		send(new PacketHunterMonsterList { locationId = locationId, items = world.monsters.Where(m => m.locationId == locationId)
			.Select(m => new PacketHunterBotItem { monsterId = m.id, level = m.level, name = m.name, imageId = m.imageId, locationId = locationId }).ToList() });
	}

	private void locationEnter(int locationId) {
		if (account == null) return;
		Hero h = account.hero;
		if (!world.canEnter(h, locationId)) {
			server.log("refused location " + locationId + " for " + h.name);
			return;
		}
		h.locationId = locationId;
		sendPlace(locationId);
		send(new PacketLocationLoaded { locationId = locationId });
		caught();
	}

	public PacketStatusBar statusBar(Hero h) {
		return new PacketStatusBar { level = h.level, health = world.health(h), healthMax = h.healthMax, experience = h.experience,
			experienceStart = World.experienceFor(h.level), experienceMax = World.experienceFor(h.level + 1),
			moneyGame = h.moneyGame, moneyReal = h.moneyReal, reputation = world.reputation(h), rank = world.rank(h).ToString(),
			glory = world.glory.GetValueOrDefault(h.id).ToString(), ratio = world.ratio(h) };
	}

	private static PacketLocationName locationName(Place pl, bool robbery = false) {
		return new PacketLocationName { locationId = pl.id, locationName = pl.name, imageName = pl.image, sceneId = pl.sceneId, minLevel = pl.minLevel, robbery = robbery,
			capture = World.landAwards.ContainsKey(pl.id), awardHero = World.landAwards.ContainsKey(pl.id) ? World.landAwards[pl.id][0] : 0,
			awardClan = World.landAwards.ContainsKey(pl.id) ? World.landAwards[pl.id][1] : 0 };
	}
}
