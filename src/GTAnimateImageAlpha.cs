/*
 * Animates only the alpha of this object's Image color; ApplyValue copies the current color first,
 * so red, green and blue stay as they are.
 */
using UnityEngine;
using UnityEngine.UI;

public class GTAnimateImageAlpha : GTAnimateBase<float> {
	Image component;

	protected override void GatherTargetComponents() {
		component = GetComponent<Image>();
	}

	protected override void ApplyValue(float value) {
		Color color = component.color;
		color.a = value;
		component.color = color;
	}

	protected override float ReadValue() {
		return component.color.a;
	}

	protected override float LerpValue(float startValue, float endValue, float percent) {
		return startValue + (endValue - startValue) * percent;
	}
}
