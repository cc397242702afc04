/*
 * Animates local position between two stored points on each BaseLooper cycle; the Write and Load
 * methods copy between those points and the transform.
 */
using UnityEngine;
using NaughtyAttributes;

public class PositionLooper : BaseLooper
{
	[Header("Position")]
	public Vector3 positionStart;
	public Vector3 positionEnd;
	public AnimationCurve movementCurve;

	[Buttons("Write Start", "WriteStart", "Write End", "WriteEnd")]
	public Nothing positionSetBtns;

	[Buttons("Load Start", "LoadStart", "Load End", "LoadEnd")]
	public Nothing positionGetBtns;

	public void WriteStart(){positionStart = transform.localPosition;}
	public void WriteEnd(){positionEnd = transform.localPosition;}
	public void LoadStart(){transform.localPosition = positionStart;}
	public void LoadEnd(){transform.localPosition = positionEnd;}

	public override void OnUpdate(float time)
	{
		// Example: start (0,0,0), end (2,0,0) and curve value 0.5 give (1,0,0); curve values
		// outside 0 to 1 move past the ends.
		transform.localPosition = positionStart + (positionEnd - positionStart) * movementCurve.Evaluate(time);
	}

	public override void OnStart (){}

	public override void OnEnd (){}
}
