/// <summary>
/// Email pin reset signal with no fields; doJob does nothing on receipt.
/// </summary>
public class PacketEmaiPinReset : Packet {
	public override void doJob(PacketContext context) {
    }
}
