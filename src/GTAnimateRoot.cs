using UnityEngine;
using Sirenix.OdinInspector;
using System;

/// <summary>
/// Defines the impact a command should have on an animation.
/// This is useful to have a Play command stop and reset the animation first, a Pause command pauses the animation immediatly wherever it is, and a Stop command to stop and reset the animation as the Play command.
/// </summary>
public enum AnimationCommand { 
	PlayAnimation, 
	PauseAnimationAtStart, 
	PauseAnimationAtEnd, 
	StopAnimation 
}

public enum AnimationState {
	NotInAnyState,
	Playing,
	PausedAtStart,
	PausedAtEnd,
	Stopped
}

/// <summary>
/// The OnEnableBehaviour property for every GTAnimateRoot defines the behaviour the animated element will have when it is turned on.
/// There can be times when an animated element with a transition in (off to on) and a transition out (on to off) will start playing a transition in if they are set to play upon awake, or
/// or for something with a "blink" like behaviour that should start a certain visual state after it appears (therefore not take the off state as it's starting position) you may want it to start playing while it is appearing.
/// </summary>
public enum OnEnableBehaviour { 
	DoNothing, 
	Play, 
	PauseAtStart, 
	PauseAtEnd 
}


[Serializable] public class AnimationRequest {
	public readonly AnimationCommand           command;
	public readonly AnimationType              type;
	public readonly GTAnimationCategoryDefinition category;
	public readonly string                     subcategory;
	
	System.Action onFullyCompleted;
	bool          fullyCompleted;
	
	int           receivedCount; // Guard to wait for all receivers to receive this request and confirm either playback or cancelation. It should ideally only be done on a single thread/Update, but this should be safer.

	public AnimationRequest(AnimationCommand command, AnimationType type, GTAnimationCategoryDefinition category, string subcategory) {
		this.command     = command;
		this.type        = type;
		this.category    = category;
		this.subcategory = subcategory;
		this.fullyCompleted = false;
	}

	public void AddOnFullyCompletedListener(System.Action onAnimationFullyCompleted) {
		onFullyCompleted += onAnimationFullyCompleted;
		if (fullyCompleted && onAnimationFullyCompleted != null) {
			onAnimationFullyCompleted.Invoke();
		}
	}

	public void _OnRequestReceivedForAnimator() {
		receivedCount++;
	}
	public void _OnRequestDismissedForAnimator() {
		receivedCount--;
		if (receivedCount < 1) { _OnAnimationFullyCompleted(); }
	}
	public void _OnRequestCanceledForAnimator() {
		receivedCount--;
		if (receivedCount < 1) { _OnAnimationFullyCompleted(); }
	}
	public void _OnRequestCompletedForAnimator() {
		receivedCount--;
		if (receivedCount < 1) { _OnAnimationFullyCompleted(); }
	}
	public void _OnAnimationUnreceived() {
		_OnAnimationFullyCompleted();
	}
	void _OnAnimationFullyCompleted() {
		if (!fullyCompleted) {
			fullyCompleted = true;
			onFullyCompleted?.Invoke();
		}
	}

	public override string ToString() {
		return JsonUtility.ToJson(this);
	}
}



/// <summary>
/// The GTAnimateRoot class is the main root class for all animations.
/// It defines a concept of "State" for the current game object on which this behaviour is applied on.
/// It tackles plays, pauses and stops made from other behaviours.
/// It provides methods to be forcefully stopped for special circumstances.
/// </summary>
public abstract class GTAnimateRoot : SerializedMonoBehaviour
{
	[QuickButtons(true)] public ButtonsContainer quickButtons;

	[Buttons(new string[] {"► PLAY", "ForcePlayAnimation", "■ STOP", "ForceStopAnimation"}, wide=true)]
	public ButtonsContainer editorPlayback;

	[Buttons(true, new string[] { "► Emit PLAY", "SendAnimateMessage", "■ Emit STOP", "SendStopMessage" }, wide = true)]
	public ButtonsContainer editorPlayPropagated;

	[SerializeField, ReadOnly, Space(10)]
	AnimationState state;

	public      AnimationState State {
		get { return state; } protected set { 
			if (value != AnimationState.Playing && Application.isEditor && !Application.isPlaying) { state = AnimationState.NotInAnyState; return; } // We need this to turn off edit time animations so they don't keep changing the UI.
			state = value;
		}
	}

	UnityEngine.GameObject initializedForGameObject;



	// We need this function to have a living instance that can trigger buttons in editor mode.
	void SendAnimateMessage() {
		GTAnimate.SendAnimationCommand(this, AnimationCommand.PlayAnimation);
    }

	void SendStopMessage() {
		GTAnimate.SendAnimationCommand(this, AnimationCommand.StopAnimation);
    }

	void SendResetMessage() {
		var animates = GetComponentsInChildren<GTAnimateRoot>();
		foreach (var animate in animates) {
			animate.ResetState();
		}
	}


	void Awake() {
		CheckInitializationForGameObject();
	}

	// Called when a mock object is applied on a GTAnimateRoot so the game object can be referenced by GTAnimate to send commands without turning the now dormant game object on.
	public void ReinitializeForGameObject() {
		initializedForGameObject = null; // Reset monitor.
		CheckInitializationForGameObject();
	}

	// The initialization system is a bit complicated because it needs to be reset when the game object changes while Unity has a unique call for when an object is initialized.
	// Unity's Awake does not let the components of a game object query whether another game object with the same components is inactive.
	// Also, GameObjects can be moved with MoveSelectionToPreviewObject which will change the game object, so we need to resend every request to the correct game object.
	public void CheckInitializationForGameObject() {
		if (this.gameObject == null || initializedForGameObject == null || this.gameObject != initializedForGameObject) {
			initializedForGameObject = this.gameObject;
			DoInitializeForNewGameObject();
		}
	}

	void ResetState() {
		this.State = AnimationState.NotInAnyState;
	}

	protected virtual void DoInitializeForNewGameObject() {
		ResetState();
	}

	public virtual bool QueueAnimationRequest(AnimationRequest request) {
		CheckInitializationForGameObject();
		return QueueAnimationRequestAfterInitialization(request);
	}

	protected abstract bool QueueAnimationRequestAfterInitialization(AnimationRequest request); // This is the acutal operator made in subclasses.

	public bool QueueAnimationCommand(AnimationCommand command) {
		return QueueAnimationRequest(new AnimationRequest(command, AnimationType.Any, null, null));
    }



	protected virtual void OnEnable() { }

	protected virtual void OnDisable() { }

	void ForcePlayAnimation() {
		ResetState();
		PlayAnimation();
	}
	void ForceStopAnimation() {
		StopAnimation();
    }

	public void PlayAnimation() {
		QueueAnimationCommand(AnimationCommand.PlayAnimation);
	}
	public void PauseAnimationAtStart() {
		QueueAnimationCommand(AnimationCommand.PauseAnimationAtStart);
	}
	public void PauseAnimationAtEnd() {
		QueueAnimationCommand(AnimationCommand.PauseAnimationAtEnd);
	}
	public void StopAnimation() {
		QueueAnimationCommand(AnimationCommand.StopAnimation);
	}

    public abstract void RemoveListenersAndTriggers();
}
