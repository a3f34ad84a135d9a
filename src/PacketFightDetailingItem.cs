/// <summary>
/// One fighter's row in the fight details: name, race and hit count.
/// </summary>
public class PacketFightDetailingItem {
	public string name;
	public int race;
	public int hits;
}
