/*
 * Forwards a story piece's start and end events to this object's own events while it is enabled.
 * Awake and OnEnable both call Connect, and the connected flag makes it subscribe once. When it
 * connects while the piece is already active, its onStart fires at once. When it disconnects while
 * the piece is active, its onEnd fires, so its listeners see matching start and end calls.
 */
using UnityEngine;
using UnityEngine.Events;

public class GTStoryPieceEvents : MonoBehaviour
{
    [Header("Setup")]
    public GTStoryPieceDefinition storyPiece;

    [Header("Events")]
    public SimpleEvent onPrepare;
    public SimpleEvent onStart;
    public SimpleEvent onEnd;

    private bool connected = false;

    private void Awake()
    {
        Connect();
    }

    private void OnEnable()
    {
        Connect();
    }

    private void OnDisable()
    {
        Disconnect();
    }

    private void OnDestroy()
    {
        Disconnect();
    }

    private void Connect()
    {
        if (connected) return;

        // onPrepare fires on every connect, before subscribing, including each re-enable.
        onPrepare.Invoke();

        storyPiece.onStart.AddListener(OnStart);
        storyPiece.onEnd.AddListener(OnEnd);
        connected = true;

        // Reaching the GTStory singleton here runs its full lookup.
        if (GTSingletonBehaviour<GTStory>.I.IsActiveStoryPiece(storyPiece))
        {
            OnStart();
        }
    }

    private void Disconnect()
    {
        if (!connected) return;

        storyPiece.onStart.RemoveListener(OnStart);
        storyPiece.onEnd.RemoveListener(OnEnd);
        connected = false;

        if (GTSingletonBehaviour<GTStory>.I.IsActiveStoryPiece(storyPiece))
        {
            OnEnd();
        }
    }

    private void OnStart()
    {
        onStart.Invoke();
    }

    private void OnEnd()
    {
        onEnd.Invoke();
    }
}
