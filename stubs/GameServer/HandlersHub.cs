// Stand-in for the game server's hub requests: moves, notified places, quests and compass, quest checks, message box actions, the daily bonus.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Session {
	// After the hub's "Location": notified places, the compass of running quests, timers, the announcement, the day's bonus.
	private void hubEntered() {
		Hero h = account.hero;
		HubState s = world.hub(h);
		foreach (int id in world.notifyPlaces) send(new PacketLocationNotify(id));
		foreach (KeyValuePair<int, Quest.State> q in h.quests.ToList()) {
			if (q.Value == Quest.State.STARTED || q.Value == Quest.State.ENDED) send(new PacketCompassAll { questId = q.Key, items = world.compass(q.Key, q.Value) });
			if (q.Value == Quest.State.STARTED && world.goals.TryGetValue(q.Key, out QuestGoal g) && g.kind == QuestGoal.Kind.WAIT && !questTimer(q.Key, g)) setQuest(q.Key, Quest.State.ENDED);
		}
		if (world.announcement != null && s.announcementRead != world.announcement) {
			send(new PacketMsgBox { id = ScreenMsgBox.INIT_MESSAGE_ID, text = world.announcement, buttonsIds = new[] { 1 }, buttonsLabels = new[] { Localization.Get("ok") } });
		}
		int day = world.bonusDayFor(s, DateTime.UtcNow);
		if (day > 0) send(new PacketBonusDaily { day = day, items = world.bonusDays });
	}

	// After a move: quests reached, quests given on arrival, the healer's offer.
	private void entered() {
		if (account == null) return;
		Hero h = account.hero;
		foreach (KeyValuePair<int, QuestGoal> g in world.goals.Where(g => g.Value.locationId == h.locationId).ToList()) {
			Quest.State st;
			bool has = h.quests.TryGetValue(g.Key, out st);
			if (has && st == Quest.State.STARTED && g.Value.kind == QuestGoal.Kind.REACH) setQuest(g.Key, Quest.State.ENDED);
			if (!has && g.Value.onArrival && !world.hub(h).done.Contains(g.Key)) {
				send(world.quests[g.Key]);
				setQuest(g.Key, Quest.State.JUST_NOW);
			}
		}
		int price;
		if (world.healers.TryGetValue(h.locationId, out price) && h.health < h.healthMax) {
			send(new PacketMsgBox { id = World.HEAL_BOX, text = "The healer will treat your wounds for " + price + " bronze.",
				buttonsIds = new[] { 1, 0 }, buttonsLabels = new[] { "Heal", "No" }, block = true });
		}
	}

	// A flagged place: the move as any other, then the client's lock is lifted.
	private void onPacketLocationNotify(PacketLocationNotify p) {
		if (account == null) return;
		locationEnter(p.locationId);
		entered();
		send(new PacketUnlock());
	}

	private void onPacketQuestButtonPress(PacketQuestButtonPress p) {
		if (account == null) return;
		Hero h = account.hero;
		Quest.State st;
		if (!h.quests.TryGetValue(p.questId, out st)) return;
		QuestGoal g;
		world.goals.TryGetValue(p.questId, out g);
		if ((st == Quest.State.AVAILABLE || st == Quest.State.JUST_NOW) && p.buttonNumber == 0) {
			world.hub(h).started[p.questId] = World.now();
			setQuest(p.questId, Quest.State.STARTED);
			if (g != null && g.kind == QuestGoal.Kind.WAIT) questTimer(p.questId, g);
			if (g != null && g.kind == QuestGoal.Kind.REACH && g.locationId == h.locationId) setQuest(p.questId, Quest.State.ENDED);
		} else if (st == Quest.State.JUST_NOW) {
			setQuest(p.questId, Quest.State.AVAILABLE);
		} else if (st == Quest.State.ENDED && p.buttonNumber == 0) {
			finishQuest(p.questId, g);
		}
	}

	// The client's check after a PacketEvent: waiting quests whose time is up end, the others get a new timer.
	private void onPacketQuestsCheck(PacketQuestsCheck p) {
		if (account == null) return;
		foreach (KeyValuePair<int, Quest.State> q in account.hero.quests.Where(q => q.Value == Quest.State.STARTED).ToList()) {
			QuestGoal g;
			if (world.goals.TryGetValue(q.Key, out g) && g.kind == QuestGoal.Kind.WAIT) {
				if (!questTimer(q.Key, g)) setQuest(q.Key, Quest.State.ENDED);
			}
		}
	}

	// Sends the timer of a waiting quest; false when its time is up.
	private bool questTimer(int questId, QuestGoal g) {
		long started;
		world.hub(account.hero).started.TryGetValue(questId, out started);
		long left = started + g.seconds * 1000L - World.now();
		if (left <= 0) return false;
		send(new PacketEvent { secondInterval = (left + 999) / 1000 });
		return true;
	}

	// For the fight: a beaten monster ends the running quests that asked for it.
	public void questsAfterKill(long monsterId) {
		Monster m = world.monsters.FirstOrDefault(x => x.id == monsterId);
		if (m == null) return;
		foreach (KeyValuePair<int, Quest.State> q in account.hero.quests.Where(q => q.Value == Quest.State.STARTED).ToList()) {
			QuestGoal g;
			if (world.goals.TryGetValue(q.Key, out g) && g.kind == QuestGoal.Kind.KILL && g.monster == m.name && g.locationId == m.locationId) setQuest(q.Key, Quest.State.ENDED);
		}
	}

	private void setQuest(int questId, Quest.State state) {
		account.hero.quests[questId] = state;
		send(new PacketQuestState { questId = questId, state = state, lastAccess = World.now() });
		if (state != Quest.State.JUST_NOW) send(new PacketCompassAll { questId = questId, items = world.compass(questId, state) });
	}

	// An ENDED quest handed in: removed, rewarded, the next one offered.
	private void finishQuest(int questId, QuestGoal g) {
		Hero h = account.hero;
		HubState s = world.hub(h);
		setQuest(questId, Quest.State.REMOVED);
		h.quests.Remove(questId);
		s.done.Add(questId);
		if (g == null) return;
		rewarded(world.reward(h, g.money, g.experience));
		if (g.next >= 0 && !s.done.Contains(g.next) && !h.quests.ContainsKey(g.next)) {
			send(world.quests[g.next]);
			setQuest(g.next, Quest.State.AVAILABLE);
		}
	}

	private void rewarded(int levels) {
		Hero h = account.hero;
		send(statusBar(h));
		send(characterInfo(account));
		if (levels > 0) {
			send(new PacketSuperBlowsList { blows = world.blows(h) });
			send(new PacketMsgBox { id = ScreenMsgBox.NEW_LEVEL_ID, text = "You have reached level " + h.level + "!", buttonsIds = new[] { 1 }, buttonsLabels = new[] { Localization.Get("ok") } });
		}
	}

	private void onPacketMsgBoxAction(PacketMsgBoxAction p) {
		if (account == null) return;
		Hero h = account.hero;
		HubState s = world.hub(h);
		if (p.msgBoxId == ScreenMsgBox.SUBMIT_BONUS_DAILY) {
			int day = world.bonusDayFor(s, DateTime.UtcNow);
			if (day == 0) return;
			BonusDailyRewardItem item = world.bonusDays[day - 1];
			s.bonusDay = day;
			s.bonusTaken = DateTime.UtcNow;
			h.moneyReal += item.moneyReal;
			rewarded(world.reward(h, item.money, item.experience));
		} else if (p.msgBoxId == ScreenMsgBox.INIT_MESSAGE_ID) {
			s.announcementRead = world.announcement;
		} else if (p.msgBoxId == World.HEAL_BOX) {
			int price;
			if (p.buttonId == 1 && world.healers.TryGetValue(h.locationId, out price) && h.moneyGame >= price) {
				h.moneyGame -= price;
				h.health = h.healthMax;
				send(statusBar(h));
			}
			send(new PacketUnlock());
		} else if (p.msgBoxId == World.CLAN_INVITE_BOX) {
			clanInviteAnswer(p.buttonId);
		}
	}
}
