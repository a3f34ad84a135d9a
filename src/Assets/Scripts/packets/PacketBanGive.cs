/// <summary>
/// Carries a chat id, a message id and a ban id; running doJob changes nothing on the client.
/// </summary>
public class PacketBanGive : Packet {
	public int chatId;
	public long msgId;
	public int banId;

	public PacketBanGive(int chatId, long msgId, int banId) {
		this.chatId = chatId;
		this.msgId = msgId;
		this.banId = banId;
	}

	public override void doJob(PacketContext context) {
	}
}
