/*
 * Turns the object about local z between a start and an end angle, shaped by an AnimationCurve,
 * with separate forward and reverse settings. DoPop or DoUnpop cancels running coroutines on this
 * component. It then waits a delay staggered by sibling index and drives SetPopping or
 * SetUnpopping each frame, tracking progress in time. Awake and OnEnable can start a pop, and
 * OnDisable restores the forward start angle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Rotation2DPopper2 : BasePopper {

    [Header("Forward Settings")]
    public AnimationCurve fwCurve;

    public float fwDelay;
    public float fwChildDelay;

    public float fwStart;
    public float fwEnd;
    public float fwDuration;

    public bool onAwake;
    public bool onEnable;
    public bool skipFirst;
    [Buttons(
        "Copy to Start",
        "FWCopy2Start",
        "Copy to End",
        "FWCopy2End"
    )]
    public Nothing fwButtonsCopy;
    [Buttons(
        "Load Start",
        "FWLoadStart",
        "Load End",
        "FWLoadEnd"
    )]
    public Nothing fwButtonsLoad;
    [Buttons(
        "Mirror from Reverse",
        "MirrorFromReverse"
    )]
    public Nothing fwButtonsMirror;

    [Header("Reverse Settings")]
    public AnimationCurve rvCurve;

    public float rvDelay;
    public float rvChildDelay;

    public float rvStart;
    public float rvEnd;
    public float rvDuration;

    [Buttons(
        "Copy to Start",
        "RVCopy2Start",
        "Copy to End",
        "RVCopy2End"
    )]
    public Nothing rvButtonsCopy;
    [Buttons(
        "Load Start",
        "RVLoadStart",
        "Load End",
        "RVLoadEnd"
    )]
    public Nothing rvButtonsLoad;
    [Buttons(
        "Mirror from Forward",
        "MirrorFromForward"
    )]
    public Nothing rvButtonsMirror;

    [Header("State")]
    [ReadOnly]
    public float time;


    /// <summary>
    /// Unity reports localEulerAngles in the range 0 to 360, so a rotation entered as -30 is stored
    /// here as 330.
    /// </summary>
    public void FWCopy2Start() { fwStart = transform.localEulerAngles.z; }
    public void FWCopy2End() { fwEnd = transform.localEulerAngles.z; }

    public void RVCopy2Start() { rvStart = transform.localEulerAngles.z; }
    public void RVCopy2End() { rvEnd = transform.localEulerAngles.z; }

    public void FWLoadStart() { transform.localEulerAngles = transform.localEulerAngles.SetZ(fwStart); }
    public void FWLoadEnd() { transform.localEulerAngles = transform.localEulerAngles.SetZ(fwEnd); }

    public void RVLoadStart() { transform.localEulerAngles = transform.localEulerAngles.SetZ(rvStart); }
    public void RVLoadEnd() { transform.localEulerAngles = transform.localEulerAngles.SetZ(rvEnd); }

    /// <summary>
    /// Forward becomes the reverse played backwards; curve, delays and duration are left untouched.
    /// </summary>
    public void MirrorFromReverse() {
        fwEnd = rvStart;
        fwStart = rvEnd;
    }
    public void MirrorFromForward() {
        rvEnd = fwStart;
        rvStart = fwEnd;
    }

    /// <summary>
    /// Resets to the forward start angle, so the next pop begins from the pose it expects.
    /// </summary>
    void OnDisable() {
        transform.localEulerAngles = transform.localEulerAngles.SetZ(fwStart);
    }


    void Awake() {
        // Awake precedes the first OnEnable: with onAwake set, skipFirst cancels the Awake pop and
        // lets OnEnable run normally; otherwise the flag survives and the first OnEnable is
        // skipped.
        if (skipFirst && onAwake) {
            skipFirst = false;
            return;
        }
        if (onAwake) DoPop();
    }
    void OnEnable() {
        if (skipFirst) {
            skipFirst = false;
            return;
        }
        if (onEnable) DoPop();
    }

    public override void DoPop() {
        // Cancels a running pop or unpop, so only one sequence writes the angle at a time.
        StopAllCoroutines();
        StartCoroutine(popSequence());
    }
    public override void DoUnpop() {
        StopAllCoroutines();
        StartCoroutine(unpopSequence());
    }

    public override void SetPopping(float percent) {
        var z = fwStart.Lerp(fwEnd, fwCurve.Evaluate(percent));
        transform.localEulerAngles = transform.localEulerAngles.SetZ(z);
    }
    public override void SetUnpopping(float percent) {
        var z = rvStart.Lerp(rvEnd, rvCurve.Evaluate(percent));
        transform.localEulerAngles = transform.localEulerAngles.SetZ(z);
    }

    IEnumerator popSequence() {
        SetPopping(0f);

        // Example: fwDelay 0.1, fwChildDelay 0.1 and sibling index 2 wait 0.3 s, so later siblings
        // start later.
        var delay = fwDelay + transform.GetSiblingIndex() * fwChildDelay;
        yield return new WaitForSeconds(delay);

        time = 0;
        while (time <= fwDuration) {
            // time is advanced before the call, so the final percent is slightly above 1; with
            // fwDuration 0 the loop runs once and passes time / 0.
            time += Time.deltaTime;
            SetPopping(time / fwDuration);
            yield return null;
        }
    }
    IEnumerator unpopSequence() {
        // No angle is set before this delay, so the object keeps its current rotation while
        // waiting.
        var delay = rvDelay + transform.GetSiblingIndex() * rvChildDelay;
        yield return new WaitForSeconds(delay);

        time = rvDuration;
        while (time >= 0f) {
            time -= Time.deltaTime;
            // Percent rises from deltaTime / rvDuration and passes 1 on the frame where time drops
            // below 0.
            SetUnpopping((rvDuration - time) / rvDuration);
            yield return null;
        }
    }
}
