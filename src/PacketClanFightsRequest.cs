/// <summary>
/// Clan fights request with no fields; doJob does nothing on receipt.
/// </summary>
public class PacketClanFightsRequest : Packet {
    public override void doJob(PacketContext context) {
    }
}
