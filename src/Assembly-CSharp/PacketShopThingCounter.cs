/*
 * Carries a location, a type id and a count. Its doJob does nothing.
 */
using UnityEngine;

public class PacketShopThingCounter : Packet {
	public int locationId;
	public int typeId;
	public int count;
	
	public PacketShopThingCounter()	 {
	}
	
	public override void doJob(PacketContext context) {
	}
}
