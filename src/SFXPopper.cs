/*
 * Holds forward and reverse audio settings (volume, delay, child delay, random-pitch flag and clip
 * list), with Mirror and Swap helpers to copy or exchange them. DoPop and DoUnpop cancel any
 * coroutine running on this component and start one that waits the base delay plus sibling index
 * times the child delay. Awake and OnEnable can start a pop automatically, with skipFirst
 * suppressing one trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SFXPopper : BasePopper {

    [Range(0f,1f)]
    public float fwVolume = 1f;
    [Range(0f, 1f)]
    public float rvVolume = 1f;

    [Header("Forward Settings")]
    public float fwDelay;
    public float fwChildDelay;
    public bool fwRandomPitch;
    public List<AudioClip> fwClips;

    public bool onAwake;
    public bool onEnable;
    public bool skipFirst;
    [Buttons(
        "Mirror from Reverse",
        "MirrorFromReverse"
    )]
    public Nothing fwButtons;

    [Header("Reverse Settings")]
    public float rvDelay;
    public float rvChildDelay;
    public bool rvRandomPitch;
    public List<AudioClip> rvClips;


    [Buttons(
        "Mirror from Forward",
        "MirrorFromForward"
    )]
    public Nothing rvButtons;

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
    /// Copies every forward setting from reverse, volume included. The clip list becomes a new List
    /// with the same AudioClip references, so later edits to one list leave the other alone; a null
    /// rvClips makes the List constructor throw.
    /// </summary>
    public void MirrorFromReverse() {
        fwDelay = rvDelay;
        fwChildDelay = rvChildDelay;
        fwClips = new List<AudioClip>(rvClips);
        fwRandomPitch = rvRandomPitch;
        fwVolume = rvVolume;
    }
    public void MirrorFromForward() {
        rvDelay = fwDelay;
        rvChildDelay = fwChildDelay;
        rvClips = new List<AudioClip>(fwClips);
        rvRandomPitch = fwRandomPitch;
        rvVolume = fwVolume;
    }

    /// <summary>
    /// Unlike the Mirror methods, the clip lists are exchanged by reference, not copied.
    /// </summary>
    public void Swap() {
        var rvDelay = this.rvDelay;
        var rvChildDelay = this.rvChildDelay;
        var rvClips = this.rvClips;
        var rvRandomPitch = this.rvRandomPitch;
        var rvVolume = this.rvVolume;

        this.rvDelay = fwDelay;
        this.rvChildDelay = fwChildDelay;
        this.rvClips = fwClips;
        this.rvRandomPitch = fwRandomPitch;
        this.rvVolume = fwVolume;

        this.fwDelay = rvDelay;
        this.fwChildDelay = rvChildDelay;
        this.fwClips = rvClips;
        this.fwRandomPitch = rvRandomPitch;
        this.fwVolume = rvVolume;
    }

    void OnDisable() {
    }


    void Awake() {
        // Awake precedes the first OnEnable: with onAwake set, skipFirst cancels this pop only,
        // otherwise it cancels the first OnEnable pop.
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
        // Restarts from scratch, cancelling a pending pop or unpop delay.
        StopAllCoroutines();
        StartCoroutine(popSequence());
    }
    public override void DoUnpop() {
        StopAllCoroutines();
        StartCoroutine(unpopSequence());
    }

    // Nothing
    public override void SetPopping(float percent) { }
    public override void SetUnpopping(float percent) { }

    IEnumerator popSequence() {
        // Example: fwDelay 0.1, fwChildDelay 0.02 and sibling index 5 wait 0.2 s.
        var delay = fwDelay + transform.GetSiblingIndex() * fwChildDelay;
        yield return new WaitForSeconds(delay);
    }
    IEnumerator unpopSequence() {
        var delay = rvDelay + transform.GetSiblingIndex() * rvChildDelay;
        yield return new WaitForSeconds(delay);
    }
}
