/*
 * Drives Ragnar's client through chat, the tavern, bans, mail, conversations, friends, the ignore
 * list, news and options, while Freya or Olaf talk to the same server over a plain link. Each test
 * first boots. That resets the social parts of the world, clears the client's clan, mail and
 * conversation caches and relogs to the hub. Checks then read the screen, the packets Ragnar's
 * client sent to the server and the packets the other player received. Tests that change history,
 * news or profiles undo it at their end.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestClient;

// Chat, tavern, bans, mail, conversations, friends, ignore list, news and options: Ragnar plays through the client,
// Freya (a second player of the same world) writes through a plain link to the server.
public class SocialTests {
	internal static void boot(string who = "ragnar") {
		Assert.True(TestClient.startOnce(() => AccountManager.Instance != null && count(PacketType.HELLO) > 0));
		// The world is locked while it is edited, as the other helpers here do.
		lock (server.world) {
			World w = server.world;
			long ragnar = w.find("ragnar").hero.id, olaf = w.find("olaf").hero.id;
			w.ignores.Clear();
			w.bannedUntil.Clear();
			w.profiles.Clear();
			w.newsRead.Clear();
			w.friendInvites.Clear();
			// Ragnar is taken out of each friend's list before his own list is cleared, so no
			// one-sided friendship is left; Olaf then becomes his only friend.
			foreach (long f in w.friendsOf(ragnar)) w.friendsOf(f).Remove(ragnar);
			w.friendsOf(ragnar).Clear();
			w.befriend(ragnar, olaf);
		}
		// Cleared on the client so clan, mail and conversation data from before the relogin is not
		// shown.
		ClanManager.recreate();
		ScreenMail.Instance.clear();
		ScreenContactBaseChat.Instance.clear();
		relogin(new Account { Login = who, Password = "secret", Name = who, Level = 3, Race = 1 });
		// The level and an empty query queue are awaited for up to 30 seconds, then a second more
		// of frames runs before boxes are answered.
		until(() => Application.loadedLevelName == "Location" && ScreenManager.Instance != null && NetworkManagerAsync.instance.getQueryLength() == 0, 30);
		Host.RunFor(1);
		settle();
		// Up to five back presses close boxes and screens left over; the hub must then be current,
		// else the screen dump is the failure message.
		for (int i = 0; i < 5 && (current() != "ScreenLocation" || ScreenMsgBox.Instance.isShowed()); i++) {
			Host.PressKey(KeyCode.Escape);
			Host.RunFor(0.5f);
		}
		Assert.True(current() == "ScreenLocation", Commands.screen());
	}

	// a list row by the start of its label
	internal static void clickRow(string start) {
		// Only active labels count, and the click uses the label's full text, so a row given by
		// the start of a padded name is still found.
		UILabel row = Host.Roots().SelectMany(r => r.GetComponentsInChildren<UILabel>()).FirstOrDefault(l => l.gameObject.activeInHierarchy && l.text.StartsWith(start));
		Assert.True(row != null, "no row " + start + " on screen:\n" + Commands.screen());
		Assert.StartsWith("clicked", Commands.run("click " + row.text));
		Host.RunFor(0.2f);
	}

	internal static Hero hero(string login) {
		return server.world.find(login).hero;
	}

	internal static bool waiting() {
		return Commands.find("waitLabel") != null;
	}

	[Fact]
	public void chatShowsTabsSendsMessagesAndAnEmptyChat() {
		boot();
		using (Player freya = new Player("freya")) {
			// Freya joins the common chat first, so she is in it and receives Ragnar's line.
			freya.send(new PacketChatStart(ScreenChat.COMMON_CHAT_ID));
			click("button-bottom-chat");
			until(() => shows("Hello, everyone!") && shows("Freya[4]"));
			Assert.True(shows(Localization.Get("moderators")), "Ragnar moderates: the moderators tab");
			Commands.run("type Input Good morning");
			until(() => shows("Good morning"));
			Assert.Equal("Good morning", freya.wait<PacketChatMessage>(m => m.ownerId == hero("ragnar").id).message);
			click(Localization.Get("backyard"));
			// The backyard tab must send a start for its chat id and drop the common chat's lines.
			until(() => sent<PacketChatStart>(c => c.chatId == ScreenChat.BACKYARD_CHAT_ID) > 0 && !shows("Hello, everyone!"));
			until(() => !waiting());
			freya.send(new PacketChatStart(ScreenChat.BACKYARD_CHAT_ID), new PacketChatMessage(ScreenChat.BACKYARD_CHAT_ID, "Quiet here"));
			until(() => shows("Quiet here"));
			int stops = count(PacketType.CHAT_STOP);
			// Leaving the chat with the back key must send CHAT_STOP.
			back();
			until(() => current() == "ScreenLocation" && count(PacketType.CHAT_STOP) > stops);
		}
	}

	[Fact]
	public void tavernListsThePlayersInTheChatAndOpensOne() {
		boot();
		using (Player freya = new Player("freya")) {
			freya.send(new PacketChatStart(ScreenChat.COMMON_CHAT_ID));
			click("button-bottom-chat");
			until(() => shows("Hello, everyone!"));
			click(Localization.Get("tavern"));
			until(() => current() == "ScreenTavern" && shows("\"Freya\"") && shows("\"Ragnar\""));
			// The tavern asked for the user list of the common chat.
			Assert.Equal(ScreenChat.COMMON_CHAT_ID, last<PacketChatUserListRequest>().id);
			click("Freya");
			until(() => current() == "ScreenUserCharacter" && shows(Localization.Get("add_friend")));
			Assert.Equal(hero("freya").id, last<PacketCharacterOtherRequest>().id);
		}
	}

	[Fact]
	public void aModeratorBansTheWriterOfAMessage() {
		boot();
		using (Player olaf = new Player("olaf")) {
			olaf.send(new PacketChatStart(ScreenChat.COMMON_CHAT_ID), new PacketChatMessage(ScreenChat.COMMON_CHAT_ID, "Buy cheap gold"));
			click("button-bottom-chat");
			until(() => shows("Buy cheap gold"));
			// The line is clicked by its label text, colour tags included.
			click("[FFFFFF][FFFFFF]Buy cheap gold[-]");
			until(() => current() == "ScreenBanSelect" && shows("Advertising"));
			click("Advertising");
			until(() => ScreenMsgBox.Instance.isShowed());
			click(Localization.Get("Accept"));
			until(() => current() == "ScreenChat" && shows("Olaf is banned: Advertising") && shows("Hello, everyone!"));
			Host.RunFor(0.5f);
			// The ban notice must show on one line only, after half a second more of frames.
			Assert.Single(Commands.screen().Split('\n'), l => l.Contains("Olaf is banned"));
			Assert.Equal(3, last<PacketBanGive>().banId);
		}
		// fifty more lines push the one-line notice out of the chat: each line keeps its writer's name
		List<PacketChatMessage> kept = server.world.history(ScreenChat.COMMON_CHAT_ID).ToList();
		try {
			using (Player freya = new Player("freya")) {
				freya.send(new PacketChatStart(ScreenChat.COMMON_CHAT_ID));
				for (int i = 1; i <= 50; i++) freya.send(new PacketChatMessage(ScreenChat.COMMON_CHAT_ID, "Line " + i));
				until(() => shows("Line 50"));
				Host.RunFor(0.5f);
				Assert.Equal(50, Commands.screen().Split('\n').Count(l => l.Contains("Freya[4]")));
			}
		} finally {
			lock (server.world) {
				server.world.history(ScreenChat.COMMON_CHAT_ID).Clear();
				server.world.history(ScreenChat.COMMON_CHAT_ID).AddRange(kept);
			}
		}
	}

	[Fact]
	public void mailListShowsAllAndFriendsAndFollowsTheCounters() {
		boot();
		click("button-bottom-friends");
		until(() => current() == "ScreenMail" && shows("Olaf   "));
		// Mail opens on the friends filter: Olaf, made Ragnar's friend by boot, shows and Freya
		// does not.
		Assert.True(last<PacketContactsRequest>().filterFriends);
		Assert.False(shows("Freya   "));
		// Tab 1 drops the filter; the wait ends once no waitLabel shows.
		click("Tab 1");
		until(() => shows("Olaf   ") && !waiting());
		Assert.False(last<PacketContactsRequest>().filterFriends);
		int all = UserState.Instance.AllMessageCount;
		using (Player freya = new Player("freya")) {
			freya.send(new PacketMailSend(hero("ragnar").id, "Are you there?"));
			// Freya's letter must raise the message counter by one and add her to the open list.
			until(() => UserState.Instance.AllMessageCount == all + 1);
			until(() => current() == "ScreenMail" && shows("Freya   "));
		}
		back();
		click("button-bottom-chat");
		until(() => current() == "ScreenChat");
		click(Localization.Get("mail"));
		until(() => current() == "ScreenMail" && shows("Freya   "));
	}

	[Fact]
	public void aConversationOpensSendsIsReadClearedAndRemoved() {
		boot();
		long freyaId = hero("freya").id;
		using (Player freya = new Player("freya")) {
			freya.send(new PacketMailSend(hero("ragnar").id, "Meet me at the well"));
			click("button-bottom-friends");
			click("Tab 1");
			until(() => shows("Freya   "));
			clickRow("Freya   ");
			until(() => current() == "ScreenContactBaseChat" && shows("Meet me at the well"));
			Assert.Equal(freyaId, last<PacketMailThreadOpen>().id);
			Commands.run("type Input Coming soon");
			until(() => shows("Coming soon"));
			// Ragnar's reply must reach Freya as a thread add with its text.
			Assert.Equal("Coming soon", freya.wait<PacketMailThreadAdd>(a => a.mail.text == "Coming soon").mail.text);
			back();
			// Leaving the conversation marks it read on the server, whose thread then has no
			// unread letters.
			until(() => current() == "ScreenMail" && sent<PacketMailThreadRead>(r => r.id == freyaId) > 0);
			until(() => server.world.thread(hero("ragnar").id, freyaId).unread == 0);
			clickRow("Freya   ");
			until(() => current() == "ScreenContactBaseChat" && shows("Coming soon"));
			click(Localization.Get("clearMsg"));
			until(() => sent<PacketMailThreadClear>(c => c.id == freyaId) > 0 && !shows("Coming soon"));
			click(Localization.Get("removeContact"));
			until(() => current() == "ScreenMail" && sent<PacketMailThreadRemove>(c => c.id == freyaId) > 0);
			Assert.False(shows("Freya   "));
		}
	}

	// Freya's character through the tavern, as a user finds her
	internal static void openFreya(Player freya) {
		// Freya must be in the common chat to be listed in the tavern.
		freya.send(new PacketChatStart(ScreenChat.COMMON_CHAT_ID));
		click("button-bottom-chat");
		until(() => current() == "ScreenChat");
		click(Localization.Get("tavern"));
		until(() => current() == "ScreenTavern" && shows("\"Freya\""));
		click("Freya");
		until(() => current() == "ScreenUserCharacter" && shows(Localization.Get("write_msg")));
	}

	[Fact]
	public void friendsAreInvitedAcceptedAndRemoved() {
		boot();
		long ragnar = hero("ragnar").id, freyaId = hero("freya").id;
		using (Player freya = new Player("freya")) {
			openFreya(freya);
			click(Localization.Get("add_friend"));
			// After Ragnar's request the add button hides, and remove shows only once Freya has
			// asked back.
			until(() => sent<PacketFriendRequest>(r => r.id == freyaId) > 0 && !shows(Localization.Get("add_friend")));
			Assert.False(shows(Localization.Get("remove_friend")));
			// Freya's own request makes the pair friends: her link gets a friend add listing
			// Ragnar, and the client counts her as a friend.
			freya.send(new PacketFriendRequest(ragnar));
			freya.wait<PacketFriendAdd>(a => a.listUserId.Contains(ragnar));
			until(() => UserState.Instance.isFriend(freyaId));
			back();
			click("Freya");
			until(() => current() == "ScreenUserCharacter" && shows(Localization.Get("remove_friend")));
			Assert.False(shows(Localization.Get("toIgnoreList")), "no ignoring a friend");
			click(Localization.Get("remove_friend"));
			until(() => shows(Localization.Get("add_friend")) && sent<PacketFriendRemove>(r => r.userId == freyaId) > 0);
			freya.wait<PacketFriendRemove>(r => r.userId == ragnar);
		}
	}

	[Fact]
	public void writeMessageOpensTheConversationAndTellsWhenLettersAreNotTaken() {
		boot();
		long freyaId = hero("freya").id;
		// Freya's profile entry for messages is set to FRIENDS; boot left her no friend of Ragnar,
		// so the conversation shows the ignore text and a typed line is not shown.
		server.world.profile(freyaId)[2] = (int) UserState.MessageOption.FRIENDS;
		using (Player freya = new Player("freya")) {
			openFreya(freya);
			click(Localization.Get("write_msg"));
			until(() => current() == "ScreenContactBaseChat" && sent<PacketMailThreadOpen>(o => o.id == freyaId) > 0);
			until(() => shows(FormatUtils.localizeFormat("ignore_msg", "Freya")));
			Commands.run("type Input Not delivered");
			Host.RunFor(0.5f);
			Assert.False(shows("Not delivered"));
		}
		server.world.profiles.Remove(freyaId);
	}

	[Fact]
	public void ignoreListAddsListsOpensAndRemoves() {
		boot();
		long ragnar = hero("ragnar").id, freyaId = hero("freya").id;
		using (Player freya = new Player("freya")) {
			openFreya(freya);
			click(Localization.Get("toIgnoreList"));
			until(() => shows(Localization.Get("fromIgnoreList")) && server.world.ignoreList(ragnar).Contains(freyaId));
			// Two backs return from Freya's character through the tavern to the chat, where the
			// mail button is.
			back();
			back();
			click(Localization.Get("mail"));
			until(() => current() == "ScreenMail");
			click(Localization.Get("ignoreList"));
			until(() => current() == "ScreenIgnoreList" && shows("\"Freya\""));
			click("Freya");
			until(() => current() == "ScreenUserCharacter" && shows(Localization.Get("fromIgnoreList")));
			click(Localization.Get("fromIgnoreList"));
			until(() => shows(Localization.Get("toIgnoreList")) && !server.world.ignoreList(ragnar).Contains(freyaId));
			until(() => sent<PacketIgnoreListRemove>(r => r.userId == freyaId) > 0 && !UserState.Instance.isIgnored(freyaId));
		}
	}

	[Fact]
	public void newsAreShownAndReadOnLeaving() {
		boot();
		// Two news are unread, since boot clears the record of which news were read.
		Assert.Equal(2, UserState.Instance.NewsMessageCount);
		click("button-bottom-friends");
		until(() => current() == "ScreenMail");
		click(Localization.Get("news"));
		until(() => current() == "ScreenNews" && shows("Welcome") && shows("A tournament starts soon."));
		int reads = count(PacketType.NEWS_READ);
		back();
		until(() => current() == "ScreenMail" && count(PacketType.NEWS_READ) > reads);
		Assert.Equal(0, UserState.Instance.NewsMessageCount);
		// Cleared so later boots find both news unread again.
		server.world.newsRead.Clear();
	}

	[Fact]
	public void optionsAreSentOnBackAndStoredByTheServer() {
		boot();
		long ragnar = hero("ragnar").id;
		click("button-bottom-friends");
		until(() => current() == "ScreenMail");
		click(Localization.Get("screenOptions"));
		until(() => current() == "ScreenOptions");
		// The two ticks are sent on back: a profile with hunter 1, then the friendship option
		// NOBODY once the queue empties.
		click("Checkbox-Friends");
		click("Checkbox-None");
		back();
		until(() => current() == "ScreenMail" && sent<PacketProfileConf>(c => c.hunter == 1) > 0);
		until(() => UserState.Instance.FriendshipOptionFlag == UserState.FriendshipOption.NOBODY && NetworkManagerAsync.instance.getQueryLength() == 0);
		// After a relogin the options come back from the server with Friends still ticked.
		relogin(new Account { Login = "ragnar", Password = "secret", Name = "Ragnar", Level = 3, Race = 1 });
		hub();
		click("button-bottom-friends");
		click(Localization.Get("screenOptions"));
		until(() => current() == "ScreenOptions" && shows("Checkbox-Friends [x]"));
		back();
		until(() => current() == "ScreenMail");
		server.world.profiles.Remove(ragnar);
	}
}
