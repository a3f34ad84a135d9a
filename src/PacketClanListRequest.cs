/// <summary>
/// Asks for count clans starting at position first, with an own flag; doJob does nothing on
/// receipt.
/// </summary>
public class PacketClanListRequest : Packet {
	public bool own;
	public int first;
	public int count;
	public PacketClanListRequest(bool own, int first, int count) {
		this.own = own;
		this.first = first;
		this.count = count;
	}
	public override void doJob(PacketContext context) {
	}
}
