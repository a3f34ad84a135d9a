/*
 * Holds one quest built from a server PacketQuest and derives its caption, back-button rule and
 * button count from state. The constructor does not set state, so a caller must assign it.
 * StoryComparer sorts story quests, whose name starts with "<", ahead of the others, and within
 * each group the most recently accessed quest comes first.
 */
using System;
using System.Collections.Generic;

public class Quest {
	public int id;
	public string name;
	private string caption;
	private string captionStarted;
	private string captionEnded;
	public string msgClose;
	public bool startDeny;
	public bool repeatDeny;
	public int locationId;
	public bool block;
	public bool blockFinish;
	public bool endMsg;
	public bool invisible;
	public State state;
	public long lastAccess;
	public int questQiver;
	public System.DateTime accessTime;
	
	public enum State {
		AVAILABLE = 1, 
		STARTED = 2, 
		OLD = 3, 
		ENDED = 4,
		REMOVED = 5,
		JUST_NOW = 6,
		KILL = 7
	}


	public Quest( PacketQuest packet )
	{
		id = packet.questId;
		name = packet.questName;
		caption = packet.caption;
		captionStarted = packet.captionStarted;
		captionEnded = packet.captionEnded;
		msgClose = packet.msgClose;
		startDeny = packet.startDeny;
		repeatDeny = packet.repeatDeny;
		locationId = packet.locationId;
		block = packet.block;
		blockFinish = packet.blockFinish;
		endMsg = packet.endMsg;
		questQiver = packet.questQiver;
		invisible = packet.invisible;
	}

	/// <summary>
	/// AVAILABLE and JUST_NOW show the opening caption, and STARTED and OLD show the started one.
	/// Every other value, including the unset default of 0, shows the ended caption.
	/// </summary>
	public String getCaption() {
		if (state == State.AVAILABLE || state == Quest.State.JUST_NOW) {
			return caption;
		} else if (state == State.STARTED || state == State.OLD) {
			return captionStarted;
		} else {
			return captionEnded;
		}
	}

	public String getCaptionStarted() {
		return captionStarted;
	}
	/// <summary>
	/// Only captionStarted is replaced; the opening and ended captions keep their values from the
	/// packet.
	/// </summary>
	public void setCaption(String caption) {
		this.captionStarted = caption;
	}

	/// <summary>
	/// In the offer states, back is disabled when startDeny is false. In the started states it
	/// follows repeatDeny, and in all other states it stays enabled.
	/// </summary>
	public bool isBackDisabled() {
		bool backDisabled = false;
		if (state == State.AVAILABLE || state == State.JUST_NOW) {
			backDisabled = !startDeny;
		} else if (state == State.STARTED || state == State.OLD) {
			backDisabled = repeatDeny;
		}
		return backDisabled;
	}

	public int getNumButtons() {
		if (state == State.AVAILABLE || state == Quest.State.JUST_NOW) {
			if (startDeny) {
				return 2;
			} else {
				return 1;
			}
		}
		else if (state == State.STARTED || state == State.OLD) {
			if (repeatDeny) {
				return 2;
			} else {
				return 1;
			}
		}
		return 1;
	}
	
	public bool isStory() {
		return name.StartsWith("<");
	}


	/// <summary>
	/// The arguments are swapped, so the later accessTime sorts first.
	/// </summary>
	public static int descAccessComparision(Quest quest1, Quest quest2)
    {
    	return quest2.accessTime.CompareTo(quest1.accessTime);
    }
	
	public class StoryComparer : IComparer<Quest> {
    	int IComparer<Quest>.Compare(Quest quest1, Quest quest2) {
    		if (quest1.isStory() && !quest2.isStory()) {
				return -1;
    		} else if (!quest1.isStory() && quest2.isStory()) {
    			return 1;
    		} else {
    			return descAccessComparision(quest1, quest2);
    		}
    	}
	}
}
