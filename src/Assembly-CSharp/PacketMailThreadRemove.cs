/*
 * Carries a mail thread id. Its doJob does nothing when it runs.
 */
using UnityEngine;

public class PacketMailThreadRemove : Packet {
	public long id;
	
	public PacketMailThreadRemove(long id) {
		this.id = id;
	}

	public override void doJob(PacketContext context) {
		//Reserved
	}
}
