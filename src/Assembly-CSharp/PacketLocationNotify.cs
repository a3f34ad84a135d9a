/*
 * When run, adds this location id to ScreenParent's notified locations. The second constructor
 * fills in the id.
 */
using UnityEngine;

public class PacketLocationNotify : Packet {
	public int locationId;
	
	public PacketLocationNotify() {
	}
	
	public PacketLocationNotify(int locationId) {
		this.locationId = locationId;
	}
	
	public override void doJob(PacketContext context) {
		ScreenParent.addNotifyLocationId(locationId);
	}
}
