/*
 * Passes a chat's user list, with its chatId, to the tavern screen's init.
 */
using System.Collections.Generic;
public class PacketChatUserList : Packet {
    public int chatId;
	public List<PacketChatUserListItem> items;
    public override void doJob(PacketContext context) {
        ScreenTavern.Instance.init(chatId, items);
    }
}
