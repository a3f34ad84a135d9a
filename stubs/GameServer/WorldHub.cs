// Stand-in for the game server's hub rules: more places, quest goals and rewards, compass paths, daily bonus, healers, level ups.
using System;
using System.Collections.Generic;
using System.Linq;

public class QuestGoal {
	public enum Kind { KILL, REACH, WAIT }
	public Kind kind;
	public int locationId, seconds, money, experience, next = -1;
	public string monster;
	public bool onArrival;
}

// What the hub keeps per hero beside Hero: started times, finished quests, the daily bonus, read announcements.
public class HubState {
	public readonly Dictionary<int, long> started = new Dictionary<int, long>();
	public readonly HashSet<int> done = new HashSet<int>();
	public int bonusDay;
	// a hero's first daily bonus is the one of the day after its first login
	public DateTime bonusTaken = DateTime.UtcNow;
	public string announcementRead;
}

public partial class World {
	public const int HEAL_BOX = 50;
	public readonly Dictionary<int, QuestGoal> goals = new Dictionary<int, QuestGoal>();
	public readonly Dictionary<long, HubState> hubs = new Dictionary<long, HubState>();
	public readonly HashSet<int> notifyPlaces = new HashSet<int>();
	// place id -> the healer's price (bronze) for full health
	public readonly Dictionary<int, int> healers = new Dictionary<int, int>();
	public readonly List<BonusDailyRewardItem> bonusDays = new List<BonusDailyRewardItem>();
	public string announcement;

	private void seedHub() {
		place(13, "Crossroads", "crossroads1", 16, 2, false, 10, 14);
		place(14, "Old castle", "castle1", 19, 4, false, 13);
		places[10].transitions = places[10].transitions.Concat(new[] { 13 }).ToArray();
		notifyPlaces.Add(14);
		healers[11] = 20;
		monster("Highwayman", 2, 13, 13);
		monster("Goblin", 3, 16, 13);
		monster("Zombie", 6, 12, 12);
		monster("Dark knight", 5, 15, 14);
		goal(201, QuestGoal.Kind.KILL, 1, 20, 30, monster: "Training dummy");
		goal(202, QuestGoal.Kind.KILL, 10, 30, 60, monster: "Rat", next: 203);
		quest(203, "Road to the crossroads", "Find the crossroads east of the farmstead", 10);
		goal(203, QuestGoal.Kind.REACH, 13, 40, 80, next: 204);
		quest(204, "Night watch", "Keep watch over the barn for a while", 10);
		goal(204, QuestGoal.Kind.WAIT, 10, 50, 100, seconds: 2);
		quest(205, "Ambush", "Highwaymen block the road: beat one", 13);
		goal(205, QuestGoal.Kind.KILL, 13, 60, 120, monster: "Highwayman");
		goals[205].onArrival = true;
		foreach (PacketQuest q in quests.Values) {
			q.startDeny = true;
			q.captionStarted = "Quest taken: " + q.caption;
			q.msgClose = "Reward for \"" + q.questName + "\" received";
			q.endMsg = true;
		}
		for (int d = 1; d <= 7; d++) bonusDays.Add(new BonusDailyRewardItem { dayNumber = d, money = 50 * d, experience = d % 2 == 0 ? 10 * d : 0, moneyReal = d == 7 ? 1 : 0 });
	}

	private void goal(int questId, QuestGoal.Kind kind, int locationId, int money, int experience, string monster = null, int seconds = 0, int next = -1) {
		goals[questId] = new QuestGoal { kind = kind, locationId = locationId, money = money, experience = experience, monster = monster, seconds = seconds, next = next };
	}

	public HubState hub(Hero h) {
		HubState s;
		if (!hubs.TryGetValue(h.id, out s)) hubs[h.id] = s = new HubState();
		return s;
	}

	// The compass of a quest: at the target, the goal (a monster, the quest giver); elsewhere, the next step of the shortest way there.
	public List<PacketCompassPointer> compass(int questId, Quest.State state) {
		List<PacketCompassPointer> items = new List<PacketCompassPointer>();
		QuestGoal g;
		if (!goals.TryGetValue(questId, out g) || state != Quest.State.STARTED && state != Quest.State.ENDED) return items;
		int target = state == Quest.State.ENDED ? quests[questId].locationId : g.locationId;
		if (state == Quest.State.ENDED) items.Add(new PacketCompassPointer { loc = target, type = PacketCompassPointer.Type.QUEST, id = questId });
		else if (g.kind == QuestGoal.Kind.KILL) {
			foreach (Monster m in monsters.Where(m => m.locationId == target && m.name == g.monster)) items.Add(new PacketCompassPointer { loc = target, type = PacketCompassPointer.Type.MOB, id = (int) m.id });
		}
		Dictionary<int, int> nextStep = new Dictionary<int, int> { { target, target } };
		Queue<int> todo = new Queue<int>(new[] { target });
		while (todo.Count > 0) {
			int to = todo.Dequeue();
			foreach (Place p in places.Values.Where(p => p.transitions.Contains(to) && !nextStep.ContainsKey(p.id))) {
				nextStep[p.id] = to;
				todo.Enqueue(p.id);
				items.Add(new PacketCompassPointer { loc = p.id, type = PacketCompassPointer.Type.LOCATION, id = to });
			}
		}
		return items;
	}

	// The day of the bonus due today (the day after the last one taken yesterday, else day 1), 0 when taken today.
	public int bonusDayFor(HubState s, DateTime today) {
		if (s.bonusTaken.Date >= today.Date) return 0;
		return s.bonusTaken.Date == today.Date.AddDays(-1) ? s.bonusDay % bonusDays.Count + 1 : 1;
	}

	// Experience and money; returns the levels gained.
	public int reward(Hero h, int money, int experience) {
		h.moneyGame += money;
		h.experience += experience;
		int levels = 0;
		while (h.experience >= experienceFor(h.level + 1)) {
			h.level++;
			levels++;
			h.health = h.healthMax;
		}
		return levels;
	}
}
