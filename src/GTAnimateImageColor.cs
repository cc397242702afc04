/*
 * Animates the full color of an Image, interpolating every channel including alpha. An Image
 * assigned in the inspector is kept; only a missing one is looked up on this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class GTAnimateImageColor : GTAnimateBase<Color> {
	public Image component;

	protected override void GatherTargetComponents() {
		if(this.component == null)
			component = GetComponent<Image>();
	}

	protected override void ApplyValue(Color value) {
		component.color = value;
	}

	protected override Color ReadValue() {
		return component.color;
	}

	protected override Color LerpValue(Color startValue, Color endValue, float percent) {
		return startValue + (endValue - startValue) * percent;
	}
}
