/*
 * Scales the object between two full scale vectors, shaped by an AnimationCurve, with forward and
 * reverse settings that can each be switched off. DoPop or DoUnpop cancels running coroutines and
 * starts a sequence. The sequence sets the percent-0 pose, waits a delay staggered by sibling
 * index, then drives SetPopping or SetUnpopping each frame. The reverse sequence can deactivate
 * the object when it ends, which runs OnDisable and resets scale to fwStart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Scale3Popper2 : BasePopper {
    [Header("Forward Settings")]
    public bool enableForward = true;
    public AnimationCurve fwScaleCurve;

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
    public bool enableReverse = true;
    public AnimationCurve rvScaleCurve;

    public float rvDelay;
    public float rvChildDelay;

    public Vector3 rvStart;
    public Vector3 rvEnd;
    public float rvDuration;
    /// <summary>
    /// When set, the object is deactivated after the reverse finishes; OnDisable then snaps its
    /// scale back to fwStart.
    /// </summary>
    public bool rvDisableOnEnd;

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

    public void FWCopy2Start() { fwStart = transform.localScale; }
    public void FWCopy2End() { fwEnd = transform.localScale; }

    public void RVCopy2Start() { rvStart = transform.localScale; }
    public void RVCopy2End() { rvEnd = transform.localScale; }

    public void FWLoadStart() { transform.localScale = fwStart; }
    public void FWLoadEnd() { transform.localScale = fwEnd; }

    public void RVLoadStart() { transform.localScale = rvStart; }
    public void RVLoadEnd() { transform.localScale = rvEnd; }

    public void MirrorFromReverse() {
        fwEnd = rvStart;
        fwStart = rvEnd;
    }
    public void MirrorFromForward() {
        rvEnd = fwStart;
        rvStart = fwEnd;
    }

    void OnDisable() {
        // Restores the forward start scale, so a re-enabled object pops from its starting size.
        transform.localScale = fwStart;
    }


    void Awake() {
        // Awake precedes the first OnEnable: skipFirst with onAwake skips only the Awake pop,
        // while skipFirst alone skips the first OnEnable.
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
        // Returns before StopAllCoroutines, so with enableForward false a running unpop keeps
        // going.
        if (!enableForward) return;
        StopAllCoroutines();
        StartCoroutine(popSequence());
    }
    public override void DoUnpop() {
        if (!enableReverse) return;
        StopAllCoroutines();
        StartCoroutine(unpopSequence());
    }

    public override void SetPopping(float percent) {
        // fwScaleCurve shapes the progress, so a curve that rises above 1 overshoots fwEnd.
        transform.localScale = fwStart.Lerp(fwEnd, fwScaleCurve.Evaluate(percent));
    }

    public override void SetUnpopping(float percent) {
        transform.localScale = rvStart.Lerp(rvEnd, rvScaleCurve.Evaluate(percent));
    }

    IEnumerator popSequence() {
        SetPopping(0f);

        var delay = fwDelay + transform.GetSiblingIndex() * fwChildDelay;
        yield return new WaitForSeconds(delay);

        time = 0;
        while (time <= fwDuration) {
            time += Time.deltaTime;
            SetPopping(time / fwDuration);
            yield return null;
        }
    }
    IEnumerator unpopSequence() {
        // Sets the percent-0 reverse scale before the delay, so the object jumps to the reverse
        // start pose immediately.
        SetUnpopping(0f);

        // Example: rvDelay 0.1, rvChildDelay 0.05 and sibling index 2 wait 0.2 s.
        var delay = rvDelay + transform.GetSiblingIndex() * rvChildDelay;
        yield return new WaitForSeconds(delay);

        time = rvDuration;
        while (time >= 0f) {
            // time falls before use, so percent goes from deltaTime / rvDuration to just past 1 on
            // the last frame.
            time -= Time.deltaTime;
            SetUnpopping((rvDuration - time) / rvDuration);
            yield return null;
        }

        // Reached only after the loop finishes; a DoPop during the sequence stops it before this
        // line.
        if (rvDisableOnEnd) gameObject.SetActive(false);
    }
}
