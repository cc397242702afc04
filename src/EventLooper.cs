/*
 * Raises onStart when play or a new cycle begins and onEnd when looping finishes; the per-frame
 * phase is ignored.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventLooper : BaseLooper
{
	[Header("Event")]
	public UnityEvent onStart;
	public UnityEvent onEnd;

	public override void OnUpdate (float time){}

	public override void OnStart ()
	{
		onStart.Invoke ();
	}

	public override void OnEnd ()
	{
		onEnd.Invoke ();
	}
}
