/*
 * Carries a mail thread id. Its doJob does nothing when it runs.
 */
using UnityEngine;

public class PacketMailThreadClear : Packet {
	public long id;
	
	public PacketMailThreadClear(long id) {
		this.id = id;
	}

	public override void doJob(PacketContext context) {
		//Reserved
	}
}
