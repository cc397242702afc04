using System;
using UnityEngine;

/// <summary>
/// One playing sound: an object with an AudioSource that follows a transform (if given) and removes itself when the
/// clip has played or when it is stopped.
/// </summary>
public class GTAudioPlayback : MonoBehaviour
{
    public AudioSource audioSource;

    private Transform follow;
    private float remainingTime;
    private bool finished;
    private Action onFinishedPlaying;

    /// <summary>
    /// Starts playing the clip; a null clip finishes in the next frame.
    /// </summary>
    public static GTAudioPlayback Create(AudioClip clip, Transform follow, float volume, float pitch)
    {
        GameObject playbackObject = new GameObject("GTAudioPlayback");
        GTAudioPlayback playback = playbackObject.AddComponent<GTAudioPlayback>();
        playback.follow = follow;
        playback.audioSource = playbackObject.AddComponent<AudioSource>();
        playback.audioSource.clip = clip;
        playback.audioSource.volume = volume;
        playback.audioSource.pitch = pitch;
        playback.remainingTime = clip == null || pitch <= 0f ? 0f : clip.length / pitch;
        playback.FollowTarget();
        playback.audioSource.Play();
        return playback;
    }

    /// <summary>
    /// The listener is called once the sound has finished or was stopped; at once if that already happened.
    /// </summary>
    public void AddOnFinishedPlayingListener(Action listener)
    {
        if (finished)
        {
            listener?.Invoke();
            return;
        }

        onFinishedPlaying += listener;
    }

    /// <summary>
    /// Stops the sound; the finished listeners are called.
    /// </summary>
    public void Stop()
    {
        if (finished) return;

        audioSource.Stop();
        Finish();
    }

    private void Update()
    {
        FollowTarget();

        remainingTime -= Time.unscaledDeltaTime;
        if (remainingTime <= 0f)
        {
            Finish();
        }
    }

    private void FollowTarget()
    {
        if (follow != null)
        {
            transform.position = follow.position;
        }
    }

    private void Finish()
    {
        if (finished) return;

        finished = true;
        onFinishedPlaying?.Invoke();
        onFinishedPlaying = null;
        Destroy(gameObject);
    }
}
