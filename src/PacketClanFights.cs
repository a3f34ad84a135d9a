/*
 * Passes the clan's current fights to the robbery screen.
 */
using System.Collections.Generic;
public class PacketClanFights : Packet {
    public List<PacketFightListItem> list;
    public bool robbery;
    public override void doJob(PacketContext context) {
        ScreenClanRobbery.Instance.setCurrentFights(list);
        // A false flag leaves the screen's robbery state untouched; this handler only enables
        // robbery.
        if (robbery) {
            ScreenClanRobbery.Instance.enableRobbery();
        }
    }
}
