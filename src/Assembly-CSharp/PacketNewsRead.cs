/// <summary>
/// Carries no data. Its doJob does nothing when it runs.
/// </summary>
public class PacketNewsRead : Packet {
	
	public PacketNewsRead() {
	}
	
	public override void doJob(PacketContext context) {
	}
}
