/// <summary>
/// Carries a clan invite target, userId, and a cancel flag; doJob does nothing on receipt.
/// </summary>
public class PacketClanInvite : Packet {
	public long userId;
	public bool cancel;
	public PacketClanInvite(long userId, bool cancel) {
		this.userId = userId;
		this.cancel = cancel;
	}
	
	public override void doJob(PacketContext context) {
	}
}
