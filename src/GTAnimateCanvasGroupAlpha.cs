/*
 * Animates the alpha of this object's CanvasGroup, interpolating the two floats linearly at the
 * percent the base class has already passed through its curve.
 */
using UnityEngine;
using UnityEngine.UI;

public class GTAnimateCanvasGroupAlpha : GTAnimateBase<float> {
	CanvasGroup component;

	protected override void GatherTargetComponents() {
		component = GetComponent<CanvasGroup>();
	}

	protected override void ApplyValue(float value) {
		component.alpha = value;
	}

	protected override float ReadValue() {
		return component.alpha;
	}

	protected override float LerpValue(float startValue, float endValue, float percent) {
		return startValue + (endValue - startValue) * percent;
	}
}
