/*
 * Moves a GameObject between two poses copied from two dummy objects, blending position, rotation
 * and scale along animation curves set in the inspector. SwitchScript keeps a progress value
 * `state` from 0 to 1 and a `target` of 0 or 1. `TransitionForward`, `TransitionBackward` or
 * `Switch` set the target, and `Update` advances `state` by elapsed time over `duration`, firing
 * start and end UnityEvents. Each channel hands the blend to its own SwitchTransitionSettings,
 * which reshapes the linear progress with a forward or backward curve. Preset methods, named in
 * `Buttons` attributes, fill those curves with ease shapes.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class SwitchTransitionSettings
{
    /// <summary>
    /// When false, the owning SwitchScript skips this channel entirely, so the transform component
    /// keeps whatever value it had.
    /// </summary>
    public bool enabled = true;

    /// <summary>
    /// Used while moving toward state 0. It is sampled on the mirrored progress, so it is drawn as
    /// if running from 0 to 1 away from state 1.
    /// </summary>
    [Height(80f)]
    public AnimationCurve backward;

    [Height(80f)]
    public AnimationCurve forward;

    /// <summary>
    /// These `Nothing` fields hold no data. Each string pair gives a button label and the name of a
    /// method of this class.
    /// </summary>
    [Header("Presets")]
    [Buttons("In/out", "SetInOut", "Out/out", "SetOutOut", "Switch", "SetSwitch")]
    public Nothing normal;

    [Buttons("In/out", "SetInOutModerate", "Out/out", "SetOutOutModerate", "Switch", "SetSwitchModerate")]
    public Nothing moderate;

    [Buttons("In/out", "SetInOutStrong", "Out/out", "SetOutOutStrong", "Switch", "SetSwitchStrong")]
    public Nothing strong;

    [Buttons("In/out", "SetInOutBouncy", "Out/out", "SetOutOutBouncy", "Switch", "SetSwitchBouncy")]
    public Nothing bouncy;

    [Buttons("In/out", "SetInOutBouncyStrong", "Out/out", "SetOutOutBouncyStrong", "Switch", "SetSwitchBouncyStrong")]
    public Nothing bouncyStrong;

    [Buttons("backward", "PrintBackward", "forward", "PrintForward")]
    public Nothing print;


    /// <summary>
    /// The progress is passed through this range's `ClampedPercentage` before the backward curve
    /// samples it.
    /// </summary>
    [MinMax(0f, 1f, false)]
    public MinMaxF backwardActive = new MinMaxF(0f, 1f);

    [MinMax(0f, 1f, false)]
    public MinMaxF forwardActive = new MinMaxF(0f, 1f);



    /// <summary>
    /// Endpoints return the dummy values exactly, so curves whose ends miss 0 or 1 cannot offset a
    /// finished transition. The blend is not clamped, so a curve above 1 or below 0 pushes past the
    /// dummies. Backward example: percent 0.25 samples the curve at 0.75; if it returns 0.9,
    /// percent becomes 0.1, giving 0.9·state0 + 0.1·state1.
    /// </summary>
    public Vector3 Evaluate(Vector3 state0, Vector3 state1, float percent, bool forward)
    {
        if (percent == 0f) return state0;
        if (percent == 1f) return state1;

        if (forward) percent = this.forward.Evaluate(forwardActive.ClampedPercentage(percent));
        else percent = 1f - backward.Evaluate(backwardActive.ClampedPercentage(1f - percent));

        return state0 * (1f - percent) + state1 * percent;
    }

    /// <summary>
    /// Same remapping as the Vector3 overload, but the final blend is done by `GTMath.Lerp`.
    /// </summary>
    public Quaternion Evaluate(Quaternion state0, Quaternion state1, float percent, bool forward)
    {
        if (percent == 0f) return state0;
        if (percent == 1f) return state1;

        if (forward) percent = this.forward.Evaluate(forwardActive.ClampedPercentage(percent));
        else percent = 1f - backward.Evaluate(backwardActive.ClampedPercentage(1f - percent));

        return GTMath.Lerp(state0, state1, percent);
    }

    /// <summary>
    /// Logs each keyframe's index, time, value and tangents, so a hand-tuned curve can be copied
    /// into code.
    /// </summary>
    public void PrintForward()
    {
        int i = 0;
        foreach (Keyframe frame in forward.keys) {
            Debug.Log("kf(" + i + "); t = " + frame.time + "; v = " + frame.value + "; it =" + frame.inTangent + "; ot = " + frame.outTangent);
            i++;
        }
    }

    public void PrintBackward()
    {
        int i = 0;
        foreach (Keyframe frame in backward.keys) {
            Debug.Log("kf(" + i + "); t = " + frame.time + "; v = " + frame.value + "; it =" + frame.inTangent + "; ot = " + frame.outTangent);
            i++;
        }
    }

    // General

    public void SetOutOut()
    {
        // Creates missing curves first, because the ease setters are called on the curve
        // instances. Every preset below repeats this guard.
        if (backward == null) backward = new AnimationCurve();
        if (forward == null) forward = new AnimationCurve();

        forward.setEaseOut();
        backward.setEaseOut();
    }

    public void SetOutOutModerate()
    {
        if (backward == null) backward = new AnimationCurve();
        if (forward == null) forward = new AnimationCurve();

        forward.setEaseOutModerate();
        backward.setEaseOutModerate();
    }

    public void SetOutOutStrong()
    {
        if (backward == null) backward = new AnimationCurve();
        if (forward == null) forward = new AnimationCurve();

        forward.setEaseOutStrong();
        backward.setEaseOutStrong();
    }

    public void SetOutOutBouncy()
    {
        if (backward == null) backward = new AnimationCurve();
        if (forward == null) forward = new AnimationCurve();

        forward.setEaseOutBouncy();
        backward.setEaseOutBouncy();
    }

    public void SetOutOutBouncyStrong()
    {
        if (backward == null) backward = new AnimationCurve();
        if (forward == null) forward = new AnimationCurve();

        forward.setEaseOutStrongBouncy();
        backward.setEaseOutStrongBouncy();
    }


    // In/Out

    public void SetInOut()
    {
        if (backward == null) backward = new AnimationCurve();
        if (forward == null) forward = new AnimationCurve();

        forward.setEaseOut();
        backward.setEaseIn();
    }

    public void SetInOutModerate()
    {
        if (backward == null) backward = new AnimationCurve();
        if (forward == null) forward = new AnimationCurve();

        forward.setEaseOutModerate();
        backward.setEaseInModerate();
    }

    public void SetInOutStrong()
    {
        if (backward == null) backward = new AnimationCurve();
        if (forward == null) forward = new AnimationCurve();

        forward.setEaseOutStrong();
        backward.setEaseInStrong();
    }

    public void SetInOutBouncy()
    {
        if (backward == null) backward = new AnimationCurve();
        if (forward == null) forward = new AnimationCurve();

        forward.setEaseOutBouncy();
        backward.setEaseInBouncy();
    }

    public void SetInOutBouncyStrong()
    {
        if (backward == null) backward = new AnimationCurve();
        if (forward == null) forward = new AnimationCurve();

        forward.setEaseOutStrongBouncy();
        backward.setEaseInStrongBouncy();
    }

    // Switch

    public void SetSwitch()
    {
        if (backward == null) backward = new AnimationCurve();
        if (forward == null) forward = new AnimationCurve();

        forward.setEaseInOut();
        backward.setEaseInOut();
    }

    public void SetSwitchModerate()
    {
        if (backward == null) backward = new AnimationCurve();
        if (forward == null) forward = new AnimationCurve();

        forward.setEaseInOutModerate();
        backward.setEaseInOutModerate();
    }

    public void SetSwitchStrong()
    {
        if (backward == null) backward = new AnimationCurve();
        if (forward == null) forward = new AnimationCurve();

        forward.setEaseInOutStrong();
        backward.setEaseInOutStrong();
    }

    public void SetSwitchBouncy()
    {
        if (backward == null) backward = new AnimationCurve();
        if (forward == null) forward = new AnimationCurve();

        forward.setEaseInOutBouncy();
        backward.setEaseInOutBouncy();
    }

    public void SetSwitchBouncyStrong()
    {
        if (backward == null) backward = new AnimationCurve();
        if (forward == null) forward = new AnimationCurve();

        forward.setEaseInOutStrongBouncy();
        backward.setEaseInOutStrongBouncy();
    }

}

/// <summary>
/// Keeps `time` as the elapsed time of the current transition. It is rebuilt from `state` whenever
/// a transition starts, so a reversed transition continues from its current pose rather than
/// jumping.
/// </summary>
public class SwitchScript : MonoBehaviour
{
    /// <summary>
    /// When set, the public transition calls also start the same transition on every SwitchScript
    /// below this object, inactive ones included.
    /// </summary>
    public bool propagateToChildren;

    /// <summary>
    /// 0 means fully at dummy 0 and 1 fully at dummy 1. Values in between are set only by `Update`.
    /// </summary>
    [Range(0f, 1f)]
    float state;

    /// <summary>
    /// Only 0 or 1 are ever assigned. `Update` compares it with the float `state` to decide whether
    /// a transition is running.
    /// </summary>
    [Range(0f, 1f)]
    int target;

    /// <summary>
    /// 0 makes transitions finish within the next `Update` call.
    /// </summary>
    [Unit("Seconds")]
    public float duration;

    [Header("Dummy 0")]
    public GameObject dummyState0;
    [Header("Dummy 1")]
    public GameObject dummyState1;

    [Header("Transition")]
    public SwitchTransitionSettings positionTransition;
    public SwitchTransitionSettings rotationTransition;
    public SwitchTransitionSettings scaleTransition;

    /// <summary>
    /// Start events fire when a transition is requested. End events fire once, in the frame `state`
    /// reaches 0 or 1.
    /// </summary>
    [Header("Events")]
    public TransitionEvents events;

    /// <summary>
    /// Combines strong or bouncy position and scale curves with moderate rotation, and sets the
    /// activity flags for the chosen style.
    /// </summary>
    [Header("General Presets")]
    [Buttons("In/Out", "SetRecommendedInOut", "Out/out", "SetRecommendedOutOut", "Switch", "SetRecommendedSwitch")]
    public Nothing recommended;
    [Buttons("In/Out", "SetRecommendedInOutBouncy", "Out/out", "SetRecommendedOutOutBouncy", "Switch", "SetRecommendedSwitchBouncy")]
    public Nothing bouncyRecommended;

    /// <summary>
    /// When false, the object is deactivated after reaching that end state. A new transition
    /// reactivates it.
    /// </summary>
    public bool activeState0 = true;
    public bool activeState1 = true;

    [Header("Testing")]
    [Buttons("Go to 1", "instantForward", "Go to 0", "instantBackward")]
    public Nothing test;


    /// <summary>
    /// Seconds elapsed in the current transition, reset to 0 when an end is reached.
    /// </summary>
    float time;

    /// <summary>
    /// Fills all three channels with the In/out preset in the editor if the position channel has no
    /// forward curve yet.
    /// </summary>
    void OnDrawGizmos()
    {
        if (positionTransition.forward == null) {
            positionTransition.SetInOut();
            rotationTransition.SetInOut();
            scaleTransition.SetInOut();
        }
    }




    public void SetRecommendedInOut()
    {
        positionTransition.SetInOutStrong();
        rotationTransition.SetInOutModerate();
        scaleTransition.SetInOutStrong();

        // In/out styles hide the object at state 0.
        activeState0 = false;
        activeState1 = true;
    }

    public void SetRecommendedOutOut()
    {
        positionTransition.SetOutOutStrong();
        rotationTransition.SetOutOutModerate();
        scaleTransition.SetOutOutStrong();

        activeState0 = true;
        activeState1 = true;
    }

    public void SetRecommendedSwitch()
    {
        positionTransition.SetSwitchStrong();
        rotationTransition.SetSwitchModerate();
        scaleTransition.SetSwitchStrong();

        activeState0 = true;
        activeState1 = true;
    }

    public void SetRecommendedInOutBouncy()
    {
        positionTransition.SetInOutBouncyStrong();
        rotationTransition.SetInOutModerate();
        scaleTransition.SetInOutBouncyStrong();

        activeState0 = false;
        activeState1 = true;
    }

    public void SetRecommendedOutOutBouncy()
    {
        positionTransition.SetOutOutBouncyStrong();
        rotationTransition.SetOutOutModerate();
        scaleTransition.SetOutOutBouncyStrong();

        activeState0 = true;
        activeState1 = true;
    }

    public void SetRecommendedSwitchBouncy()
    {
        positionTransition.SetSwitchBouncyStrong();
        rotationTransition.SetSwitchModerate();
        scaleTransition.SetSwitchBouncyStrong();

        activeState0 = true;
        activeState1 = true;
    }

    /// <summary>
    /// Jumps the transform to dummy 1 without changing `state` or `target`. The next `Update`
    /// reapplies the pose for the current `state`.
    /// </summary>
    public void instantForward()
    {
        SetPosition(1f);
        SetRotation(1f);
        SetScale(1f);
    }

    public void instantBackward()
    {
        SetPosition(0f);
        SetRotation(0f);
        SetScale(0f);
    }




    void transitionForward()
    {
        target = 1;
        // Converts current progress into elapsed time. Example: state 0.4 with duration 2 gives
        // time 0.8, so progress resumes at 0.4.
        time = state * duration;

        // Activation comes first so an object hidden at an end state runs `Update` again.
        gameObject.SetActive(true);

        this.events.onTransitionStart.Invoke();
        this.events.onTransitionForwardStart.Invoke();

        // Runs a step at once, so a zero-duration switch lands on the end pose this call. In that
        // step progress is forced to 1.
        if (duration == 0f) Update();

    }

    void transitionBackward()
    {
        target = 0;
        // Backward progress runs from the other end. Example: state 0.4 with duration 2 gives time
        // 1.2, progress 0.6, and state 1 − 0.6 = 0.4.
        time = (1f - state) * duration;

        gameObject.SetActive(true);

        this.events.onTransitionStart.Invoke();
        this.events.onTransitionBackwardStart.Invoke();

        if (duration == 0f) Update();
    }

    public bool IsForward() => target == 1;

    public bool IsBackward() => target == 0;

    /// <summary>
    /// Chooses direction from the target, not the current state, so calling it mid-transition
    /// reverses it.
    /// </summary>
    public void Switch()
    {
        if (target == 0) TransitionForward();
        else TransitionBackward();
    }

    public void TransitionForward()
    {
        if (propagateToChildren) {
            // The children search also returns this component, hence the `this` check. Children
            // get the lowercase method, so their own propagation flag is not consulted; the search
            // already reaches all descendants.
            foreach (SwitchScript script in GetComponentsInChildren<SwitchScript>(true)) {
                if (script != this) script.transitionForward();
            }
        }


        // This object starts last, after all descendants.
        transitionForward();
    }

    public void TransitionBackward()
    {
        if (propagateToChildren) {
            foreach (SwitchScript script in GetComponentsInChildren<SwitchScript>(true)) {
                if (script != this) script.transitionBackward();
            }
        }

        transitionBackward();
    }

    void SetPosition(float percent)
    {
        // The curve direction follows `target`, so reversing mid-way switches between the forward
        // and backward curves immediately.
        if (positionTransition.enabled) transform.position = positionTransition.Evaluate(dummyState0.transform.position, dummyState1.transform.position, percent, target == 1);
    }

    void SetRotation(float percent)
    {
        if (rotationTransition.enabled) transform.rotation = rotationTransition.Evaluate(dummyState0.transform.rotation, dummyState1.transform.rotation, percent, target == 1);
    }

    void SetScale(float percent)
    {
        if (scaleTransition.enabled) transform.localScale = scaleTransition.Evaluate(dummyState0.transform.localScale, dummyState1.transform.localScale, percent, target == 1);
    }

    /// <summary>
    /// Advances the running transition, then applies the pose every frame, even when idle, so
    /// moving a dummy also moves this object.
    /// </summary>
    void Update()
    {

        // After `state` reaches the target this block is skipped, which keeps the end events to
        // one firing per transition.
        if (state != target) {
            time += Time.deltaTime;

            // Clamping makes `state` land exactly on 0 or 1, which the equality checks below rely
            // on.
            float progress = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;

            if (target == 0) state = 1f - progress;
            else state = progress;

            // End actions run before `SetPosition` and the others below, so a deactivated object
            // still gets its final pose this frame.
            if (state == 0f) {
                if (!activeState0) gameObject.SetActive(false);
                this.events.onTransitionEnd.Invoke();
                this.events.onTransitionBackwardEnd.Invoke();
                time = 0f;
            }

            if (state == 1f) {
                if (!activeState1) gameObject.SetActive(false);
                this.events.onTransitionEnd.Invoke();
                this.events.onTransitionForwardEnd.Invoke();
                time = 0f;
            }
        }

        SetPosition(state);
        SetRotation(state);
        SetScale(state);
    }

    /// <summary>
    /// Inspector-visible event lists. `Invoke` calls each listener added in the inspector or from
    /// code.
    /// </summary>
    [Serializable]
    public class TransitionEvents
    {
        [Header("General")]
        public UnityEvent onTransitionStart;
        public UnityEvent onTransitionEnd;

        [Header("Forward")]
        public UnityEvent onTransitionForwardStart;
        public UnityEvent onTransitionForwardEnd;

        [Header("Backward")]
        public UnityEvent onTransitionBackwardStart;
        public UnityEvent onTransitionBackwardEnd;
    }
}
