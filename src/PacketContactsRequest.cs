/// <summary>
/// Asks for count contacts starting at fromIndex. The two-argument constructor leaves all three
/// filters false, while the five-argument one also sets the online, friends and not-read filters.
/// doJob does nothing on receipt.
/// </summary>
public class PacketContactsRequest : Packet {
    public bool filterOnline;
    public bool filterFriends;
    public bool filterNotRead;
    public int fromIndex;
    public int count;
	public PacketContactsRequest(int fromIndex, int count) {
		this.fromIndex = fromIndex;
		this.count = count;
	}
    public PacketContactsRequest(int fromIndex, int count, bool filterOnline, bool filterFriends, bool filterNotRead) {
        this.fromIndex = fromIndex;
        this.count = count;
        this.filterOnline = filterOnline;
        this.filterFriends = filterFriends;
        this.filterNotRead = filterNotRead;
    }
    public override void doJob(PacketContext context) {
    }
}
