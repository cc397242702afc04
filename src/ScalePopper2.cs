/*
 * Animates a single scale factor along a curve and applies it per axis through fwEffect or
 * rvEffect, which decide how much of the animated value each axis takes. DoPop or DoUnpop can be
 * switched off, and otherwise cancels running coroutines. It then waits a sibling-staggered delay
 * and updates scale every frame. The reverse sequence can deactivate the object at the end, and
 * OnDisable resets to a uniform fwStart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScalePopper2 : BasePopper {
    [Header("Forward Settings")]
    public bool enableForward = true;
    public Vector3 fwEffect = Vector3.one;
    public AnimationCurve fwScaleCurve;

    public float fwDelay;
    public float fwChildDelay;

    public float fwStart;
    public float fwEnd;
    public float fwDuration;

    public bool onAwake;
    public bool onEnable;
    public bool skipFirst;

    [Header("Reverse Settings")]
    public bool enableReverse = true;
    public Vector3 rvEffect = Vector3.one;
    public AnimationCurve rvScaleCurve;

    public float rvDelay;
    public float rvChildDelay;

    public float rvStart;
    public float rvEnd;
    public float rvDuration;
    public bool rvDisableOnEnd;

    [Header("State")]
    [ReadOnly]
    public float time;


    void OnDisable() {
        // Ignores fwEffect: fwStart 0 sets all three axes to 0.
        transform.localScale = Vector3.one * fwStart;
    }


    void Awake() {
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
        var scaleVector = Vector3.one * fwStart.Lerp(fwEnd, fwScaleCurve.Evaluate(percent));
        // Each axis gets fwEnd weighted by one minus its fwEffect, plus the animated value
        // combined with fwEffect through Times. For an axis with fwEffect 0 the first term is all
        // of fwEnd; for fwEffect 1 it is zero.
        transform.localScale = fwEnd * (Vector3.one - fwEffect) + scaleVector.Times(fwEffect);
    }
    public override void SetUnpopping(float percent) {
        var scaleVector = Vector3.one * rvStart.Lerp(rvEnd, rvScaleCurve.Evaluate(percent));
        // The reverse keeps the unaffected share at rvStart, whereas the forward keeps it at
        // fwEnd.
        transform.localScale = rvStart * (Vector3.one - rvEffect) + scaleVector.Times(rvEffect);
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
        // No scale is set before this delay, so the current size holds until the loop starts.
        var delay = rvDelay + transform.GetSiblingIndex() * rvChildDelay;
        yield return new WaitForSeconds(delay);

        time = rvDuration;
        while (time >= 0f) {
            time -= Time.deltaTime;
            SetUnpopping((rvDuration - time) / rvDuration);
            yield return null;
        }
        // Deactivating runs OnDisable, which resets scale to fwStart on every axis.
        if (rvDisableOnEnd) gameObject.SetActive(false);
    }
}
