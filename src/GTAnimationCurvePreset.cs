using UnityEngine;

/// <summary>
/// A shared animation curve; GTAnimateBase copies it into its own curve when one is set.
/// </summary>
[CreateAssetMenu(fileName = "Animation Curve Preset", menuName = "Animation/New Animation Curve Preset", order = 1)]
public class GTAnimationCurvePreset : ScriptableObject {
	public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);
}
