/*
 * Drives a hero's legacy Animation, found on a child object, and routes action names to handler
 * methods by SendMessage. playAnimation either plays a clip at once or queues it, and play records
 * in busyUntil when a non-looping clip ends. Update then plays queued clips as that time passes,
 * so the queue, busyUntil and Time.time together decide what plays next. playAni turns an Actions
 * name into a handler name and sends it to this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Transformation : MonoBehaviour {
	/// <summary>
	/// getActionByName parses these names case-sensitively. play also compares clip names with idle
	/// and stun to treat those clips as looping.
	/// </summary>
	public enum Actions {
		idle, idle_shop, idle_shield, stun,
		attack_top, attack_center, attack_bottom,
		attack_super_1, attack_super_2, attack_super_3, attack_super_4, attack_super_5,
		dodge, dodge_shield, reaction, reaction_shield, block, drink, cast_spell, defeat
	}

	public const string STUN_NAME = "Stun";

	/// <summary>
	/// These are method names that playAni sends with SendMessage. Several actions share a default
	/// handler.
	/// </summary>
	public string OnIdleFunctionName { get; set; } = "idle";
	public string OnIdleShieldFunctionName { get; set; } = "idle_shield";
	public string OnIdleShopFunctionName { get; set; } = "idle_shop";
	public string OnStunFunctionName { get; set; } = "stun";
	public string OnStunShieldFunctionName { get; set; } = "stun";
	public string OnAttackTopFunctionName { get; set; } = "attack_top";
	public string OnAttackCenterFunctionName { get; set; } = "attack_center";
	public string OnAttackSuper1FunctionName { get; set; } = "attack_super_1";
	public string OnAttackSuper2FunctionName { get; set; } = "attack_super_2";
	public string OnAttackSuper3FunctionName { get; set; } = "attack_super_1";
	public string OnAttackSuper4FunctionName { get; set; } = "attack_super_2";
	public string OnAttackSuper5FunctionName { get; set; } = "attack_super_1";
	public string OnDodgeFunctionName { get; set; } = "dodge";
	public string OnDodgeShieldFunctionName { get; set; } = "dodge_shield";
	public string OnBlockFunctionName { get; set; } = "block";
	public string OnReactionFunctionName { get; set; } = "reaction";
	public string OnReactionShieldFunctionName { get; set; } = "reaction_shield";
	public string OnCastSpellFunctionName { get; set; } = "cast_spell";
	public string OnDrinkFunctionName { get; set; } = "drink";
	public string OnDefeatFunctionName { get; set; } = "defeat";

	/// <summary>
	/// The coroutine playAni sets this to its delay plus the clip length, for example 0.5 + 1.2 =
	/// 1.7 seconds.
	/// </summary>
	public float AniLength { get; set; }

	private GameObject main;
	/// <summary>
	/// Clip names that are waiting, played in order and always on layer 0 by Update.
	/// </summary>
	private readonly Queue<string> queue = new Queue<string>();
	/// <summary>
	/// The Time.time at which the current non-looping clip ends. 0 means that no clip blocks the
	/// queue.
	/// </summary>
	private float busyUntil;

	// the hero mesh: the object that carries the Animation
	public GameObject Main {
		// The search is repeated on each read until a child with an Animation exists, and the
		// result is then cached.
		get {
			if (main == null) {
				Animation ani = GetComponentInChildren<Animation>();
				if (ani != null) {
					main = ani.gameObject;
				}
			}
			return main;
		}
	}

	public bool isOnTheLeft {
		get {
			// Any object not named exactly "heroRight" counts as being on the left.
			return !"heroRight".Equals(gameObject.name);
		}
	}

	public static Actions? getActionByName(string name) {
		Actions action;
		// TryParse also accepts numeric text, so IsDefined is needed to reject a value such as
		// "99". Null or an unknown name gives null.
		if (name != null && Enum.TryParse(name, false, out action) && Enum.IsDefined(typeof(Actions), action)) {
			return action;
		}
		return null;
	}

	public float getAnimationLength(int layer, string name) {
		// Returns 0 when there is no mesh, no name or no clip state with that name.
		AnimationState state = Main != null && name != null ? Main.animation[name] : null;
		return state != null ? state.length : 0f;
	}

	public void playAnimation(int layer, string name, Vector3? position, QueueMode mode) {
		if (name == null || Main == null) {
			return;
		}
		// The position is applied at once, even when the clip itself is only queued.
		if (position.HasValue) {
			Main.transform.localPosition = position.Value;
		}
		// A clip plays now for PlayNow, or when nothing is waiting and the last non-looping clip
		// has ended. Otherwise it waits its turn.
		if (mode == QueueMode.PlayNow || queue.Count == 0 && Time.time >= busyUntil) {
			play(layer, name);
		} else {
			queue.Enqueue(name);
		}
	}

	public void playAnimation1(int layer, string name, Vector3? position) {
		playAnimation(layer, name, position, QueueMode.CompleteOthers);
	}

	/// <summary>
	/// Drops the waiting clips and hides the Stun child, but leaves the clip that is playing alone.
	/// </summary>
	public void delAll() {
		queue.Clear();
		Transform stun = transform.Find(STUN_NAME);
		if (stun != null) {
			stun.gameObject.SetActive(false);
		}
	}

	public void showStun() {
		Transform stun = transform.Find(STUN_NAME);
		if (stun != null) {
			stun.gameObject.SetActive(true);
		}
	}

	// runs the handler (AnimationsImpl and subclasses) named for the action
	public void playAni(string name) {
		Actions? action = getActionByName(name);
		if (action == null) {
			Debug.LogError("Unknown animation: " + name);
			return;
		}
		// SendMessage calls the handler on every component of this object that has a method with
		// that name.
		gameObject.SendMessage(handlerName(action.Value));
	}

	/// <summary>
	/// The done callback runs right after the handler is dispatched, not when the clip finishes.
	/// </summary>
	public IEnumerator playAni(string name, float delay, Action done) {
		AniLength = delay + getAnimationLength(0, name);
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		playAni(name);
		if (done != null) {
			done();
		}
	}

	private string handlerName(Actions action) {
		switch (action) {
		case Actions.idle: return OnIdleFunctionName;
		case Actions.idle_shop: return OnIdleShopFunctionName;
		case Actions.idle_shield: return OnIdleShieldFunctionName;
		case Actions.stun: return OnStunFunctionName;
		case Actions.attack_top: return OnAttackTopFunctionName;
		case Actions.attack_center: return OnAttackCenterFunctionName;
		case Actions.attack_super_1: return OnAttackSuper1FunctionName;
		case Actions.attack_super_2: return OnAttackSuper2FunctionName;
		case Actions.attack_super_3: return OnAttackSuper3FunctionName;
		case Actions.attack_super_4: return OnAttackSuper4FunctionName;
		case Actions.attack_super_5: return OnAttackSuper5FunctionName;
		case Actions.dodge: return OnDodgeFunctionName;
		case Actions.dodge_shield: return OnDodgeShieldFunctionName;
		case Actions.reaction: return OnReactionFunctionName;
		case Actions.reaction_shield: return OnReactionShieldFunctionName;
		case Actions.block: return OnBlockFunctionName;
		case Actions.drink: return OnDrinkFunctionName;
		case Actions.cast_spell: return OnCastSpellFunctionName;
		case Actions.defeat: return OnDefeatFunctionName;
		default: return action.ToString();
		}
	}

	private void play(int layer, string name) {
		Animation ani = Main.animation;
		ani[name].layer = layer;
		ani.Play(name);
		// The idle, idle_shop, idle_shield and stun clips set busyUntil to 0, so a queued clip may
		// follow at once. Example: attack_top lasting 1.2 s and started at t=10 blocks the queue
		// until t=11.2.
		bool loops = name.StartsWith(Actions.idle.ToString()) || name == Actions.stun.ToString();
		busyUntil = loops ? 0f : Time.time + getAnimationLength(layer, name);
	}

	/// <summary>
	/// Waits frame by frame until a mesh with an Animation appears. It then starts idle only if
	/// nothing is playing yet.
	/// </summary>
	private IEnumerator Start() {
		while (Main == null) {
			yield return null;
		}
		if (!Main.animation.isPlaying) {
			Main.animation.Play(Actions.idle.ToString());
		}
	}

	private void Update() {
		// After a looping clip the loop plays the next queued clip in the same frame. A
		// non-looping clip stops it until that clip ends.
		while (queue.Count > 0 && Time.time >= busyUntil && Main != null) {
			play(0, queue.Dequeue());
		}
	}
}
