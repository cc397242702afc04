using UnityEngine;

/// <summary>
/// An audio asset that can be played from anywhere; subclasses say which clip sounds.
/// </summary>
public abstract class GTBaseAudioClip : ScriptableObject
{
    [Range(0f, 1f)]
    public float volume = 1f;

    /// <summary>
    /// The clip to play now; null plays silence.
    /// </summary>
    public abstract AudioClip GetClip();

    /// <summary>
    /// Plays the clip once, not bound to a position.
    /// </summary>
    public GTAudioPlayback Play()
    {
        return Play(null, new GTAudioConfiguration());
    }

    /// <summary>
    /// Plays the clip once at the position of follow (if any), with the volume and pitch of the configuration.
    /// </summary>
    public GTAudioPlayback Play(Transform follow, GTAudioConfiguration configuration)
    {
        return GTAudioPlayback.Create(GetClip(), follow, volume * configuration.volume, configuration.pitch);
    }
}
