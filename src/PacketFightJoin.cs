/// <summary>
/// Asks to join fight fightId; doJob does nothing on receipt.
/// </summary>
public class PacketFightJoin : Packet {
	public long fightId;
	public PacketFightJoin(long fightId) {
		this.fightId = fightId;
	}
	
	public override void doJob(PacketContext context) {
	}
}
