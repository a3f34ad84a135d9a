/*
 * Adds a thing type to the shop at a location, and raises the buy count by one only if the add
 * returned true.
 */
using UnityEngine;

public class PacketShopThingAdd : Packet {
	
	public int locationId;
	public int typeId;
	
	public PacketShopThingAdd() {
	}
	
	public override void doJob(PacketContext context) {
		if (ShopManager.Instance.addThingType(locationId, typeId)) {
			BuyManager.Instance.addCount(typeId, locationId, 1);
		}
	}
}
