/*
 * Builds a new thing at full durability and adds it to the character. It wears the thing if asked,
 * refreshing the shop's armour model when that screen is shown, and then warns when the bag is
 * nearly full or full.
 */
using UnityEngine;

/// <summary>
/// Объект класса содержит данные о присутствующих в мире вещах и свойствах этих вещей.
/// </summary>
public class PacketThingAdd : Packet {
	public long thingId;
	public int typeId;
	public bool wear;
	public long creation;
	
	public PacketThingAdd() {
	}

	public override void doJob(PacketContext context) {
		UnityEngine.Debug.Log("PacketThingAdd id: " + thingId + " wear: " + wear);
		PacketThing thing = new PacketThing(typeId, thingId, creation);
		CharacterState character = CharacterState.Instance;
		character.addThing(thing);
		if (wear) {
			character.wear(thing);
			if (ScreenManager.Instance.getCurrentScreen() == ScreenShop.Instance) {
				ScreenShop.Instance.updateModelArmour();
			}
		}
		
		if (!thing.getThingType().isQuestType()) {
			// Only exact matches show a warning. With a capacity of 30, a count of 25 shows the
			// limited-space box and a count of 30 shows the no-space box. Quest-type things skip
			// both checks.
			if (character.bagCount == character.bagCapacity - 5) {
				ScreenMsgBox.showLimitedSpaceDialog();
			} else if (character.bagCount == character.bagCapacity) {
				ScreenMsgBox.showNotEnoughSpaceDialog();
			}
		}
	}
}
