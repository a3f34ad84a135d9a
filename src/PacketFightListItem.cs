/// <summary>
/// One row of a fight list: fight id, each side's race and hero name, and a color string.
/// </summary>
public class PacketFightListItem {
	public long fightId;
	public int raceLeft;
	public string heroLeftName;
	public string color;
	public int raceRight;
	public string heroRightName;
}
