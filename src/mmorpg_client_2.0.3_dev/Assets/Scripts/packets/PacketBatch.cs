/// <summary>
/// Passes its packets string to NetworkManagerAsync.addPackets for further processing.
/// </summary>
public class PacketBatch : Packet {
	public string packets;

	public override void doJob(PacketContext context) {
		NetworkManagerAsync.instance.addPackets(packets);
	}
}
