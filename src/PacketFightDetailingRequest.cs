/// <summary>
/// Asks for fight details by id. The constructor stores the Type as its int value, so LAND is sent
/// as 3. doJob does nothing.
/// </summary>
public class PacketFightDetailingRequest : Packet {
	public long id;
	public int type;
    public PacketFightDetailingRequest(long id, Type type) {
        this.id = id;
        this.type = (int) type;
	}

    public override void doJob(PacketContext context) {
    }

    public enum Type {
        NONE = 0,
        MOB = 1,
        DUELS = 2,
        LAND = 3
    }
}
