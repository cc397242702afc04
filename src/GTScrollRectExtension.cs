/*
 * Drives a sibling ScrollRect in two ways: on each enable it jumps to the chosen edges, and on
 * request it eases to a normalized position over time along an animation curve, run as a
 * coroutine. Awake caches the ScrollRect that every other method uses, so they rely on it having
 * run.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class GTScrollRectExtension : MonoBehaviour
{
    [Header("On Enable Behaviour")]
    public bool scrollToTop;
    public bool scrollToBottom;
    public bool scrollToLeft;
    public bool scrollToRight;

    [Header("Smooth scroll")]
    public AnimationCurve curve;
    
    private ScrollRect _scrollRect;

    private void Awake()
    {
        _scrollRect = GetComponent<ScrollRect>();
    }

    private void OnEnable()
    {
        // Checks run in order, so with top and bottom both set bottom wins, and right beats left;
        // normalized 1 is top or right, 0 is bottom or left.
        if (scrollToTop)
        {
            _scrollRect.verticalNormalizedPosition = 1f;
        }
        
        if (scrollToBottom)
        {
            _scrollRect.verticalNormalizedPosition = 0f;
        }

        if (scrollToLeft)
        {
            _scrollRect.horizontalNormalizedPosition = 0f;
        }
        
        if (scrollToRight)
        {
            _scrollRect.horizontalNormalizedPosition = 1f;
        }
    }

    private void Update()
    {

    }

    public void SetHorizontalTarget(float target, float time)
    {
        // Each call starts a new coroutine without stopping earlier ones, so overlapping scrolls
        // each write the position every frame.
        StartCoroutine(ScrollHorizontally(target, time, curve));
    }
    
    public void SetHorizontalTarget(float target, float time, AnimationCurve curve)
    {
        StartCoroutine(ScrollHorizontally(target, time, curve));
    }

    private IEnumerator ScrollHorizontally(float target, float totalTime, AnimationCurve curve)
    {
        float startTime = Time.time;
        float endTime = startTime + totalTime;
        float startPos = _scrollRect.horizontalNormalizedPosition;
        // A zero or negative time skips the loop and goes straight to the target, so nothing divides
        // by zero.
        while (Time.time < endTime)
        {
            // Elapsed over total time gives the fraction: 0.25 s into a 1 s scroll samples the
            // curve at 0.25, and a value of 0.5 there puts the position halfway.
            float lerp = curve.Evaluate((Time.time - startTime) / totalTime);
            _scrollRect.horizontalNormalizedPosition = Mathf.Lerp(startPos, target, lerp);
            yield return null;
        }
        // The last frame's fraction stays below 1, so this snap lands exactly on the target.
        _scrollRect.horizontalNormalizedPosition = target;
    }
    
    public void SetVerticalTarget(float target, float time)
    {
        StartCoroutine(ScrollVertically(target, time, curve));
    }
    
    public void SetVerticalTarget(float target, float time, AnimationCurve curve)
    {
        StartCoroutine(ScrollVertically(target, time, curve));
    }

    private IEnumerator ScrollVertically(float target, float totalTime, AnimationCurve curve)
    {
        float startTime = Time.time;
        float endTime = startTime + totalTime;
        float startPos = _scrollRect.verticalNormalizedPosition;
        // Same timing as the horizontal scroll, applied to the vertical axis.
        while (Time.time < endTime)
        {
            float lerp = curve.Evaluate((Time.time - startTime) / totalTime);
            _scrollRect.verticalNormalizedPosition = Mathf.Lerp(startPos, target, lerp);
            yield return null;
        }
        _scrollRect.verticalNormalizedPosition = target;
    }

    public ScrollRect GetScrollRect()
    {
        return _scrollRect;
    }
}
