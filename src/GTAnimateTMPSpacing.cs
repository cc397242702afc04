/*
 * Animates four TMP_Text spacing values at once, packed into a Vector4 as character, word, line
 * and paragraph spacing.
 */
using UnityEngine;
using TMPro;

public class GTAnimateTMPSpacing : GTAnimateBase<Vector4>
{
	TMP_Text component;

	protected override void GatherTargetComponents() {
		component = GetComponent<TMP_Text>();
	}

	/// <summary>
	/// The packing order here must match ReadValue below, or values would land on the wrong
	/// spacing.
	/// </summary>
	protected override void ApplyValue(Vector4 value) {
		component.characterSpacing = value.x;
		component.wordSpacing      = value.y;
		component.lineSpacing      = value.z;
		component.paragraphSpacing = value.w;
	}
	protected override Vector4 ReadValue() {
		return new Vector4(component.characterSpacing, component.wordSpacing, component.lineSpacing, component.paragraphSpacing);
	}
	protected override Vector4 LerpValue(Vector4 startValue, Vector4 endValue, float percent) {
		return startValue + (endValue - startValue) * percent;
	}
}
