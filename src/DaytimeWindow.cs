/*
 * Moves and resizes a panel to follow one of three target rects, switched by the morning, midday
 * and evening events. The panel stays hidden until the execution phase starts, when it snaps to
 * the current target and becomes visible. Each LateUpdate eases alpha toward shown or hidden and,
 * while shown, eases size and position toward the current target, so a day-part change makes it
 * slide to the new spot.
 */
using UnityEngine;
/// <summary>
/// Manages daytime window that moves in between morning, afternoon, and evening positions.
/// </summary>
public class DaytimeWindow : GTSingletonBehaviour<DaytimeWindow>
{
    #region Parameters
    [Header("Settings")]
    public float moveSpeed = 5;

    public float resizeSpeed = 4.5f;
    public float fadeSpeed = 5;

    [Header("References")]
    public RectTransform morningTarget;

    public RectTransform middayTarget;
    public RectTransform eveningTarget;
    public CanvasGroup canvasGroup;

    #endregion
    
    private bool _showWindow;
    private RectTransform _rectTransform;
    private RectTransform _currentTarget;

    protected override void OnSingletonInitialize()
    {
        _rectTransform = (RectTransform)transform;
        GameEvents.I.onMiddayStarted += OnMiddayStarted;
        GameEvents.I.onMorningStarted += OnMorningStarted;
        GameEvents.I.onEveningStarted += OnEveningStarted;
        // Snapping here makes the window appear already in place instead of easing in from its
        // previous rect.
        GameEvents.I.onExecutionPhaseStarted += () =>
        {
            _rectTransform.sizeDelta = _currentTarget.rect.size;
            _rectTransform.position = _currentTarget.position;
            _showWindow = true;
        };
    }

    private void OnEnable()
    {
        _showWindow = false;
        canvasGroup.alpha = 0;
    }

    private void LateUpdate()
    {
        // Each frame closes a fraction of the remaining gap, set by GTTime.safeDelta, so hiding
        // fades out over time.
        canvasGroup.alpha += ((_showWindow ? 1.0f : 0.0f) - canvasGroup.alpha) * GTTime.safeDelta(fadeSpeed);
        if (!_showWindow)
        {
            return;
        }
        _rectTransform.sizeDelta += (_currentTarget.rect.size - _rectTransform.sizeDelta) * GTTime.safeDelta(resizeSpeed);
        _rectTransform.position += (_currentTarget.position - _rectTransform.position) * GTTime.safeDelta(moveSpeed);
    }

    private void OnEveningStarted(Date date)
    {
        _currentTarget = eveningTarget;
    }

    private void OnMorningStarted(Date date)
    {
        _currentTarget = morningTarget;
    }

    private void OnMiddayStarted(Date date)
    {
        _currentTarget = middayTarget;
    }
}
