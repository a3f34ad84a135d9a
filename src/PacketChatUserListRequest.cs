/// <summary>
/// Asks for the user list of chat id; doJob does nothing on receipt.
/// </summary>
public class PacketChatUserListRequest : Packet {
	public int id;
	public PacketChatUserListRequest(int id) {
		this.id = id;
	}
	public override void doJob(PacketContext context) {		
	}
}
