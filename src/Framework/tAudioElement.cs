/*
 * Serializable pair of an audio clip and its playback volume.
 */
using UnityEngine;

[System.Serializable]
public class tAudioElement {
    public AudioClip m_clip;
    public float m_volume = 1f;
}
