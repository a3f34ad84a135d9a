/// <summary>
/// Asks to remove userId from the ignore list; doJob does nothing.
/// </summary>
public class PacketIgnoreListRemove : Packet {
	public long userId;
		
	public PacketIgnoreListRemove(long userId) {
		this.userId = userId;
	}

	public override void doJob(PacketContext context) {
	}
}
