/*
 * Serializable settings for one clip. Volume is limited to 0–1 and pitch to 0.1–3, and source is
 * hidden from the Inspector, so it is not set there.
 */
using UnityEngine;

[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;

    public bool loop;
    
    [HideInInspector]
    public AudioSource source;

    [Range(0, 1f)]
    public float volume = 1f;

    [Range(0.1f, 3f)]
    public float pitch = 1f;
}
