/*
 * Logs the error and tells the active fight screen that joining a fight failed.
 */
using UnityEngine;
public class PacketFightJoinError : Packet {
    public override void doJob(PacketContext context) {
        Debug.Log("PacketFightJoinError.doJob");
        ScreenActiveFight.Instance.fightJoinError();
    }
}
