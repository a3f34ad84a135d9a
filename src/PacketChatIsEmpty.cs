/// <summary>
/// Tells the chat screen that chat chatId has no messages.
/// </summary>
public class PacketChatIsEmpty : Packet {
	public int chatId;
	public override void doJob(PacketContext context) {
        ScreenChat.Instance.emptyChat(chatId);
	}
}
