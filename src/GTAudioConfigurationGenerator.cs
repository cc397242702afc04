using System;
using UnityEngine;

/// <summary>
/// Makes a <see cref="GTAudioConfiguration"/> for each playback, with a pitch picked between minPitch and maxPitch so
/// repeated sounds vary a little.
/// </summary>
[Serializable]
public class GTAudioConfigurationGenerator
{
    [Range(0f, 1f)]
    public float volume = 1f;
    public float minPitch = 1f;
    public float maxPitch = 1f;

    public GTAudioConfiguration Generate()
    {
        return new GTAudioConfiguration()
        {
            volume = volume,
            pitch = UnityEngine.Random.Range(minPitch, maxPitch)
        };
    }
}
