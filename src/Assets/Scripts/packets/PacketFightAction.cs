/*
 * Carries a blow id; running doJob changes nothing on the client.
 */
using UnityEngine;

public class PacketFightAction : Packet {
	public int blowId;

	public PacketFightAction(int blowId) {
		this.blowId = blowId;
	}

	public override void doJob(PacketContext context) {
	}
}
