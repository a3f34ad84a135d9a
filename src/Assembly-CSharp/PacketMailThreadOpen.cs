/*
 * Carries a mail thread id. Its doJob does nothing when it runs.
 */
using UnityEngine;

public class PacketMailThreadOpen : Packet {
	public long id;
	
	public PacketMailThreadOpen(long id) {
		this.id = id;
	}

	public override void doJob(PacketContext context) {
	}
}
