// Stand-in for the game server's clan requests: create, leave, ranks, invitations, treasury, totem, other clans, ambushes.
using System.Collections.Generic;
using System.Linq;

public partial class Session {
	private System.Threading.Timer ambushTimer;

	private Clan myClan { get { return account == null ? null : world.clanOf(account.hero.id); } }

	// the clan rules, and for a member the clan itself
	private void clanHub() {
		Hero h = account.hero;
		Clan c = myClan;
		send(new PacketClanData { createLevel = World.CLAN_CREATE_LEVEL, joinLevel = World.CLAN_JOIN_LEVEL, createCost = World.CLAN_CREATE_COST,
			canCreate = c == null && h.level >= World.CLAN_CREATE_LEVEL, canJoin = c == null && h.level >= World.CLAN_JOIN_LEVEL });
		if (c != null) sendClan(c);
		else foreach (Clan inviting in world.clans.Where(x => x.invited.Contains(h.id))) sendClanInvitation(inviting);
	}

	private void sendClan(Clan c) {
		foreach (int t in world.totemTypes) send(world.thingTypes[t]);
		send(new PacketClanTotem { types = world.totemTypes, ratio = world.totemRatio, totemCostGold = world.totemCost, totemFeeGold = world.totemFee });
		send(clanPacket(c, account.hero.id));
		send(new PacketClanUserList { list = clanUsers(c) });
		send(landOwnList(c));
	}

	private PacketClan clanPacket(Clan c, long heroId) {
		long leave;
		c.leaving.TryGetValue(heroId, out leave);
		return new PacketClan { id = c.id, name = c.name, race = c.race, ratio = c.ratio, purse = c.purse, totem = c.totem, userTotem = c.totem,
			place = world.clans.IndexOf(c) + 1, status = c.status[heroId], maxMastersCount = World.CLAN_MAX_MASTERS, leaveTime = leave,
			rent = c.totem == 0 ? 0 : world.totemFee[c.totem - 1] };
	}

	private List<PacketClanUser> clanUsers(Clan c) {
		return c.members.Select((id, i) => {
			Hero m = world.hero(id);
			return new PacketClanUser { id = id, name = m.name, level = m.level, experience = m.experience, status = c.status[id], place = i + 1,
				online = online(id).Any() };
		}).ToList();
	}

	private void toClan(Clan c, Packet p) {
		foreach (long id in c.members) foreach (Session s in online(id)) s.send(p);
	}

	private void onPacketClanCreate(PacketClanCreate p) {
		if (account == null) return;
		Hero h = account.hero;
		string error = null;
		if (myClan != null) error = "You are already in a clan";
		else if (h.level < World.CLAN_CREATE_LEVEL) error = "A clan needs level " + World.CLAN_CREATE_LEVEL;
		else if (h.moneyReal < World.CLAN_CREATE_COST) error = "Not enough platinum";
		else if (p.name == null || !System.Text.RegularExpressions.Regex.IsMatch(p.name, World.CLAN_NAME)) error = "Wrong clan name";
		else if (world.clans.Any(c => c.name.ToLowerInvariant() == p.name.ToLowerInvariant())) error = "The name is taken";
		if (error != null) {
			send(new PacketClanCreateResult { error = error });
			return;
		}
		h.moneyReal -= World.CLAN_CREATE_COST;
		Clan clan = world.newClan(p.name, h);
		send(statusBar(h));
		sendClan(clan);
		send(new PacketClanCreateResult { clanId = clan.id });
	}

	// leaving takes a day; until then the member can come back
	private void onPacketClanLeave(PacketClanLeave p) {
		Clan c = myClan;
		if (c == null) return;
		if (p.cancel) c.leaving.Remove(account.hero.id);
		else c.leaving[account.hero.id] = World.now() + World.CLAN_LEAVE_DELAY;
		send(clanPacket(c, account.hero.id));
	}

	private void onPacketClanAssign(PacketClanAssign p) {
		Clan c = myClan;
		PacketClanUser.Status st;
		if (c == null || c.status[account.hero.id] != PacketClanUser.Status.HEAD || !c.status.TryGetValue(p.userId, out st) || st == PacketClanUser.Status.HEAD) return;
		switch ((PacketClanAssign.AssignType) p.assignType) {
			case PacketClanAssign.AssignType.SET_MASTER:
				if (c.status.Values.Count(s => s == PacketClanUser.Status.MASTER) >= World.CLAN_MAX_MASTERS) return;
				c.status[p.userId] = PacketClanUser.Status.MASTER;
				toClan(c, new PacketClanChange { type = PacketClanChange.Type.STATUS_MASTER, userId = p.userId });
				break;
			case PacketClanAssign.AssignType.UNSET_MASTER:
				c.status[p.userId] = PacketClanUser.Status.MEMBER;
				toClan(c, new PacketClanChange { type = PacketClanChange.Type.STATUS_MEMBER, userId = p.userId });
				break;
			case PacketClanAssign.AssignType.REMOVE:
				toClan(c, new PacketClanChange { type = PacketClanChange.Type.REMOVE, userId = p.userId });
				world.leave(c, p.userId);
				foreach (Session s in online(p.userId)) {
					s.send(new PacketClan());
					s.clanHub();
				}
				break;
		}
	}

	// the head or a foreman invites a friend who is in no clan; the invited joins by asking for the same clan's invitation back
	private void onPacketClanInvite(PacketClanInvite p) {
		Clan c = myClan;
		Hero other = world.hero(p.userId);
		if (c == null || other == null || c.status[account.hero.id] == PacketClanUser.Status.MEMBER) return;
		if (p.cancel) c.invited.Remove(p.userId);
		else if (world.clanOf(p.userId) == null && other.level >= World.CLAN_JOIN_LEVEL && world.friendsOf(account.hero.id).Contains(p.userId)) {
			c.invited.Add(p.userId);
			foreach (Session s in online(p.userId)) s.sendClanInvitation(c);
		}
	}

	private void sendClanInvitation(Clan c) {
		send(new PacketMsgBox { id = World.CLAN_INVITE_BOX, text = "The clan " + c.name + " invites you to join it.", buttonsIds = new[] { 1, 0 }, buttonsLabels = new[] { "Join", "Decline" } });
	}

	// the invited player's answer to the invitation box (PacketMsgBoxAction with CLAN_INVITE_BOX): join or decline
	public void clanInviteAnswer(int buttonId) {
		Clan c = account == null ? null : world.clans.FirstOrDefault(x => x.invited.Contains(account.hero.id));
		if (c == null || myClan != null) return;
		if (buttonId != 1) {
			c.invited.Remove(account.hero.id);
			return;
		}
		world.join(c, account.hero.id);
		PacketClanUser user = clanUsers(c).Last();
		toClan(c, new PacketClanChange { type = PacketClanChange.Type.ADD, userId = user.id, user = user });
		clanHub();
	}

	private void onPacketClanPursePay(PacketClanPursePay p) {
		Clan c = myClan;
		int sum = FormatUtils.fromGold(p.gold);
		if (c == null || p.gold <= 0 || account.hero.moneyGame < sum) return;
		account.hero.moneyGame -= sum;
		c.purse += sum;
		send(statusBar(account.hero));
		toClan(c, new PacketClanChange { type = PacketClanChange.Type.CLAN_PURSE, param = c.purse });
	}

	private void onPacketClanTotemBuy(PacketClanTotemBuy p) {
		Clan c = myClan;
		if (c == null || c.status[account.hero.id] != PacketClanUser.Status.HEAD || c.totem >= world.totemTypes.Length || c.purse < world.totemCost[c.totem]) return;
		c.purse -= world.totemCost[c.totem];
		c.ratio += world.totemRatio[c.totem];
		c.totem++;
		send(new PacketClanTotem { types = world.totemTypes, ratio = world.totemRatio, totemCostGold = world.totemCost, totemFeeGold = world.totemFee });
		toClan(c, new PacketClanChange { type = PacketClanChange.Type.CLAN_TOTEM, param = c.totem });
		toClan(c, new PacketClanChange { type = PacketClanChange.Type.CLAN_PURSE, param = c.purse });
		toClan(c, new PacketClanChange { type = PacketClanChange.Type.CLAN_RATIO, param = c.ratio });
	}

	private void onPacketClanInfoRequest(PacketClanInfoRequest p) {
		Clan c = world.clan(p.clanId);
		if (c == null) return;
		send(new PacketClanInfo { id = c.id, name = c.name, race = c.race, ratio = c.ratio, totem = c.totem, place = world.clans.IndexOf(c) + 1, list = clanUsers(c) });
	}

	// the clans' rating, best first; "own" starts at the page of the player's clan
	private void onPacketClanListRequest(PacketClanListRequest p) {
		List<Clan> top = world.clans.OrderByDescending(c => c.ratio).ThenBy(c => c.id).ToList();
		int first = p.first, count = System.Math.Max(1, p.count);
		if (p.own && myClan != null) first = top.IndexOf(myClan) / count * count;
		send(new PacketTop { first = first, size = top.Count, list = top.Skip(first).Take(count)
			.Select(c => new PacketRatingListItem { userId = c.id, name = c.name, race = c.race, value = c.ratio }).ToList() });
	}

	// what another player's character screen shows of clans: the clan, and for the viewer invite, cancel or remove
	public void clanView(PacketCharacterOther o) {
		Clan theirs = world.clanOf(o.userId), mine = myClan;
		if (theirs != null) {
			o.clanId = theirs.id;
			o.clanName = theirs.name;
			o.clanStatus = new[] { "", "Head of the clan", "Foreman", "Member" }[(int) theirs.status[o.userId]];
		}
		bool leader = mine != null && mine.status[account.hero.id] != PacketClanUser.Status.MEMBER;
		o.canClanKick = mine != null && theirs == mine && mine.status[account.hero.id] == PacketClanUser.Status.HEAD && o.userId != account.hero.id;
		o.cancelInvite = leader && mine.invited.Contains(o.userId);
		o.invite = leader && theirs == null && !o.cancelInvite;
	}

	private void onPacketClanFightsRequest(PacketClanFightsRequest p) {
		Clan c = myClan;
		if (c == null) return;
		send(new PacketClanUserList { list = clanUsers(c) });
		send(new PacketClanFights { list = world.fights.Where(f => !f.over && f.left.Count > 0 && f.right.Count > 0 && f.all.Any(x => x.hero != null && c.members.Contains(x.hero.id)))
			.Select(fightItem).ToList(), robbery = !world.ambushing.Contains(account.hero.id) });
	}

	// a place where a member of the hero's clan lies in ambush
	private bool robberyAt(int locationId) {
		Clan c = myClan;
		return c != null && world.ambushing.Any(id => c.members.Contains(id) && world.hero(id).locationId == locationId);
	}

	// a hero of no or another clan coming where a clan lies in ambush is caught: both fight, or the ambush ends where he can't
	private void caught() {
		Hero h = account.hero;
		Clan mine = myClan;
		Session robber = world.ambushing.Where(id => world.hero(id).locationId == h.locationId && world.clanOf(id) != mine).SelectMany(online).FirstOrDefault();
		if (robber == null) return;
		world.ambushing.Remove(robber.account.hero.id);
		robber.ambushTimer?.Dispose();
		if (!canFight(h)) {
			robber.send(new PacketClanRobberyCancel { state = PacketClanRobberyCancel.State.OPPONENT_FLED });
			return;
		}
		Fight f = world.newFight(h.locationId, true, false);
		robber.enterFight(f, f.left);
		enterFight(f, f.right);
		robber.send(new PacketFightHeroR { data = heroData(fighter, false) });
	}

	// an ambush waits for a victim; with nobody coming the server calls it off
	private void onPacketClanRobberyStart(PacketClanRobberyStart p) {
		if (myClan == null) return;
		long id = account.hero.id;
		world.ambushing.Add(id);
		ambushTimer?.Dispose();
		System.Threading.Timer t = null;
		t = ambushTimer = new System.Threading.Timer(_ => {
			lock (world) {
				if (ambushTimer == t && world.ambushing.Remove(id)) send(new PacketClanRobberyCancel { state = PacketClanRobberyCancel.State.NO_OPPONENTS });
			}
		}, null, World.ROBBERY_WAIT_MS, System.Threading.Timeout.Infinite);
	}

	private void onPacketClanRobberyCancel(PacketClanRobberyCancel p) {
		if (account != null) world.ambushing.Remove(account.hero.id);
		ambushTimer?.Dispose();
	}
}
