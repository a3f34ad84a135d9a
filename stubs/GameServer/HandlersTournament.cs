// Stand-in for the game server's tournament and rating requests: the list, register and unregister, the start, the tops.
using System.Collections.Generic;
using System.Linq;

public partial class Session {
	private void onPacketTournamentStateRequest(PacketTournamentStateRequest p) {
		if (account == null) return;
		Hero h = account.hero;
		send(new PacketTournamentState { items = world.tournaments.Where(t => t.wallToWall == (p.type == (int) ScreenTournamentRegistration.Mode.WALL_TO_WALL) && !t.started)
			.Select(t => world.tournamentItem(t, h)).ToArray() });
	}

	// getState: the tournament the hero is in; else register (paying the fee) or unregister (fee back)
	private void onPacketTournamentRegister(PacketTournamentRegister p) {
		if (account == null) return;
		Hero h = account.hero;
		Tournament t = p.getState ? world.tournamentOf(h) : world.tournaments.FirstOrDefault(x => x.id == p.id && !x.started);
		if (!p.getState && t != null) {
			bool isIn = t.players.Contains(h);
			string why = !p.state || isIn ? null : world.tournamentOf(h) != null ? "You are registered in another tournament." : h.level < t.levelStart || h.level > t.levelStop
				? "The tournament is for levels " + t.levelStart + " to " + t.levelStop + "." : t.players.Count >= t.capacity ? "The tournament is full."
				: refusal(h) ?? (world.pay(h, t.moneyReal, t.moneyGame) ? null : "You have not enough money.");
			if (p.state && !isIn && why == null) {
				t.players.Add(h);
			} else if (!p.state && isIn) {
				t.players.Remove(h);
				h.moneyGame += t.moneyGame;
				h.moneyReal += t.moneyReal;
			} else {
				server.log("tournament " + t.id + " refused for " + h.name);
				if (why != null) refuse(why);
			}
			send(statusBar(h));
		}
		bool registered = t != null && t.players.Contains(h);
		send(new PacketTournamentRegister { id = t == null ? p.id : t.id, state = registered, item = registered ? world.tournamentItem(t, h) : null });
		if (registered) startIfFull(t);
	}

	// a full tournament starts: each player online who can fight fights a bot player (of the other wall in wall to wall)
	private void startIfFull(Tournament t) {
		if (t.started || t.players.Count < t.capacity) return;
		t.started = true;
		server.log("tournament " + t.id + " starts");
		List<Session> online = server.snapshot().Where(s => s.account != null && t.players.Contains(s.account.hero)).ToList();
		foreach (Session s in online) {
			Hero h = s.account.hero;
			Hero bot = t.players.FirstOrDefault(b => b != h && online.All(o => o.account.hero != b) && (!t.wallToWall || b.race != h.race)) ?? t.players.FirstOrDefault(b => b != h && online.All(o => o.account.hero != b));
			if (bot == null || !s.canFight(h)) continue;
			Fight f = world.newFight(h.locationId, true, false);
			f.tournamentId = t.id;
			Fighter b = world.heroFighter(bot, null);
			b.health = b.healthMax;
			f.right.Add(b);
			s.enterFight(f, f.left);
		}
	}

	// a tournament fight over: its winner gains glory, the registration ends
	private void tournamentFightOver(Fight f, Hero h, bool won) {
		if (f.tournamentId == 0) return;
		if (won) world.glory[h.id] = world.glory.TryGetValue(h.id, out int g) ? g + 1 : 1;
		world.tournaments.FirstOrDefault(t => t.id == f.tournamentId)?.players.Remove(h);
		send(new PacketTournamentRegister { id = f.tournamentId, state = false });
	}

	// the rating: experience (or glory for the glory wall), one level or all, online only or all
	private void onPacketTopRequest(PacketTopRequest p) {
		HashSet<Hero> online = new HashSet<Hero>(server.snapshot().Where(s => s.account != null).Select(s => s.account.hero));
		List<PacketRatingListItem> top = world.accounts.Select(a => a.hero).Where(h => (p.level == 0 || h.level == p.level) && (!p.online || online.Contains(h)))
			.Select(h => new PacketRatingListItem { userId = h.id, name = h.name, race = h.race, value = p.tournament ? world.glory.GetValueOrDefault(h.id) : h.experience })
			.Where(r => !p.tournament || r.value > 0).OrderByDescending(r => r.value).ThenBy(r => r.userId).ToList();
		send(new PacketTop { first = p.first, size = top.Count, list = top.Skip(p.first).Take(System.Math.Max(1, p.count)).ToList() });
	}
}
