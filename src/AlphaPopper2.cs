/*
 * Fades the alpha of a UI element or sprite in and out as a popper. DoPop and DoUnpop record the
 * current alpha, stop any running sequence and start a coroutine. That coroutine applies percent 0
 * at once, waits a delay staggered by sibling index, then advances a percent every frame through
 * SetPopping or SetUnpopping. Those two methods map the percent through an AnimationCurve to an
 * alpha between a start value and an end value. SetAlpha writes that alpha to one target. Awake
 * and OnEnable can start the pop themselves, and skipFirst lets one of those triggers pass without
 * popping.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AlphaPopper2 : BasePopper
{
    /// <summary>
    /// Alpha reached at percent 1 while popping.
    /// </summary>
    public float fwEnd = 1;
    public float fwDuration = 0.5f;

    /// <summary>
    /// Alpha used at percent 0 while unpopping, unless rvCurrentAsStart is set.
    /// </summary>
    public float rvStart = 1;
    public float rvDuration = 0.5f;

    /// <summary>
    /// Only the first non-null target, in the order canvas group, image, text, sprite renderer, is
    /// read and written. If all four are null on first use, _initialize looks them up on this
    /// GameObject.
    /// </summary>
    [Header("Reference")]
    public CanvasGroup canvasGroup;
    public Image image;
    public Text text;
    public SpriteRenderer spriteRenderer;
    [Header("Forward Settings")]
    public AnimationCurve fwScaleCurve;
    /// <summary>
    /// When set, popping starts from the alpha captured in DoPop instead of fwStart.
    /// </summary>
    public bool fwCurrentAsStart;
    public float fwDelay;
    /// <summary>
    /// Extra start delay per sibling index. For example, index 3 with 0.1 adds 0.3 seconds, so
    /// siblings fade in one after another.
    /// </summary>
    public float fwChildDelay;
    /// <summary>
    /// Counts the stagger from the last sibling instead of the first, so the last child starts
    /// first.
    /// </summary>
    public bool fwInvertChildDelay;
    public float fwStart;
    /// <summary>
    /// Passed to GTRandom.Symmetrical and added to fwDuration each time a pop starts.
    /// </summary>
    public float fwMutation;
    public bool onAwake;
    public bool onEnable;
    /// <summary>
    /// Cleared by the first Awake or OnEnable that would otherwise act, so that trigger does
    /// nothing.
    /// </summary>
    public bool skipFirst;
    /// <summary>
    /// Activates this GameObject in DoPop before the coroutine starts, because a coroutine cannot
    /// start on an inactive object.
    /// </summary>
    public bool enableMyself;

    [Header("Reverse Settings")]
    public AnimationCurve rvScaleCurve;
    public float rvDelay;
    public float rvChildDelay;
    public bool rvInvertChildDelay;
    public bool rvCurrentAsStart;
    public float rvEnd;
    public float rvMutation;
    /// <summary>
    /// Deactivates this GameObject once the unpop loop has run to its end.
    /// </summary>
    public bool disableMyself;

    /// <summary>
    /// time counts up while popping and down while unpopping; it is shown read-only for inspection.
    /// </summary>
    [Header("State")]
    [ReadOnly] public float time;
    /// <summary>
    /// Guards _initialize so the component lookup runs at most once.
    /// </summary>
    private bool initialized;

    /// <summary>
    /// Alpha captured at the moment DoPop or DoUnpop is called; used as the start when the matching
    /// CurrentAsStart flag is set.
    /// </summary>
    private float onPopStart;
    private float onUnpopStart;

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor, so both curves begin
    /// from the EaseInOut preset.
    /// </summary>
    private void Reset()
    {
        fwScaleCurve = Transition.GetAnimationCurveCopy(Transition.AnimationType.EaseInOut);
        rvScaleCurve = Transition.GetAnimationCurveCopy(Transition.AnimationType.EaseInOut);
    }

    /// <summary>
    /// The lookup runs only when no reference is assigned at all. Assigning any one target in the
    /// inspector therefore stops the others from being found.
    /// </summary>
    private void _initialize()
    {
        if (initialized)
            return;
        initialized = true;

        if (image == null && text == null && canvasGroup == null && spriteRenderer == null)
        {
            image = GetComponent<Image>();
            text = GetComponent<Text>();
            canvasGroup = GetComponent<CanvasGroup>();
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
    }

    private void Awake()
    {
        // Awake runs before OnEnable. When both skipFirst and onAwake are set, Awake consumes the
        // flag here, and OnEnable can then still pop if onEnable is set.
        if (skipFirst && onAwake)
        {
            if (debug) Debug.Log("MovementPopper2.Awake(); Skipping first");
            skipFirst = false;
            return;
        }

        if (onAwake)
        {
            if (debug) Debug.Log("MovementPopper2.Awake(); On Awake!");
            // Calls DoPop directly, so BasePopper's blocker, label and state checks are not
            // applied and state is left unchanged.
            DoPop();
        }
    }

    private void OnEnable()
    {
        if (skipFirst)
        {
            if (debug) Debug.Log("MovementPopper2.OnEnable(); Skipping first");
            skipFirst = false;
            return;
        }

        if (onEnable)
        {
            if (debug) Debug.Log("MovementPopper2.OnEnable(); On Enable!");
            DoPop();
        }
    }

    public override void DoPop()
    {
        if (enableMyself)
        {
            if (debug) Debug.Log("AlphaPopper2.DoPop(); Enabling myself");
            this.gameObject.SetActive(true);
        }

        // Cancels a pop or unpop already in progress, so two sequences never write alpha in the
        // same frame.
        StopAllCoroutines();
        // Captured before popSequence applies percent 0, because that call can change the alpha.
        onPopStart = GetAlpha();
        StartCoroutine(popSequence());
    }
    public override void DoUnpop()
    {
        StopAllCoroutines();

        // Coroutines cannot run on an inactive object, so nothing happens here in that case.
        // BasePopper.Unpop snaps with SetUnpopping(1) instead when the object is inactive.
        if (gameObject.activeInHierarchy)
        {
            if (debug) Debug.Log("AlphaPopper2.DoUnpop(); Do the unpop, becase we are active in hierarchy");
            onUnpopStart = GetAlpha();
            StartCoroutine(unpopSequence());
        }
    }

    public override void SetPopping(float percent)
    {
        if (debug) Debug.Log("AlphaPopper2.SetPopping(" + percent + ")");
        // The curve value at percent is the factor passed to Lerp from start toward fwEnd, and the
        // result becomes the new alpha.
        float start = fwCurrentAsStart ? onPopStart : fwStart;
        if (debug) Debug.Log("    fwScaleCurve.Evaluate(percent) = " + fwScaleCurve.Evaluate(percent));
        if (debug) Debug.Log("    start = " + start);
        if (debug) Debug.Log("    start.lerp(fwEnd, fwScaleCurve.Evaluate(percent)) = " + start.Lerp(fwEnd, fwScaleCurve.Evaluate(percent)));
        SetAlpha(start.Lerp(this.fwEnd, this.fwScaleCurve.Evaluate(percent)));
    }
    public override void SetUnpopping(float percent)
    {
        if (debug) Debug.Log("AlphaPopper2.SetUnpopping(" + percent + ")");
        float start = rvCurrentAsStart ? onUnpopStart : rvStart;
        SetAlpha(start.Lerp(this.rvEnd, this.rvScaleCurve.Evaluate(percent)));
    }

    private void SetAlpha(float a)
    {
        if (debug) Debug.Log("Setting Alpha: " + a + " on Canvas? " + (this.canvasGroup != null) + " on Image? " + (this.image != null) + " on Text? " + (this.text != null) + " on Sprite? " + (this.spriteRenderer != null));
        _initialize();

        // Writes to one target only, by the same priority GetAlpha reads from, even when several
        // targets are assigned.
        if (canvasGroup != null)
            canvasGroup.alpha = a;
        else if (image != null)
            image.color = image.color.seta(a);
        else if (text != null)
            text.color = text.color.seta(a);
        else if (spriteRenderer != null)
            spriteRenderer.color = spriteRenderer.color.seta(a);
    }
    /// <summary>
    /// Returns 0 when no target is assigned or found.
    /// </summary>
    private float GetAlpha()
    {
        _initialize();

        if (canvasGroup != null)
            return canvasGroup.alpha;
        else if (image != null)
            return image.color.a;
        else if (text != null)
            return text.color.a;
        else if (canvasGroup != null)
            return canvasGroup.alpha;
        else if (spriteRenderer != null)
            return spriteRenderer.color.a;

        return 0;
    }

    private IEnumerator popSequence()
    {
        if (debug) Debug.Log("AlphaPopper2.popSequence(); Start. Setting popping to initial " + 0);
        // Percent 0 is applied before the delay, so the element holds its starting alpha during
        // the wait.
        SetPopping(0);

        float d = fwDelay;

        if (fwInvertChildDelay)
            d += (transform.parent != null ? transform.parent.childCount - 1 - transform.GetSiblingIndex() : 0) * fwChildDelay;
        else
            d += transform.GetSiblingIndex() * fwChildDelay;

        yield return new WaitForSeconds(d);

        if (debug) Debug.Log("AlphaPopper2.popSequence(); After start delay");

        // The duration is re-rolled on every pop, so repeated pops can last different lengths of
        // time.
        float duration = fwDuration + GTRandom.Symmetrical(fwMutation);

        time = 0;
        // The loop runs while time <= duration, so the last frame can pass a percent above 1. For
        // example, with duration 0.5, time 0.48 plus a 0.033 frame gives about 1.03.
        while (time <= duration)
        {
            time += Time.deltaTime;
            if (debug) Debug.Log("AlphaPopper2.popSequence(); In loop, setting time: " + time);
            SetPopping(time / duration);
            yield return null;
        }
    }
    private IEnumerator unpopSequence()
    {
        if (debug) Debug.Log("AlphaPopper2.unpopSequence(); Start. Setting unpopping to initial " + 0);
        SetUnpopping(0);

        float d = rvDelay;

        if (rvInvertChildDelay)
            d += (transform.parent != null ? transform.parent.childCount - 1 - transform.GetSiblingIndex() : 0) * rvChildDelay;
        else
            d += transform.GetSiblingIndex() * rvChildDelay;

        yield return new WaitForSeconds(d);

        if (debug) Debug.Log("AlphaPopper2.unpopSequence(); After start delay");

        float duration = rvDuration + GTRandom.Symmetrical(rvMutation);

        // time counts down from duration, so the percent (duration - time) / duration rises from
        // 0. The final frame exceeds 1; for example, duration 0.5 and time -0.02 give 1.04.
        time = duration;
        while (time >= 0)
        {
            time -= Time.deltaTime;
            if (debug) Debug.Log("AlphaPopper2.unpopSequence(); In loop, setting time: " + time);
            SetUnpopping((duration - time) / duration);
            yield return null;
        }

        // Reached only when the loop runs to its end; a StopAllCoroutines before then leaves the
        // object active.
        if (disableMyself)
            gameObject.SetActive(false);
    }
}
