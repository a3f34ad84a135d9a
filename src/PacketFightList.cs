/*
 * Updates the current fights list and, when show is set, navigates first.
 */
using System.Collections.Generic;
public class PacketFightList : Packet {
	public List<PacketFightListItem> items;
	public bool duel;
	public bool show;
	
	public override void doJob(PacketContext context) {
		// If the active fight screen is current, this goes back to the previous screen instead of
		// opening the list screen.
		if (show) {
			ScreenManager sm = context.screenManager;
			ScreenCurrentFights.Instance.skipRefresh();
			if (sm.getCurrentScreen() == ScreenActiveFight.Instance) {
				sm.showPreviousScreen();
			} else {
				ScreenCurrentFights.Instance.show(sm);
			}
		}
		// This runs whether or not show is set, so a silent update still replaces the list.
		ScreenCurrentFights.Instance.setFights(items, duel);
	}
}
