/*
 * Animates local Euler angles between two stored rotations on each BaseLooper cycle; Write and
 * Load copy between those and the transform.
 */
using UnityEngine;
using NaughtyAttributes;

public class RotationLooper : BaseLooper
{
	[Header("Rotation")]
	public Vector3 rotationStart;
	public Vector3 rotationEnd;
	public AnimationCurve rotationCurve;

	[Buttons("Write Start", "WriteStart", "Write End", "WriteEnd")]
	public Nothing rotationSetBtns;

	[Buttons("Load Start", "LoadStart", "Load End", "LoadEnd")]
	public Nothing rotationGetBtns;
	
	public void WriteStart(){rotationStart = transform.localEulerAngles;}
	public void WriteEnd(){rotationEnd = transform.localEulerAngles;}
	public void LoadStart(){transform.localEulerAngles = rotationStart;}
	public void LoadEnd(){transform.localEulerAngles = rotationEnd;}

	public override void OnUpdate(float time)
	{
		// Angles blend per axis without wrapping: going from 350 to 10 degrees turns backward and
		// reaches 180 at curve value 0.5, instead of crossing 0.
		transform.localEulerAngles = rotationStart + (rotationEnd - rotationStart) * rotationCurve.Evaluate(time);
	}

	public override void OnStart (){}
	
	public override void OnEnd (){}
}
