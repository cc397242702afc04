/*
 * Animates the margin vector of the TMP_Text on this object, which is itself a Vector4, so it is
 * used as is.
 */
using UnityEngine;
using TMPro;

public class GTAnimateTMPMargins : GTAnimateBase<Vector4>
{
	TMP_Text component;

	/// <summary>
	/// The component is looked up once here, and ApplyValue and ReadValue use that cached
	/// reference.
	/// </summary>
	protected override void GatherTargetComponents() {
		component = GetComponent<TMP_Text>();
	}

	protected override void ApplyValue(Vector4 value) {
		component.margin = value;
	}
	protected override Vector4 ReadValue() {
		return component.margin;
	}
	protected override Vector4 LerpValue(Vector4 startValue, Vector4 endValue, float percent) {
		return startValue + (endValue - startValue) * percent;
	}
}
