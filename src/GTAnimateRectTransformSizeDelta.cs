/*
 * Animates a RectTransform's sizeDelta, its size relative to the anchor rectangle, as a Vector2.
 */
using UnityEngine;


[RequireComponent(typeof(RectTransform))]
public class GTAnimateRectTransformSizeDelta : GTAnimateBase<Vector2>
{
	protected override void GatherTargetComponents() {
		// Nothing specific to gather.
	}

	protected override void ApplyValue(Vector2 value) {
		((RectTransform)transform).sizeDelta = value;
    }
	protected override Vector2 ReadValue() {
		return ((RectTransform)transform).sizeDelta;
	}
	/// <summary>
	/// Interpolates each axis linearly; percent 0.5 between (100,0) and (200,50) gives (150,25).
	/// </summary>
	protected override Vector2 LerpValue(Vector2 startValue, Vector2 endValue, float percent) {
		return startValue + (endValue - startValue) * percent;
	}
}
