/*
 * Stores a quest's compass pointers without a location id, then refreshes the pointers for the
 * location that ScreenParent reports as current.
 */
using System.Collections.Generic;
public class PacketCompassAll : Packet {
	public int questId;
	public List<PacketCompassPointer> items;
	public override void doJob(PacketContext context) {
		Compass.Instance.putPointers(questId, items);
        ScreenLocation.tryUpdateCompassPointers(ScreenParent.getLocationId());
	}
}
