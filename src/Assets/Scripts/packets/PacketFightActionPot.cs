/*
 * Carries the thing id of a pot; running doJob changes nothing.
 */
using UnityEngine;

public class PacketFightActionPot : Packet {
	public long thingId;

	public PacketFightActionPot(long thingId) {
		this.thingId = thingId;
	}

	public override void doJob(PacketContext context) {
	}
}
