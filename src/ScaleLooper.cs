/*
 * Animates local scale between two stored values on each BaseLooper cycle; Write and Load copy
 * between those and the transform.
 */
using UnityEngine;
using NaughtyAttributes;

public class ScaleLooper : BaseLooper 
{
	[Header("Scale")]
	public Vector3 scaleStart;
	public Vector3 scaleEnd;
	public AnimationCurve scaleCurve;

	[Buttons("Write Start", "WriteStart", "Write End", "WriteEnd")]
	public Nothing scaleSetBtns;

	[Buttons("Load Start", "LoadStart", "Load End", "LoadEnd")]
	public Nothing scaleGetBtns;
	
	public void WriteStart(){scaleStart = transform.localScale;}
	public void WriteEnd(){scaleEnd = transform.localScale;}
	public void LoadStart(){transform.localScale = scaleStart;}
	public void LoadEnd(){transform.localScale = scaleEnd;}

	public override void OnUpdate(float time)
	{
		// Example: scale 1 to 2 with curve value 0.25 gives 1.25 on each axis.
		transform.localScale = scaleStart + (scaleEnd - scaleStart) * scaleCurve.Evaluate(time);
	}

	public override void OnStart (){}
	
	public override void OnEnd (){}
}
