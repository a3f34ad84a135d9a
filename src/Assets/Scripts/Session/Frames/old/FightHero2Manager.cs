/*
 * Plays the two fighters' animations in a fight scene from a queue of left/right animation pairs
 * that a coroutine loop consumes one item at a time. showBlow, showDrink and sheduleFightFinish
 * add items, and update takes effect, finish, state and animation items off the front, pacing them
 * with the timeStop and timeEffect tick deadlines. SHOW and HIDE items create or destroy the right
 * hero with a particle appearance effect, and a waiting sprite shows while that hero is absent;
 * the left hero is built separately by showHeroLeft0. setPacketContext must run before the loop
 * starts, because the loop dereferences the network, GUI and state managers it supplies. Network
 * processing is blocked during a defeat animation and released once timeStop passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FightHeroManager : MonoBehaviour {
	/// <summary>
	/// Horizontal offset of each hero from the centre: the left hero stands at x = -1 and the right
	/// hero at x = +1.
	/// </summary>
	public static int DISTANCE_HALF = 1;
	private const string opponentLabelWait = "a2_logo-waiting";
	/// <summary>
	/// showHeroLeft0 first spawns the left hero at 1000 times this point (x = -1000, off screen)
	/// and then has setupHero place it here.
	/// </summary>
	readonly Vector3 heroLeftPositionStart = new Vector3(-DISTANCE_HALF, 0, 0);

	GameObject heroLeft = null;
	int heroLeftId = 0;
	GameObject heroRight = null;
	int heroRightId = 0;
	Transformation heroLeftTransformation = null;
	Transformation heroRightTransformation = null;

	/// <summary>
	/// Pending items, consumed from the front by update; showAnimationsFirst can push an item ahead
	/// of everything already waiting.
	/// </summary>
	LinkedList<QueueItem> queue = new LinkedList<QueueItem>();
	/// <summary>
	/// DateTime tick at which the running animation counts as finished; 0 means none is running,
	/// and update starts no new animation item while it is nonzero.
	/// </summary>
	long timeStop = 0;
	/// <summary>
	/// Tick before which effect and finish items at the queue head are held back; animate sets it
	/// to the attacker's hit delay.
	/// </summary>
	long timeEffect = 0;
	AnimationData animationDataSecond = null;
	NetworkManagerAsync networkManager = null;

	string stateLeft = AnimationNames.ACTION_IDLE;
	string stateRight = AnimationNames.ACTION_IDLE;
	
	bool needSlowly = false;
	FightGuiManager fightGuiManager = null;

	string opponentLabel;
	GameObject opponentWait = null;
	FightStateManager fightStateManager = null;
	bool needActivate = false;
	/// <summary>
	/// While true, update only yields, so hero creation, destruction or a defeat animation
	/// completes before the next animation item starts; effect items still pass.
	/// </summary>
	bool needWaitUpdate = false;

	/// <summary>
	/// Set by the left-side HIDE item; the loop keeps running until the queue is also empty.
	/// </summary>
	bool stop = false;
	/// <summary>
	/// While true, showOpponentWait shows no waiting sprite; a right-hero SHOW or a left SHOW
	/// clears it.
	/// </summary>
	bool killedByEffect = false;

	FightSetup fightSetup = null;

	PacketContext packetContext;
	
	// передается PacketContext поскольку не возможно определить порядок загрузки объектов Start()
	public void activate() {
		// Activation is deferred: update calls activeImmediately once both the local queue and the
		// network query are empty.
		needActivate = true;
	}
	
	public void setPacketContext(PacketContext packetContext) {
		this.packetContext = packetContext;
		
		networkManager = packetContext.networkManager;
		fightGuiManager = packetContext.fightGuiManager;
		fightStateManager = packetContext.fightStateManager;
	}
	
	public void setKilledByEffect(bool val) {
		killedByEffect = val;
	}

	private IEnumerator update() {
		// Each pass either handles one item or yields a frame; after stop is set, items already
		// queued are still played.
		while (!stop || queue.Count > 0) {
			var now = DateTime.Now;
			// When the deadline passes, the pause from the last animation ends and network
			// processing is unblocked.
			if (timeStop > 0 && timeStop < now.Ticks) {
				stopAnimation();
				needWaitUpdate = false;
			}
            
			if (needActivate && queue.Count == 0 && networkManager.getQueryLength() == 0) {
				needActivate = false;
				fightStateManager.activeImmediately();
			}

			// Effects are checked before needWaitUpdate, so they can play while a hero is being
			// created or destroyed, once timeEffect has passed.
			if (timeEffect < now.Ticks && queue.Count > 0 && queueFirstItemIsEffect()) {
				showEffect(getAndRemoveFirst());
				yield return null;
			} else if (needWaitUpdate || queue.Count == 0) {
				yield return null;
			} else if (timeEffect < now.Ticks && queueFirstItemIsFinish()) {
				setFinish(getAndRemoveFirst());
				yield return null;
			} else {
                // A state item is handled first, and in the same pass the next item may also start
                // if no animation is running.
                if (queueFirstItemIsState()) {
                    setState(getAndRemoveFirst());
                }
                
			    if (timeStop != 0) {
				    yield return null;
			    } else {
			    	QueueItem item = null;
					try {
						// getAndRemoveFirst returns null on an empty queue, which happens when
						// setState has just taken the last item.
						item = getAndRemoveFirst();
					} catch (Exception) {
						continue;
					}
					if (item != null)  {
						// Waits for the whole SHOW or HIDE sequence; for a two-sided pair it waits
						// only 0.3 s, and timeStop holds back the item after that.
						yield return StartCoroutine(startAnimation(item));
					}
			    }
			}
		}
		yield break;
	}

	/// <summary>
	/// Returns null rather than throwing when the queue is empty.
	/// </summary>
	private QueueItem getAndRemoveFirst() {
		if (queue.Count == 0) {
			return null;
		}
		QueueItem item = queue.First.Value;
		queue.RemoveFirst();
		return item;
	}

	/// <summary>
	/// The update loop starts only after FightSetup reports ready and weapons have been created.
	/// </summary>
	IEnumerator Start() {
		opponentLabel = opponentLabelWait;
		fightSetup = GetComponent<FightSetup>();

		while (!fightSetup.IsReady) {
			yield return null;
		}

		yield return StartCoroutine(AssetBundleManager.createWeapons());

		StartCoroutine(update());
	}

	void stopAnimation() {
		timeStop = 0;
		networkManager.setBlockProcessing(false);
	}

	/// <summary>
	/// When both sides are present, the left side wins; the side's effects and its first two data
	/// values go to the GUI.
	/// </summary>
	void showEffect(QueueItem item) {
		if (item == null) {
			return;
		}

		if (item.left != null) {
			fightGuiManager.showEffects(true, item.left.effects, item.left.data[0], item.left.data[1]);
		} else if (item.right != null) {
			fightGuiManager.showEffects(false, item.right.effects, item.right.data[0], item.right.data[1]);
		}
	}

	/// <summary>
	/// A nonzero first data value counts as a win for setOpponentLabel.
	/// </summary>
	void setFinish(QueueItem item) {
		if (item.left != null) {
			setOpponentLabel(Convert.ToBoolean(item.left.data[0]));
		} else if (item.right != null) {
			setOpponentLabel(Convert.ToBoolean(item.right.data[0]));
		}
	}

	/// <summary>
	/// Reads queue.First directly, so each of these three checks needs a non-empty queue; update
	/// calls them only after that is known.
	/// </summary>
	bool queueFirstItemIsEffect() {
		QueueItem item = queue.First.Value;
		return item != null && item.isEffect();
	}

	bool queueFirstItemIsFinish() {
		QueueItem item = queue.First.Value;
		return item != null && item.isFinish();
	}

    bool queueFirstItemIsState() {
        QueueItem item = queue.First.Value;
        return item != null && item.isState();
    }

    /// <summary>
    /// The item has already been removed, so the check looks only at later items: a state item runs
    /// only if no newer state item is queued, and older ones are dropped. The state is taken from
    /// the left side.
    /// </summary>
    void setState(QueueItem item) {
        if (queueIsHasState()) {
            return;
        }

        if (item != null) {
            item.left.state.process(packetContext);
        }
    }
    
    public bool queueIsHasState() {
        foreach (var item in queue) {
            if (item.isState()) {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// Removes the GUI children named "effect" one per frame, searching again after each yield
	/// until none remain.
	/// </summary>
	IEnumerator clearEffects() {
		const string nm = "effect";
		Transform tr = fightGuiManager._parent.transform;
		Transform ch = tr.Find(nm);
		while (ch != null) {
			NGUITools.Destroy(ch.gameObject);
			yield return null;
			ch = tr.Find(nm);
		}
		yield break;
	}
	
	/// <summary>
	/// Without needSlowly, an appearance effect is spawned 0.3 units in front of the hero, followed
	/// by a 0.5 s wait. Hits and name are cleared even when no right hero exists, and
	/// needWaitUpdate is reset at the end so the loop resumes.
	/// </summary>
	IEnumerator destroyHeroRightC() {
		if (heroRight != null) {
			GameObject go = null;
			Transform tr = null;
			ParticleSystem ps1 = null, ps2 = null;
			if (!needSlowly) {
				Vector3 pos = heroRight.transform.position;
				pos.z -= 0.3f;
				yield return new WaitForEndOfFrame();
				go = (GameObject)Instantiate(fightSetup.AppearencePrefab, pos, Quaternion.identity);
				tr = go.transform;
				ps1 = tr.GetChild(0).particleSystem;
				ps2 = tr.GetChild(1).particleSystem;
				yield return new WaitForSeconds(0.5f);
			}

			yield return StartCoroutine(clearEffects());

			// Waits for a non-looping clip such as an attack or defeat to finish before the model
			// is removed.
			while (heroRightTransformation.Main.animation.clip != null && heroRightTransformation.Main.animation.clip.wrapMode != WrapMode.Loop && heroRightTransformation.Main.animation.isPlaying) {
				yield return null;
			}

			showOpponentWait();
			heroRightTransformation = null;
			Destroy(heroRight);
			heroRight = null;

			if (go != null) {
				if (needSlowly) {
					while (ps1.isPlaying || ps2.isPlaying) {
						yield return null;
					}
				} else {
					if (ps1.isPlaying) {
						ps1.Stop();
					}
					if (ps2.isPlaying) {
						ps2.Stop();
					}
				}
				ps1 = ps2 = null;
				Destroy(go);
			}
		}
		packetContext.fightStateManager.setHits(false, 0, 0);
		packetContext.fightStateManager.setName(false, string.Empty, 0);
		yield return null;
		needWaitUpdate = false;
		
		yield break;
	}
	
	/// <summary>
	/// Data layout as used here: [0] nonzero means shielded idle, [1] and [2] are hits, [3] goes
	/// with the name, and [4] selects the prefab id; the name itself comes from the animation
	/// field.
	/// </summary>
	IEnumerator createHeroRightC(AnimationData asRname, DateTime now) {
		if (asRname.data[0] == 0) {
			stateRight = AnimationNames.ACTION_IDLE;
		} else {
			stateRight = AnimationNames.ACTION_IDLE_SHIELD;
		}

		if (heroRight != null) {
			Destroy(heroRight);
			heroRight = null;
			yield return null;
			yield return null;
		}

		heroRightId = ScreenManager.Instance.getHeroPrefabId(asRname.data[4]);

		Vector3 posStart = new Vector3(DISTANCE_HALF, 0);
		Vector3 posFinish = posStart;
		Vector3 posEffect = posStart;
		posEffect.y = 1;
		posEffect.z -= 1;

		int c = 0;
		// Waits for the waiting sprite for at most 499 frames, then removes it if it exists.
		while (opponentWait == null && ++c < 500) {
			yield return null;
		}
		hideOpponentWait();

		GameObject go = null;
		Transform tr = null;
		ParticleSystem ps1 = null, ps2 = null;
		if (!needSlowly) {
			yield return new WaitForEndOfFrame();
			if (fightSetup.AppearencePrefab != null) {
				go = (GameObject)Instantiate(fightSetup.AppearencePrefab, posEffect, Quaternion.identity);
				tr = go.transform;
				ps1 = tr.GetChild(0).particleSystem;
				ps2 = tr.GetChild(1).particleSystem;
				// The hero is spawned only once both particle systems are actually playing.
				while (!ps1.isPlaying || !ps2.isPlaying) {
					yield return null;
				}
			}
		}
		yield return new WaitForSeconds(0.3f);

		GameObject prefab = null;
		IEnumerator e = ScreenManager.Instance.getEnemyPrefab(heroRightId, delegate(GameObject value) {
			prefab = value;
		});
		// Drives the loader's enumerator inside this coroutine, passing on whatever it yields,
		// until the callback has set prefab.
		while (e.MoveNext()) {
			yield return e.Current;
		}
		yield return null;
		yield return new WaitForEndOfFrame();
		// Spawned far out of view at (10, 10, -100) and moved to posStart only after setup is
		// done; a rotation of 270 degrees makes it face the left hero.
		heroRight = Instantiate(prefab, new Vector3(10, 10, -100), Quaternion.identity) as GameObject;
		tr = heroRight.transform;
		tr.rotation = Quaternion.AngleAxis(270, Vector3.up);
		heroRight.name = "heroRight";
		heroRightTransformation = heroRight.GetComponent<Transformation>();
		heroRightTransformation.Main.animation.Stop();
		AnimationsImpl aim = heroRightTransformation.GetComponent<AnimationsImpl>();
		if (aim != null) {
			aim.LastIdleAniName = stateRight;
		}
		yield return new WaitForSeconds(0.1f);
		yield return null;

		// Only prefab ids below 4 get armour applied through setupHero.
		if (heroRightId < 4) {
			yield return StartCoroutine(ScreenParent.setupHero(heroRight, asRname.armour, null, stateRight, posFinish, true));
		}

		packetContext.fightStateManager.setHits(false, asRname.data[1], asRname.data[2]);
		packetContext.fightStateManager.setName(false, asRname.animation, asRname.data[3]);
		yield return null;
		yield return new WaitForEndOfFrame();
		tr.position = posStart;
		if (stateRight == AnimationNames.ACTION_IDLE) {
			heroRightTransformation.Main.animation.Play(Transformation.Actions.idle.ToString());
		} else {
			heroRightTransformation.Main.animation.Play(Transformation.Actions.idle_shield.ToString());
		}
		yield return null;

		if (go != null) {
			if (needSlowly) {
				do {
					do {
						yield return null;
					} while (ps1 != null && ps1.isPlaying);
				} while (ps2 != null && ps2.isPlaying);
			} else {
				yield return new WaitForSeconds(0.2f);
			}
			if (ps1 != null) {
				if (ps1.isPlaying) {
					ps1.Stop();
				}
				ps1.Clear();
			}
			if (ps2 != null) {
				if (ps2.isPlaying) {
					ps2.Stop();
				}
				ps2.Clear();
			}
			ps2 = ps1 = null;
			Destroy(go);
		}

		// очищаем старые ассеты
		e = ScreenManager.unloadUnusedAssets();
		while (e.MoveNext()) {
			yield return null;
		}
		
		needWaitUpdate = false;
	}

	IEnumerator startAnimation(QueueItem item) {
		AnimationData asLname = item.left;
		AnimationData asRname = item.right;

		// Item with only a right side: HIDE and SHOW rebuild the right hero and pause the loop;
		// ANIMATION plays a clip on it directly.
		if (asLname == null) {
			if (asRname.type == AnimationDataType.HIDE) {
				needWaitUpdate = true;

				yield return StartCoroutine(destroyHeroRightC());
			} else if (asRname.type == AnimationDataType.SHOW) {
				needWaitUpdate = true;
				DateTime now = DateTime.Now;

				yield return StartCoroutine(createHeroRightC(asRname, now));
				// The deadline counts from before creation started; for example, if creation took
				// 1 s, new animation items are held back for 2 s more, and if it took over 3 s the
				// hold ends on the next pass.
				timeStop = now.AddSeconds(3).Ticks;
				setKilledByEffect(false);
			} else if (asRname.type == AnimationDataType.ANIMATION) {
				if (heroRightTransformation != null) {
					heroRightTransformation.playAni(asRname.animation);
				}
			}

			yield break;
		}


		// Item with only a left side: HIDE darkens the screen, removes the fight components, loads
		// "FightFinish" and ends the loop once the queue drains.
		if (asRname == null) {
			if (asLname.type == AnimationDataType.HIDE) {
				ScreenParent.screenDarkAction(packetContext.screenManager, delegate {
					packetContext.unsetFightComponents();
					packetContext.showLevel("FightFinish");
				}, true);
				stop = true;
			} 
			else  if (asLname.type == AnimationDataType.SHOW) {
				setKilledByEffect(false);
			} else if (asLname.type == AnimationDataType.ANIMATION) {
				if (heroLeftTransformation != null) {
					heroLeftTransformation.playAni(asLname.animation);
				}
			}

			yield break;
		}

		animate(asLname, asRname);
		yield return new WaitForSeconds(0.3f);
	}

	/// <summary>
	/// The side with the larger hit delay attacks and the other side's animation starts after that
	/// delay. For example, left 0.4 and right 0.1 makes left the attacker, the right reaction
	/// starts 0.4 s later and timeEffect is now + 0.4 s. Equal delays make the right side the
	/// attacker.
	/// </summary>
	void animate(AnimationData leftAniData, AnimationData rightAniData) {
		float leftDelay = getAnimationDelay(heroLeftId, leftAniData.animation);
		float rightDelay = getAnimationDelay(heroRightId, rightAniData.animation);
		bool directionLeft = leftDelay > rightDelay;

		float delay;
		Transformation attacker, aim;
		string aniAttack, aniAim, aniIdleAttacker, aniIdleAim;
		AnimationData felaData, aelaData;
		if (directionLeft) {
			attacker = heroLeftTransformation;
			aim = heroRightTransformation;

			delay = leftDelay;
			aniAttack = leftAniData.animation;
			aniAim = rightAniData.animation;
			aniIdleAttacker = leftAniData.animationIdle;
			aniIdleAim = rightAniData.animationIdle;
			felaData = leftAniData;
			aelaData = rightAniData;

		} else {
			attacker = heroRightTransformation;
			aim = heroLeftTransformation;

			delay = rightDelay;
			aniAttack = rightAniData.animation;
			aniAim = leftAniData.animation;
			aniIdleAttacker = rightAniData.animationIdle;
			aniIdleAim = leftAniData.animationIdle;
			felaData = rightAniData;
			aelaData = leftAniData;
		}

		// The attacker's hits update at once; the aim's hits update halfway through the exchange
		// through setHitsCoroutine.
		packetContext.fightStateManager.setHits(directionLeft, felaData.data[1], felaData.data[2]);

		float len1 = attacker != null ? startAnimation(attacker, aniAttack, 0, aniIdleAttacker) : 0;
		float len2 = aim != null ? startAnimation(aim, aniAim, delay, aniIdleAim) : 0;

		// A defeat adds the defeat clip length plus 0.5 s, blocks network processing and pauses
		// the loop until timeStop passes.
		if (aniIdleAim == AnimationNames.ACTION_DEFEAT) {
			len2 += aim != null ? aim.getAnimationLength(0, Transformation.Actions.defeat.ToString()) + 0.5f : 0f;
			networkManager.setBlockProcessing(true);
			needWaitUpdate = true;
		}

		float len = Mathf.Max(len1, len2);

		// When the left hero is the aim and drops below 1 hit, the label is cleared so no waiting
		// sprite appears afterwards.
		if (!directionLeft && aelaData.data[1] < 1) {
			opponentLabel = null;
		}
		StartCoroutine(packetContext.fightStateManager.setHitsCoroutine(len / 2, !directionLeft, aelaData.data[1], aelaData.data[2]));

		DateTime now = DateTime.Now;
		// The exchange lasts as long as the longer side; for example, len1 = 1.2 and len2 = 0.9
		// keeps new animation items back for 1.2 s.
		timeStop = now.AddSeconds(len).Ticks;
		timeEffect = now.AddSeconds(delay).Ticks;
	}

	/// <summary>
	/// Sets the idle clip to return to, starts the clip after the delay and returns the length
	/// reported by Transformation; on any exception it logs and returns 0, so the exchange is timed
	/// by the other side.
	/// </summary>
	float startAnimation(Transformation tm, string aniName, float delay, string idleName) {
		try {
			tm.GetComponent<AnimationsImpl>().LastIdleAniName = idleName;
			StartCoroutine(tm.playAni(aniName, delay, null));
			return tm.AniLength;
		} catch (Exception e) {
			Debug.LogException(e);
			return 0;
		}
	}

	/// <summary>
	/// Names that map to no action give a delay of 0.
	/// </summary>
	float getAnimationDelay(int heroId, string animationName) {
		Transformation.Actions? action = Transformation.getActionByName(animationName);
		return action != null ? FrameSync.I.getDelay(heroId, action.Value) : 0;
	}

	/// <summary>
	/// Queues a left-only HIDE item, which startAnimation turns into the end-of-fight transition.
	/// </summary>
	public void sheduleFightFinish() {
		showAnimations(new AnimationData(AnimationDataType.HIDE), null);
	}

	string getStayAnimation(bool left) {
		if (left) {
			return stateLeft;
		} else {
			return stateRight;
		}
	}
	
	/// <summary>
	/// The loop is paused for the whole build, and any existing left hero is destroyed first.
	/// Building waits for the "FightAudio" object and for the spawned model's animation to start,
	/// then stops it and picks defeat, shielded idle or idle before setupHero positions it.
	/// </summary>
	public IEnumerator showHeroLeft0(int hero_descr, bool show, bool shield, bool isAlive, int[] armour) {
		needWaitUpdate = true;
		if (!show || heroLeft != null) {
			Destroy(heroLeft);
			heroLeft = null;
		}

		if (!needSlowly && heroRight == null) {
			showOpponentWait();
		}

		while (GameObject.Find("FightAudio") == null) {
			yield return null;
		}

		heroLeftId = UserState.Instance.CharacterId;

		yield return null;

		yield return new WaitForEndOfFrame();

		GameObject prefab = null;
		IEnumerator e = ScreenManager.Instance.getHeroPrefab(UserState.Instance.CharacterId, delegate(GameObject value) {
			prefab = value;
		});
		while (e.MoveNext()) {
			yield return e.Current;
		}
		yield return null;
		yield return new WaitForEndOfFrame();

		heroLeft = Instantiate(prefab, heroLeftPositionStart * 1000, Quaternion.identity) as GameObject;
		heroLeft.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
		heroLeft.name = "heroLeft";
		heroLeftTransformation = heroLeft.GetComponent<Transformation>();
		while (!heroLeftTransformation.Main.animation.isPlaying) {
			yield return null;
		}

		heroLeftTransformation.Main.animation.Stop();
		yield return null;

		if (!isAlive) {
			stateLeft = AnimationNames.ACTION_DEFEAT;
			ScreenFight.Instance.setShowLeaveButton();
		} else if (shield) {
			stateLeft = AnimationNames.ACTION_IDLE_SHIELD;
		} else {
			stateLeft = AnimationNames.ACTION_IDLE;
		}

		AnimationsImpl aimpl = heroLeftTransformation.GetComponent<AnimationsImpl>();
		if (aimpl != null) {
			aimpl.LastIdleAniName = stateLeft;
		}
		
		yield return new WaitForSeconds(0.3f);

		yield return StartCoroutine(ScreenParent.setupHero(heroLeft, armour, null, stateLeft, heroLeftPositionStart, true));

		needWaitUpdate = false; 
		yield break;
	}

	/// <summary>
	/// directionLeft true means the right hero strikes and the left hero reacts, taking aimHits.
	/// Extra effect items (1 crit, 2 dodge, 3 block) are queued after the pair on the left side
	/// when directionLeft is true, otherwise on the right.
	/// </summary>
	public void showBlow(bool directionLeft, int blowId, int blowHistoryId, bool shield, 
	                     int aimAction, bool aimShield, bool stunning, int hits, int hitsMax, int aimHits, int aimHitsMax) {

		string aniLeft = null, aniRight = null;
		bool aimEffectBlock = false, attackEffectDodge = false, attackEffectCrits = false;

		if (directionLeft) {
			aniRight = getAnimationBlow(blowId, shield);
			aniLeft = getAnimationDefeat(aimAction, aimShield);

			aimEffectBlock = aniLeft == AnimationNames.ACTION_BLOCK;
			attackEffectDodge = aniLeft == AnimationNames.ACTION_DODGE;
			attackEffectCrits = aniRight == AnimationNames.ACTION_SUPER_1 || aniRight == AnimationNames.ACTION_SUPER_2 
				|| aniRight == AnimationNames.ACTION_SUPER_3 || aniRight == AnimationNames.ACTION_SUPER_4 || aniRight == AnimationNames.ACTION_SUPER_5;

		} else {
			aniLeft = getAnimationBlow(blowId, shield);
			aniRight = getAnimationDefeat(aimAction, aimShield);

			aimEffectBlock = aniRight == AnimationNames.ACTION_BLOCK;
			attackEffectDodge = aniRight == AnimationNames.ACTION_DODGE;
			attackEffectCrits = aniLeft == AnimationNames.ACTION_SUPER_1 || aniLeft == AnimationNames.ACTION_SUPER_2 
				|| aniLeft == AnimationNames.ACTION_SUPER_3 || aniLeft == AnimationNames.ACTION_SUPER_4 || aniLeft == AnimationNames.ACTION_SUPER_5;
		}

		string nextIdleLeft, nextIdleRight;
		if (directionLeft) {
			nextIdleRight = getNextIdleState(blowId, false, shield, false);
			// The reacting hero goes to defeat as soon as its remaining hits drop below 1.
			nextIdleLeft = getNextIdleState(aimAction, stunning, aimShield, aimHits < 1);
		} else {
			nextIdleLeft = getNextIdleState(blowId, false, shield, false);
			nextIdleRight = getNextIdleState(aimAction, stunning, aimShield, aimHits < 1);
		}

		showAnimations(
			new AnimationData(AnimationDataType.ANIMATION, aniLeft, nextIdleLeft, directionLeft ? aimHits : hits, directionLeft ? aimHitsMax : hitsMax),
			new AnimationData(AnimationDataType.ANIMATION, aniRight, nextIdleRight, directionLeft ? hits : aimHits, directionLeft ? hitsMax : aimHitsMax)
		);
		
		if (attackEffectCrits) {
			if (directionLeft) {
				showAnimations(new AnimationData(1, -100, -100), null);
			} else {
				showAnimations(null, new AnimationData(1, -100, -100));
			}
		}

		if (attackEffectDodge) {
			if (directionLeft) {
				showAnimations(new AnimationData(2, -100, -100), null);
			} else {
				showAnimations(null, new AnimationData(2, -100, -100));
			}
		}

		if (aimEffectBlock) {
			if (directionLeft) {
				showAnimations(new AnimationData(3, -100, -100), null);
			} else {
				showAnimations(null, new AnimationData(3, -100, -100));
			}
		}

		// The server hit is reported only when the left hero strikes and a history id is present.
		if (!directionLeft && blowHistoryId > -1) {
			ScreenFight.Instance.serverHit(blowId);
		}
	}


	/// <summary>
	/// Blow 4 picks SUPER_1 or SUPER_2 at random, 3 and 2 map to their own attacks, and any other
	/// value falls back to ATTACK_1.
	/// </summary>
	string getAnimationBlow(int blowId, bool shield) {
		if (blowId == 4) {
			return new System.Random().Next(2) == 0 ? AnimationNames.ACTION_SUPER_1 : AnimationNames.ACTION_SUPER_2;
		} else if (blowId == 3) {
			return AnimationNames.ACTION_ATTACK_3;
		} else if (blowId == 2) {
			return AnimationNames.ACTION_ATTACK_2;
		} else {
			return AnimationNames.ACTION_ATTACK_1;
		}
	}

	/// <summary>
	/// Action 6 dodges, 5 blocks, 8 is defeat, and any other value is a hit reaction, shielded when
	/// shield is true.
	/// </summary>
	string getAnimationDefeat(int action, bool shield) {
		if (action == 6) {
			return AnimationNames.ACTION_DODGE;
		} else if (action == 5) {
			return AnimationNames.ACTION_BLOCK;
		} else if (action == 8) {
			return AnimationNames.ACTION_DEFEAT;
		} else {
			if (shield) {
				return AnimationNames.ACTION_REACTION_SHIELD;
			} else {
				return AnimationNames.ACTION_REACTION;
			}
		}
	}

	public void showAnimations(AnimationData animationLeft, AnimationData animationRight) {
		queue.AddLast(new QueueItem(animationLeft, animationRight));
	}

	public void showAnimationsFirst(AnimationData animationLeft, AnimationData animationRight) {
		queue.AddFirst(new QueueItem(animationLeft, animationRight));
	}
	
	/// <summary>
	/// Plays right away, bypassing the queue; for the left hero it also updates the GUI shield
	/// state.
	/// </summary>
	public void setStayAnimation(bool left, bool shield) {
		string aniName = AnimationNames.ACTION_IDLE;
		if (shield) {
			aniName = AnimationNames.ACTION_IDLE_SHIELD;
		}
		if (left) {
			heroLeftTransformation.playAni(aniName);
			fightGuiManager.setShieldState(shield);
		} else {
			if (heroRightTransformation != null) {
				heroRightTransformation.playAni(aniName);
			}
		}
	}

	/// <summary>
	/// Queues a drink or spell-cast clip that returns to the hero's stored stay state, with -1
	/// passed for both hit values.
	/// </summary>
	public void showDrink(bool leftHero, bool scroll) {
		string aniName = scroll ? AnimationNames.ACTION_CAST_SPELL : AnimationNames.ACTION_DRINK;
		if (leftHero) {
			showAnimations(new AnimationData(AnimationDataType.ANIMATION, aniName, getStayAnimation(true), -1, -1), null);
		} else {
			showAnimations(null, new AnimationData(AnimationDataType.ANIMATION, aniName, getStayAnimation(false), -1, -1));
		}
	}
	
	/// <summary>
	/// On pause the right hero is destroyed at once and the name and hits are cleared; on resume
	/// the server is notified through sendFightAppResume.
	/// </summary>
	public void OnApplicationPause(bool state) {
		if (state) {
			if (heroRight != null) {
				DestroyImmediate(heroRight);
				heroRight = null;
				showOpponentWait();
			}
			fightStateManager.setName(false, null, 0);
			fightStateManager.setHits(false, 0, 0);
		} else {
			NetworkManagerAsync.instance.sendFightAppResume();
		}
	}

	/// <summary>
	/// Priority runs killed, then stunned, then plain idle, each with a shielded variant where one
	/// exists.
	/// </summary>
	public string getNextIdleState(int action, bool stunning, bool shield, bool killed) {
		if (killed) {
			return AnimationNames.ACTION_DEFEAT;
		}
		if (stunning) {
			if (shield) {
				return AnimationNames.ACTION_STUNNING_SHIELD;
			} else {
				return AnimationNames.ACTION_STUNNING;
			}
		} else {
			if (shield) {
				return AnimationNames.ACTION_IDLE_SHIELD;
			} else {
				return AnimationNames.ACTION_IDLE;
			}
		}
	}

	string fixBotAimation(string animation) {
		if (animation == AnimationNames.ACTION_ATTACK_2 || animation == AnimationNames.ACTION_SUPER_1 || animation == AnimationNames.ACTION_SUPER_2 
		    || animation == AnimationNames.ACTION_SUPER_3 || animation == AnimationNames.ACTION_SUPER_4 || animation == AnimationNames.ACTION_SUPER_5) {
			// An odd current second gives ATTACK_1, an even one ATTACK_3.
			return DateTime.Now.Second % 2 == 1 ? AnimationNames.ACTION_ATTACK_1 : AnimationNames.ACTION_ATTACK_3;
		} else if (animation == AnimationNames.ACTION_DRINK || animation == AnimationNames.ACTION_IDLE_SHIELD || animation == AnimationNames.ACTION_DODGE_SHIELD
		           || animation == AnimationNames.ACTION_REACTION_SHIELD || animation == AnimationNames.ACTION_BLOCK ||  animation == AnimationNames.ACTION_CAST_SPELL) {
			return AnimationNames.ACTION_IDLE;
		} else {
			return animation;
		}
	}
	
	/// <summary>
	/// Replaces any current sprite; a new one is added only if a label is set, the fight panel
	/// exists and killedByEffect is false, placed half a screen height below centre.
	/// </summary>
	void showOpponentWait() {
		hideOpponentWait();
		if (opponentLabel != null && ScreenFight.Instance != null && ScreenFight.Instance.fightControl != null && ScreenFight.Instance.fightControl.panel != null && !killedByEffect) {
            opponentWait = ScreenUtils.addSprite(ScreenFight.Instance.fightControl.panel.gameObject, "opponentWait", opponentLabel, UIWidget.Pivot.Center).gameObject;
			opponentWait.transform.localPosition = new Vector3(0, -ScreenUtils.screenHeight / 2);
		}
	}

	public void hideOpponentWait() {
		if (opponentWait != null) {
			NGUITools.Destroy(opponentWait);
			opponentWait = null;
		}
	}

	public void setOpponentLabel(bool winner) {
		string iconId;
		// Race code 1 picks the first victory icon and any other code the second.
		if (UserState.Instance.RaceCode == 1) {
			iconId = "a2_logo-victory-1";
		} else {
			iconId = "a2_logo-victory-2";
		}
		opponentLabel = winner ? iconId : "a2_logo-defeat";
		ScreenFight.Instance.hideLeaveButton();
		showOpponentWait();
	}

	public void disableOpponentLabel() {
		Debug.Log("FightHeroManager.disableOpponentLabel");
		// Drops the reference without destroying the sprite, so hideOpponentWait will no longer
		// remove it.
		opponentWait = null;
	}

	void Awake() {
		needSlowly = false;
	}
}
