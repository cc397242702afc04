using System;

/// <summary>
/// The settings one playback of an audio clip uses; made by <see cref="GTAudioConfigurationGenerator"/>.
/// </summary>
[Serializable]
public class GTAudioConfiguration
{
    public float volume = 1f;
    public float pitch = 1f;
}
