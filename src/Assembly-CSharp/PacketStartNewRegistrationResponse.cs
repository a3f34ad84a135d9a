/*
 * Carries one status code. Its doJob does nothing when it runs.
 */
using UnityEngine;

public class PacketStartNewRegistrationResponse : Packet {

	public int status;
	
	public PacketStartNewRegistrationResponse() {
	}
	
	public override void doJob(PacketContext context) {
	}
}
