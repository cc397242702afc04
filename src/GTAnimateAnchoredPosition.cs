/*
 * Animates a RectTransform's anchoredPosition as a GTAnimateBase Vector2 value.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(RectTransform))]
public class GTAnimateAnchoredPosition : GTAnimateBase<Vector2>
{
    protected override void GatherTargetComponents() { }
    /// <summary>
    /// RequireComponent guarantees this cast succeeds.
    /// </summary>
    protected override void ApplyValue(Vector2 value) => ((RectTransform)transform).anchoredPosition = value;
    protected override Vector2 ReadValue() => ((RectTransform)transform).anchoredPosition;
    /// <summary>
    /// Linear and unclamped: going from (0,0) to (100,20), a percent of 0.5 gives (50,10).
    /// </summary>
    protected override Vector2 LerpValue(Vector2 startValue, Vector2 endValue, float percent) => startValue + (endValue - startValue) * percent;
}
