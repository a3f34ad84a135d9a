/*
 * Configures a bot's Transformation to route every action to one of the few AnimationsImpl methods
 * a bot uses. Each string equals a method name; for example, Actions.attack_top.ToString() gives
 * "attack_top".
 */
using UnityEngine;

public class BotAnimations: AnimationsImpl {
	protected void Awake() {
		base.Awake();
		// All attacks, including the five super attacks, use attack_top. Block, spell casting,
		// drinking and shop idle fall back to idle, and each shield variant reuses its plain
		// action.
		trm.OnIdleFunctionName = Transformation.Actions.idle.ToString();
		trm.OnIdleShieldFunctionName = trm.OnIdleFunctionName;
		trm.OnIdleShopFunctionName = trm.OnIdleFunctionName;
		trm.OnStunFunctionName = Transformation.Actions.stun.ToString();
		trm.OnStunShieldFunctionName = trm.OnStunFunctionName;
		trm.OnAttackTopFunctionName = Transformation.Actions.attack_top.ToString();
		trm.OnAttackCenterFunctionName = trm.OnAttackTopFunctionName;
		trm.OnAttackSuper1FunctionName = trm.OnAttackTopFunctionName;
		trm.OnAttackSuper2FunctionName = trm.OnAttackTopFunctionName;
		trm.OnAttackSuper3FunctionName = trm.OnAttackTopFunctionName;
		trm.OnAttackSuper4FunctionName = trm.OnAttackTopFunctionName;
		trm.OnAttackSuper5FunctionName = trm.OnAttackTopFunctionName;
		trm.OnDodgeFunctionName = Transformation.Actions.dodge.ToString();
		trm.OnDodgeShieldFunctionName = trm.OnDodgeFunctionName;
		trm.OnBlockFunctionName = trm.OnIdleFunctionName;
		trm.OnReactionFunctionName = Transformation.Actions.reaction.ToString();
		trm.OnReactionShieldFunctionName = trm.OnReactionFunctionName;
		trm.OnCastSpellFunctionName = trm.OnIdleFunctionName;
		trm.OnDrinkFunctionName = trm.OnIdleFunctionName;
		trm.OnDefeatFunctionName = Transformation.Actions.defeat.ToString();
	}
}
