// Stand-in for the game server's social requests: chats, tavern, bans, mail, friends, ignore list, news and profile options.
using System.Collections.Generic;
using System.Linq;

public partial class Session {
	public int chatId = -1, chatRoom = -1;

	private Hero myHero { get { return account.hero; } }

	// the social part of entering the hub: friends, invitations, ignore list, bans (moderators), news, mail counts
	private void socialHub() {
		long id = myHero.id;
		send(new PacketFriendAdd { listUserId = world.friendsOf(id).ToList() });
		send(new PacketFriendInviteAdd { listUserId = world.friendInvites.Where(i => i.from == id).Select(i => i.to).ToList() });
		send(ignoreList());
		if (world.moderators.Contains(id)) send(new PacketBanList { bans = world.bans });
		PacketMailNewCount count = world.mailCount(id);
		send(new PacketNewsList { items = world.news.OrderByDescending(n => n.date).ToList(), haveNews = count.news > 0 });
		send(count);
		clanHub();
	}

	private IEnumerable<Session> online(long heroId) {
		return server.snapshot().Where(s => s.account != null && s.account.hero.id == heroId);
	}

	private void onPacketChatStart(PacketChatStart p) {
		if (account == null) return;
		chatId = p.chatId;
		chatRoom = room(chatId);
		List<PacketChatMessage> shown = world.history(chatRoom).Where(m => !world.ignoreList(myHero.id).Contains(m.ownerId)).ToList();
		if (shown.Count == 0) send(new PacketChatIsEmpty { chatId = chatId });
		foreach (PacketChatMessage m in shown) send(m);
	}

	private void onPacketChatStop(PacketChatStop p) {
		chatId = chatRoom = -1;
	}

	// the clan chat is one room per clan
	private int room(int id) {
		if (id != ScreenChat.CLAN_CHAT_ID) return id;
		Clan c = myClan;
		return c == null ? -2 : 1000 + c.id;
	}

	// a message goes to everyone in that chat who does not ignore its writer; the banned write nothing
	private void onPacketChatMessage(PacketChatMessage p) {
		if (account == null || string.IsNullOrWhiteSpace(p.message) || room(p.chatId) < 0) return;
		if (world.banned(myHero.id)) {
			send(new PacketChatMessage { id = 0, chatId = p.chatId, time = World.now(), system = true, color = 0xFF5E5E, message = "You are banned from the chat" });
			return;
		}
		broadcast(room(p.chatId), world.chat(room(p.chatId), p.chatId, myHero, p.message.Trim()));
	}

	private void broadcast(int room, PacketChatMessage m, Session except = null) {
		foreach (Session s in server.snapshot()) {
			if (s != except && s.account != null && s.chatRoom == room && !world.ignoreList(s.account.hero.id).Contains(m.ownerId)) s.send(m);
		}
	}

	private void onPacketChatUserListRequest(PacketChatUserListRequest p) {
		if (account == null) return;
		List<PacketChatUserListItem> items = server.snapshot().Where(s => s.account != null && s.chatRoom == room(p.id))
			.Select(s => new PacketChatUserListItem { userId = s.account.hero.id, name = s.account.hero.name, race = s.account.hero.race }).ToList();
		send(new PacketChatUserList { chatId = p.id, items = items });
	}

	// a moderator bans the writer of a message for an hour; the chat is told (the moderator's own chat reloads its history, which holds the notice)
	private void onPacketBanGive(PacketBanGive p) {
		if (account == null || !world.moderators.Contains(myHero.id)) return;
		int key = room(p.chatId);
		PacketChatMessage m = world.history(key).FirstOrDefault(x => x.id == p.msgId);
		PacketBan ban = world.bans.FirstOrDefault(b => b.id == p.banId);
		if (m == null || ban == null) return;
		world.bannedUntil[m.ownerId] = World.now() + 3600000L;
		world.history(key).RemoveAll(x => x.ownerId == m.ownerId);
		PacketChatMessage notice = new PacketChatMessage { id = 0, chatId = p.chatId, time = World.now(), system = true, color = 0xFF5E5E,
			message = m.owner + " is banned: " + ban.name };
		world.history(key).Add(notice);
		broadcast(key, notice, this);
	}

	private void onPacketContactsRequest(PacketContactsRequest p) {
		if (account == null) return;
		List<MailThread> mine = world.threads.Where(t => t.owner == myHero.id && (!p.filterFriends || world.friendsOf(myHero.id).Contains(t.other))
			&& (!p.filterNotRead || t.unread > 0)).OrderByDescending(t => t.date).ToList();
		send(new PacketMailList { fromIndex = p.fromIndex, total = mine.Count, isFriends = p.filterFriends,
			items = mine.Skip(p.fromIndex).Take(p.count).Select(world.mailItem).ToList() });
	}

	// newest first: the client turns the list round
	private void onPacketMailThreadOpen(PacketMailThreadOpen p) {
		Hero other = account == null ? null : world.hero(p.id);
		if (other == null) return;
		MailThread t = world.threads.FirstOrDefault(x => x.owner == myHero.id && x.other == p.id);
		List<Mail> mail = t == null ? new List<Mail>() : Enumerable.Reverse(t.mail).ToList();
		send(new PacketMailThread { id = p.id, name = other.name, receiving = world.accepts(p.id, myHero.id, 2), mail = mail });
	}

	private void onPacketMailSend(PacketMailSend p) {
		Hero to = account == null ? null : world.hero(p.id);
		if (to == null || to == myHero || string.IsNullOrWhiteSpace(p.text) || !world.mail(myHero, to, p.text)) return;
		MailThread mine = world.thread(myHero.id, to.id), theirs = world.thread(to.id, myHero.id);
		send(new PacketMailThreadAdd { id = to.id, mail = mine.mail.Last() });
		send(world.mailItem(mine));
		foreach (Session s in online(to.id)) {
			s.send(new PacketMailThreadAdd { id = myHero.id, mail = theirs.mail.Last() });
			s.send(world.mailItem(theirs));
			s.send(world.mailCount(to.id));
		}
	}

	private void onPacketMailThreadRead(PacketMailThreadRead p) {
		MailThread t = account == null ? null : world.threads.FirstOrDefault(x => x.owner == myHero.id && x.other == p.id);
		if (t == null) return;
		t.unread = 0;
		foreach (Mail m in t.mail) m.unread = false;
		send(world.mailCount(myHero.id));
	}

	private void onPacketMailThreadClear(PacketMailThreadClear p) {
		MailThread t = account == null ? null : world.threads.FirstOrDefault(x => x.owner == myHero.id && x.other == p.id);
		if (t == null) return;
		t.mail.Clear();
		t.unread = 0;
		send(world.mailCount(myHero.id));
	}

	private void onPacketMailThreadRemove(PacketMailThreadRemove p) {
		if (account == null) return;
		world.threads.RemoveAll(x => x.owner == myHero.id && x.other == p.id);
		send(world.mailCount(myHero.id));
	}

	// an invitation; when the other side has invited too, both become friends
	private void onPacketFriendRequest(PacketFriendRequest p) {
		Hero other = account == null ? null : world.hero(p.id);
		if (other == null || other == myHero || world.friendsOf(myHero.id).Contains(p.id)) return;
		if (world.friendInvites.Contains((p.id, myHero.id))) {
			world.befriend(myHero.id, p.id);
			send(new PacketFriendInviteRemove { userId = p.id });
			send(new PacketFriendAdd { listUserId = new List<long> { p.id } });
			foreach (Session s in online(p.id)) {
				s.send(new PacketFriendInviteRemove { userId = myHero.id });
				s.send(new PacketFriendAdd { listUserId = new List<long> { myHero.id } });
			}
		} else if (world.accepts(p.id, myHero.id, 1)) {
			world.friendInvites.Add((myHero.id, p.id));
			send(new PacketFriendInviteAdd { listUserId = new List<long> { p.id } });
		} else {
			send(new PacketFriendInviteRemove { userId = p.id });
		}
	}

	private void onPacketFriendRemove(PacketFriendRemove p) {
		if (account == null) return;
		world.friendsOf(myHero.id).Remove(p.userId);
		world.friendsOf(p.userId).Remove(myHero.id);
		world.friendInvites.Remove((myHero.id, p.userId));
		send(new PacketFriendRemove(p.userId));
		foreach (Session s in online(p.userId)) s.send(new PacketFriendRemove(myHero.id));
	}

	private PacketIgnoreList ignoreList() {
		return new PacketIgnoreList { items = world.ignoreList(myHero.id).Select(id => new PacketIgnoreListItem { userId = id, userName = world.hero(id).name }).ToList() };
	}

	private void onPacketIgnoreListAdd(PacketIgnoreListAdd p) {
		if (account == null || world.hero(p.userId) == null || p.userId == myHero.id) return;
		if (!world.ignoreList(myHero.id).Contains(p.userId)) world.ignoreList(myHero.id).Add(p.userId);
		send(ignoreList());
	}

	private void onPacketIgnoreListRemove(PacketIgnoreListRemove p) {
		if (account == null) return;
		world.ignoreList(myHero.id).Remove(p.userId);
		send(ignoreList());
	}

	private void onPacketNewsRead(PacketNewsRead p) {
		if (account == null) return;
		world.newsRead[myHero.id] = world.news.Count == 0 ? 0 : world.news.Max(n => n.id);
		send(world.mailCount(myHero.id));
	}

	private PacketProfileConf profileConf() {
		int[] f = world.profile(myHero.id);
		return new PacketProfileConf(f[0], f[1], f[2], f[3]);
	}

	private void onPacketProfileConf(PacketProfileConf p) {
		if (account == null) return;
		int[] f = world.profile(myHero.id);
		f[0] = p.hunter; f[1] = p.invite; f[2] = p.message; f[3] = p.messagePush;
		send(profileConf());
	}
}
