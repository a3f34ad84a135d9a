/// <summary>
/// Asks for another player's profile by id; doJob does nothing on receipt.
/// </summary>
public class PacketCharacterOtherRequest : Packet {
    public long id;
    public PacketCharacterOtherRequest(long id) {
        this.id = id;
    }
    public override void doJob(PacketContext context) {
    }
}
