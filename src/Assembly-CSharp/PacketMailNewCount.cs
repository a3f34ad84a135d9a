using UnityEngine;

public class PacketMailNewCount : Packet {
	public int all;
	public int friend;
	public int news;
	
	public PacketMailNewCount() {
	}

	public override void doJob(PacketContext context) {
		Debug.Log("PacketMailNewCount: " + all + "/" + friend + "/" + news);
		UserState state = UserState.Instance;
		// Nothing happens unless a count differs, so a repeated packet neither refreshes screens
		// nor plays the sound.
		if (state.AllMessageCount != all || state.FriendsMessageCount != friend || state.NewsMessageCount != news) {
			// update counts:
			state.setMessageCounts(all, friend, news);
			//  refresh screens if needed:
			ScreenManager sm = ScreenManager.Instance;
			sm.refreshIfCurrent(ScreenMail.Instance);
			sm.refreshIfCurrent(ScreenLocation.Instance);
			//  refresh ScreenChat if needed (скорее всего почта пришла с бэка)
			if (sm.getCurrentScreen() == ScreenChat.Instance) {
				ScreenChat.Instance.refresh(sm);
			}			
			// play sign sound:
			ScreenUtils.addSound(sm._panel.gameObject, "social_sound", true);
		}
	}
}
