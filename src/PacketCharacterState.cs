/// <summary>
/// Receives the character's items grouped by slot, plus the ids of worn items, and passes all
/// eleven arrays to CharacterState.setThings in slot order.
/// </summary>
public class PacketCharacterState : Packet {
	public PacketThing[] weapon;
	public PacketThing[] shield;
	public PacketThing[] amulet;
	public PacketThing[] ring;
	public PacketThing[] helmet;
	public PacketThing[] armour;
	public PacketThing[] gloves;
	public PacketThing[] boots;
	public PacketThing[] pots;
	public PacketThing[] quest;
	public long[] weared;
	public override void doJob(PacketContext context) {
		CharacterState.Instance.setThings(weapon, shield, amulet, ring, helmet, armour, gloves, boots, pots, quest, weared);
	}
}
