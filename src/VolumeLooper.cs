/*
 * Sets the AudioSource volume each frame from a curve between volumeStart and volumeEnd, scaled by
 * modifier. For example, 0 to 1 at curve value 0.5 with modifier 0.8 gives 0.4.
 */
using UnityEngine;
using NaughtyAttributes;

public class VolumeLooper : BaseLooper
{
	[Header("Volume")]
	public float modifier = 1;
	public float volumeStart;
	public float volumeEnd;
	public AnimationCurve volumeCurve;

	[Header("Reference")]
	public AudioSource audioSource;

	public override void OnUpdate(float time)
	{
		audioSource.volume = modifier * (volumeStart + (volumeEnd - volumeStart) * volumeCurve.Evaluate(time));
	}

	public override void OnStart (){}

	public override void OnEnd (){}
}
