/// <summary>
/// One fighter's row in a fight result: id, name, race, hits, experience, vote and the leaved flag.
/// </summary>
public class PacketFightResultItem {
	public long userId;
	public string name;
	public int race;
	public int profitHits;
	public int experience;
    public PacketVote.Vote vote;
    public bool leaved;
}
