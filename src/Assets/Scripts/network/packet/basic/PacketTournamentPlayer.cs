/// <summary>
/// One tournament participant: user id, name, race and level.
/// </summary>
public class PacketTournamentPlayer {
	public long userId;
	public string name;
	public int race;
	public int level;
	
	public PacketTournamentPlayer() {
	}
}
