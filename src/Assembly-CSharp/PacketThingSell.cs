/*
 * Carries a location id and a thing id. Its doJob does nothing when it runs.
 */
using UnityEngine;

public class PacketThingSell : Packet {
	public int locationId;
	public long thingId;
	
	public PacketThingSell(int locationId, long thingId) {
		this.locationId = locationId;
		this.thingId = thingId;
	}
		
	public override void doJob(PacketContext context) {
	}
}
