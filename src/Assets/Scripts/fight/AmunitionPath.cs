/*
 * Holds seven transform hierarchy paths, one for each body part or side.
 */
using UnityEngine;

public class AmunitionPath {
	public string arm_l;
	public string arm_r;
	public string head;
	public string shoulder_l;
	public string shoulder_r;
	public string body;
	public string legs;
}
