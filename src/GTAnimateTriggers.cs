/*
 * Plays a timed run with no value of its own. After a delay that can grow with sibling index, it
 * advances time to duration and fires each AnimationTriggerEvent once when playback passes its
 * percent. It raises start, stopped and end events along the way. Playback runs as a regular
 * coroutine, or through GTEditorCoroutines when regular ones are unavailable. The request that
 * started a run is held until the run completes, is replaced or the object is disabled, and is
 * then reported as completed or canceled.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GTAnimateTriggers : GTAnimateManaged, IScalableTime, IDelayable, ISiblingDelayable
{
	[Header("Timing")]
	[Unit("s")] public float delay               = 0;
	[Unit("s")] public float duration            = 1;
	[Unit("times")] public int       loop                = 0;
	/// <summary>
	/// Applied in OnEnable by calling RunAnimationCommand directly, which skips the permission
	/// table and ExecuteRequest's State update.
	/// </summary>
	public OnEnableBehaviour onEnableBehaviour   = OnEnableBehaviour.DoNothing; 
	[Space(20)]
	[Unit("s")] public float siblingIndexDelay   = 0;
	            public int   siblingIndexOffset  = 0;

	[Header("Triggers")]
	public List<AnimationTriggerEvent> triggers;
	public SimpleEvent onAnimationStart;
	public SimpleEvent onAnimationEnd;
	public SimpleEvent onAnimationStopped;

	bool animationRunning;
	AnimationRequest activeRequest;

	/// <summary>
	/// Triggers already fired in the current run. It is cleared at the start of each run.
	/// </summary>
	HashSet<AnimationTriggerEvent> triggeredTriggers;

	double previousTime;

	/// <summary>
	/// -1 until an editor coroutine is started.
	/// </summary>
	int lastEditorCoroutineID = -1;

	/// <summary>
	/// Trigger positions are percentages of duration, so scaling keeps them at the same relative
	/// point.
	/// </summary>
	public void ScaleTime(float timeScale) {
		delay    *= timeScale;
		duration *= timeScale;
		siblingIndexDelay *= timeScale;
	}
	public void AddDelay(float delay) {
		this.delay += delay;
	}
	public void AddSiblingIndexDelay(float delay) {
		this.siblingIndexDelay += delay;
	}
	public void AddSiblingIndexOffset(int offset) {
		this.siblingIndexOffset += offset;
	}



	protected override void DoInitializeForNewGameObject() {
		base.DoInitializeForNewGameObject();
		triggeredTriggers = new HashSet<AnimationTriggerEvent>();
	}

	protected override void OnEnable() {
		base.OnEnable();
		if      (onEnableBehaviour == OnEnableBehaviour.Play         ) { RunAnimationCommand(AnimationCommand.PlayAnimation); }
		else if (onEnableBehaviour == OnEnableBehaviour.PauseAtStart ) { RunAnimationCommand(AnimationCommand.PauseAnimationAtStart); }
		else if (onEnableBehaviour == OnEnableBehaviour.PauseAtEnd   ) { RunAnimationCommand(AnimationCommand.PauseAnimationAtEnd); }
	}

	protected override void OnDisable() {
		base.OnDisable();
		activeRequest?._OnRequestCanceledForAnimator();
		activeRequest = null;
	}


	/// <summary>
	/// Any running playback is canceled first, so each command starts with no run in progress. The
	/// pause commands move nothing and complete their request immediately.
	/// </summary>
	protected override void RunAnimationCommand(AnimationCommand command, AnimationRequest sourceRequest=null) {
		StopAnimationCoroutine(animationWasFullyCompleted:false);
		switch (command) {
			case AnimationCommand.PlayAnimation         :
				if (GTEditorCoroutines.IsRegularCoroutineAvailable) { 
					StartCoroutine(animationCoroutine(sourceRequest)); 
				} else {
					lastEditorCoroutineID = GTEditorCoroutines.Run(animationCoroutine(sourceRequest)); 
				}
				break;
			case AnimationCommand.PauseAnimationAtStart :
				sourceRequest?._OnRequestCompletedForAnimator();
				break;
			case AnimationCommand.PauseAnimationAtEnd   :
				sourceRequest?._OnRequestCompletedForAnimator();
				break;
			case AnimationCommand.StopAnimation         :
				ResetAnimation(sourceRequest);
				break;
			default                                     :
				break;
		}
	}

	/// <summary>
	/// RegularAnimation and TransitionOut reset to their start, and any other type resets to its
	/// end.
	/// </summary>
	protected void ResetAnimation(AnimationRequest sourceRequest) {
		switch (this.animationType) {
			case AnimationType.RegularAnimation: RunAnimationCommand(AnimationCommand.PauseAnimationAtStart, sourceRequest); break;
			case AnimationType.TransitionOut: RunAnimationCommand(AnimationCommand.PauseAnimationAtStart, sourceRequest); break;
			default                                     : RunAnimationCommand(AnimationCommand.PauseAnimationAtEnd, sourceRequest);   break;
		}
	}



    /// <summary>
    /// Each trigger entry is kept, and only its list of animations to trigger is emptied.
    /// </summary>
    public override void RemoveListenersAndTriggers() {
		onAnimationStart.RemoveAllListeners();
		onAnimationEnd.RemoveAllListeners();
		onAnimationStopped.RemoveAllListeners();
		triggers.ForEach(t => t.specificAnimationsToTrigger.Clear());
	}

	IEnumerator animationCoroutine(AnimationRequest sourceRequest=null) {
		animationRunning = true;
		activeRequest = sourceRequest;
		InitializeDeltaTime();
		triggeredTriggers.Clear();

		// A negative result, when the sibling index is below siblingIndexOffset, starts playback
		// at once.
		float totalDelay = delay + (transform.GetSiblingIndex() - siblingIndexOffset) * siblingIndexDelay;
		while (totalDelay > 0) { 
			yield return null; 
			totalDelay -= GetDeltaTime(); 
		}


		// Any overshoot past the delay becomes a head start. For example, if totalDelay ends at
		// -0.03, time starts at 0.03 and triggers in that span fire now.
		float time = OnAnimationTimeChange(0, -totalDelay); // We start the animation in the past by the delay before the start, mostly to ensure triggers that are at the beginning of the animation are properly activated and their effect doesn't look like delayed.


		onAnimationStart.Invoke();
		while (time < duration) { 
			yield return null;
			time = OnAnimationTimeChange(time, GetDeltaTime());
		}
		// A zero step at duration re-checks percent 1 only. Triggers already fired are skipped
		// through triggeredTriggers.
		OnAnimationTimeChange(duration, 0);

		StopAnimationCoroutine(animationWasFullyCompleted:true);
	}

	/// <summary>
	/// It acts only while a run is active, so repeated calls do nothing. activeRequest is cleared
	/// before the request is notified, so any callback sees no active run.
	/// </summary>
	void StopAnimationCoroutine(bool animationWasFullyCompleted) {
		if (animationRunning) {
			GTEditorCoroutines.Stop(lastEditorCoroutineID);
			if (this != null) { // Check in case the object has been destroyed.
				var request = activeRequest;
				animationRunning = false;
				activeRequest = null;
				if (animationWasFullyCompleted) { request?._OnRequestCompletedForAnimator(); }
				else                            { request?._OnRequestCanceledForAnimator();  }
				
				StopAllCoroutines();
				ManageStateOnAnimationStopped(animationWasFullyCompleted);
				onAnimationStopped.Invoke();
				if (animationWasFullyCompleted) { onAnimationEnd.Invoke(); }
			}
		}
	}

	// Returns the new time to use for the next animation interval.
	float OnAnimationTimeChange(float timeOld, float deltaTime) {
		// Time never moves backward or past duration. With duration 2, time 1.9 and step 0.3, the
		// new time is 2, covering percents 0.95 to 1.
		timeOld = Mathf.Clamp(timeOld, 0, duration);
		var timeNew = Mathf.Clamp(timeOld + deltaTime, timeOld, duration);

		// With no positive duration, every trigger between 0 and 1 fires in this single call.
		if (duration <= 0) {
			FindAndRunTriggers(0, 1);
			return timeNew; // No need to animate further, just run the triggers once at 0 and that's it.
		}

		var percentOld = timeOld / duration;
		var percentNew = timeNew / duration;

		FindAndRunTriggers(percentOld, percentNew);
		return timeNew;
	}

	/// <summary>
	/// Both ends are inclusive, and the set stops a trigger sitting on a boundary from firing on
	/// two frames.
	/// </summary>
	void FindAndRunTriggers(float percentOld, float percentNew) {
		for (int i = 0; i < triggers.Count; i++) {
			AnimationTriggerEvent trigger = triggers[i]; 
			if (trigger.atAnimationPercent >= percentOld && trigger.atAnimationPercent <= percentNew && !triggeredTriggers.Contains(trigger)) {
				trigger.RunTrigger(transform);
				triggeredTriggers.Add(trigger);
			}
		}
	}


	/// <summary>
	/// Game time, scaled by Time.timeScale, is used with regular coroutines, and real time
	/// otherwise.
	/// </summary>
	double GetTime() {
		if (GTEditorCoroutines.IsRegularCoroutineAvailable) {
			return Time.time;
		}
		return Time.realtimeSinceStartup;
	}

	void InitializeDeltaTime() {
		previousTime = GetTime();
	}

	/// <summary>
	/// Measures from the previous call, or from InitializeDeltaTime at the start of a run.
	/// </summary>
	float GetDeltaTime() {
		double time = GetTime();
		float deltaTime = (float)(time - previousTime);
		previousTime = time;
		return deltaTime;
	}
}
