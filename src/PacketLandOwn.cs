/*
 * Updates the clan's own land. A LOST state removes land id from ClanManager. NONE, DEFENCE,
 * TRY_CAPTURE or any other state stores the packet through setLand.
 */
using UnityEngine;
public class PacketLandOwn : Packet {
    public enum State {
        NONE = 0,
        DEFENCE = 1,
        TRY_CAPTURE = 2,
        LOST = 3
    }
    public int id;
    public int day;
    public State state;
    public int attackClanId;
    public string attackClanName;
    public override void doJob(PacketContext context) {
        if (state == State.LOST) {
            ClanManager.Instance.removeLand(id);
        } else {
            ClanManager.Instance.setLand(this);
        }
    }
}
