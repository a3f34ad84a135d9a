/*
 * Logs the thread id, then appends one message to that thread in the contact chat screen.
 */
using UnityEngine;

public class PacketMailThreadAdd : Packet {
	public long id;
	public Mail mail;
	
	public PacketMailThreadAdd() {
	}
	
	public override void doJob(PacketContext context) {
		UnityEngine.Debug.Log("PacketMailThreadAdd: " + id);
		ScreenContactBaseChat.Instance.addMessage(id, mail);
	}
}
