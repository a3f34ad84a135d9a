/*
 * Carries a mail id and a message text. Its doJob does nothing when it runs.
 */
using UnityEngine;

public class PacketMailSend : Packet {
	public long id;
	public string text;
	
	public PacketMailSend(long id, string text) {
		this.id = id;
		this.text = text;
	}
	
	public override void doJob(PacketContext context) {
	}
}
