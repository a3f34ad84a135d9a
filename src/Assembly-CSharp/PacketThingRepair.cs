/*
 * Carries a thing id together with a cost and a depreciation value. Its doJob does nothing when it
 * runs.
 */
using UnityEngine;

public class PacketThingRepair : Packet {
	public long thingId;
	public int cost;
	public int depreciation;
	
	public PacketThingRepair(long thingId, int cost, int depreciation) {
		this.thingId = thingId;
		this.cost = cost;
		this.depreciation = depreciation;
	}

	public override void doJob(PacketContext context) {
	}
}
