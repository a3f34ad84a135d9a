/*
 * Carries a list of long thing ids. Its doJob is empty, so handling it does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class PacketThingsWeared : Packet {
	public List<long> weared;
	
	public PacketThingsWeared(List<long> weared) {
		this.weared = weared;
	}
	
	public override void doJob (PacketContext context)
	{
	}
}
