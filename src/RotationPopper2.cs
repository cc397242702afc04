/*
 * Rotates the object between two full Euler angle triples, shaped by an AnimationCurve, with
 * separate forward and reverse settings. DoPop or DoUnpop cancels any running coroutine and starts
 * a sequence. The sequence waits a delay staggered by sibling index, then writes localEulerAngles
 * every frame through SetPopping or SetUnpopping while advancing time. Awake and OnEnable can
 * trigger a pop, and Copy, Load, Mirror and Swap move values between the transform and the
 * settings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RotationPopper2 : BasePopper {

    [Header("Forward Settings")]
    public AnimationCurve fwCurve;

    public float fwDelay;
    public float fwChildDelay;

    public Vector3 fwStart;
    public Vector3 fwEnd;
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

    public Vector3 rvStart;
    public Vector3 rvEnd;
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

    [Space(20f)]
    [Buttons(
        "Swap forward with backward",
        "Swap"
    )]
    public Nothing swapButton;

    [Header("State")]
    [ReadOnly]
    public float time;

    /// <summary>
    /// Unity returns each Euler axis in the range 0 to 360, so negative angles are stored as their
    /// positive equivalents.
    /// </summary>
    public void FWCopy2Start() { fwStart = transform.localEulerAngles; }
    public void FWCopy2End() { fwEnd = transform.localEulerAngles; }

    public void RVCopy2Start() { rvStart = transform.localEulerAngles; }
    public void RVCopy2End() { rvEnd = transform.localEulerAngles; }

    /// <summary>
    /// Replaces all three axes at once, unlike the single-axis poppers.
    /// </summary>
    public void FWLoadStart() { transform.localEulerAngles = fwStart; }
    public void FWLoadEnd() { transform.localEulerAngles = fwEnd; }

    public void RVLoadStart() { transform.localEulerAngles = rvStart; }
    public void RVLoadEnd() { transform.localEulerAngles = rvEnd; }

    /// <summary>
    /// Forward becomes the reverse path played backwards; only the endpoints change.
    /// </summary>
    public void MirrorFromReverse() {
        fwEnd = rvStart;
        fwStart = rvEnd;
    }
    public void MirrorFromForward() {
        rvEnd = fwStart;
        rvStart = fwEnd;
    }

    public void Swap() {
        // Reverse values are saved first, so they survive the fw values being written into the rv
        // fields; the locals shadow the fields, which is why this. is needed.
        var rvCurve = this.rvCurve;
        var rvDelay = this.rvDelay;
        var rvChildDelay = this.rvChildDelay;
        var rvStart = this.rvStart;
        var rvEnd = this.rvEnd;
        var rvDuration = this.rvDuration;

        this.rvCurve = fwCurve;
        this.rvDelay = fwDelay;
        this.rvChildDelay = fwChildDelay;
        this.rvStart = fwStart;
        this.rvEnd = fwEnd;
        this.rvDuration = fwDuration;

        this.fwCurve = rvCurve;
        this.fwDelay = rvDelay;
        this.fwChildDelay = rvChildDelay;
        this.fwStart = rvStart;
        this.fwEnd = rvEnd;
        this.fwDuration = rvDuration;
    }

    void OnDisable() {
        // Snaps back to the forward start on disable, so a later pop starts from there.
        transform.localEulerAngles = fwStart;
    }

    void Awake() {
        // Awake runs before the first OnEnable: skipFirst with onAwake skips only the Awake pop
        // and clears the flag, while skipFirst alone skips the first OnEnable.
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
        // Stops any sequence already running here, so pop and unpop never write the angles in the
        // same frame.
        StopAllCoroutines();
        StartCoroutine(popSequence());
    }
    public override void DoUnpop() {
        StopAllCoroutines();
        StartCoroutine(unpopSequence());
    }

    public override void SetPopping(float percent) {
        // All three axes are overwritten every frame while a sequence runs.
        transform.localEulerAngles = fwStart.Lerp(fwEnd, fwCurve.Evaluate(percent));
    }

    public override void SetUnpopping(float percent) {
        transform.localEulerAngles = rvStart.Lerp(rvEnd, rvCurve.Evaluate(percent));
    }

    IEnumerator popSequence() {
        SetPopping(0f);

        // Example: fwDelay 0.25, fwChildDelay 0.05 and sibling index 3 wait 0.4 s.
        var delay = fwDelay + transform.GetSiblingIndex() * fwChildDelay;
        yield return new WaitForSeconds(delay);

        time = 0;
        while (time <= fwDuration) {
            // time increases before use, so the last percent exceeds 1; fwDuration 0 gives one
            // pass with time / 0.
            time += Time.deltaTime;
            SetPopping(time / fwDuration);
            yield return null;
        }
    }
    IEnumerator unpopSequence() {
        // No pose is applied before this delay, so the current rotation holds until the loop
        // starts.
        var delay = rvDelay + transform.GetSiblingIndex() * rvChildDelay;
        yield return new WaitForSeconds(delay);

        time = rvDuration;
        while (time >= 0f) {
            time -= Time.deltaTime;
            // Percent runs from deltaTime / rvDuration to just past 1.
            SetUnpopping((rvDuration - time) / rvDuration);
            yield return null;
        }
    }
}
