/*
 * Handling this packet unlocks the screen through ScreenParent.directScreenUnlock.
 */
using UnityEngine;

public class PacketUnlock : Packet {
	public PacketUnlock() {
	}

	public override void doJob (PacketContext context)
	{
		ScreenParent.directScreenUnlock();
	}
}
