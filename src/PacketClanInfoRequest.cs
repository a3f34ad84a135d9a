/// <summary>
/// Asks for information on clan clanId; doJob does nothing on receipt.
/// </summary>
public class PacketClanInfoRequest : Packet {
	public int clanId;
	public PacketClanInfoRequest(int clanId) {
		this.clanId = clanId;
	}
	public override void doJob(PacketContext context) {		
	}
}
