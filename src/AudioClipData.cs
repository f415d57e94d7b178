/*
 * Pairs an audio clip with a playback volume that defaults to 1.0.
 */
using UnityEngine;

public struct AudioClipData
{
    public AudioClip clip;
    public float volume;
    public AudioClipData(AudioClip clip, float volume = 1.0f)
    {
        this.clip = clip;
        this.volume = volume;
    }
}
