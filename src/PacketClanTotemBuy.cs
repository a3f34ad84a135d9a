/// <summary>
/// Totem buy signal with no fields; doJob does nothing on receipt.
/// </summary>
public class PacketClanTotemBuy : Packet {
	public override void doJob(PacketContext context) {
	}
}
