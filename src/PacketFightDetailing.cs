/*
 * Routes fight details to whichever of the active fight, land qualification fight or land capture
 * fight screens is current. The details are each side's race and per-fighter hit rows, plus a
 * fight name.
 */
using System.Collections.Generic;
public class PacketFightDetailing : Packet {
    public int race1;
    public List<PacketFightDetailingItem> items1;
    public int race2;
    public List<PacketFightDetailingItem> items2;
    public string fightName;
    public override void doJob(PacketContext context) {
        ScreenManager sm = ScreenManager.Instance;
        // If none of these three screens is current, the packet is dropped.
        if (sm.getCurrentScreen() == ScreenActiveFight.Instance) {
            ScreenActiveFight.Instance.setDetails(this);
        } else if (sm.getCurrentScreen() == ScreenLandQualificationFight.Instance) {
            ScreenLandQualificationFight.Instance.setDetails(this);
        } else if (sm.getCurrentScreen() == ScreenLandCaptureFight.Instance) {
            ScreenLandCaptureFight.Instance.setDetails(this);
        }
    }
}
