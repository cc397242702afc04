/*
 * Base class for components that move an element between an unpopped and a popped state. Each of
 * the six public requests (Pop, Unpop, PopStart, PopEnd, UnpopStart, UnpopEnd) first passes
 * CanPerformTransition. That check lazily finds the deepest PopperBlocker above this object and
 * refuses the request when Transition reports it blocked, when transitionLabel is not active, or
 * when toggle-only mode finds the object already in the target state. An accepted request stops
 * coroutines, then either snaps through SetPopping or SetUnpopping at 0 or 1 or runs the
 * subclass's DoPop or DoUnpop, and records the new state.
 */
using UnityEngine;

public abstract class BasePopper : MonoBehaviour, IPoppable
{
    [Header("Transition Settings")]
    public string transitionLabel = "";
    /// <summary>
    /// When set, a request whose target state equals the current state is refused.
    /// </summary>
    public bool toggleOnlyMechanism;
    /// <summary>
    /// When set, disabling the object snaps it to popping percent 0 and marks it Unpopped.
    /// </summary>
    public bool unpoppedWhenDisabled;
    public bool debug;

    /// <summary>
    /// state holds the target of the last accepted request. Pop and Unpop set it at once, before
    /// any animation ends.
    /// </summary>
    [Header("Transition State")]
    [ReadOnly] public Transition.TransitionState state;
    [ReadOnly] public PopperBlocker blocker;
    [ReadOnly] public bool baseInitialized;

    public abstract void DoPop();
    public abstract void DoUnpop();

    public abstract void SetPopping(float percent);
    public abstract void SetUnpopping(float percent);

    /// <summary>
    /// Runs on the first transition request rather than at Awake, so the blocker search sees the
    /// hierarchy as it is at that moment.
    /// </summary>
    private void Initialize()
    {
        if (baseInitialized)
            return;

        // Set before OnDisable runs below, so the nested PopStart, CanPerformTransition and
        // Initialize chain returns at once instead of recursing.
        baseInitialized = true;

        if (!this.gameObject.activeInHierarchy)
            OnDisable();

        // The result includes a PopperBlocker on this object itself, not only on its ancestors.
        PopperBlocker[] blockers = transform.GetComponentsInParent<PopperBlocker>();

        if (blockers.Length == 0)
            return;

        if (blockers.Length == 1)
        {
            blocker = blockers[0];
            return;
        }

        // Keeps the blocker with the largest GetHierarchyDepth; on a tie, the one found first
        // stays.
        PopperBlocker closest = blockers[0];
        int depth = closest.GetHierarchyDepth();

        foreach (PopperBlocker otherBlocker in blockers)
        {
            if (closest == otherBlocker)
                continue;

            int otherDepth = otherBlocker.GetHierarchyDepth();

            if (otherDepth > depth)
            {
                depth = otherDepth;
                closest = otherBlocker;
            }
        }

        blocker = closest;
    }


    private void OnDisable()
    {
        if (unpoppedWhenDisabled)
        {
            PopStart();
            // The state is set to Unpopped even if PopStart's checks refused the snap.
            state = Transition.TransitionState.Unpopped;
        }
    }

    /// <summary>
    /// stateToCheck is the state the request would leave the object in. The debug block only
    /// evaluates the same checks in order to log them.
    /// </summary>
    private bool CanPerformTransition(string method, Transition.TransitionState stateToCheck)
    {
        if (debug)
        {
            bool blocked = Transition.IsBlocked(blocker);
            bool wrongLabel = !Transition.IsTransitionLabelActive(transitionLabel);
            bool conflictingState = toggleOnlyMechanism && state == stateToCheck;

            if (blocked || wrongLabel || conflictingState)
                Debug.Log("BasePopper." + method + "(); BLOCK!! Blocked by Popper Blocker? " + blocked + "; Wrong Label? " + Transition.activeTransitionLabel + " != " + this.transitionLabel + "? " + wrongLabel + "; State conflicted? " + conflictingState);
            else
                Debug.Log("BasePopper." + method + "(); Allowed!");
        }

        Initialize();

        if (Transition.IsBlocked(blocker))
            return false;

        if (!Transition.IsTransitionLabelActive(transitionLabel))
            return false;

        if (toggleOnlyMechanism && state == stateToCheck)
            return false;

        return true;
    }

    public void PopStart()
    {
        if (CanPerformTransition("PopStart", Transition.TransitionState.Unpopped))
        {
            // Each accepted request stops running sequences first, so a snap is not overwritten by
            // a coroutine still in flight.
            StopAllCoroutines();

            SetPopping(0);
            state = Transition.TransitionState.Unpopped;
        }
    }
    public void PopEnd()
    {
        if (CanPerformTransition("PopEnd", Transition.TransitionState.Popped))
        {
            StopAllCoroutines();

            SetPopping(1);
            state = Transition.TransitionState.Popped;
        }
    }

    public void UnpopStart()
    {
        if (CanPerformTransition("UnpopStart", Transition.TransitionState.Popped))
        {
            StopAllCoroutines();

            SetUnpopping(0);
            state = Transition.TransitionState.Popped;
        }
    }
    public void UnpopEnd()
    {
        if (CanPerformTransition("UnpopEnd", Transition.TransitionState.Unpopped))
        {
            StopAllCoroutines();

            SetUnpopping(1);
            state = Transition.TransitionState.Unpopped;
        }
    }

    public void Pop()
    {
        if (CanPerformTransition("Pop", Transition.TransitionState.Popped))
        {
            StopAllCoroutines();

            // An inactive object cannot run coroutines, so it jumps straight to the end of the
            // pop.
            if (this.gameObject.activeInHierarchy)
                DoPop();
            else
                SetPopping(1);

            state = Transition.TransitionState.Popped;
        }
    }

    public void Unpop()
    {
        if (CanPerformTransition("Unpop", Transition.TransitionState.Unpopped))
        {
            StopAllCoroutines();

            // Same fallback as Pop: an inactive object jumps to the end of the unpop.
            if (this.gameObject.activeInHierarchy)
                DoUnpop();
            else
                SetUnpopping(1);

            state = Transition.TransitionState.Unpopped;
        }
    }
}
