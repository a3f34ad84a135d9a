/*
 * Holds the signed-in player's state in one shared instance: profile and money fields, quests
 * keyed by id, sets of friend, invite and online ids, the ignore list and several option flags.
 * Code should read Instance each time rather than keep a reference to it. Adding or removing a
 * quest also refreshes the quest counter when the location screen is current.
 */
using System;
using System.Collections.Generic;

class UserState {
    private UserState() {}
    private static UserState instance = new UserState ();
    public static UserState Instance {
        get { return instance; }
    }
    
    private static string[] raceList = {"sheyvane", "narmase"};
    /// <summary>
    /// Race codes start at 1: 1 gives "sheyvane", 2 gives "narmase", and zero or below gives an
    /// empty string; a code above 2 throws IndexOutOfRangeException.
    /// </summary>
    public string raceName(int race) {
        if (race > 0) {
            return raceList[race-1];
        }
        return string.Empty;
    }
    
    /// <summary>
    /// Only the static reference changes; anything still holding the old instance keeps its old
    /// data.
    /// </summary>
    public static void recreate() {
        instance = new UserState();
    }
    
    private HashSet<long> onlineList = new HashSet<long>();
    private readonly Dictionary<int,Quest> quests = new Dictionary<int,Quest>();
    private readonly HashSet<long> friends = new HashSet<long>();
    private readonly HashSet<long> inviteFriends = new HashSet<long>();
    
    public const int MIN_FIGHT_HEALTH = 5;

    public long Id {get; set;}
    public string Name {get; set;}
    public int RaceCode {get; set;}
    public int CharacterId {get; set;}
    public int Level {get; set;}
	/// <summary>
	/// True when Id is 0 or the player is at level 1.
	/// </summary>
	public bool isSchool() {
		return Id == 0 || Level == 1;
	}
    public int Health {get; set;}
    public int HealthMax {get; set;}
    public int Experience {get; set;}
    public int ExperienceMin { get; set; }
    public int ExperienceMax {get; set;}
    public string Reputation {get; set;}
    public string Rank {get; set;}
    public string Glory {get; set;}
    public string Ratio {get; set;}
    public int MoneyReal {get; set;}
    public int MoneyGame {get; set;}
    
    /// <summary>
    /// No bounds are applied, so either balance can go negative after minusMoney.
    /// </summary>
    public void addMoney(int real, int game) {
        this.MoneyReal += real;
        this.MoneyGame += game;
    }
    
    public void minusMoney(int real, int game) {
        this.MoneyReal -= real;
        this.MoneyGame -= game;
    }
    
    public List<PacketIgnoreListItem> IgnoreList { get; set; }
    
    /// <summary>
    /// A null IgnoreList counts as empty, so nobody is ignored.
    /// </summary>
    public bool isIgnored(long userId) {
        int i = findIgnored(userId);
        if (i > -1) {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Scans in order and returns the index of the first item with the user id, or -1 when there is
    /// none or the list is null.
    /// </summary>
    private int findIgnored(long userId) {
        if (IgnoreList != null) {
            for (int i = 0; i < IgnoreList.Count; i++) {
                PacketIgnoreListItem item = IgnoreList[i];
                if (item.userId == userId) {
                    return i;
                }
            }
        }
        return -1;
    }
    
    /// <summary>
    /// IgnoreList must be set first, and an id already present is added again.
    /// </summary>
    public void ignoreListAdd(long userId, string userName) {
        PacketIgnoreListItem item = new PacketIgnoreListItem {userId = userId, userName = userName};
        IgnoreList.Add(item);
    }
    
    /// <summary>
    /// Removes only the first matching entry.
    /// </summary>
    public void ignoreListRemove(long userId) {
        int i = findIgnored(userId);
        if (i > -1) {
            IgnoreList.RemoveAt(i);
        }
    }

    /// <summary>
    /// The set ignores a repeated add and the removal of an absent id, so repeated updates leave
    /// the same state.
    /// </summary>
    public void updateOnlineStatus(long userId, bool online) {
        if (online) {
            onlineList.Add(userId);
        } else {
            onlineList.Remove(userId);
        }
    }

    public bool isOnline(long userId) {
        return onlineList.Contains(userId);
    }
    
    //0-all 1-friend only
    public HunterHelpOption HunterHelpOptionFlag { get; set; }
    public enum HunterHelpOption {
        ALL, FRIENDS
    }

    //0-accept all 1-friends of friends 2-nobody
    public FriendshipOption FriendshipOptionFlag { get; set; }
    public enum FriendshipOption {
        ALL, FRIENDS_OF_FRIENDS, NOBODY
    }
    
    //0-all 1-friends 2-friends of friends 3-nobody
    public MessageOption MessageOptionFlag { get; set; }
    public enum MessageOption {
        ALL, FRIENDS, FRIENDS_OF_FRIENDS, NOBODY
    }

    //0-all 1-friends 2-friends of friends 3-nobody
    public MessagePushOption MessagePushOptionFlag { get; set; }
    public enum MessagePushOption {
        ALL, FRIENDS, FRIENDS_OF_FRIENDS, NOBODY
    }

    /// <summary>
    /// A quest with an existing id replaces the old one.
    /// </summary>
    public void addQuest(Quest quest) {
        this.quests[quest.id] = quest;
        if (ScreenManager.Instance.getCurrentScreen() == ScreenLocation.Instance) {
            ScreenLocation.Instance.buildQuestCount();
        }
    }
    
    /// <summary>
    /// Removes by id, so a different object with the same id removes the stored quest.
    /// </summary>
    public void removeQuest(Quest quest) {
        this.quests.Remove(quest.id);
        if (ScreenManager.Instance.getCurrentScreen() == ScreenLocation.Instance) {
            ScreenLocation.Instance.buildQuestCount();
        }
    }
    
    /// <summary>
    /// Returns null when the id is unknown.
    /// </summary>
    public Quest getQuest(int questId) {
        Quest res;
        quests.TryGetValue(questId, out res);
        return res;
    }
    
    public List<Quest> getQuests(Quest.State state, int locationId) {
        return this.getQuests(state, locationId, false);
    }
    
    /// <summary>
    /// Only AVAILABLE quests are filtered by location; quests in any other matching state are
    /// returned whatever their locationId, and invisible ones are skipped only when filterInvisible
    /// is true.
    /// </summary>
    public List<Quest> getQuests(Quest.State state, int locationId, bool filterInvisible) {
        List<Quest> res = new List<Quest>();
        foreach (Quest quest in quests.Values) {
            if (filterInvisible && quest.invisible) {
                continue;
            }
            if (quest.state == state) {
                if (quest.locationId == locationId || state != Quest.State.AVAILABLE) {
                    res.Add(quest);
                }
            }
        }
        return res;
    }
    
    /// <summary>
    /// Invisible quests never count, and a quest counts once for each matching entry, so a state
    /// listed twice counts it twice.
    /// </summary>
    public int getQuestsCount(Quest.State[] state) {
        int res = 0;
        foreach (Quest quest in quests.Values) {
            for (int i = 0; i < state.Length; i++) {
                if (!quest.invisible && quest.state == state[i]) {
                    ++res;
                }
            }
        }
        return res;
    }
    
    /// <summary>
    /// Unlike getQuests, the location must match for every state.
    /// </summary>
    public int getQuestsCount(Quest.State state, int locationId) {
        int res = 0;
        foreach (Quest quest in quests.Values) {
            if (!quest.invisible && quest.state == state && quest.locationId == locationId) {
                ++res;
            }
        }
        return res;
    }
    
    /// <summary>
    /// Stored as a set, so a repeated id is kept once.
    /// </summary>
    public void addFriends(List<long> newFriends) {
        foreach (long friendId in newFriends) { 
            this.friends.Add(friendId);
        }
    }
    
    public void removeFriend(long friendId) {
        this.friends.Remove(friendId);
    }

    public bool isFriend(long userId) {
        return this.friends.Contains(userId);
    }
    
    public int numFriends() {
        return this.friends.Count;
    }
    
    public void addInviteFriends(List<long> newInviteFriends) {
        foreach (long inviteFriendId in newInviteFriends) { 
            this.inviteFriends.Add(inviteFriendId);
        }
    }
    
    public void addInviteFriend(long inviteFriendId) {
        this.inviteFriends.Add(inviteFriendId);
    }

    public void removeInviteFriend(long inviteFriendId) {
        this.inviteFriends.Remove(inviteFriendId);
    }
    
    public bool isInviteFriend(long userId) {
        return this.inviteFriends.Contains(userId);
    }
    
    public List<List<int>> Blows {get; set;}
    
    public bool InFight {
        get; set;
    }
    
    public bool AtFightScreens {
        get; set;
    }
    
    public int AllMessageCount { get; set; }
    public int FriendsMessageCount { get; set; }
    public int NewsMessageCount { get; set; }
    
    /// <summary>
    /// Counts are replaced outright, not added to.
    /// </summary>
    public void setMessageCounts(int all, int friends, int news) {
        this.AllMessageCount    = all;
        this.FriendsMessageCount= friends;
        this.NewsMessageCount   = news;
    }
    
    /// <summary>
    /// Friends messages are not part of the sum.
    /// </summary>
    public int SumMessageCount() {
        return this.AllMessageCount + this.NewsMessageCount;
    }
    
    public bool IAPEnabled { get; set; }
    
    public int TopMode { get; set; }
    public bool TopOptionFlag { get; set; }
    
    public List<PacketBan> BansConfig { get; set; }
    
    /// <summary>
    /// Any non-empty ban config marks the player as a moderator.
    /// </summary>
    public bool isModerator() {
        return BansConfig != null && BansConfig.Count > 0;
    }
    
    public PacketTournamentStateItem Tournament {get; set;}
    
    public int TournamentMinLevel {get; set;}
    
    /// <summary>
    /// TournamentMinLevel is 0 until set, so before then any level passes.
    /// </summary>
    public bool isTournamentsAvailable() {
        return Level >= TournamentMinLevel;
    }
    
    public float RepairRate {get; set;}
    
    public int ResourceLevel {get; set;}
}
