/// <summary>
/// When run, reports its packetId to the network manager as the last ping.
/// </summary>
public class PacketPing : Packet {
	
	
	public PacketPing() {
	}
	
	public PacketPing(int packetId) {
		this.packetId = packetId;
	}

	public override void doJob(PacketContext context) {
		NetworkManagerAsync.instance.setLastPing(packetId);
	}
}
