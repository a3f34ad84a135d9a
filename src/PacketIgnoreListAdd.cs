/// <summary>
/// Asks to add userId to the ignore list; doJob does nothing.
/// </summary>
public class PacketIgnoreListAdd : Packet {
	public long userId;

	public PacketIgnoreListAdd(long userId) {
		this.userId = userId;
	}
	
	public override void doJob(PacketContext context) {
	}
}
