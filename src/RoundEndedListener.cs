/*
 * Forwards the round-ended game event to an inspector-assigned UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class RoundEndedListener : MonoBehaviour
{
    public UnityEvent OnRoundEnded;

    private void Awake()
    {
        GameEvents.I.onRoundEnded += stats => { OnRoundEnded.Invoke(); };
    }
}
