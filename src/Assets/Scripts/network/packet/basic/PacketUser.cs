/// <summary>
/// A user summary: id, name, race and level.
/// </summary>
public class PacketUser {
	public long id;
	public string name;
	public int race;
	public int level;
	
	public PacketUser() {
	}
}
