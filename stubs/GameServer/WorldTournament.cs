// Stand-in for the game server's tournaments and glory: survival and wall-to-wall tournaments, who registered, tournament wins.
using System.Collections.Generic;
using System.Linq;

public class Tournament {
	public int id, moneyGame, moneyReal, capacity, levelStart, levelStop;
	public string name;
	public bool wallToWall, started;
	public long timeStart;
	public readonly List<Hero> players = new List<Hero>();
}

public partial class World {
	public readonly List<Tournament> tournaments = new List<Tournament>();
	// hero id -> tournament fights won
	public readonly Dictionary<long, int> glory = new Dictionary<long, int>();

	private void seedTournament() {
		// the farmstead's waits for more players; Olaf and Freya wait in the next two: one more player fills either
		tournament(4, "Farmstead survival", false, 30, 0, 4, 1, 10);
		tournament(1, "Village survival", false, 50, 0, 2, 1, 5);
		tournament(2, "Wall to wall", true, 0, 1, 2, 3, 10);
		tournament(3, "Veterans' survival", false, 200, 0, 8, 6, 15);
		Hero freya = find("freya")?.hero, olaf = find("olaf")?.hero;
		if (freya != null) { glory[freya.id] = 3; tournaments[2].players.Add(freya); }
		if (olaf != null) { glory[olaf.id] = 5; tournaments[1].players.Add(olaf); }
	}

	private void tournament(int id, string name, bool wallToWall, int moneyGame, int moneyReal, int capacity, int levelStart, int levelStop) {
		tournaments.Add(new Tournament { id = id, name = name, wallToWall = wallToWall, moneyGame = moneyGame, moneyReal = moneyReal, capacity = capacity,
			levelStart = levelStart, levelStop = levelStop, timeStart = now() + 3600000L });
	}

	public Tournament tournamentOf(Hero h) {
		return tournaments.FirstOrDefault(t => !t.started && t.players.Contains(h));
	}

	// wall to wall: race 1 on the left, race 2 on the right; survival: everyone on the left
	public PacketTournamentStateItem tournamentItem(Tournament t, Hero viewer) {
		System.Func<Hero, PacketTournamentPlayer> player = h => new PacketTournamentPlayer { userId = h.id, name = h.name, race = h.race, level = h.level };
		return new PacketTournamentStateItem { id = t.id, name = t.name, moneyGame = t.moneyGame, moneyReal = t.moneyReal, capacity = t.capacity, timeStart = t.timeStart,
			levelStart = t.levelStart, levelStop = t.levelStop, isRegistered = t.players.Contains(viewer), isCurrent = t.started, race = t.wallToWall,
			playersL = t.players.Where(h => !t.wallToWall || h.race != 2).Select(player).ToList(),
			playersR = t.players.Where(h => t.wallToWall && h.race == 2).Select(player).ToList() };
	}
}
