/// <summary>
/// Carries a friend request for user id; doJob does nothing on receipt.
/// </summary>
public class PacketFriendRequest : Packet {
	public long id;
	public PacketFriendRequest(long id) {
		this.id = id;
	}
	public override void doJob(PacketContext context) {		
	}
}
