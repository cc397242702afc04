/*
 * Collects animation requests during a frame and, in LateUpdate, decides which of them run. A
 * queued request must first pass IsRequestValidForThisAnimation, and then a permission table that
 * checks it against the current State and advancedSettings. A chosen request sets State in
 * ExecuteRequest and is handed to the subclass through RunAnimationCommand. Each request is
 * counted as received when it is queued, so it must later be dismissed here or be completed or
 * canceled by the subclass. The request list is created by DoInitializeForNewGameObject, which
 * GTAnimateRoot runs before it queues anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public abstract class GTAnimateManaged : GTAnimateFiltered
{
	/// <summary>
	/// Options used by the permission table, by LateUpdate's ordering and reading modes, by debug
	/// logging and by OnDisable.
	/// </summary>
	[Space(10)]
	public AdvancedAnimationSettings advancedSettings = new AdvancedAnimationSettings();

	/// <summary>
	/// Requests gathered since the last LateUpdate. The list is recreated on each game object
	/// initialization and emptied after every LateUpdate and on disable.
	/// </summary>
	private List<AnimationRequest> requests;

	/// <summary>
	/// Used only in the counting reading mode: the command currently stacked and how many of its
	/// calls are still unmatched.
	/// </summary>
	private AnimationCommand currentCommandStacking      = AnimationCommand.PauseAnimationAtStart;
	private int             currentCommandCallCount      = 0;



	/// <summary>
	/// Pending requests are dropped. Unless rememberStateUponDisable is set, State and the counting
	/// mode's stack are also reset, so a re-enabled object starts fresh.
	/// </summary>
	protected override void OnDisable()
	{
		base.OnDisable();
		requests.Clear();
		if (!advancedSettings.rememberStateUponDisable) {
			this.State                   = AnimationState.NotInAnyState;
			this.currentCommandStacking  = AnimationCommand.PauseAnimationAtStart;
			this.currentCommandCallCount = 0;
		}
	}

	protected override void DoInitializeForNewGameObject()
	{
		base.DoInitializeForNewGameObject();
		requests = new List<AnimationRequest>();
	}

	/// <summary>
	/// A rejected request is neither queued nor counted, and false tells the caller. Counting an
	/// accepted request keeps it from completing fully until this animator releases it.
	/// </summary>
	protected override bool QueueAnimationRequestAfterInitialization(AnimationRequest request) {
		if (!IsRequestValidForThisAnimation(request)) {
			return false;
		}
		requests.Add(request);
		request._OnRequestReceivedForAnimator();
		if (advancedSettings.debugLogging) { Debug.Log($"@FRAME {Time.frameCount}: An animation request has been made: {request}"); }
		// In the editor outside play mode, this one-step editor coroutine calls LateUpdate
		// directly so the queue still gets processed.
		if (Application.isEditor && !Application.isPlaying) {
			GTEditorCoroutines.Run(editorLateUpdate());
		}
		return true;
	}

	IEnumerator editorLateUpdate() {
		yield return null;
		LateUpdate();
	}

	/// <summary>
	/// The permission table for each command and state. For example, Play while Playing needs both
	/// blockPlayRequestsWhilePlaying and blockReplays off, while PauseAtEnd and Stop from
	/// PausedAtEnd or Stopped are always allowed. An unknown state or command is refused.
	/// </summary>
	bool IsAnimationRequestAllowed(AnimationRequest request) {
		switch (request.command) {
			
			case AnimationCommand.PlayAnimation:
			switch (this.State) {
				case AnimationState.NotInAnyState          : return true;
				case AnimationState.PausedAtStart          : return true;
				case AnimationState.Playing                : return !advancedSettings.blockPlayRequestsWhilePlaying && !advancedSettings.blockReplays;
				case AnimationState.PausedAtEnd            : return !advancedSettings.blockReplays;
				case AnimationState.Stopped                : return !advancedSettings.blockReplays;
				default                                    : return false;
			}

			case AnimationCommand.PauseAnimationAtStart:
			switch (this.State) {
				case AnimationState.NotInAnyState          : return true;
				case AnimationState.PausedAtStart          : return true;
				case AnimationState.Playing                : return !advancedSettings.blockPauseRequestsWhilePlaying && !advancedSettings.blockReplays;
				case AnimationState.PausedAtEnd            : return !advancedSettings.blockReplays;
				case AnimationState.Stopped                : return !advancedSettings.blockReplays;
				default                                    : return false;
			}

			case AnimationCommand.PauseAnimationAtEnd:
			switch (this.State) {
				case AnimationState.NotInAnyState          : return true;
				case AnimationState.PausedAtStart          : return true;
				case AnimationState.Playing                : return !advancedSettings.blockPauseRequestsWhilePlaying && !advancedSettings.blockReplays;
				case AnimationState.PausedAtEnd            : return true;
				case AnimationState.Stopped                : return true;
				default                                    : return false;
			}
			
			case AnimationCommand.StopAnimation:
			switch (this.State) {
				case AnimationState.NotInAnyState          : return true;
				case AnimationState.PausedAtStart          : return true;
				case AnimationState.Playing                : return !advancedSettings.blockStopRequestWhilePlaying;
				case AnimationState.PausedAtEnd            : return true;
				case AnimationState.Stopped                : return true;
				default                                    : return false;
			}

			default : return false;
		}
	}

	/// <summary>
	/// Called by a subclass when playback ends. A finished run leaves the animator PausedAtEnd, and
	/// an interrupted one leaves it Stopped.
	/// </summary>
	protected void ManageStateOnAnimationStopped(bool finishedPlaying) {
		if (finishedPlaying) { this.State = AnimationState.PausedAtEnd;                  }
		else                 { this.State = AnimationState.Stopped;                     }
	}


	void LateUpdate() {
		// Reversing makes the loop meet the newest request first, so under ExecuteAndIgnoreTheRest
		// the last allowed call of the frame is the one that runs.
		if (requests.Count > 1 && advancedSettings.singleFrameCommandOrdering == AdvancedAnimationSettings.CommandOrdering.LastValidRequestIsServed) {
			requests.Reverse();
		}
		if (advancedSettings.debugLogging && requests.Count > 0) { Debug.Log($"@FRAME {Time.frameCount}: Finding request to execute from following queued requests:\n {requests.ToDebugString(", ")}"); }
		for (int i = 0; i < requests.Count; i++) {
			var request = requests[i];
			// State is read fresh for each request, and ExecuteRequest changes it. Later requests
			// in the same frame are therefore judged against the state an earlier one set.
			if (IsAnimationRequestAllowed(request)) {
				if (advancedSettings.commandReading == AdvancedAnimationSettings.CommandReading.ExecuteAndIgnoreTheRest) {
					if (advancedSettings.debugLogging) { Debug.Log($"@FRAME {Time.frameCount}: Executing the following request: {request}"); }
					this.ExecuteRequest(request);
					// The executed request itself is not dismissed here, because its outcome is
					// reported by the subclass. Requests after it are released unrun.
					for (int j = i + 1; j < requests.Count; j++) { requests[j]._OnRequestDismissedForAnimator(); }
					break;
				}
				else if (advancedSettings.commandReading == AdvancedAnimationSettings.CommandReading.CountSameCommandCallsAndContinueOnlyWhenNewValidCommandsMatchCount) {
					if (currentCommandCallCount > 0 && request.command != currentCommandStacking) { currentCommandCallCount--; } // Each other command takes back one counted call.
					if (currentCommandCallCount == 0) { // Case for new commands.
						currentCommandStacking = request.command;
						currentCommandCallCount++;
						this.ExecuteRequest(request);
						continue;
					}
					if (request.command == currentCommandStacking) { currentCommandCallCount++; } // Case for the same command again.
				}
			} else {
				if (advancedSettings.debugLogging) { Debug.Log($"@FRAME {Time.frameCount}: Skipped request as it was not allowed: {request}"); }
			}
			// Every request that was refused, or only counted, is released here.
			request._OnRequestDismissedForAnimator();
		}
		requests.Clear();
	}

	/// <summary>
	/// State is set before the subclass runs the command, so the subclass sees and may overwrite
	/// the new state.
	/// </summary>
	void ExecuteRequest(AnimationRequest request) {
		switch (request.command) {
			case AnimationCommand.PlayAnimation         : this.State = AnimationState.Playing;            break;
			case AnimationCommand.PauseAnimationAtStart : this.State = AnimationState.PausedAtStart;      break;
			case AnimationCommand.PauseAnimationAtEnd   : this.State = AnimationState.PausedAtEnd;        break;
			case AnimationCommand.StopAnimation         : this.State = AnimationState.Stopped;            break;
			default                                     : this.State = AnimationState.NotInAnyState;      break;
		}
		RunAnimationCommand(request.command, request);
	}

	/// <summary>
	/// sourceRequest is null when a subclass calls this directly. GTAnimateTriggers does that from
	/// OnEnable.
	/// </summary>
	protected abstract void RunAnimationCommand(AnimationCommand command, AnimationRequest sourceRequest = null);
}
