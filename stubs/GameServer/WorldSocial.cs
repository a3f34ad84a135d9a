// Stand-in for the game server's social state: chats, mail threads, friends, ignore lists, news, profile options and bans.
using System.Collections.Generic;
using System.Linq;

// one player's copy of a conversation with another player
public class MailThread {
	public long owner, other;
	public long date;
	public int unread;
	public List<Mail> mail = new List<Mail>();
}

public partial class World {
	public const int CHAT_HISTORY = 50;
	public readonly Dictionary<int, List<PacketChatMessage>> chats = new Dictionary<int, List<PacketChatMessage>>();
	public readonly List<MailThread> threads = new List<MailThread>();
	public readonly Dictionary<long, HashSet<long>> friends = new Dictionary<long, HashSet<long>>();
	public readonly HashSet<(long from, long to)> friendInvites = new HashSet<(long, long)>();
	public readonly Dictionary<long, List<long>> ignores = new Dictionary<long, List<long>>();
	public readonly List<PacketNewsItem> news = new List<PacketNewsItem>();
	public readonly Dictionary<long, int> newsRead = new Dictionary<long, int>();
	public readonly Dictionary<long, int[]> profiles = new Dictionary<long, int[]>();
	public readonly HashSet<long> moderators = new HashSet<long>();
	public readonly Dictionary<long, long> bannedUntil = new Dictionary<long, long>();
	public readonly List<PacketBan> bans = new List<PacketBan> { new PacketBan { id = 1, name = "Flood" }, new PacketBan { id = 2, name = "Insults" }, new PacketBan { id = 3, name = "Advertising" } };
	private long nextMessageId = 1;

	// a second player (Freya) who has written to Ragnar and in the common chat; Olaf is Ragnar's friend; Ragnar moderates
	private void seedSocial() {
		Hero ragnar = find("ragnar").hero;
		Hero freya = seedHero("freya", "Freya", 4, 2);
		Hero olaf = seedHero("olaf", "Olaf", 5, 1);
		moderators.Add(ragnar.id);
		befriend(ragnar.id, olaf.id);
		chat(0, 0, freya, "Hello, everyone!");
		chat(0, 0, olaf, "Anyone up for the swamp?");
		mail(freya, ragnar, "Greetings from the farmstead");
		mail(olaf, ragnar, "See you at the swamp");
		thread(ragnar.id, olaf.id).unread = 0;
		news.Add(new PacketNewsItem { id = 1, date = now() - 86400000L, title = "Welcome", text = "The server stand-in is open." });
		seedClan();
		news.Add(new PacketNewsItem { id = 2, date = now(), title = "Tournament", text = "A tournament starts soon." });
	}

	private Hero seedHero(string login, string name, int level, int race) {
		UserAccount a = newAccount(race == 2 ? 5 : 1);
		a.login = login; a.password = "secret";
		a.hero.name = name; a.hero.level = level; a.hero.experience = experienceFor(level) + 100; a.hero.locationId = 10; a.hero.health = a.hero.healthMax;
		return a.hero;
	}

	public Hero hero(long id) {
		UserAccount a = accounts.FirstOrDefault(x => x.hero.id == id);
		return a == null ? null : a.hero;
	}

	public PacketChatMessage chat(int room, int chatId, Hero owner, string text) {
		PacketChatMessage m = new PacketChatMessage { id = nextMessageId++, chatId = chatId, ownerId = owner.id, owner = owner.name, level = owner.level,
			race = owner.race, time = now(), message = text };
		history(room).Add(m);
		if (history(room).Count > CHAT_HISTORY) history(room).RemoveAt(0);
		return m;
	}

	public List<PacketChatMessage> history(int room) {
		List<PacketChatMessage> list;
		if (!chats.TryGetValue(room, out list)) chats[room] = list = new List<PacketChatMessage>();
		return list;
	}

	public MailThread thread(long owner, long other) {
		MailThread t = threads.FirstOrDefault(x => x.owner == owner && x.other == other);
		if (t == null) threads.Add(t = new MailThread { owner = owner, other = other, date = now() });
		return t;
	}

	// the letter goes to both copies of the conversation; false when the receiver does not take letters from the sender
	public bool mail(Hero from, Hero to, string text) {
		if (!accepts(to.id, from.id, 2)) return false;
		long at = now();
		MailThread mine = thread(from.id, to.id), theirs = thread(to.id, from.id);
		mine.mail.Add(new Mail { name = from.name, dateMillis = at, text = text });
		theirs.mail.Add(new Mail { name = from.name, dateMillis = at, text = text, inState = true, unread = true });
		mine.date = theirs.date = at;
		theirs.unread++;
		return true;
	}

	public PacketMailItem mailItem(MailThread t) {
		return new PacketMailItem { id = t.other, name = hero(t.other).name, mNew = t.unread, mAll = t.mail.Count, date = t.date };
	}

	public HashSet<long> friendsOf(long id) {
		HashSet<long> set;
		if (!friends.TryGetValue(id, out set)) friends[id] = set = new HashSet<long>();
		return set;
	}

	public void befriend(long a, long b) {
		friendsOf(a).Add(b);
		friendsOf(b).Add(a);
		friendInvites.Remove((a, b));
		friendInvites.Remove((b, a));
	}

	public List<long> ignoreList(long id) {
		List<long> list;
		if (!ignores.TryGetValue(id, out list)) ignores[id] = list = new List<long>();
		return list;
	}

	public int[] profile(long id) {
		int[] p;
		if (!profiles.TryGetValue(id, out p)) profiles[id] = p = new int[4];
		return p;
	}

	// whether `owner` lets `from` do what option `option` of the profile rules (1 friendship, 2 messages):
	// 0 all, then friends only (messages), friends of friends, nobody -- and nothing from the ignored
	public bool accepts(long owner, long from, int option) {
		if (ignoreList(owner).Contains(from)) return false;
		int v = profile(owner)[option];
		if (option == 1 && v > 0) v++;
		bool friend = friendsOf(owner).Contains(from);
		switch (v) {
			case 0: return true;
			case 1: return friend;
			case 2: return friend || friendsOf(owner).Overlaps(friendsOf(from));
			default: return false;
		}
	}

	public PacketMailNewCount mailCount(long id) {
		List<MailThread> mine = threads.Where(t => t.owner == id).ToList();
		int read;
		newsRead.TryGetValue(id, out read);
		return new PacketMailNewCount { all = mine.Sum(t => t.unread), friend = mine.Where(t => friendsOf(id).Contains(t.other)).Sum(t => t.unread),
			news = news.Count(n => n.id > read) };
	}

	public bool banned(long id) {
		long until;
		return bannedUntil.TryGetValue(id, out until) && until > now();
	}
}
