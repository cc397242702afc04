/*
 * Holds a serializable set of targets that one AnimationRequest (triggerRequest) is fanned out to
 * whenever RunTrigger is called with a context transform. Targets are reached in a fixed order:
 * the listed roots, the listed objects with their descendants, the roots on the listed objects
 * themselves, the context's children, the roots on its direct children only, and its next sibling.
 * The onTrigger event is invoked last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

//The animation trigger event is the main way that event objects and
//animations can control other animations (they are both a root AND
//have a trigger event system)
[System.Serializable]
public class AnimationTriggerEvent
{
    [Range(0, 1)]
    public float atAnimationPercent;
    [FormerlySerializedAs("request")]
    public AnimationRequest triggerRequest;

    [Header("What does it trigger?")]
    [FormerlySerializedAs("triggerNextSibling")]
    public bool triggerMyNextSibling;
    [FormerlySerializedAs("triggerChildren")]
    public bool triggerAllMyChildren;
    public bool triggerMyDirectChildren;
    public List<GTAnimateRoot> specificAnimationsToTrigger;
    public List<GameObject> triggerObjectsAndTheirChildren;
    public List<GameObject> triggerComponentsOnTheseObjects;

    public SimpleEvent onTrigger;

    //run trigger
    public void RunTrigger(Transform contextTransform)
    {
        //specific animations
        for (int i = 0; i < specificAnimationsToTrigger.Count; i++)
        {
            var root = specificAnimationsToTrigger[i];
            // Listed roots get the request queued directly, without the component search that
            // SendAnimationRequest performs.
            root.QueueAnimationRequest(triggerRequest);
        }

        for (int i = 0; i < triggerObjectsAndTheirChildren.Count; i++)
        {
            var target = triggerObjectsAndTheirChildren[i];
            // Each listed object and all of its descendants are searched for roots.
            target.SendAnimationRequest(triggerRequest);
        }

        for (int i = 0; i < triggerComponentsOnTheseObjects.Count; i++)
        {
            var target = triggerComponentsOnTheseObjects[i];
            // Only roots on the listed object itself are reached here, not roots on its children.
            target.SendAnimationRequest(triggerRequest, componentsOnGivenObjectOnly: true);
        }

        if (triggerAllMyChildren)
        {
            // Each direct child is searched together with its descendants, so this covers the
            // whole subtree below the context but not roots on the context itself.
            for (int i = 0; i < contextTransform.childCount; i++)
            {
                var target = contextTransform.GetChild(i);
                target.SendAnimationRequest(triggerRequest);
            }
        }
        if (triggerMyDirectChildren)
        {
            for (int i = 0; i < contextTransform.childCount; i++)
            {
                var target = contextTransform.GetChild(i);
                // If both child flags are set, roots on the direct children receive the request in
                // both loops.
                target.SendAnimationRequest(triggerRequest, componentsOnGivenObjectOnly: true);
            }
        }
        if (triggerMyNextSibling)
        {
            var parent = contextTransform.parent;
            // For example, with the context at sibling index 2 under a parent with 4 children, the
            // child at index 3 is targeted; at index 3 nothing is sent.
            int index = contextTransform.GetSiblingIndex();
            //only when a next sibling exists
            if (parent != null && index + 1 < parent.childCount)
            {
                var target = parent.GetChild(index + 1);
                if (target != null)
                {
                    target.SendAnimationRequest(triggerRequest);
                }
            }
        }

        //then fire the event
        onTrigger.Invoke();
    }
}
