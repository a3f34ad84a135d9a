// Stand-in for the game server's fight requests: attack a monster, duels, blows, shield, potions, the end, current fights, join, resume.
using System.Collections.Generic;
using System.Linq;
using System.Threading;

public partial class Session {
	private Fighter fighter;
	private System.Threading.Timer duelTimer;

	private Fight myFight { get { return fighter != null && fighter.alive ? world.fights.FirstOrDefault(f => !f.over && f.all.Contains(fighter)) : null; } }

	// the checks the client makes before a fight, made again here: why the hero may not fight, or null
	private string refusal(Hero h) {
		string why = world.fightOf(h) != null ? "You are in a fight already." : world.health(h) <= 5 ? "Your wounds are too grave to fight." : world.endurance(h) <= 0 ? "You have no endurance left." : null;
		if (why != null) {
			server.log("fight refused for " + h.name);
			send(statusBar(h));
		}
		return why;
	}

	private bool canFight(Hero h) { return refusal(h) == null; }

	// a refused request's reason, in a box
	private void refuse(string why) {
		send(new PacketMsgBox { text = why, buttonsIds = new[] { 1 }, buttonsLabels = new[] { Localization.Get("ok") } });
	}

	private void onPacketAttackMonster(PacketAttackMonster p) {
		if (account == null) return;
		Hero h = account.hero;
		Monster m = world.monsters.FirstOrDefault(x => x.id == p.monsterId && x.locationId == p.locationId);
		string why = m == null || h.locationId != p.locationId ? "The monster is not here." : refusal(h);
		if (why != null) {
			refuse(why);
			return;
		}
		Fight f = world.newFight(p.locationId, false, true);
		f.right.Add(world.monsterFighter(m));
		enterFight(f, f.left);
	}

	public void enterFight(Fight f, List<Fighter> side) {
		Hero h = account.hero;
		world.spendEndurance(h);
		fighter = world.heroFighter(h, this);
		world.healing.Remove(h.id);
		side.Add(fighter);
		server.log(h.name + " enters fight " + f.id);
		sendFightStart(f);
	}

	// the order the client needs: blows, "Fight", left hero, belt, combo history, right hero, state
	private void sendFightStart(Fight f) {
		Hero h = account.hero;
		send(new PacketSuperBlowsList { blows = world.blows(h) });
		send(new PacketInitOk { path = "Fight" });
		send(new PacketFightHeroL { data = heroData(fighter, true) });
		send(new PacketFightPots { pots = world.pots(h).Select((t, i) => new PacketFightPotData { thingId = t.thingId, pos = i, imageName = "pot-health", count = t.value,
			name = world.thingTypes[t.typeId].name, description = world.thingTypes[t.typeId].description, properties = "+" + potHeal(t) + " hits" }).ToList() });
		send(new PacketFightSBlows { used = fighter.usedCombos.ToList(), history = fighter.history.ToList() });
		Fighter o = f.opponent(fighter);
		send(new PacketFightHeroR { data = o == null ? null : heroData(o, false) });
		sendState();
	}

	private PacketFightHeroData heroData(Fighter f, bool left) {
		return new PacketFightHeroData { id = f.imageId, name = f.name, health = f.health, healthMax = f.healthMax, level = f.level, left = left, shield = f.shield, armour = world.armour(f.hero) };
	}

	private int potHeal(PacketThing t) {
		return 10 + 5 * world.thingTypes[t.typeId].level;
	}

	private void sendState() {
		send(new PacketFightState { active = true, usePots = !fighter.potDrunk && world.pots(account.hero).Count > 0, shieldState = fighter.shield, shieldCount = fighter.shieldCount });
	}

	private void onPacketFightAction(PacketFightAction p) {
		Fight f = myFight;
		Fighter o = f == null ? null : f.opponent(fighter);
		if (o == null || p.blowId < 1 || p.blowId > 3) return;
		fighter.potDrunk = false;
		fighter.history.Add(p.blowId);
		int combo = world.combo(fighter);
		int damage = fighter.damage, aim = 0;
		if (combo >= 0) {
			fighter.usedCombos.Add(combo + 2);
			fighter.history.Clear();
			damage *= 2;
		} else if (world.dice.Next(1, 4) == p.blowId) {
			aim = 5;
			damage /= 2;
		}
		hit(fighter, o, damage);
		blowShown(o, new PacketFightBlow { directionLeft = false, id = combo >= 0 ? 4 : p.blowId, historyId = System.Math.Max(0, fighter.history.Count - 1), health = fighter.health, healthMax = fighter.healthMax,
			aimAction = o.alive ? aim : 8, aimShield = o.shield, aimHealth = o.health, aimHealthMax = o.healthMax },
			new PacketFightEffects { left = false, effects = new List<PacketFightEffectData>(), hits = o.health, hitsMax = o.healthMax });
		if (!o.alive) {
			if (o.session != null) o.session.killed(f);
			if (f.over) return;
			Fighter next = f.opponent(fighter);
			if (next == null) {
				finish(f, f.side(fighter));
				return;
			}
			send(new PacketFightHeroR { data = heroData(next, false) });
			sendState();
			return;
		}
		// the opponent answers; a raised shield takes half and uses one charge
		int back = o.damage, guard = 0;
		if (fighter.shield) {
			back /= 2;
			guard = 5;
			if (--fighter.shieldCount == 0) fighter.shield = false;
		}
		hit(o, fighter, back);
		blowShown(o, new PacketFightBlow { directionLeft = true, id = world.dice.Next(1, 4), historyId = -1, health = o.health, healthMax = o.healthMax,
			aimAction = fighter.alive ? guard : 8, aimShield = fighter.shield, aimHealth = fighter.health, aimHealthMax = fighter.healthMax },
			new PacketFightEffects { left = true, effects = new List<PacketFightEffectData>(), hits = fighter.health, hitsMax = fighter.healthMax });
		if (!fighter.alive) killed(f);
		else {
			sendState();
			if (o.session != null) o.session.sendState();
		}
	}

	// a blow and its effects; a player fighting back sees them from his side
	private void blowShown(Fighter o, PacketFightBlow b, PacketFightEffects e) {
		send(b);
		send(e);
		if (o.session == null) return;
		b.directionLeft = !b.directionLeft;
		b.historyId = -1;
		e.left = !e.left;
		o.session.send(b);
		o.session.send(e);
	}

	private void hit(Fighter by, Fighter aim, int damage) {
		damage = System.Math.Min(damage, aim.health);
		aim.health -= damage;
		by.hits += damage;
		if (aim.session != null) aim.hero.health = aim.health;
	}

	// the hero falls: things wear down; while the side fights on, the hero may only leave
	private void killed(Fight f) {
		world.wearDown(account.hero);
		send(new PacketFightKilled());
		if (f.side(fighter).Any(x => x.alive)) send(new PacketFightLeaveButton());
		else finish(f, f.other(fighter));
	}

	// the client's InFight ends only with this answer
	// a hero who came back from another session leaves the fight it left running (the client's fight-not-allowed box)
	private void onPacketFightLeave(PacketFightLeave p) {
		if (fighter == null && account != null) fighter = world.fightOf(account.hero)?.all.First(x => x.hero == account.hero && x.session != null && x.alive);
		Fight f = fighter == null ? null : world.fights.FirstOrDefault(x => !x.over && x.all.Contains(fighter));
		if (f != null) {
			f.side(fighter).Remove(fighter);
			server.log(fighter.name + " leaves fight " + f.id);
			world.healing[fighter.hero.id] = World.now();
			fighter = null;
		}
		send(new PacketFightLeave(p.mode));
	}

	private void onPacketFightActionShield(PacketFightActionShield p) {
		if (myFight == null || p.shield && fighter.shieldCount <= 0) return;
		fighter.shield = p.shield;
		sendState();
	}

	private void onPacketFightActionPot(PacketFightActionPot p) {
		Hero h = account.hero;
		PacketThing pot = world.pots(h).FirstOrDefault(t => t.thingId == p.thingId);
		if (myFight == null || pot == null || fighter.potDrunk) return;
		int heal = System.Math.Min(potHeal(pot), fighter.healthMax - fighter.health);
		fighter.health += heal;
		h.health = fighter.health;
		fighter.potDrunk = true;
		if (--pot.value == 0) {
			world.thingsOf(h).Remove(pot);
			world.wornOf(h).Remove(pot.thingId);
		}
		send(new PacketFightActionPotDrink { left = true });
		send(new PacketFightPotUpdate { thingId = pot.thingId, val = pot.value });
		send(new PacketFightEffects { left = true, effects = new List<PacketFightEffectData> { new PacketFightEffectData(192, heal) }, hits = fighter.health, hitsMax = fighter.healthMax });
		sendState();
	}

	// the end for every hero of the fight: winners get money and experience by the beaten side's levels
	private void finish(Fight f, List<Fighter> winners) {
		f.over = true;
		world.fights.Remove(f);
		world.record(f, winners);
		List<Fighter> losers = winners == f.left ? f.right : f.left;
		foreach (Fighter x in f.all.Where(x => x.session != null && x.hero != null).ToList()) x.session.result(f, x, winners.Contains(x), losers);
	}

	private void result(Fight f, Fighter x, bool won, List<Fighter> losers) {
		Hero h = x.hero;
		int money = won ? 10 * losers.Sum(l => l.level) : 0, experience = won ? 15 * losers.Sum(l => l.level) : 0;
		List<Fighter> mine = f.side(x), theirs = f.other(x);
		send(new PacketFightFinish { winner = won });
		send(new PacketFightResult { isFirstWinner = won, left = mine.Select(m => resultItem(m, m == x, won ? experience : 0)).ToList(),
			right = theirs.Select(m => resultItem(m, false, 0)).ToList(), money = new[] { money % 100, money / 100 % 100, money / 10000, 0 },
			trophies = new List<string>(), trophiesId = new List<int>(), endurance = world.endurance(h), enduranceMax = World.ENDURANCE_MAX, enduranceTime = world.enduranceTime(h) });
		tournamentFightOver(f, h, won);
		world.healing[h.id] = World.now();
		int levels = world.reward(h, money, experience);
		if (won) foreach (Fighter l in losers.Where(l => l.monster != null)) questsAfterKill(l.monster.id);
		rewarded(levels);
		fighter = null;
	}

	private PacketFightResultItem resultItem(Fighter f, bool self, int experience) {
		return new PacketFightResultItem { userId = f.id, name = f.name, race = f.race, profitHits = f.hits, experience = experience,
			vote = self ? PacketVote.Vote.SELF : f.hero == null ? PacketVote.Vote.DISABLE : world.votes.GetValueOrDefault((account.hero.id, f.id), PacketVote.Vote.NONE),
			leaved = !f.alive && f.hero != null };
	}

	// a like or dislike for another hero (NONE takes it back); it counts in the hero's votes and reputation
	private void onPacketVote(PacketVote p) {
		if (account == null || world.hero(p.userId) == null || p.userId == account.hero.id) return;
		world.votes[(account.hero.id, p.userId)] = (PacketVote.Vote) p.vote;
		server.log(account.hero.name + " votes " + (PacketVote.Vote) p.vote + " for " + p.userId);
		foreach (Session s in online(p.userId)) s.send(characterInfo(s.account));
	}

	// health that came back with time goes to the status bar at the next ping
	private void healthBack() {
		lock (world) {
			if (account == null) return;
			int was = account.hero.health;
			if (world.health(account.hero) != was) send(statusBar(account.hero));
		}
	}

	private void onPacketFightResultOk(PacketFightResultOk p) {
		if (account != null) send(statusBar(account.hero));
	}

	// duels: after a short wait the world's nearest-level hero not fighting nor online comes as a bot; without one the wait goes on
	private void onPacketDuelsStartPublic(PacketDuelsStartPublic p) { duel(true); }

	private void onPacketDuelsStartPrivate(PacketDuelsStartPrivate p) { duel(false); }

	private void duel(bool open) {
		if (account == null) return;
		string why = refusal(account.hero);
		if (why != null) {
			refuse(why);
			return;
		}
		duelTimer?.Dispose();
		duelTimer = new System.Threading.Timer(_ => {
			lock (world) {
				if (duelTimer == null || account == null) return;
				Hero h = account.hero;
				Hero bot = world.accounts.Select(a => a.hero).Where(b => b != h && world.fightOf(b) == null && !online(b.id).Any()).OrderBy(b => System.Math.Abs(b.level - h.level)).FirstOrDefault();
				if (bot == null) return;
				duelTimer.Dispose();
				duelTimer = null;
				Fight f = world.newFight(h.locationId, true, open);
				Fighter b = world.heroFighter(bot, null);
				b.health = b.healthMax;
				f.right.Add(b);
				enterFight(f, f.left);
			}
		}, null, world.duelWaitMs, world.duelWaitMs);
	}

	// answered unless the duel has begun
	private void onPacketDuelsCancelRequest(PacketDuelsCancelRequest p) {
		if (myFight != null) return;
		duelTimer?.Dispose();
		duelTimer = null;
		send(new PacketDuelsCancelResponse());
	}

	// current fights: the running hunts or duels anyone may watch
	private void onPacketFightListRequest(PacketFightListRequest p) {
		send(new PacketFightList { duel = p.duel, items = world.fights.Where(f => !f.over && f.duel == p.duel && f.left.Count > 0 && f.right.Count > 0).Select(fightItem).ToList() });
	}

	private static PacketFightListItem fightItem(Fight f) {
		return new PacketFightListItem { fightId = f.id, raceLeft = f.left[0].race, heroLeftName = f.left[0].name, color = f.open ? "FFFFFF" : "F2CE3D",
			raceRight = f.right[0].race, heroRightName = f.right[0].name };
	}

	// id 0: the fight the hero is in (the team list during a fight)
	private void onPacketFightDetailingRequest(PacketFightDetailingRequest p) {
		if (p.type == (int) PacketFightDetailingRequest.Type.LAND) { landFightDetails(p.id); return; }
		Fight f = p.id == 0 ? myFight : world.fights.FirstOrDefault(x => x.id == p.id && !x.over);
		if (f == null) return;
		System.Func<List<Fighter>, List<PacketFightDetailingItem>> rows = s => s.Select(x => new PacketFightDetailingItem { name = x.name, race = x.race, hits = x.health }).ToList();
		send(new PacketFightDetailing { race1 = f.left.Count > 0 ? f.left[0].race : 0, items1 = rows(f.left), race2 = f.right.Count > 0 ? f.right[0].race : 0, items2 = rows(f.right),
			fightName = f.left.FirstOrDefault()?.name + " - " + f.right.FirstOrDefault()?.name });
	}

	// joining takes the heroes' side (against the monster, or the duel's first side) of an open fight still on
	private void onPacketFightJoin(PacketFightJoin p) {
		if (account == null) return;
		Fight f = world.fights.FirstOrDefault(x => x.id == p.fightId && !x.over && x.open);
		List<Fighter> side = f == null ? null : f.left.Any(x => x.hero != null) ? f.left : f.right;
		if (f == null || f.opponent(side[0]) == null || !canFight(account.hero)) {
			send(new PacketFightJoinError());
			return;
		}
		enterFight(f, side);
	}

	// back from a pause: the opponent and the state again
	private void onPacketFightAppResume(PacketFightAppResume p) {
		Fight f = myFight;
		if (f == null) return;
		Fighter o = f.opponent(fighter);
		send(new PacketFightHeroR { data = o == null ? null : heroData(o, false) });
		send(new PacketFightEffects { left = true, effects = new List<PacketFightEffectData>(), hits = fighter.health, hitsMax = fighter.healthMax });
		sendState();
	}
}
