/*
 * Carries a list of PacketLand entries; doJob does nothing on receipt.
 */
using System.Collections.Generic;
public class PacketLandList : Packet {
	public List<PacketLand> list;
	public override void doJob(PacketContext context) {
	}
}
