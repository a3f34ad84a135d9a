/// <summary>
/// Clan robbery start signal with no fields; doJob does nothing on receipt.
/// </summary>
public class PacketClanRobberyStart : Packet {
    public override void doJob(PacketContext context) {
	}
}
