/*
 * Controls the local player's turn in a fight. While isActive, OnGUI turns left-button drags into
 * blow ids, and blow, pot and shield choices are sent through networkManager. setPacketContext
 * must run before the other methods, because it supplies the hero, network and GUI managers they
 * call. Fight packets drive it through setActive, setCanUsePot, setShieldState, setShieldCount,
 * setPots and updatePot. activeImmediately sets isActive and disactivate clears it; actionBlow
 * calls disactivate first, so one stroke sends one blow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FightStateManager : MonoBehaviour {
	private FightHeroManager fightHeroManager;
	private NetworkManagerAsync networkManager;
	private FightGuiManager fightGuiManager;
	private List<PacketFightPotData> pots;

	public bool isActive = false;
	public bool isCanUsePot = false;

	private bool shieldState = false;
	private bool shieldStateAnimation = false;
	private int shieldCount = 0;

	private int hitsLeft;
	private int hitsRight;

	public void setPacketContext(PacketContext packetContext) {
		fightHeroManager = packetContext.fightHeroManager;
		networkManager = packetContext.networkManager;
		fightGuiManager = packetContext.fightGuiManager;
		Debug.Log("FightStateManager.setPacketContext " + packetContext.fightGuiManager);
	}

	/* mouse blows */
	private Vector3 blowPoint0 = Vector3.zero;
	private Vector3 blowPoint1 = Vector3.zero;

	/// <summary>
	/// Half-width, in degrees, of the band around horizontal that counts as a straight blow.
	/// </summary>
	private readonly int blowAngle = 7;

	void OnGUI() {
		if(isActive) {
			processMouseBlow(Input.GetMouseButton(0), Input.mousePosition);
		}
	}
	/// <summary>
	/// Vector3.zero means "no point". The first held position goes to blowPoint0 and each later one
	/// overwrites blowPoint1. On release, or when the fight screen is hidden, the stroke from the
	/// first point to the last is judged and both points are cleared.
	/// </summary>
	private void processMouseBlow(bool enabled, Vector3 pos) {
		if(!enabled || !ScreenFight.Instance.isVisible()) {
			pos = Vector3.zero;
		}
		if(pos == Vector3.zero) {
			if(blowPoint0 != Vector3.zero && blowPoint1 != Vector3.zero) {
				int lenght = calcLenght();
				// Short strokes are dropped without a blow. With screenHeight 720, for example, a
				// stroke must be at least 240 pixels long.
				if(lenght < (ScreenUtils.screenHeight / 3)) {
					clearBlowPoints();
					return;
				}
				int a = calcAngle();
				int aa = Mathf.Abs(a);
				// A stroke within 7 degrees of horizontal gives blow 2, a steeper upward stroke
				// gives 1 and a downward one gives 3. For example, a drag from (100,100) to
				// (400,200) measures 18 degrees, so it gives blow 1.
				if(aa <= blowAngle) {
					actionBlow(2);
				} else if(a > 0) {
					actionBlow(1);
				} else {
					actionBlow(3);
				}
			}
			clearBlowPoints();
		} else if(blowPoint0 == Vector3.zero) {
			blowPoint0 = pos;
		} else {
			blowPoint1 = pos;
		}
	}
	private int calcLenght() {
		// A leftward stroke returns 0, so it always fails the length check and never produces a
		// blow.
		if(blowPoint0.x > blowPoint1.x) {
			return 0;
		}
		float x = blowPoint1.x - blowPoint0.x;
		float y = blowPoint1.y - blowPoint0.y;
		return (int)Mathf.Sqrt(x * x + y * y);
	}
	private int calcAngle() {
		float x = blowPoint1.x - blowPoint0.x;
		float y = blowPoint1.y - blowPoint0.y;
		// The value is truncated toward zero. Only strokes that are not leftward reach this point,
		// so the angle lies from -90 to 90.
		return (int)((Mathf.Atan2(y, x)) * 180 / Mathf.PI);
	}
	private void clearBlowPoints() {
		blowPoint0 = Vector3.zero;
		blowPoint1 = Vector3.zero;
	}

	public void usePot(PacketFightPotData potData) {
		// Both flags must be set. isCanUsePot is then cleared, so repeated taps send only one
		// request until setCanUsePot(true) is called again.
		if(!isCanUsePot || !isActive) {
			return;
		}
		ScreenFight.Instance.fightControl.setBeltOff();
		Debug.Log("pot: " + potData.thingId);
		isCanUsePot = false;
		networkManager.sendActionPot(potData.thingId);
	}

	public void actionBlow(int blowId) {
		// Deactivating first makes later OnGUI input be ignored; the hit is then shown locally and
		// sent to the server.
		disactivate();
		ScreenFight.Instance.clientHit(blowId);
		networkManager.sendAction(blowId);
	}

	public void setPots(List<PacketFightPotData> pots) {
		this.pots = pots;
		fightGuiManager.fillPots(pots);
	}

	/// <summary>
	/// Sets count on the first pot with this id and removes that pot when the count is zero. An
	/// unknown id leaves the list unchanged. setPots must have run first, so that pots is not null.
	/// </summary>
	public void updatePot(long thingId, int val) {
		PacketFightPotData foundPot = null;
		foreach(PacketFightPotData pd in pots) {
			if(pd.thingId == thingId) {
				pd.count = val;
				if(val == 0) {
					foundPot = pd;
				}
				break;
			}
		}
		if(foundPot != null) {
			pots.Remove(foundPot);
		}

		// Refreshes the pot slots through the context's GUI manager as well as through the stored
		// one.
		NetworkManagerAsync.instance.getPacketContext().fightGuiManager.fillPots(pots);
		fightGuiManager.fillPots(pots);
	}

	public void setCanUsePot(bool val) {
		isCanUsePot = val;
	}

	public void activeImmediately() {
		isActive = true;
		if(ScreenFight.Instance != null && ScreenFight.Instance.fightControl != null) {
			ScreenFight.Instance.fightControl.activate();
		}
	}
	public void setActive(bool val) {
		if(val) {
			fightHeroManager.activate();
		} else {
			disactivate();
		}
	}
	private void disactivate() {
		isActive = false;
		if(ScreenFight.Instance.fightControl != null) {
			ScreenFight.Instance.fightControl.disactivate();
		}
		ScreenMsgBox.Instance.hide(ScreenMsgBox.FIGHT_EFFECT);
	}

	public void setShieldState(bool val) {
		shieldState = val;
		// The stay animation restarts only when the state differs from the last animated state, so
		// repeated identical states do not replay it.
		if(shieldState != shieldStateAnimation) {
			fightHeroManager.setStayAnimation(true, val);
			shieldStateAnimation = shieldState;
		}
	}

	public void setShieldCount(int count) {
		fightGuiManager.setShieldCounter(count);
		shieldCount = count;
	}

	public IEnumerator setHitsCoroutine(float delay, bool left, int hits, int hitsMax) {
		// With a delay of zero or less, the hits are set in the coroutine's first step without
		// waiting.
		if(delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		setHits(left, hits, hitsMax);
	}

	public void setHits(bool left, int hits, int hitsMax) {
		fightGuiManager.setHits(left, hits, hitsMax);
	}

	public void setName(bool left, string name, int level) {
		fightGuiManager.setName(left, name, level);
	}

	public void changeShield() {
		Debug.Log(string.Format("changeShield.shieldCount={0}, shieldState={1}", shieldCount, shieldState));
		// Requests the opposite shield state, and only while shields remain. The local shieldState
		// changes only when setShieldState is called later.
		if(shieldCount > 0) {
			networkManager.sendActionShield(!shieldState);
		}
	}

	public int getHitsLeft() {
		return hitsLeft;
	}

	public int getHitsRight() {
		return hitsRight;
	}
}
