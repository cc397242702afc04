/*
 * Drives the in-game calendar. Update adds real time, scaled by TimeScale, to DayProgress as a
 * fraction of the current day. ApplyDayProgress first rolls over whole days, raising day, week and
 * execution-phase events and ending the round in the last build week, and then sorts the progress
 * into morning, afternoon or evening. Setup must run before StartSimulation: the clock pauses
 * itself on initialization and again in Setup, and StartSimulation withdraws that request. Pausing
 * is counted per requesting component, and workload requests raise TimeScale only in the build
 * phase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameClock : GTSingletonBehaviour<GameClock> {
	public enum DayPart {
		MORNING, AFTERNOON, EVENING, UNDEFINED
	}
	
	[SerializeField] private Date date;
	[SerializeField] private float morningTime;
	[SerializeField] private float middayTime;
	[SerializeField] private float eveningTime;
	
	/// <summary>
	/// Real seconds per in-game day at TimeScale 1, with dayProgressRate as its reciprocal. At 10
	/// seconds the rate is 0.1, so TimeScale 2 finishes a day in 5 seconds.
	/// </summary>
	private float dayDuration;
	private float dayProgressRate;
	private HashSet<Component> pauseRequests;
	/// <summary>
	/// Counts StartWorkload calls not yet matched by StopWorkload; StopWorkload never takes it
	/// below zero.
	/// </summary>
	private int workloadRequests;
	
	public bool IsMorningAnnounced { get; private set; }
	public bool IsMiddayAnnounced { get; private set; }
	public bool IsEveningAnnounced { get; private set; }
	
	public Date Date {
		get => date;
		private set => date = value;
	}
	public float DayProgress { get; private set; }
	public DayPart CurrentDayPart { get; private set; }
	public float CurrentDayPartLength { get; private set; }
	public float CurrentDayPartPercent { get; private set; }
	public float TimeScale { get; set; }
	public bool IsPaused { get; private set; }
	public int TotalBuildDays { get; private set; }

	protected override void OnSingletonInitialize() {
		pauseRequests = new HashSet<Component>();
		
		GameEvents.I.onExecutionPhaseStarted += OnExecutionPhaseStarted;
		
		RequestPause(this);
	}

	public void Setup(ScenarioCollection scenarioCollection, Scenario scenario) {
		Date = new Date(-scenarioCollection.startupWeeks, Weekday.Monday);
		TimeScale = scenario.startupWeeksTimeScale;
		dayDuration = scenarioCollection.weekInSeconds / Date.DaysInAWeek;
		dayProgressRate = 1f / dayDuration;
		DayProgress = 0f;
		CurrentDayPart = DayPart.UNDEFINED;
		CurrentDayPartLength = 0f;
		CurrentDayPartPercent = 0f;
		IsMorningAnnounced = false;
		IsMiddayAnnounced = false;
		IsEveningAnnounced = false;
		workloadRequests = 0;
		
		// Clearing first makes the following RequestPause see an empty set, so
		// onPauseChanged(true) is raised even if the clock was already paused.
		pauseRequests.Clear();
		
		RequestPause(this);
		
		TotalBuildDays = scenarioCollection.buildWeeks * Date.DaysInAWeek;
	}

	public void StartSimulation() {
		RemovePauseRequest(this);
		
		GameEvents.I.onRoundStarted?.Invoke();
		GameEvents.I.onWeekStarted?.Invoke(Date.Week);
		
		// With no startup weeks the first day is already in the build phase. AdvanceDayIfNecessary
		// raises this event only when rolling onto integer date 0, so it is raised here instead.
		if ((int)date == 0) {
			GameEvents.I.onExecutionPhaseStarted?.Invoke();
		}
		
		GameEvents.I.onDayStarted?.Invoke(Date);
	}
	
	protected void Update() {
		if (IsPaused) return;

		DayProgress += Time.deltaTime * TimeScale * dayProgressRate;

		ApplyDayProgress();
	}

	private void ApplyDayProgress() {
		// True whenever the round has not ended, even if no day rolled over. False means EndRound
		// was called, so day-part handling is skipped.
		var hasDayEnded = AdvanceDayIfNecessary();

		if (hasDayEnded == false) return;

		HandleDayPartProgress();
	}

	private void HandleDayPartProgress() {
		if (DayProgress > 1f) {
			Debug.LogError("DayProgress is 1 or larger. Can't determine DayPart for this situation");
		}
		
		var prevDayPart = CurrentDayPart;
		
		// evening
		if (DayProgress < morningTime || DayProgress >= eveningTime) {
			var eveningDayLength = morningTime + (1f - eveningTime);
			var eveningPercent = (DayProgress >= eveningTime 
				? DayProgress - eveningTime
				: 1f - eveningTime + DayProgress) 
				/ eveningDayLength;
			CurrentDayPart = DayPart.EVENING;
			CurrentDayPartLength = eveningDayLength;
			CurrentDayPartPercent = eveningPercent;
		}
		// morning
		else if (DayProgress >= morningTime && DayProgress < middayTime) {
			var morningDayLength = middayTime - morningTime;
			var morningPercent = (DayProgress - morningTime) / morningDayLength;
			CurrentDayPart = DayPart.MORNING;
			CurrentDayPartLength = morningDayLength;
			CurrentDayPartPercent = morningPercent;
		}
		// afternoon
		else if (DayProgress >= middayTime && DayProgress < eveningTime) {
			var afternoonDayLength = eveningTime - middayTime;
			var afternoonPercent = (DayProgress - middayTime) / afternoonDayLength;
			CurrentDayPart = DayPart.AFTERNOON;
			CurrentDayPartLength = afternoonDayLength;
			CurrentDayPartPercent = afternoonPercent;
		}
		else {
			Debug.LogError("Could not properly determine dayPart. THIS IS A BUG");
		}

		// Start events fire only when the part changes. After Setup the part is UNDEFINED, so the
		// first tick announces the current part, which is evening at progress 0 if morningTime is
		// above 0. An evening that continues across a day rollover is not announced again.
		switch (CurrentDayPart) {
			case DayPart.MORNING:
				if (prevDayPart != CurrentDayPart) {
					IsMorningAnnounced = true;
					GameEvents.I.onMorningStarted?.Invoke(date);
				}
				break;
			case DayPart.AFTERNOON:
				if (prevDayPart != CurrentDayPart) {
					IsMiddayAnnounced = true;
					GameEvents.I.onMiddayStarted?.Invoke(date);
				}
				break;
			case DayPart.EVENING:
				if (prevDayPart != CurrentDayPart) {
					IsEveningAnnounced = true;
					GameEvents.I.onEveningStarted?.Invoke(date);
				}
				break;
			case DayPart.UNDEFINED:
				Debug.LogError("Day part is undefined, this should not be the case here. BUG");
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
		
		GameEvents.I.onDayPartProgress?.Invoke(CurrentDayPart, CurrentDayPartLength, CurrentDayPartPercent);
	}

	private bool AdvanceDayIfNecessary() {
		// A loop, so one large frame step can roll over several days, each with its own events.
		while (DayProgress >= 1f) {
			GameEvents.I.onDayEnded?.Invoke(date);

			// End week, check whether the build phase is over.
			if (date.Day == Weekday.Friday) {
				GameEvents.I.onWeekEnded?.Invoke(date.Week);
				// Build weeks count from 0, so with buildWeeks 4 the round ends on the Friday of
				// week 3. DayProgress is then left at 1 or more and the date is not advanced.
				if (date.Week + 1 == GameState.I.ScenarioCollection.buildWeeks) {
					GameSimulation.I.EndRound();
					return false; // Scenario ended, no day to announce.
				}
			}

			DayProgress -= 1f;
			IsMorningAnnounced = false;
			IsMiddayAnnounced = false;
			IsEveningAnnounced = false;
			
			date++;
			
			// begin week
			if (Date.Day == Weekday.Monday) {
				GameEvents.I.onWeekStarted?.Invoke(date.Week);
				if ((int)date == 0) {
					GameEvents.I.onExecutionPhaseStarted?.Invoke();
				}
			}

			// An exception from a subscriber is logged instead of escaping, so the clock keeps
			// running; handlers after the throwing one in the invocation list are not called.
			try {
				GameEvents.I.onDayStarted?.Invoke(date);
		    }
		    catch (Exception e) {
			    Debug.LogError(e);
		    }
		}

		return true;
	}

	public void RequestPause(Component requestedBy) {
		int pauseRequestCount = pauseRequests.Count;

		pauseRequests.Add(requestedBy);

		if (pauseRequestCount == 0) {
			IsPaused = true;
			GameEvents.I.onPauseChanged?.Invoke(IsPaused);
		}
	}

	public void RemovePauseRequest(Component requestedBy) {
		// Components that never requested a pause are ignored, and the clock resumes only when the
		// last request is removed.
		if (pauseRequests.Contains(requestedBy)) {
			pauseRequests.Remove(requestedBy);

			if (pauseRequests.Count == 0) {
				IsPaused = false;
				GameEvents.I.onPauseChanged?.Invoke(IsPaused);
			}
		}
	}

	public bool InStartupWeeks() {
		return (int)date < 0;
	}
	
	public bool InBuildPhase() {
		return (int)date >= 0;
	}

	public void StartNextDay() {
		// Sets DayProgress to each later boundary in turn and applies it, so every part's start
		// event fires in order and reaching 1 rolls into the next day at 0. From 0.6, with the
		// times above, it sets 0.75 and then 1.
		foreach (var dayPartTime in new[] { morningTime, middayTime, eveningTime, 1f }) {
			if (DayProgress >= dayPartTime) continue;
			DayProgress = dayPartTime;
			ApplyDayProgress();
		}
	}

	public void StartWorkload() {
		if (GameSimulation.I.RoundEnded) return;

		workloadRequests += 1;
		// During startup weeks the request is only counted; OnExecutionPhaseStarted applies the
		// workload scale once the build phase begins.
		if (InStartupWeeks()) return;
		TimeScale = GameState.I.ScenarioCollection.workloadTimeScale;
	}

	public void StopWorkload() {
		if (GameSimulation.I.RoundEnded) return;
		if (workloadRequests <= 0) return;

		workloadRequests -= 1;
		if (InStartupWeeks()) return;
		// TimeScale returns to 1 only after every workload has stopped.
		if (workloadRequests <= 0) {
			TimeScale = 1f;
		}
	}

	private void OnExecutionPhaseStarted() {
		TimeScale = 1f;
		if (workloadRequests > 0)
			TimeScale = GameState.I.ScenarioCollection.workloadTimeScale;
	}
}
