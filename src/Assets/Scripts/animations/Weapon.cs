using UnityEngine;

// Weapons and armour come from the "Weapons" object (AssetBundleManager.createWeapons):
// each child is named by its geometry code, optionally followed by "_<kind>", e.g. "220_sword".
// Armour pieces are children of the hero mesh named ARMOR_PREFIX + code.
public static class Weapon {
	public enum Weapons {
		NONE = 0
	}

	public const string WEAPONS_NAME = "Weapons";
	public const string ARMOR_PREFIX = "Armor";
	public const string SUPER_POINT_NAME = "SuperPoint";
	private const int ARMOR_PLACES = 4;

	public static Weapons codeToWeapon(int code) {
		return (Weapons)code;
	}

	public static GameObject create(Weapons weapon) {
		GameObject weapons = GameObject.Find(WEAPONS_NAME);
		if (weapon == Weapons.NONE || weapons == null) {
			return null;
		}
		string code = ((int)weapon).ToString();
		foreach (Transform t in weapons.transform) {
			if (t.name == code || t.name.StartsWith(code + "_")) {
				GameObject go = (GameObject)Object.Instantiate(t.gameObject);
				go.name = t.name;
				go.SetActive(true);
				return go;
			}
		}
		Debug.LogWarning("No weapon " + code);
		return null;
	}

	public static bool isSword(GameObject arm) {
		return arm.name.ToLower().Contains("sword");
	}

	public static Transform findSuperPoint(Transform t) {
		return find(t, SUPER_POINT_NAME);
	}

	// hides every armour piece of the hero mesh
	public static void strip(Transform tr) {
		foreach (Transform child in tr) {
			if (child.name.StartsWith(ARMOR_PREFIX)) {
				child.gameObject.SetActive(false);
			}
			strip(child);
		}
	}

	// shows the pieces of armour[0..3] (helmet, gloves, armour, boots)
	public static void armor(Transform tr, int[] armour) {
		for (int i = 0; i < ARMOR_PLACES && i < armour.Length; i++) {
			if (armour[i] != 0) {
				Transform piece = find(tr, ARMOR_PREFIX + armour[i]);
				if (piece != null) {
					piece.gameObject.SetActive(true);
				}
			}
		}
	}

	private static Transform find(Transform t, string name) {
		foreach (Transform child in t) {
			Transform found = child.name == name ? child : find(child, name);
			if (found != null) {
				return found;
			}
		}
		return null;
	}
}
