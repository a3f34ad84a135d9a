/*
 * Applies a blow reported by the server. It first deactivates the local player's input, then
 * passes the attacker and target data to fightHeroManager.showBlow.
 */
using UnityEngine;

public class PacketFightBlow : Packet {
	public bool directionLeft;
	public int id;
	public int historyId;
	public bool shield;
	public int health;
	public int healthMax;
	
	public int aimAction;
	public bool aimShield;
	public bool stunning;
	public int aimHealth;
	public int aimHealthMax;

	public override void doJob(PacketContext context) {
		// Each step checks for null, so a missing context or manager skips only that step.
		if(context != null) {
			if(context.fightStateManager != null) {
				context.fightStateManager.setActive(false);
			}
			if(context.fightHeroManager != null) {
				context.fightHeroManager.showBlow(directionLeft, id, historyId, shield, 
					aimAction, aimShield, stunning,
					health, healthMax, aimHealth, aimHealthMax);
			}
		}
	}
}
