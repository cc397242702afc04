/*
 * An asset for a story script: an id used as the run-count key, the ordered pieces, start and end
 * events, and run rules. IsRunningAllowed checks the run counts kept by GTStory, and Trigger hands
 * the script to GTStory.RunScript.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Story Script", menuName = "Story/Story Script", order = 1)]
public class GTStoryScriptDefinition : ScriptableObject
{
    [Header("Settings")]
    public string id;

    public bool triggerOnlyOnce;
    public GTStoryScriptDefinition prerequisiteScript;

    [Header("Script")]
    public List<GTStoryPieceDefinition> storyPieces;

    [Header("Events")]
    public SimpleEvent onStart;
    public SimpleEvent onEnd;

    public bool IsTriggeredBefore()
    {
        return GTSingletonBehaviour<GTStory>.I.IsTriggeredBefore(this);
    }

    public bool IsRunningAllowed()
    {
        // For example, a triggerOnlyOnce script with a count of 1 is refused, and so is any script
        // whose prerequisite has never been completed; a forced Trigger skips both checks.
        if (triggerOnlyOnce && IsTriggeredBefore()) return false;
        if (prerequisiteScript != null && !prerequisiteScript.IsTriggeredBefore()) return false;

        return true;
    }

    public void Trigger(Action<bool> onFinished = null, bool force = false)
    {
        GTSingletonBehaviour<GTStory>.I.RunScript(this, onFinished, force);
    }
}
