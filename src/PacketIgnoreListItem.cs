/// <summary>
/// One ignore list entry: user id and user name.
/// </summary>
public class PacketIgnoreListItem {
	public long userId;
	public string userName;
}
