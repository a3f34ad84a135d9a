/*
 * Handling this packet tells CharacterState.Instance to wear the thing with thingId.
 */
using UnityEngine;

public class PacketWearThing : Packet {
	public long thingId;
	
	public PacketWearThing() {
	}

	public override void doJob (PacketContext context)
	{
		CharacterState characterState = CharacterState.Instance;
		characterState.wear(thingId);
	}
}
