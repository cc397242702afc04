/*
 * Slides the object's local position between two points along a curve, with separate forward (pop)
 * and reverse (unpop) settings. DoPop and DoUnpop cancel any running coroutine and start one that
 * waits a delay staggered by sibling index, optionally counted from the last child. It then steps
 * SetPopping or SetUnpopping each frame. Inspector methods copy positions between the transform
 * and the settings, mirror one direction into the other, or swap them.
 */
using UnityEngine;
using System.Collections;
using NaughtyAttributes;
using UnityEngine.Events;

public class MovementPopper2 : BasePopper
{
	[Header("Forward Settings")]
	public AnimationCurve fwCurve;
	public float fwDelay;
	public float fwChildDelay;
	public bool fwInvertChildDelay;
	public Vector3 fwStart;
	public Vector3 fwEnd;
	public float fwDuration;
	public bool onAwake;
	public bool onEnable;
	public bool skipFirst;

	[Buttons("Copy to Start", "FWCopy2Start", "Copy to End", "FWCopy2End")]
	public Nothing fwButtonsCopy;

	[Buttons("Load Start", "FWLoadStart", "Load End", "FWLoadEnd")]
	public Nothing fwButtonsLoad;

	[Buttons("Mirror from Reverse", "MirrorFromReverse")]
	public Nothing fwButtonsMirror;

	[Header("Reverse Settings")]
	public AnimationCurve rvCurve;
	public float rvDelay;
	public float rvChildDelay;
	public bool rvInvertChildDelay;
	public Vector3 rvStart;
	public Vector3 rvEnd;
	public float rvDuration;

	[Buttons("Copy to Start", "RVCopy2Start", "Copy to End", "RVCopy2End")]
	public Nothing rvButtonsCopy;

	[Buttons("Load Start", "RVLoadStart", "Load End", "RVLoadEnd")]
	public Nothing rvButtonsLoad;

	[Buttons("Mirror from Forward", "MirrorFromForward")]
	public Nothing rvButtonsMirror;

	[Space(20)]
	[Buttons("Swap forward with backward", "Swap")]
	public Nothing swapButton;

	[Header("State")]
	[ReadOnly]
	public float time;

	//
	// Buttons
	//

	public void FWCopy2Start() { fwStart = transform.localPosition; }

	/// <summary>
	/// The Copy methods record the current local position into a setting; the Load methods below
	/// write a setting back to the transform.
	/// </summary>
	public void FWCopy2End() { fwEnd = transform.localPosition; }


	public void RVCopy2Start() { rvStart = transform.localPosition; }

	public void RVCopy2End() { rvEnd = transform.localPosition; }

	public void FWLoadStart() { transform.localPosition = fwStart; }

	public void FWLoadEnd() { transform.localPosition = fwEnd; }

	public void RVLoadStart() { transform.localPosition = rvStart; }

	public void RVLoadEnd() { transform.localPosition = rvEnd; }

	/// <summary>
	/// Forward becomes the reverse path run backward: it starts where reverse ends and ends where
	/// reverse starts.
	/// </summary>
	public void MirrorFromReverse()
	{
		fwEnd = rvStart;
		fwStart = rvEnd;
	}

	public void MirrorFromForward()
	{
		rvEnd = fwStart;
		rvStart = fwEnd;
	}

	/// <summary>
	/// Exchanges every forward setting with its reverse counterpart; onAwake, onEnable and
	/// skipFirst stay as they are.
	/// </summary>
	public void Swap()
	{
		AnimationCurve _curve = rvCurve;
		float _delay = rvDelay;
		float _childDelay = rvChildDelay;
		bool _invertChildDelay = rvInvertChildDelay;
		Vector3 _start = rvStart;
		Vector3 _end = rvEnd;
		float _duration = rvDuration;

		rvCurve = fwCurve;
		rvDelay = fwDelay;
		rvChildDelay = fwChildDelay;
		rvInvertChildDelay = fwInvertChildDelay;
		rvStart = fwStart;
		rvEnd = fwEnd;
		rvDuration = fwDuration;

		fwCurve = _curve;
		fwDelay = _delay;
		fwChildDelay = _childDelay;
		fwInvertChildDelay = _invertChildDelay;
		fwStart = _start;
		fwEnd = _end;
		fwDuration = _duration;
	}

	void Awake()
	{
		// Awake consumes skipFirst only when onAwake is set; with skipFirst, onAwake and onEnable
		// all set, the first OnEnable still pops.
		if(skipFirst && onAwake)
		{
			if(debug)
			{
				Debug.Log("MovementPopper2.Awake(); Skipping first");
			}
			skipFirst = false;
		}
		else if(onAwake)
		{
			if(debug)
			{
				Debug.Log("MovementPopper2.Awake(); On Awake!");
			}
			DoPop();
		}
	}

	void OnEnable()
	{
		if(skipFirst)
		{
			if(debug)
			{
				Debug.Log("MovementPopper2.OnEnable(); Skipping first");
			}
			skipFirst = false;
		}
		else if(onEnable)
		{
			if(debug)
			{
				Debug.Log("MovementPopper2.OnEnable(); On Enable!");
			}
			DoPop();
		}
	}
	
	
	public override void DoPop()
	{
		if(debug)
		{
			Debug.Log("MovementPopper2.DoPop()");
		}
		StopAllCoroutines();
		StartCoroutine(popSequence());
	}

	public override void DoUnpop()
	{
		if(debug)
		{
			Debug.Log("MovementPopper2.DoUnpop()");
		}
		StopAllCoroutines();

		StartCoroutine(unpopSequence());
	}

	public override void SetPopping(float percent)
	{
		if(debug)
		{
			Debug.Log("MovementPopper2.SetPopping(" + percent + ")");
		}

		if(debug)
		{
			Debug.Log("    fwCurve.Evaluate(percent) = "+fwCurve.Evaluate(percent));
		}

		Vector3 position = fwStart.Lerp(fwEnd, fwCurve.Evaluate(percent));
		if(debug)
		{
			Debug.Log("    fwStart.lerp(fwEnd, fwCurve.Evaluate(modifiedPercent)) = " + position);
		}

		transform.localPosition = position;
	}

	public override void SetUnpopping(float percent)
	{
		if(debug)
		{
			Debug.Log("MovementPopper2.SetUnpopping(" + percent + ")");
		}

		transform.localPosition = rvStart.Lerp(rvEnd, rvCurve.Evaluate(percent));
	}


	private IEnumerator popSequence()
	{ 
		if(debug)
		{
			Debug.Log("MovementPopper2.popSequence(); Start. Setting popping to initial " + 0);
		}
		// Placing the object at the forward start before the delay keeps it there while waiting.
		SetPopping(0);

		float startDelayTime = fwDelay;
		if (fwInvertChildDelay)
		{
			// Inverted delays count from the last child: with five siblings, index 1 waits fwDelay
			// plus 3 times fwChildDelay. An object without a parent gets no extra delay.
			startDelayTime += (transform.parent != null ? transform.parent.childCount - 1 - transform.GetSiblingIndex() : 0) * fwChildDelay;
		}
		else
		{
			startDelayTime += transform.GetSiblingIndex() * fwChildDelay;
		}

		yield return new WaitForSeconds(startDelayTime);

		if(debug)
		{
			Debug.Log("MovementPopper2.popSequence(); After start delay");
		}

		time = 0;
		// The final pass can give a percent above 1; for example, 0.5 seconds in 0.2-second frames
		// ends at 1.2.
		while(time <= fwDuration)
		{
			time += Time.deltaTime;
			if(debug)
			{
				Debug.Log("MovementPopper2.popSequence(); In loop, setting time: "+time);
			}
			
			SetPopping(time/fwDuration);
			
			yield return null;
		}
	}
	
	private IEnumerator unpopSequence()
	{ 
		if(debug)
		{
			Debug.Log("MovementPopper2.unpopSequence(); Start. NOT setting unpopping to initial " + 0);
		}
		
		// Unlike the pop, no starting position is applied, so the object stays where it is during
		// the delay.
		float startDelayTime = rvDelay;
		if (rvInvertChildDelay)
		{
			startDelayTime += (transform.parent != null ? transform.parent.childCount - 1 - transform.GetSiblingIndex() : 0) * rvChildDelay;
		}
		else
		{
			startDelayTime += transform.GetSiblingIndex() * rvChildDelay;
		}
		
		yield return new WaitForSeconds(startDelayTime);
		
		if(debug)
		{
			Debug.Log("MovementPopper2.unpopSequence(); After start delay");
		}
		
		// Time counts down from rvDuration so the percent rises from 0; with rvDuration 2 and time
		// 0.5 it is 0.75.
		time = rvDuration;
		while(time >= 0)
		{
			time -= Time.deltaTime;
			if(debug)
			{
				Debug.Log("MovementPopper2.unpopSequence(); In loop, setting time: "+time);
			}
			
			SetUnpopping((rvDuration-time) / rvDuration);
			
			yield return null;
		}
	}
}
