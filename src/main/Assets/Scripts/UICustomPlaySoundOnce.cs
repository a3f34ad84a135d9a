/*
 * Plays the clip once on start and removes this component when that sound stops; if no source came
 * back, the component stays.
 */
using UnityEngine;

public class UICustomPlaySoundOnce : UICustomPlaySound {
    void Start() {
        if (enabled) source = NGUITools.PlaySound(audioClip, volume, pitch);        
    }

    void Update() {
        if (source != null && !source.isPlaying) Destroy(this);        
    }
}
