/*
 * Sets the monster list of location locationId in LocationManager.
 */
using System.Collections.Generic;
public class PacketHunterMonsterList : Packet {
	public int locationId;
	public List<PacketHunterBotItem> items;

	public override void doJob(PacketContext context) {
		LocationManager.Instance.setLocationMonsters(locationId, items);
	}
}
