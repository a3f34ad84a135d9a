/// <summary>
/// When run, asks the network manager to reconnect, tagged with ReconnectType.PACKET.
/// </summary>
public class PacketReconnect : Packet {
	public PacketReconnect() {
	}

	public override void doJob(PacketContext context) {
		NetworkManagerAsync.instance.reconnect(true, ReconnectType.PACKET, null);
	}
}
