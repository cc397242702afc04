/*
 * Animates the object's local position by supplying GTAnimateBase<Vector3> with how to read, write
 * and interpolate it.
 */
using UnityEngine;

public class GTAnimatePosition : GTAnimateBase<Vector3>
{
	protected override void GatherTargetComponents() {
		// Nothing specific to gather.
	}

	protected override void ApplyValue(Vector3 value) {
		transform.localPosition = value;
	}
	protected override Vector3 ReadValue() {
		return transform.localPosition;
	}
	/// <summary>
	/// percent is not clamped. For example, from (0,0,0) to (10,0,0) at 0.25 gives (2.5,0,0).
	/// </summary>
	protected override Vector3 LerpValue(Vector3 startValue, Vector3 endValue, float percent) {
		return startValue + (endValue - startValue) * percent;
	}
}
