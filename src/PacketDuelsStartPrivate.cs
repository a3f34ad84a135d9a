/// <summary>
/// Private duels start signal with no fields; doJob does nothing.
/// </summary>
public class PacketDuelsStartPrivate : Packet {
	public override void doJob(PacketContext context) {
	}
}
