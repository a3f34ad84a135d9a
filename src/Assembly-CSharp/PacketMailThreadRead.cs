/// <summary>
/// Carries a mail thread id. Its doJob does nothing when it runs.
/// </summary>
public class PacketMailThreadRead : Packet {
	public long id;
	
	public PacketMailThreadRead(long id) {
		this.id = id;
	}
	
	public override void doJob(PacketContext context) {
	}
}
