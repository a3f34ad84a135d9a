/// <summary>
/// Asks to set or unset a clan member's master role, or to remove the member. The constructor
/// stores the AssignType as its int value, so REMOVE is sent as 3.
/// </summary>
public class PacketClanAssign : Packet {
    public enum AssignType {
        SET_MASTER = 1,
        UNSET_MASTER = 2,
        REMOVE = 3        
    }
    public long userId;
    public int assignType;

    public PacketClanAssign(long userId, AssignType assignType) {
        this.userId = userId;
        this.assignType = (int)assignType;
	}
	
	public override void doJob(PacketContext context) {
	}
}
