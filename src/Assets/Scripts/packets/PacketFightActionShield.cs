/*
 * Carries the requested shield flag; running doJob changes nothing.
 */
using UnityEngine;  

public class PacketFightActionShield : Packet {
	public bool shield;

	public PacketFightActionShield(bool shield) {
		this.shield = shield;
	}

	public override void doJob(PacketContext context) {
	}
}
