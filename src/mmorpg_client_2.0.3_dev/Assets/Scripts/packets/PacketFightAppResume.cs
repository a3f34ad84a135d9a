/*
 * Has no fields; running doJob changes nothing on the client.
 */
using UnityEngine;

public class PacketFightAppResume : Packet {
	public PacketFightAppResume() {}

	public override void doJob(PacketContext context) {
	}
}
