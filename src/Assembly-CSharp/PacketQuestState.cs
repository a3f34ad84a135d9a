/*
 * Updates a known quest's state, access time and caption. It then either queues a quest message
 * box, or updates the compass's current quest, refreshes the quest list and updates the location
 * screen's pointers and counts.
 */
using System;
using UnityEngine;

public class PacketQuestState : Packet {
	
	public int questId;
	public Quest.State state;
	public long lastAccess;
	public String caption;
	
	public PacketQuestState() {
	}

	public override void doJob(PacketContext context) {
		Quest quest = UserState.Instance.getQuest(questId);
		// This is taken before the state is overwritten below, so it reflects the quest's previous
		// state and decides whether a removed quest's info screen gets closed.
		bool oldQuean = quest.state == Quest.State.ENDED || quest.state == Quest.State.STARTED;
		quest.state = state;
		quest.accessTime = TimeConverter.fromJavaTimestamp(lastAccess);
		if (caption != null) {
			quest.setCaption(caption);
		}

		if (state == Quest.State.JUST_NOW) {
			PacketMsgBox msgBox = new PacketMsgBox();
			msgBox.id = ScreenMsgBox.QUEST_SCREEN;
			msgBox.quest = quest;
			ScreenMsgBox.Instance.addMsgBox(msgBox);
		} else {
			if (state == Quest.State.STARTED) {
				// check for the new current quest:
				Quest current = Compass.Instance.CurrentQuest;
				// A started quest becomes current when no quest is current yet. It also becomes
				// current when its access time is not older than the current quest's and the
				// current quest is not ENDED. A current quest that is ENDED is never replaced
				// through this branch.
				if ((current == null) || (quest.accessTime >= current.accessTime && current.state != Quest.State.ENDED)) {
					Compass.Instance.CurrentQuest = quest;
				}
			} else if (state == Quest.State.ENDED) {
				// always new current if ended:
				Compass.Instance.CurrentQuest = quest;
			}
			else if (state == Quest.State.REMOVED || state == Quest.State.KILL) {
				// close quest screen if it is opend for removed quest
				if (oldQuean) {
					ScreenQuestInfo.removeQuest(questId);
				}
			}
			ScreenManager.Instance.refreshIfCurrent(ScreenQuestSelect.Instance);
			//  refresh ScreenLocation if needed:
			ScreenLocation.tryUpdateCompassPointers(quest.locationId);
			ScreenLocation.tryUpdateQuestCounts(quest.locationId);
		}
	}
}
