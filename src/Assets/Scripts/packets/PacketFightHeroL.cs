/*
 * Sets up the left hero by starting showHeroLeft0 with the id, shield, alive flag and armour, then
 * fills in the hit bar and name. Null data does nothing.
 */
using UnityEngine;

/// <summary>
/// Hero snapshot that is also used by PacketFightHeroR.
/// </summary>
public class PacketFightHeroData {
	public int id;
	public string name;
	public int health;
	public int healthMax;
	public int level;
	public bool left;
	public bool shield;
	public int[] armour;
}

public class PacketFightHeroL : Packet {
	public PacketFightHeroData data;

	public override void doJob(PacketContext context) {
		if(data != null) {
			context.fightHeroManager.StartCoroutine(context.fightHeroManager.showHeroLeft0(data.id, true, data.shield, (data.health > 0), data.armour));
			context.fightStateManager.setHits(true, data.health, data.healthMax);
			context.fightStateManager.setName(true, data.name, data.level);
		}
	}
}
