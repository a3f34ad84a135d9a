/// <summary>
/// Fight result acknowledgement with no fields; doJob does nothing.
/// </summary>
public class PacketFightResultOk : Packet {
	public override void doJob(PacketContext context) {
	}
}
