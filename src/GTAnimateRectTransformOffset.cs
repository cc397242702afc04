/*
 * Animates a RectTransform's offsets, packing offsetMin into x,y and offsetMax into z,w of one
 * Vector4.
 */
using UnityEngine;




[RequireComponent(typeof(RectTransform))]
public class GTAnimateRectTransformOffset : GTAnimateBase<Vector4>
{
	protected override void GatherTargetComponents() {
		// Nothing specific to gather.
	}

	/// <summary>
	/// The cast relies on RequireComponent keeping a RectTransform on this object.
	/// </summary>
	protected override void ApplyValue(Vector4 value) {
		((RectTransform)transform).offsetMin = new Vector2(value.x, value.y);
		((RectTransform)transform).offsetMax = new Vector2(value.z, value.w);
    }
	protected override Vector4 ReadValue() {
		return new Vector4(((RectTransform)transform).offsetMin.x, ((RectTransform)transform).offsetMin.y, ((RectTransform)transform).offsetMax.x, ((RectTransform)transform).offsetMax.y);
	}
	/// <summary>
	/// All four offsets are interpolated independently and without clamping percent.
	/// </summary>
	protected override Vector4 LerpValue(Vector4 startValue, Vector4 endValue, float percent) {
		return startValue + (endValue - startValue) * percent;
	}
}
