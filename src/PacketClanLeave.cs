/// <summary>
/// Carries a clan leave request with a cancel flag; doJob does nothing on receipt.
/// </summary>
public class PacketClanLeave : Packet {
	public bool cancel;
	public PacketClanLeave(bool cancel) {
		this.cancel = cancel;
	}
	public override void doJob(PacketContext context) {
	}
}
