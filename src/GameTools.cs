/*
 * Declares the contracts shared by the animation components: the animation type used when
 * filtering requests, the time-scaling and delay interfaces, and a serializable block of advanced
 * settings.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using TMPro;
using System;

public static class GameTools {}

public abstract class GTAnimateRightClickable : AnimationCommandReceiver {
	protected abstract void GatherTargetComponents();
	public abstract void ResetAnimation(bool showAnimationDuration);
}

[Serializable] public enum AnimationType {
	RegularAnimation,
	TransitionOut,
	TransitionIn,
	/// <summary>
	/// Acts as a wildcard when requests are matched against a component's type.
	/// </summary>
	Any
}

public interface IScalableTime {
	void ScaleTime(float timeScale);
}

public interface IDelayable {
	void AddDelay(float delay);
}

public interface ISiblingDelayable {
	/// <summary>
	/// Adds to the index that is subtracted from the sibling index before the per-sibling delay is
	/// applied.
	/// </summary>
	void AddSiblingIndexDelay(float delay);
	void AddSiblingIndexOffset(int offset);
}

[Serializable]
public class AdvancedAnimationSettings {
	[Header("Command state blocking")]
	public bool blockStopRequestWhilePlaying;
	public bool blockPlayRequestsWhilePlaying;
	public bool blockPauseRequestsWhilePlaying;

	public bool blockReplays;

	[Header("State on disable")]
	public bool rememberStateUponDisable;

	public CommandReading commandReading;
	public enum CommandReading {
		ExecuteAndIgnoreTheRest,
		CountSameCommandCallsAndContinueOnlyWhenNewValidCommandsMatchCount
	}

	/// <summary>
	/// In GTAnimateBase this only makes the animation coroutine call BreakpointHook at fixed
	/// points.
	/// </summary>
	[Header("Debug")]
	public bool debugLogging;

	[Header("Command reading")]
	public CommandOrdering singleFrameCommandOrdering = CommandOrdering.LastValidRequestIsServed;
	public enum CommandOrdering {
		FirstValidRequestIsServed,
		LastValidRequestIsServed
	}
}
