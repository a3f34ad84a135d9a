/*
 * Carries a quest id, the number of the pressed button and a location id. Its doJob does nothing
 * when it runs.
 */
using UnityEngine;

class PacketQuestButtonPress : Packet
{
    public int questId;
    public int buttonNumber;
    public int locationId;

    public PacketQuestButtonPress(int questId, int buttonNumber, int locationId)
    {
        this.questId = questId;
        this.buttonNumber = buttonNumber;
        this.locationId = locationId;
    }

    public override void doJob(PacketContext context)
    {
        
    }
}
