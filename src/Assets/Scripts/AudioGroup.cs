/*
 * Plays clips on this object's AudioSource, chosen by name from a dictionary built in Awake out of
 * the inspector array. play returns true only when a clip was found and started.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioGroup : MonoBehaviour {
	
	public AudioClip[] clips;
	
	private Dictionary<string, AudioClip> dClips;
	
	/* INIT FUNCTIONS */

	void Awake () {
		dClips = new Dictionary<string, AudioClip>(clips.Length);
		foreach(AudioClip clp in clips) {
			// Add throws on a duplicate key, so two clips with the same name stop Awake partway.
			dClips.Add(clp.name, clp);
		}
	}
	
	/* SERVICE FUNCTIONS */
	
	public bool play(string clipName, bool isLoop = false ) {
		AudioClip clp = audio.clip;
		// If the source already holds a clip of this name, it is reused and no lookup is done.
		if(clp == null || !clp.name.Equals(clipName)) {
			clp = findClip(clipName);
		}

		if(clp != null) {
			return play(clp, isLoop);
		}
		return false;
	}
	
	public bool stop(string clipName) {
		// Stops only when the source is playing a clip with this name, and reports whether it did.
		if(audio.isPlaying && clipName.Equals(audio.clip.name)) {
			stop();
			return true;
		}
		return false;
	}
	
	public void stop() {
		audio.Stop ();
	}
	
	private bool play(AudioClip clp, bool isLoop = false) {
		audio.clip = clp;
		bool hasSound = audio.clip != null;
		if(hasSound) {
			audio.loop = isLoop;
			audio.Play();
		}
		return hasSound;
	}

	AudioClip findClip (string clipName) {
		AudioClip clip = null;
		if (dClips.TryGetValue (clipName, out clip)) {
			return clip;
		}
		return null;
	}
}
