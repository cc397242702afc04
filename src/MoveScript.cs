/*
 * Moves, turns and scales this object toward a target Transform over duration seconds. Move
 * snapshots both transforms, and Update advances a clamped percent and hands it to each enabled
 * TransitionSettings channel. onTransitionEnd fires on arrival. With follow set, the goal is
 * re-read from the target every frame, both during the move and after it.
 */
using UnityEngine;
using System;
using NaughtyAttributes;
using UnityEngine.Events;

public class MoveScript : MonoBehaviour 
{
	public Transform target;

	[Unit("Seconds")]
	public float duration;
	public bool follow;

	[Header("Transition settings")]
	public TransitionSettings position;
	public TransitionSettings rotation;
	public TransitionSettings scale;

	[Header("Events")]
	public UnityEvent onTransitionStart;
	public UnityEvent onTransitionEnd;

	[Header("General Presets")]
	[Buttons("In", "SetRecommendedIn", "Out", "SetRecommendedOut", "In & Out", "SetRecommendedInOut")]
	public Nothing recommended;
	[Buttons("In", "SetRecommendedIBouncy", "Out", "SetRecommendedOutBouncy", "In & Out", "SetRecommendedInOutBouncy")]
	public Nothing bouncyRecommended;

	[Buttons("Move to target", "Move")]
	public Nothing moveTo;


	public void SetRecommendedIn()
	{
		position.SetInStrong();
		rotation.SetInModerate();
		scale.SetInStrong();
	}

	public void SetRecommendedOut()
	{
		position.SetOutStrong();
		rotation.SetOutModerate();
		scale.SetOutStrong();
	}
	public void SetRecommendedInOut()
	{
		position.SetInOutStrong();
		rotation.SetInOutModerate();
		scale.SetInOutStrong();
	}


	public void SetRecommendedIBouncy()
	{
		position.SetInBouncyStrong();
		rotation.SetInModerate();
		scale.SetInBouncyStrong();
	}

	public void SetRecommendedOutBouncy()
	{
		position.SetOutBouncyStrong();
		rotation.SetOutModerate();
		scale.SetOutBouncyStrong();
	}
	
	public void SetRecommendedInOutBouncy()
	{
		position.SetInOutBouncyStrong();
		rotation.SetInOutModerate();
		scale.SetInOutBouncyStrong();
	}

	private float time;
	private bool moving;

	/// <summary>
	/// Holds world position and rotation but local scale, matching what SetPosition, SetRotation
	/// and SetScale write back.
	/// </summary>
	[Serializable]
	public struct TransformObject
	{
		[ReadOnly]
		public Vector3 position;
		[ReadOnly]
		public Quaternion rotation;
		[ReadOnly]
		public Vector3 scale;

		public static TransformObject Extract(Transform t)
		{
			return new TransformObject()
			{
				position = t.position,
				rotation = t.rotation,
				scale = t.localScale
			};
		}
		public void Update(Transform t)
		{
			position = t.position;
			rotation = t.rotation;
			scale = t.localScale;
		}
	}
	private TransformObject from, to;

	/// <summary>
	/// Each call restarts from the current pose, so calling it mid-move begins a new transition
	/// from wherever the object is.
	/// </summary>
	public void Move()
	{
		if(target == null)
		{
			return;
		}

		from = TransformObject.Extract(transform);
		to = TransformObject.Extract(target);

		time = 0;
		moving = true;

		onTransitionStart.Invoke();
	}

	public void SetAndMoveToTarget(Transform target)
	{
		this.target = target;
		Move();
	}
	

	private void SetPosition(float percent)
	{
		if(position.enabled)
		{
			transform.position = position.Evaluate(from.position, to.position, percent);
		}
	}
	private void SetRotation(float percent)
	{
		if(rotation.enabled)
		{
			transform.rotation = rotation.Evaluate(from.rotation, to.rotation, percent);
		}
	}
	private void SetScale(float percent)
	{
		if(scale.enabled)
		{
			transform.localScale = scale.Evaluate(from.scale, to.scale, percent);
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// Without a target nothing updates, including a move already under way.
		if(target == null)
		{
			return;
		}
		if (moving)
		{
			time += Time.deltaTime;
			// Clamping makes percent exactly 1 on the final frame, which the equality check below
			// relies on; with duration 0, any positive time gives 1 and the move ends at once.
			float percent = Mathf.Clamp01(time / duration);

			if(follow)
			{
				to.Update(target);
			}

			SetPosition(percent);
			SetRotation(percent);
			SetScale(percent);

			if(percent == 1f)
			{
				moving = false;
				onTransitionEnd.Invoke();
			}
		}
		else if(follow)
		{
			// After arrival, follow keeps the object snapped to the target's current pose.
			to.Update(target);
			SetPosition(1);
			SetRotation(1);
			SetScale(1);
		}
	}
}
