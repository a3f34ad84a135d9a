/*
 * When run, removes this location id from ScreenParent's notified locations.
 */
using UnityEngine;

public class PacketLocationNotifyRemove : Packet {
	public int locationId;
	
	public PacketLocationNotifyRemove() {
	}
	
	public override void doJob(PacketContext context) {
		ScreenParent.removeNotifyLocationId(locationId);
	}
}
