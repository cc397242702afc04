/*
 * Eases local position from positionStart to positionEnd along a curve sampled at seconds since
 * enabling times speed. OnEnable calls Update so the start pose applies at once.
 */
using UnityEngine;
using NaughtyAttributes;

public class Interpolator : MonoBehaviour 
{ 
	public AnimationCurve positionCurve;
	public Vector3 positionStart;
	public Vector3 positionEnd;

	public float speed = 1;

	private float startTime;
	
	void OnEnable()
	{
		startTime = Time.time;
		Update();
	}

	void Update()
	{
		float percent = positionCurve.Evaluate( (Time.time - startTime) * speed);
		transform.localPosition = positionStart * (1-percent) + positionEnd * percent;
	}
}
