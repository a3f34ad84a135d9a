/// <summary>
/// Chat message used in both directions; the two-argument constructor fills only chatId and the
/// text. On receipt, doJob adds the message only if chatId matches the chat screen's current chat,
/// and otherwise drops it.
/// </summary>
public class PacketChatMessage : Packet {
    public long id;
    public int chatId;
    public long ownerId;
    public string owner;
    public int level;
    public long time;
    public int color;
    public int race;
    public string message;
    public bool system;

    public PacketChatMessage() { }

    public PacketChatMessage(int chatId, string message) {
        this.chatId = chatId;
        this.message = message;
    }

    public override void doJob(PacketContext context) {
        ScreenChat scr = ScreenChat.Instance;
        if (chatId == scr.getChatId())
            scr.addMessage(id, message, color, time, ownerId, owner, level, race, system);
    }
}
