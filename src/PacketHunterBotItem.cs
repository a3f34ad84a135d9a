/// <summary>
/// Describes one monster at a location. When received on its own, doJob adds it to that location's
/// monsters in LocationManager.
/// </summary>
public class PacketHunterBotItem : Packet {
	public long monsterId;
	public int level;
	public string name;
	public int imageId;
	public int locationId;
    public override void doJob(PacketContext context) {
        LocationManager.Instance.addLocationMonster(locationId, this);
    }
}
