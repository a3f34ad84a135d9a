/// <summary>
/// Asks for a fight list, with a duel flag; doJob does nothing on receipt.
/// </summary>
public class PacketFightListRequest : Packet {
	public bool duel;
	public PacketFightListRequest(bool duel) {
		this.duel = duel;
	}
	public override void doJob(PacketContext context) {
	}
}
