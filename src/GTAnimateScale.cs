/*
 * Animates the object's local scale through GTAnimateBase<Vector3>'s read, write and interpolate
 * hooks.
 */
using UnityEngine;

public class GTAnimateScale : GTAnimateBase<Vector3>
{
	protected override void GatherTargetComponents() {
		// Nothing specific to gather.
	}

	protected override void ApplyValue(Vector3 value) {
		transform.localScale = value;
	}
	protected override Vector3 ReadValue() {
		return transform.localScale;
	}
	/// <summary>
	/// Linear and unclamped; from (1,1,1) to (2,2,2) at 0.5 gives (1.5,1.5,1.5).
	/// </summary>
	protected override Vector3 LerpValue(Vector3 startValue, Vector3 endValue, float percent) {
		return startValue + (endValue - startValue) * percent;
	}
}
