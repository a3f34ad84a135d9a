/*
 * Carries one comment text. Its doJob does nothing when it runs.
 */
using UnityEngine;

public class PacketStartComment : Packet {

	public string text;
	
	public PacketStartComment(string text) {
		this.text = text;
	}
	
	public override void doJob(PacketContext context) {
	}
}
