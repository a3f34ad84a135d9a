/*
 * Carries one data string. Its doJob does nothing when it runs.
 */
using UnityEngine;

public class PacketStartData : Packet {

	public string data;
	
	public PacketStartData() {
	}
	
	public PacketStartData(string data) {
		this.data = data;
	}
	
	public override void doJob(PacketContext context) {
	}
}
