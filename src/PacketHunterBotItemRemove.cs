/// <summary>
/// Removes monster monsterId from location locationId in LocationManager.
/// </summary>
public class PacketHunterBotItemRemove : Packet {
	public long monsterId;
	public int locationId;

    public override void doJob(PacketContext context) {
        LocationManager.Instance.removeLocationMonster(locationId, monsterId);
    }
}
