/// <summary>
/// Chat stop signal with no fields; doJob does nothing on receipt.
/// </summary>
public class PacketChatStop : Packet {
	public override void doJob(PacketContext context) {
	}
}
