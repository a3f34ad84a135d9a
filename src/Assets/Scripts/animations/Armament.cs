/*
 * Attaches weapon and shield models to the "Arm" and "Shield" objects in a combatant's hierarchy.
 * Start waits each frame until the Transformation's Main model exists, searches it for those
 * bones, and then sets ready. Without a Transformation, the Inspector-assigned bones are used and
 * ready is set at once. Arming or shielding first destroys whatever is under the bone. It then
 * parents a new object from Weapon.create at the bone's origin with the configured uniform scale.
 */
using System;
using System.Collections;

using UnityEngine;

public class Armament: MonoBehaviour {
	public GameObject weaponArm;
	public GameObject shieldArm;

	public float armScale = 1.0f;
	public float shieldScale = 1.0f;

	public const string BASE_FOR_WEAPON_NAME = "Arm";
	public const string BASE_FOR_SHIELD_NAME = "Shield";
	
	private bool ready;
	
	public void arm(int weaponId) {
		Weapon.Weapons weapon = Weapon.codeToWeapon(weaponId);
		arm(weapon);
	}

	public void arm(Weapon.Weapons weapon) {
		// If Weapon.create returns null, the bone stays empty after this disarm.
		disarm();
		
		GameObject weaponGameObject = Weapon.create(weapon);
		if  (weaponGameObject != null){
			arm(weaponGameObject);
		}
	}
	
	public void shield(int shieldId) {
		Weapon.Weapons shieldWeapon = Weapon.codeToWeapon(shieldId);
		shield(shieldWeapon);
	}

	public void shield(Weapon.Weapons shieldp) {
		dishield();
		
		GameObject weaponGameObject = Weapon.create(shieldp);
		if  (weaponGameObject != null){
			shield(weaponGameObject);
		}
	}

	private void shield(GameObject weaponGameObject)	{
		Transform weaponTransform = weaponGameObject.transform;
		weaponTransform.parent = shieldArm.transform;
		weaponTransform.localPosition = Vector3.zero;
		weaponTransform.localScale = new Vector3(shieldScale, shieldScale, shieldScale);
		weaponTransform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
	}

	private void arm(GameObject weaponGameObject)	{
		Transform weaponTransform = weaponGameObject.transform;
		weaponTransform.parent = weaponArm.transform;
		weaponTransform.localPosition = Vector3.zero;
		weaponTransform.localScale = new Vector3(armScale, armScale, armScale);
		weaponTransform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
	}

	public void disarm() {
		dis(weaponArm.transform);
	}

	public void dishield() {
		dis(shieldArm.transform);
	}

	/// <summary>
	/// Object.Destroy is deferred to the end of the frame, so until then the old children still
	/// count in childCount and in getArm.
	/// </summary>
	private void dis(Transform trnsfrm) {
		if (trnsfrm.childCount > 0) {
			for (int i = trnsfrm.childCount - 1; i > -1; i--) {
				GameObject.Destroy(trnsfrm.GetChild(i).gameObject);
			}			
		}
	}
	
	/// <summary>
	/// Both bones are cleared first, so a bone that is not found stays null and later arm, shield
	/// or disarm calls on it fail.
	/// </summary>
	public void setCombatant(GameObject combatant) {
		weaponArm = null;
		shieldArm = null;
		findArms(combatant.transform);
	}
	
	public GameObject getArm() {
		return weaponArm != null && weaponArm.transform.childCount > 0 ? weaponArm.transform.GetChild(0).gameObject : null;
	}
	
	/// <summary>
	/// Depth-first search that keeps the first match for each name and stops once both bones are
	/// found.
	/// </summary>
	private void findArms(Transform trnsfrm) {
		foreach (Transform transform in trnsfrm) {
			if (weaponArm != null && shieldArm != null) {
				break;
			}
			if (weaponArm == null && BASE_FOR_WEAPON_NAME.Equals(transform.name)) {
				weaponArm = transform.gameObject;
			} else if (shieldArm == null && BASE_FOR_SHIELD_NAME.Equals(transform.name)) {
				shieldArm = transform.gameObject;
			}
			if (weaponArm != null && shieldArm != null) {
				break;
			}
			if (transform.childCount > 0) {
				findArms(transform);
			}
		}		
	}
	
	public static GameObject findArm(Transform trnsfrm) {
		return findRecursively(trnsfrm, BASE_FOR_WEAPON_NAME);
	}

	public static GameObject findShield(Transform trnsfrm) {
		return findRecursively(trnsfrm, BASE_FOR_SHIELD_NAME);
	}
	
	public bool isReady {
		get {
			return ready;
		}
	}

	/// <summary>
	/// Returns the first object named findName in depth-first order, or null if there is none. The
	/// check at the loop top stops the loop once a subtree search has found it.
	/// </summary>
	private static GameObject findRecursively(Transform trnsfrm, String findName) {
		GameObject res = null;
		foreach (Transform transform in trnsfrm) {
			if (res != null) {
				break;
			}
			if (findName.Equals(transform.name)) {
				res = transform.gameObject;
				break;
			} else if (transform.childCount > 0) {
				res = findRecursively(transform, findName);
			}
		}
		return res;
	}

	
	private IEnumerator Start () {
		Transformation trm = GetComponent<Transformation>();
		if  (trm != null) {
			while (trm.Main == null) { // wait for hero mesh
				yield return null;
			}
			setCombatant(trm.Main);
		}
		ready = true;
	}
	
	private void Awake() {
		ready = false;
	}
}
