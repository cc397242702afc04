/*
 * Animates a LayoutGroup's four padding sides, packed into a Vector4 as left, top, right and
 * bottom.
 */
using UnityEngine;
using UnityEngine.UI;

public class GTAnimateLayoutPadding : GTAnimateBase<Vector4> {
	LayoutGroup component;

	protected override void GatherTargetComponents() {
		component = GetComponent<LayoutGroup>();
	}

	protected override void ApplyValue(Vector4 value) {
		RectOffset padding = component.padding;
		// Padding is whole numbers, so each side is rounded: 12.4 becomes 12 and 12.6 becomes 13,
		// and slow tweens move in one-pixel steps.
		padding.left = Mathf.RoundToInt(value.x);
		padding.top = Mathf.RoundToInt(value.y);
		padding.right = Mathf.RoundToInt(value.z);
		padding.bottom = Mathf.RoundToInt(value.w);
		component.padding = padding;

		// workaround for LayoutGroups to be redrawn
		component.enabled = false;
		component.enabled = true;
	}

	protected override Vector4 ReadValue() {
		RectOffset padding = component.padding;
		return new Vector4(
			padding.left,
			padding.top,
			padding.right,
			padding.bottom
		);
	}

	protected override Vector4 LerpValue(Vector4 startValue, Vector4 endValue, float percent) {
		return startValue + (endValue - startValue) * percent;
	}
}
