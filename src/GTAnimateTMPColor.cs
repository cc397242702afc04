/*
 * Animates the color of the TMP_Text found on this object, found once in GatherTargetComponents.
 */
using UnityEngine;
using TMPro;

public class GTAnimateTMPColor : GTAnimateBase<Color>
{
	TMP_Text component;

	protected override void GatherTargetComponents() {
		component = GetComponent<TMP_Text>();
	}

	protected override void ApplyValue(Color value) {
		component.color = value;
	}
	protected override Color ReadValue() {
		return component.color;
	}
	/// <summary>
	/// Unity's Color arithmetic works per channel, alpha included, so fades blend transparency too.
	/// </summary>
	protected override Color LerpValue(Color startValue, Color endValue, float percent) {
		return startValue + (endValue - startValue) * percent;
	}
}
