/// <summary>
/// Duels cancel request with no fields; doJob does nothing on receipt.
/// </summary>
public class PacketDuelsCancelRequest : Packet {
    public override void doJob(PacketContext context) {
	}
}
