/*
 * Carries a location, type id, count id and wear flag. Its doJob does nothing.
 */
using UnityEngine;

public class PacketThingBuy : Packet {
	public int locationId;
	public int typeId;
	public int countId;
	public bool wear;

	public PacketThingBuy(int locationId, int typeId, int countId, bool wear) {
		this.locationId = locationId;
		this.typeId = typeId;
		this.countId = countId;
		this.wear = wear;
	}

	public override void doJob(PacketContext context) {
	}
}
