/*
 * Carries one result code. Its doJob does nothing when it runs.
 */
using UnityEngine;

public class PacketStartLoginResult : Packet {
	public int result;
	public PacketStartLoginResult() {
	}
	
	public override void doJob(PacketContext context) {
	}
}
