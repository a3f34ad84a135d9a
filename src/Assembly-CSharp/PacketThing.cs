/*
 * One owned thing instance. Its type data is looked up through ThingTypeManager by typeId whenever
 * it is needed.
 */
using UnityEngine;

/// <summary>
/// Объект класса содержит данные о присутствующих в мире вещах и свойствах этих вещей.
/// </summary>
public class PacketThing : Packet {
	public int typeId;
	public int durabilityCurrent;
	public long thingId;
	public int value;
	public int steps;
	public long creation;
	public int numSameThings;

	public PacketThing() {
	}
	
	/// <summary>
	/// A new thing starts at the type's full durability and initial value, so its type must resolve
	/// for typeId when it is built.
	/// </summary>
	public PacketThing(int typeId, long thingId, long creation) {
		this.typeId = typeId;
		this.thingId = thingId;
		PacketThingType type = getThingType();
		this.durabilityCurrent = type.durabilityMax;
		this.value = type.initValue;
		this.creation = creation;
	}

	public override void doJob(PacketContext context) {
	}
	
	public PacketThingType getThingType() {
		return ThingTypeManager.Instance.getType(typeId);
	}
	
	public float durabilityPercent() {
		// The cast to float avoids integer division: a durability of 30 out of 60 gives 0.5
		// instead of 0.
		return (float) durabilityCurrent / getThingType().durabilityMax;
	}
}
