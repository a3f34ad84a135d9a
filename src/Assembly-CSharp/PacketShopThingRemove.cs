/*
 * Logs the location id and type id, then removes that thing type from the shop at that location.
 */
using UnityEngine;

public class PacketShopThingRemove : Packet {
	public int locationId;
	public int typeId;
	
	public PacketShopThingRemove()	 {
	}
	
	public override void doJob(PacketContext context) {
		UnityEngine.Debug.Log("PacketShopThingRemove locationId: " + locationId + " typeId: " + typeId);
		ShopManager.Instance.removeThingType(locationId, typeId);
	}
}
