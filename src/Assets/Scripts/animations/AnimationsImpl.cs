/*
 * Plays a fighter's named animations and matching sounds through the sibling Transformation
 * component, and stores each animation's length in trm.AniLength. Idle-type actions (idle,
 * idle_shop, stun) play at once and become the remembered idle. One-shot actions (attacks, dodge,
 * reaction) are queued and followed by the remembered idle again. Sounds go through one
 * AudioSource per side, found in Start under FightAudio/Left or FightAudio/Right by isOnTheLeft,
 * with clips taken from an AudioClips component on that object's parent. Awake fills trm, which
 * Start relies on.
 */
using System;

using UnityEngine;

public class AnimationsImpl: MonoBehaviour {
	public Vector3 bloodPosition = new Vector3(0.0f, 1.0f, 0.0f);
	public AudioSource audioSrc;
	private AudioClips clips;
	
	protected Transformation trm;
	
	/// <summary>
	/// Set by playIdle or the setter. play and playLastIdle need it non-null, since playLastIdle
	/// calls Equals on it.
	/// </summary>
	protected string lastIdleAniName;
	
	protected void idle() {
		trm.AniLength = playIdle(Transformation.Actions.idle.ToString());
	}

	protected void idle_shop() {
		trm.AniLength = playIdle(Transformation.Actions.idle_shop.ToString());
	}

	protected void stun() {
		trm.AniLength = playIdle(Transformation.Actions.stun.ToString());
		trm.showStun();
		soundStun();
	}
	
	protected void attack_bottom() {
		trm.AniLength = play(Transformation.Actions.attack_bottom.ToString());
		playSound("hit", 0.1f);
	}

	protected void attack_center() {
		trm.AniLength = play(Transformation.Actions.attack_center.ToString());
		playSound("hit", 0.1f);
	}

	protected void attack_top() {
		trm.AniLength = play(Transformation.Actions.attack_top.ToString());
		playSound("hit", 0.1f);
	}

	protected void dodge() {
		trm.AniLength = play(Transformation.Actions.dodge.ToString());
		playSound("dodge");
	}
	
	protected virtual void reaction() {
		trm.AniLength = play(Transformation.Actions.reaction.ToString());
		blood();
	}

	/// <summary>
	/// bloodPosition is an offset from the main model's position, one unit up by default.
	/// </summary>
	protected void blood() {
		Blood.show(trm.Main.transform.position + bloodPosition);
	}
	
	/// <summary>
	/// Plays immediately like an idle but does not become lastIdleAniName, and the fall sound
	/// depends on the side.
	/// </summary>
	protected void defeat() {
		string name = Transformation.Actions.defeat.ToString();
		trm.AniLength = trm.getAnimationLength(0, name);
		trm.delAll();
		trm.playAnimation(0, name, null, QueueMode.PlayNow);
		playSound(trm.isOnTheLeft ? "character_fall" : "enemy_fall", 0.1f);
	}
	
	protected float playIdle(String aniName) {
		float aniLength = trm.getAnimationLength(0, aniName);
		trm.delAll();
		// always idle so play immediately, not after other aniamtions
		trm.playAnimation(0, aniName, null, QueueMode.PlayNow);
		lastIdleAniName = aniName;
		return aniLength;
	}
	
	/// <summary>
	/// Returns the action's own length, not the length of the idle queued after it.
	/// </summary>
	protected float play(String aniName) {
		float aniLength = trm.getAnimationLength(0, aniName);
		trm.delAll();
		// always play animation after other animations
		trm.playAnimation1(0, aniName, null);
		playLastIdle();
		return aniLength;
	}

	protected float playLastIdle() {
		float aniLength = trm.getAnimationLength(0, lastIdleAniName);
		trm.delAll();
		trm.playAnimation(0, lastIdleAniName, Vector3.zero, default(QueueMode));
		// Re-shows the stun effect and sound, so a remembered stun persists after each one-shot
		// action.
		if (lastIdleAniName.Equals("stun")) {
			trm.showStun();
			soundStun();
		}
		return aniLength;
	}
	
	public String LastIdleAniName {
		get {
			return lastIdleAniName;
		}
		
		set {
			lastIdleAniName = value;
		}
	}
	
	protected void playSound(String clipName, float delay = 0.0f) {
		if  (!Audio.isSoundsEnabled()) {
			return;
		}

		if (audioSrc != null) {
			// One AudioSource serves the whole side, so a new sound cuts off the one playing.
			if (audioSrc.isPlaying) {
				audioSrc.Stop();
			}
	
			// clips must have been set in Start. A missing clip is logged and nothing plays.
			AudioClip clip = clips.findClip(clipName);
			if  (clip == null) {
				Debug.LogError("Can't find clip: " + clipName);
				return;
			}
			
			audioSrc.clip = clip;
			if  (delay > 0.0f) {
				audioSrc.PlayDelayed(delay); 
			} else {
				audioSrc.Play();
			}
		}
	}
	
	protected void soundStun() {
		playSound(trm.isOnTheLeft ? "character_stun" : "enemy_stun");
	}
	
	protected virtual void Start() {
		if  (audioSrc == null) {
			string path = trm.isOnTheLeft ? "FightAudio/Left" : "FightAudio/Right";
			GameObject audioGO = GameObject.Find(path);
			if (audioGO != null) {
				audioSrc = audioGO.GetComponent<AudioSource>();
				clips = audioGO.transform.parent.GetComponent<AudioClips>();
			}
		}
		// Covers an AudioSource assigned in the Inspector: its parent supplies the clips.
		if (clips == null && audioSrc != null) {
			clips = audioSrc.transform.parent.GetComponent<AudioClips>();
		}
	}
	
	protected void Awake() {
		trm = GetComponent<Transformation>();
	}
}
