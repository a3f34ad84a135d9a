/*
 * Logs the thing id, then removes that thing from the character's state.
 */
using UnityEngine;

public class PacketThingRemove : Packet {
	public long thingId;

	public PacketThingRemove() {
	}

	public override void doJob(PacketContext context) {
		UnityEngine.Debug.Log("PacketThingRemove id: " + thingId);
		CharacterState.Instance.removeThing(thingId);
	}
}
