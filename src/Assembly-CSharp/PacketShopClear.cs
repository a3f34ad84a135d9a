/*
 * Carries no data. Its doJob does nothing when it runs.
 */
using UnityEngine;

public class PacketShopClear : Packet {

	public PacketShopClear() {
	}
	
	public override void doJob(PacketContext context) {
   	}
}
