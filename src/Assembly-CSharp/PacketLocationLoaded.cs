/*
 * Passes this location id to the location screen's locationLoaded handler.
 */
using UnityEngine;

public class PacketLocationLoaded : Packet {
	public int locationId;
	
	public PacketLocationLoaded() {
	}
	
	public override void doJob(PacketContext context) {
		ScreenLocation.Instance.locationLoaded(locationId);
	}
}
