/*
 * Gives each configured Sound its own AudioSource on this object in Awake, then plays or stops
 * sounds looked up by name. The SoundEnabled preference, on by default, mutes every source when it
 * is 0, and ReloadSoundSettings must be called again after that preference changes.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds by name; each Sound gets its own AudioSource, muted while the
/// SoundEnabled preference is 0.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    [SerializeField] private Sound[] sounds;

    private void Awake()
    {
        instance = this;
        // The sources must exist before ReloadSoundSettings, which sets their mute flags.
        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
        }
        ReloadSoundSettings();
    }

    public void ReloadSoundSettings()
    {
        bool soundEnabled = PlayerPrefs.GetInt("SoundEnabled", 1) != 0;
        foreach (Sound s in sounds)
        {
            s.source.mute = !soundEnabled;
        }
    }

    public void Play(string name)
    {
        Sound s = Find(name);
        if (s == null)
        {
            Debug.LogWarning("Sound not found: " + name);
            return;
        }
        s.source.Play();
    }

    public void Stop(string name)
    {
        Find(name)?.source.Stop();
    }

    /// <summary>
    /// A linear search where the first sound with the name wins. A miss returns null, which Play
    /// logs as a warning and Stop ignores.
    /// </summary>
    private Sound Find(string name)
    {
        foreach (Sound s in sounds)
        {
            if (s.name == name)
            {
                return s;
            }
        }
        return null;
    }
}
