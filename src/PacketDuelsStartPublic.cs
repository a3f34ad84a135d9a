/// <summary>
/// Public duels start signal with no fields; doJob does nothing.
/// </summary>
public class PacketDuelsStartPublic : Packet {
	public override void doJob(PacketContext context) {
	}
}
