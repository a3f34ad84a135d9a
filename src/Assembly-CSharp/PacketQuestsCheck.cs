/*
 * Carries a location id. Its doJob does nothing when it runs.
 */
using UnityEngine;

public class PacketQuestsCheck : Packet {
	public int locationId;
	
	public PacketQuestsCheck(int locationId) {
		this.locationId = locationId;
	}

	public override void doJob(PacketContext context) {
	}
}
