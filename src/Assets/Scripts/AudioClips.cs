/*
 * Looks up a clip by name with a linear scan of an inspector-set array and returns null when none
 * matches.
 */
using UnityEngine;

public class AudioClips : MonoBehaviour {
	
	public AudioClip[] clips;
	
	/* SERVICE FUNCTIONS */

	public AudioClip findClip (string clipName) {
		foreach(AudioClip clp in clips) {
			if(clipName.Equals(clp.name)) return clp;
		}

		return null;
	}
	
}
