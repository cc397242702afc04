/*
 * Turns pop and unpop into UnityEvent calls. Each sequence waits a delay plus a sibling-index
 * stagger, fires the start event through SetPopping(0) or SetUnpopping(0), waits the duration,
 * then fires the end event with percent 1. Percents other than exactly 0 or 1 invoke nothing.
 * Awake and OnEnable request Pop, and skipFirst lets one of those triggers pass.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class EventsPopper : BasePopper
{
    [Header("Forward Settings")]
    public float fwDelay;
    public float fwChildDelay;
    public UnityEvent fwEventStart;
    public UnityEvent fwEventEnd;
    public float fwDuration;
    public bool onAwake;
    public bool onEnable;
    public bool skipFirst;

    [Header("Reverse Settings")]
    public float rvDelay;
    public float rvChildDelay;
    public UnityEvent rvEventStart;
    public UnityEvent rvEventEnd;
    public float rvDuration;

    [Header("State")]
    [ReadOnly] public float time;

    private void Awake()
    {
        // Goes through BasePopper.Pop, so blocker, label and toggle checks apply. If both onAwake
        // and onEnable are set, skipFirst is used up here and OnEnable then pops.
        if (onAwake)
        {
            if (skipFirst)
            {
                skipFirst = false; return;
            }

            Pop();
        }
    }
    private void OnEnable()
    {
        if (onEnable)
        {
            if (skipFirst)
            {
                skipFirst = false; return;
            }

            Pop();
        }
    }

    public override void DoPop()
    {
        StopAllCoroutines();
        StartCoroutine(popSequence());
    }
    public override void DoUnpop()
    {
        StopAllCoroutines();
        StartCoroutine(unpopSequence());
    }

    public override void SetPopping(float percent)
    {
        if (debug) Debug.Log(this.gameObject.name + ".SetPopping(" + percent + ")");
        // Exact comparison: only the literal 0 and 1 passed by the sequences and by BasePopper's
        // snaps fire events.
        if (percent == 0)
        {
            if (debug) Debug.Log(this.gameObject.name + " invoking Forward Event Start");
            fwEventStart.Invoke();
        }
        else if (percent == 1)
        {
            if (debug) Debug.Log(this.gameObject.name + " invoking Forward Event End");
            fwEventEnd.Invoke();
        }
    }
    public override void SetUnpopping(float percent)
    {
        if (debug) Debug.Log(this.gameObject.name + ".SetUnpopping(" + percent + ")");
        if (percent == 0)
        {
            if (debug) Debug.Log(this.gameObject.name + " invoking Reverse Event Start");
            rvEventStart.Invoke();
        }
        else if (percent == 1)
        {
            if (debug) Debug.Log(this.gameObject.name + " invoking Reverse Event End");
            rvEventEnd.Invoke();
        }
    }

    private IEnumerator popSequence()
    {
        float d = fwDelay + transform.GetSiblingIndex() * fwChildDelay;

        yield return new WaitForSeconds(d);

        // The start event fires after the delay, not when the pop is requested.
        SetPopping(0);

        yield return new WaitForSeconds(fwDuration);

        SetPopping(1);
    }
    private IEnumerator unpopSequence()
    {
        float d = rvDelay + transform.GetSiblingIndex() * rvChildDelay;

        yield return new WaitForSeconds(d);

        SetUnpopping(0);

        yield return new WaitForSeconds(rvDuration);

        SetUnpopping(1);
    }
}
