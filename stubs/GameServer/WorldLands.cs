// Stand-in for the game server's lands: each capturable location's owner clan, phase, registrations and fights.
using System.Collections.Generic;
using System.Linq;

public class Land {
	public int loc, owner, attacker, day;
	public PacketLand.State state;
	public long phaseEnds, fightId;
	public readonly List<long> qualification = new List<long>(), defend = new List<long>(), attack = new List<long>();
}

public partial class World {
	public const long LAND_PHASE_MS = 3600000L;
	// no clan owns a land yet: the Swamp takes qualification registrations, the Cemetery's comes later
	public readonly Dictionary<int, Land> lands = new Dictionary<int, Land> {
		[11] = new Land { loc = 11, day = 3, state = PacketLand.State.QUALIFICATION_REG, phaseEnds = now() + LAND_PHASE_MS },
		[12] = new Land { loc = 12, day = 5, state = PacketLand.State.INFO, phaseEnds = now() + LAND_PHASE_MS },
	};
	// the clans whose lands moved on, to be told (GameServer.landsMoved)
	public readonly HashSet<int> landClans = new HashSet<int>();
	// the capturable locations' awards (bronze): hero, clan
	public static readonly Dictionary<int, int[]> landAwards = new Dictionary<int, int[]> { [11] = new[] { 500, 5000 }, [12] = new[] { 800, 8000 } };

	// the phases move on when their time is over: registration -> qualification fight -> capture wait -> capture registration -> capture fight -> info
	public Land land(int loc) {
		Land l;
		if (!lands.TryGetValue(loc, out l)) return null;
		while (l.phaseEnds <= now()) {
			l.phaseEnds += LAND_PHASE_MS;
			landClans.UnionWith(new[] { l.owner, l.attacker });
			switch (l.state) {
				case PacketLand.State.INFO: l.state = PacketLand.State.QUALIFICATION_REG; break;
				case PacketLand.State.QUALIFICATION_REG:
					l.state = l.qualification.Count > 0 ? PacketLand.State.QUALIFICATION : PacketLand.State.INFO;
					l.fightId = l.qualification.Count > 0 ? nextId++ : 0;
					break;
				case PacketLand.State.QUALIFICATION:
					Clan first = l.qualification.Select(id => clanOf(id)).FirstOrDefault(c => c != null);
					l.attacker = first == null ? 0 : first.id;
					l.state = first == null ? PacketLand.State.INFO : PacketLand.State.CAPTURE_WAIT;
					l.qualification.Clear();
					break;
				case PacketLand.State.CAPTURE_WAIT: l.state = PacketLand.State.CAPTURE_REG; break;
				case PacketLand.State.CAPTURE_REG: l.state = PacketLand.State.CAPTURE; l.fightId = nextId++; break;
				default:
					if (l.attack.Count > l.defend.Count) l.owner = l.attacker;
					l.state = PacketLand.State.INFO;
					l.attacker = 0; l.fightId = 0;
					l.attack.Clear(); l.defend.Clear();
					break;
			}
			landClans.Add(l.attacker);
		}
		return l;
	}
}
