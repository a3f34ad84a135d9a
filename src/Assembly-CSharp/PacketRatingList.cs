/*
 * Carries two rating tables, items and itemsLevel. Its doJob does nothing with them.
 */
using System.Collections.Generic;
using UnityEngine;

public class PacketRatingList : Packet {
	
	public List<PacketRatingListItem> items;
	public List<PacketRatingListItem> itemsLevel;
	
	public PacketRatingList() {
	}	

	public override void doJob (PacketContext context) {
	}
}
