/*
 * Tweens one value of type T from startValue to endValue, with subclasses supplying how to read,
 * write and interpolate it. RunAnimationCommand first cancels any running animation, then either
 * starts animationCoroutine or snaps to the curve's start or end. The coroutine waits out the
 * delay and advances time each frame through OnAnimationTimeChange, which evaluates the curve,
 * queues the value and fires triggers. It ends by calling StopAnimationCoroutine, which reports
 * the request and raises the events. In play mode, values are written from the canvas pre-render
 * callback; in the editor they are written at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using TMPro;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;

public abstract class GTAnimateBase<T>: GTAnimateManaged, IScalableTime, IDelayable, ISiblingDelayable {

	[EnumButtons(2)]
	public OnEnableBehaviour onEnableBehaviour = OnEnableBehaviour.DoNothing;


	[Header("Timings")]
	[Space(-5)]
	[Unit(" s")]
	public float delay = 0f;
	[Unit(" s")]
	public float duration = 1f;
	public bool loop = false;

	[Header("Values")]
	[Buttons(true, new string[] {
		"● Read start", "ReadStart",
		"► Show start", "ApplyStart"
	})]
	public ButtonsContainer startButtons;
	public T startValue;

	[Buttons(true, new string[] {
		"● Read end", "ReadEnd",
		"► Show end", "ApplyEnd"
	})]
	public ButtonsContainer endButtons;
	public T endValue;

	[Buttons(true, new string[] {
		"⇕ Swap end with start", "Swap"
	})]
	public ButtonsContainer swapButton;

	/// <summary>
	/// When set, its curve replaces animationCurve on initialization and whenever gizmos are drawn,
	/// so edits to animationCurve do not last while a preset is assigned.
	/// </summary>
	public GTAnimationCurvePreset curvePreset;

	private int lastEditorCoroutineID = -1;

	[Space(5)]
	public AnimationCurve animationCurve = AnimationCurve.Linear(0, 0, 1, 1);

	[Space(5)]
	public List<AnimationTriggerEvent> triggers;
	/// <summary>
	/// Triggers already fired in the current run. It is cleared only when the coroutine starts, so
	/// a trigger fires at most once per run, even across repeats or loops.
	/// </summary>
	private HashSet<AnimationTriggerEvent> triggeredTriggers = new HashSet<AnimationTriggerEvent>();

	public SimpleEvent onAnimationStart;
	public SimpleEvent onAnimationEnd;
	public SimpleEvent onAnimationStopped;

	private Canvas canvas;

	protected abstract void GatherTargetComponents();
	protected abstract T ReadValue();
	protected abstract void ApplyValue(T value);
	protected abstract T LerpValue(T startValue, T endValue, float percent);

	private void ReadStart() {
		CheckInitializationForGameObject();
		startValue = ReadValue();
	}

	private void ApplyStart() {
		CheckInitializationForGameObject();
		ApplyValue(startValue);
	}

	private void ReadEnd() {
		CheckInitializationForGameObject();
		endValue = ReadValue();
	}

	private void ApplyEnd() {
		CheckInitializationForGameObject();
		ApplyValue(endValue);
	}

	private void Swap() {
		T temp = startValue;
		startValue = endValue;
		endValue = temp;
	}

	[Space(-5)]
	[Header("Advanced Timings")]
	[Unit(" times")]
	public int repeat = 0;
	[Unit(" s")]
	public float siblingIndexDelay = 0;
	public int siblingIndexOffset = 0;

	private void OnDrawGizmos() {
		if (curvePreset != null) animationCurve = curvePreset.curve;
	}

	protected override void DoInitializeForNewGameObject() {
		base.DoInitializeForNewGameObject();

		if(curvePreset != null) animationCurve = curvePreset.curve;

		GatherTargetComponents();

		triggeredTriggers = new HashSet<AnimationTriggerEvent>();
	}

	#region Interface Implementation
	/// <summary>
	/// Multiplies all three timings: a factor of 0.5 turns delay 1, duration 2 and sibling delay
	/// 0.2 into 0.5, 1 and 0.1.
	/// </summary>
	public void ScaleTime(float timeScale) {
		delay *= timeScale;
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
	#endregion

	protected override void OnEnable() {
		base.OnEnable();

		switch(onEnableBehaviour) {
			case OnEnableBehaviour.DoNothing: break;
			case OnEnableBehaviour.Play: RunAnimationCommand(AnimationCommand.PlayAnimation); break;
			case OnEnableBehaviour.PauseAtStart: RunAnimationCommand(AnimationCommand.PauseAnimationAtStart); break;
			case OnEnableBehaviour.PauseAtEnd: RunAnimationCommand(AnimationCommand.PauseAnimationAtEnd); break;
		}
	}

	private void CanvasWillRenderSoApplyValue() {
	}

	protected override void OnDisable() {
		// Stopped as canceled, so an active request is told it was canceled and onAnimationEnd is
		// not raised.
		StopAnimationCoroutine(false);

		base.OnDisable();
	}

	#region animation management
	protected override void RunAnimationCommand(AnimationCommand command, AnimationRequest request = null) {
		// Every command first ends a running animation as canceled, so a new play restarts from
		// the curve's start instead of overlapping the old one.
		StopAnimationCoroutine(false);

		if(command == AnimationCommand.PlayAnimation) {
			RunAnimation(request);
		}
		if(command == AnimationCommand.PauseAnimationAtStart) {
			// Pause commands only set the value at curve position 0 or 1 and complete the request
			// at once, since nothing keeps running.
			QueueValue(DetermineValue(animationCurve, 0));
			request?._OnRequestCompletedForAnimator();
		}
		if(command == AnimationCommand.PauseAnimationAtEnd) {
			QueueValue(DetermineValue(animationCurve, 1));
			request?._OnRequestCompletedForAnimator();
		}
		if(command == AnimationCommand.StopAnimation) {
			// Stop does not leave the value where it is; ResetAnimation rests it according to
			// animationType.
			ResetAnimation(request);
		}
	}

	public void ResetAnimation() {
		ResetAnimation(null);
	}

	private void ResetAnimation(AnimationRequest request) {
		// TransitionIn, and any value not listed, rests at the end of the curve; the others rest
		// at the start. Both re-enter RunAnimationCommand with the same request.
		switch(animationType) {
			case AnimationType.RegularAnimation:
			case AnimationType.TransitionOut:
			case AnimationType.Any:
			  RunAnimationCommand(AnimationCommand.PauseAnimationAtStart, request);
				break;
			case AnimationType.TransitionIn:
			default:
				RunAnimationCommand(AnimationCommand.PauseAnimationAtEnd, request);
				break;
		}
	}

	private T DetermineValue(AnimationCurve curve, float percent) {
		return LerpValue(startValue, endValue, curve.Evaluate(percent));
	}
	#endregion

	public override void RemoveListenersAndTriggers() {
		onAnimationStart.RemoveAllListeners();
		onAnimationEnd.RemoveAllListeners();
		onAnimationStopped.RemoveAllListeners();

		triggers.ForEach(t => t.specificAnimationsToTrigger.Clear());
	}

	private bool UsePlayMode { get {
		return GTEditorCoroutines.IsRegularCoroutineAvailable;
	} }

	private void RunAnimation(AnimationRequest request) {
		if(UsePlayMode) {
			// In play mode the value is written just before canvases render; ApplyQueuedValue
			// removes itself once animationRunning is false.
			Canvas.willRenderCanvases += ApplyQueuedValue;
			this.StartCoroutine(animationCoroutine(request));
		} else {
			lastEditorCoroutineID = GTEditorCoroutines.Run(animationCoroutine(request));
		}
	}

	T _queueValue;
	bool animationRunning;
	private void ApplyQueuedValue() {
		ApplyValue(_queueValue);

		if(!animationRunning)
			Canvas.willRenderCanvases -= ApplyQueuedValue;
	}

	private void OnDestroy() {
		Canvas.willRenderCanvases -= ApplyQueuedValue;
	}

	private void OnApplicationQuit() {
		Canvas.willRenderCanvases -= ApplyQueuedValue;
	}

	/// <summary>
	/// While an animation runs in play mode, only the latest value is kept for the render callback;
	/// otherwise it is applied at once and kept too, so a callback still pending from a stopped
	/// animation applies it rather than a stale value.
	/// </summary>
	private void QueueValue(T queueValue) {
		if(UsePlayMode) {
			if(animationRunning) {
				_queueValue = queueValue;
			} else {
				_queueValue = queueValue;
				ApplyValue(queueValue);
			}
		} else {
			ApplyValue(queueValue);
		}
	}

	void BreakpointHook() {}

	private AnimationRequest activeRequest;

	AnimationCurve currentAnimationCurve;
	private IEnumerator animationCoroutine(AnimationRequest sourceRequest) {
		if(advancedSettings.debugLogging) BreakpointHook();

		animationRunning = true;
		this.activeRequest = sourceRequest;

		// Must come before any GetDeltaTime call, or the first delta would count from the previous
		// run's last frame.
		InitializeDeltaTime();

		triggeredTriggers.Clear();
		currentAnimationCurve = animationCurve;

		// Example: repeat 2 without loop gives 3 plays; a loop plays on whatever the repeat.
		int plays = loop ? int.MaxValue : 1;
		if(repeat > 0 && !loop) plays += repeat;

		QueueValue(DetermineValue(currentAnimationCurve, 0));

		// Example: delay 0.5, sibling index 3, offset 1 and siblingIndexDelay 0.1 give 0.5 + 2 ×
		// 0.1 = 0.7 s. A sibling index below the offset shortens the delay.
		float totalDelay = delay + (transform.GetSiblingIndex() - siblingIndexOffset) * siblingIndexDelay;
		while(totalDelay > 0) {
			yield return null;
			totalDelay -= GetDeltaTime();
		}

		if(advancedSettings.debugLogging) BreakpointHook();

		// The delay loop leaves totalDelay at zero or below, and its negated overshoot becomes the
		// first elapsed time: -0.02 starts the animation at 0.02 s.
		float time = OnAnimationTimeChange(0, -totalDelay);
		onAnimationStart.Invoke();
		while(time < duration && plays > 0) {
			yield return null;

			if(advancedSettings.debugLogging) BreakpointHook();

			time = OnAnimationTimeChange(time, GetDeltaTime());
			// OnAnimationTimeChange clamps time to duration, so wrapping resets it to 0 rather
			// than carrying the overshoot. With duration 1, time 0.9 and delta 0.3, time becomes
			// 1, then 0, and one play is used.
			if(time >= duration && plays > 0) {
				time -= duration;
				--plays;
			}
		}

		if(advancedSettings.debugLogging) BreakpointHook();

		// Snaps to percent 1 and fires any trigger set exactly at 1 that was not reached yet.
		OnAnimationTimeChange(duration, 0);

		StopAnimationCoroutine(true);
	}

	private void StopAnimationCoroutine(bool animationWasFullyCompleted)
	{
		// Makes a second stop do nothing, so each run reports its request and raises its events
		// once.
		if (!animationRunning) return;

		GTEditorCoroutines.Stop(lastEditorCoroutineID);

		if(this == null) return; // prevent NullPointerExceptions when exiting play mode using Unity's stop button

		AnimationRequest request = this.activeRequest;
		this.animationRunning = false;
		this.activeRequest = null;

		if(animationWasFullyCompleted) {
			request?._OnRequestCompletedForAnimator();
		} else
		{
			request?._OnRequestCanceledForAnimator();
		}

		// Ends the play-mode coroutine. When called from inside that coroutine, the rest of this
		// method still runs because it is an ordinary call.
		StopAllCoroutines();

		ManageStateOnAnimationStopped(animationWasFullyCompleted);

		onAnimationStopped.Invoke();
		if(animationWasFullyCompleted)
			onAnimationEnd.Invoke();
	}

	private float OnAnimationTimeChange(float timeOld, float deltaTime) {
		timeOld = Mathf.Clamp(timeOld, 0, duration);

		float timeNew = Mathf.Clamp(timeOld + deltaTime, 0, duration);

		// A zero or negative duration jumps straight to the end and fires every trigger between 0
		// and 1.
		if(duration <= 0) {
			FindAndRunTriggers(0, 1);
			QueueValue(DetermineValue(currentAnimationCurve, 1));
			return timeNew;
		}

		float percentOld = timeOld / duration;
		// Example: duration 2 and time going from 0.5 to 1.0 give percents 0.25 to 0.5, applying
		// the value at 0.5 and firing the triggers set between them.
		float percentNew = timeNew / duration;

		QueueValue(DetermineValue(currentAnimationCurve, percentNew));
		FindAndRunTriggers(percentOld, percentNew);
		return timeNew;
	}

	private void FindAndRunTriggers(float percentOld, float percentNew) {
		for(int i = 0; i < triggers.Count; i++) {
			AnimationTriggerEvent trigger = triggers[i];
			// Both bounds are inclusive, so a percent on a frame boundary falls in two windows;
			// the set keeps it from firing twice.
			if(trigger.atAnimationPercent >= percentOld && trigger.atAnimationPercent <= percentNew && !triggeredTriggers.Contains(trigger)) {
				trigger.RunTrigger(transform);
				triggeredTriggers.Add(trigger);
			}
		}
	}

	#region time utilities
	double previousTime = 0;

	private double GetTime() {
		if(GTEditorCoroutines.IsRegularCoroutineAvailable) return Time.time;
		else return Time.realtimeSinceStartup;
	}

	private void InitializeDeltaTime() {
		previousTime = GetTime();
	}

	float GetDeltaTime() {
		double time = GetTime();
		// Each call advances previousTime, so each call returns only the time since the previous
		// call.
		float result = (float) (time - previousTime);
		previousTime = time;

		return result;
	}
	#endregion
}
