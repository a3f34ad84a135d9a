/*
 * Hands the rating list, with its first and size values, to ScreenTop.setTopUsers.
 */
using UnityEngine;
using System.Collections.Generic;

public class PacketTop : Packet {
	public List<PacketRatingListItem> list;
	public int first;
	public int size;
	
	public PacketTop() {
	}

	public override void doJob (PacketContext context)
	{
		ScreenTop.Instance.setTopUsers(list, first, size);
	}
}
