/*
 * doJob only queues the state as an animation. process applies the flags to FightStateManager: the
 * pot permission, shield state and shield count first, then the active state.
 */
using UnityEngine;

public class PacketFightState : Packet {
	public bool active;
	public bool usePots;
	public bool shieldState;
	public int shieldCount;

	public override void doJob(PacketContext context) {
		context.fightHeroManager.showAnimations(new AnimationData(this), null);
	}

	public void process(PacketContext context) {
		context.fightStateManager.setCanUsePot(usePots);
		context.fightStateManager.setShieldState(shieldState);
		context.fightStateManager.setShieldCount(shieldCount);
		context.fightStateManager.setActive(active);
	}
}
