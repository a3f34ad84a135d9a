/// <summary>
/// Asks to start chat chatId; doJob does nothing on receipt.
/// </summary>
public class PacketChatStart : Packet {
	public int chatId;
		
	public PacketChatStart(int chatId) {
		this.chatId = chatId;
	}
	
	public override void doJob(PacketContext context) {
	}
}
