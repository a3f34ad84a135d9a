/// <summary>
/// One ban option, a numeric id with a display name, as listed by PacketBanList.
/// </summary>
public class PacketBan {
	public int id;
	public string name;
}
