/// <summary>
/// Stores the Vote as its int value alongside the target userId; for example, Vote.GOOD is stored
/// as 3.
/// </summary>
public class PacketVote : Packet {
	public enum Vote{
		DISABLE = 0,
		BAD = 1,
		NONE = 2,
		GOOD = 3,
		SELF = 4
	}
	
	public long userId;
	public int vote;

	public PacketVote(){
	}
	
	public PacketVote(long userId, Vote vote){
		this.userId = userId;
		this.vote = (int)vote;
	}

	public override void doJob (PacketContext context){
	}
}
