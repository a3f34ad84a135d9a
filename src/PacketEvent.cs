/*
 * Hands secondInterval to the network manager's sendDelayedQuestCheck, then logs it.
 */
using UnityEngine;
public class PacketEvent : Packet {
    public long secondInterval;
    public override void doJob(PacketContext context) {
        NetworkManagerAsync.instance.sendDelayedQuestCheck(secondInterval);
        Debug.Log("============== TIMER " + secondInterval + "  =====================");
    }
}
