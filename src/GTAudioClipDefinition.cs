using UnityEngine;

/// <summary>
/// An audio asset holding one clip.
/// </summary>
[CreateAssetMenu(fileName = "Audio Clip", menuName = "Audio/New Audio Clip", order = 1)]
public class GTAudioClipDefinition : GTBaseAudioClip
{
    public AudioClip clip;

    public override AudioClip GetClip()
    {
        return clip;
    }
}
