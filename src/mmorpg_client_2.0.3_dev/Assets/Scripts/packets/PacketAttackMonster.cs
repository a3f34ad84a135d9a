/// <summary>
/// Carries a location id and a monster id; running doJob changes nothing on the client.
/// </summary>
public class PacketAttackMonster : Packet {
	public int locationId;
	public long monsterId;

	public PacketAttackMonster(int locationId, long monsterId) {
		this.locationId = locationId;
		this.monsterId = monsterId;
	}

	public override void doJob(PacketContext context) {
	}
}
