/*
 * Forwards a story script's start and end events to this object's own events while it is enabled.
 * The connected flag makes the Awake and OnEnable calls subscribe once. When it connects while the
 * script is already running, its onStart fires at once. When it disconnects while the script is
 * still active, its onEnd fires, so its listeners see matching start and end calls.
 */
using UnityEngine;
using UnityEngine.Events;

public class GTStoryScriptEvents : MonoBehaviour
{
    [Header("Setup")]
    public GTStoryScriptDefinition storyScript;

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

        storyScript.onStart.AddListener(OnStart);
        storyScript.onEnd.AddListener(OnEnd);
        connected = true;

        // A component enabled in the middle of a running script still gets its start call.
        if (GTSingletonBehaviour<GTStory>.I.IsActiveStoryScript(storyScript))
        {
            OnStart();
        }
    }

    private void Disconnect()
    {
        if (!connected) return;

        storyScript.onStart.RemoveListener(OnStart);
        storyScript.onEnd.RemoveListener(OnEnd);
        connected = false;

        // A component disabled while its script is still running gets its end call here, because
        // it will no longer hear the script's onEnd.
        if (GTSingletonBehaviour<GTStory>.I.IsActiveStoryScript(storyScript))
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
