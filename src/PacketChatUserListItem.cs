/// <summary>
/// One entry of a chat user list: user id, name and race.
/// </summary>
public class PacketChatUserListItem {
	public long userId;
	public string name;
	public int race;
}
