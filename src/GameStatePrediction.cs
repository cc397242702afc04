/*
 * Keeps a forecast for every build day and decides when to recompute it as game events arrive. The
 * constructor builds one GameStateDayPrediction per day, hands each its date, and subscribes to
 * day, incident, contract and round events. The round-end handler removes all of those
 * subscriptions. Most handlers recompute from the current day onward through UpdateAll, while a
 * schedule change recomputes from the changed date. It also tracks blocked-storage incidents and
 * whether each one's end date is known, which GetBlockedStorageSlotsAt uses to report the blocked
 * slots on a date and whether that answer may still change.
 */
using System;
using System.Collections.Generic;
using GameToolkit.Localization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class GameStatePrediction
{
    /// <summary>
    /// One entry per build day, indexed by the number a Date casts to.
    /// </summary>
    private List<GameStateDayPrediction> dayPredictions;

    private HashSet<IncidentState> knownBlockedStorageIncidents;
    /// <summary>
    /// For each blocked-storage incident, whether its end date is known yet; while false, the
    /// incident is treated as open-ended.
    /// </summary>
    private Dictionary<IncidentState, bool> endDateKnown;

    public GameStatePrediction()
    {
        dayPredictions = new List<GameStateDayPrediction>(GameClock.I.TotalBuildDays);
        for (int x = 0; x < GameClock.I.TotalBuildDays; x++)
        {
            dayPredictions.Add(new GameStateDayPrediction());
        }

        // Every entry exists before any Setup call runs, so GetDayPrediction can return any day by
        // the time a Setup call receives this object.
        for (int x = 0; x < GameClock.I.TotalBuildDays; x++)
        {
            dayPredictions[x].Setup(this, new Date(x));
        }


        knownBlockedStorageIncidents = new HashSet<IncidentState>();
        endDateKnown = new Dictionary<IncidentState, bool>();

        GameEvents.I.onDayStarted += OnDayStarted;
        GameEvents.I.onIncidentAnnounced += OnIncidentAnnounced;
        GameEvents.I.onIncidentStarted += OnIncidentStarted;
        GameEvents.I.onIncidentEnded += OnIncidentEnded;
        GameEvents.I.onContractConfirmed += OnContractConfirmed;
        GameEvents.I.onContractScheduleChanged += OnScheduleChanged;
        GameEvents.I.onRoundEnded += OnRoundEnded;
    }

    /// <summary>
    /// Unsubscribes every handler added in the constructor, including this one, so the object stops
    /// reacting once the round is over.
    /// </summary>
    private void OnRoundEnded(RoundStats stats)
    {
        GameEvents.I.onDayStarted -= OnDayStarted;
        GameEvents.I.onIncidentAnnounced -= OnIncidentAnnounced;
        GameEvents.I.onIncidentStarted -= OnIncidentStarted;
        GameEvents.I.onIncidentEnded -= OnIncidentEnded;
        GameEvents.I.onContractConfirmed -= OnContractConfirmed;
        GameEvents.I.onContractScheduleChanged -= OnScheduleChanged;
        GameEvents.I.onRoundEnded -= OnRoundEnded;
    }

    private void OnDayStarted(Date date)
    {
        // Recomputes only while blocked-storage incidents are known and SomeFalseForItems holds
        // for the end-date flags.
        if (!knownBlockedStorageIncidents.IsNullOrEmpty())
        {
            if (endDateKnown.SomeFalseForItems(known => known))
                UpdateAll();
        }
    }

    private void OnIncidentAnnounced(IncidentState incidentState)
    {
        if (incidentState.Incident.incidentType == IncidentType.BlockedStorage)
        {
            knownBlockedStorageIncidents.Add(incidentState);
            // Dictionary.Add throws if the same incident is announced twice.
            endDateKnown.Add(incidentState, incidentState.Incident.announcementEmailRevealsEndDate);

            UpdateAll();
        }
    }

    private void OnIncidentStarted(IncidentState incidentState)
    {
        if (incidentState.Incident.incidentType == IncidentType.BlockedStorage)
        {
            // An incident may start without having been announced, so it is registered here too.
            if (!knownBlockedStorageIncidents.Contains(incidentState))
                knownBlockedStorageIncidents.Add(incidentState);

            if (endDateKnown.TryGetValue(incidentState, out var alreadyKnown))
            {
                // A flag that is already true stays true; the start email can reveal an end date
                // but never hide one again.
                if (!alreadyKnown)
                    endDateKnown[incidentState] = incidentState.Incident.startEmailRevealsEndDate;
            }
            else
            {
                endDateKnown.Add(incidentState, incidentState.Incident.startEmailRevealsEndDate);
            }

            UpdateAll();
        }
    }

    private void OnIncidentEnded(IncidentState incidentState)
    {
        // Expects the incident to have been registered by the announce or start handler, since the
        // indexer throws for an unknown key. Once the incident has ended, its end date counts as
        // known.
        if (incidentState.Incident.incidentType == IncidentType.BlockedStorage && !endDateKnown[incidentState])
        {
            endDateKnown[incidentState] = true;
            UpdateAll();
        }
    }

    private void OnContractConfirmed(ContractState newContractState)
    {
        UpdateAll();
    }

    private void OnScheduleChanged(ContractState contractState, Date date, int newScheduled)
    {
        // Recomputes from the changed date rather than from today.
        dayPredictions[(int)date].UpdateSelfAndNext();
    }

    public void UpdateAll()
    {
        // Clamps so a date outside the build period still updates a valid day; for example, with
        // 20 build days, day 25 updates index 19 and a negative day updates index 0.
        int currentDay = (int)GameClock.I.Date;
        currentDay = currentDay.Clamp(0, GameClock.I.TotalBuildDays - 1);
        dayPredictions[currentDay].UpdateSelfAndNext();
    }

    public GameStateDayPrediction GetDayPrediction(Date date)
    {
        // Out-of-range dates return null instead of throwing.
        if ((int)date < 0 || (int)date >= GameClock.I.TotalBuildDays)
        {
            return null;
        }
        else
        {
            return dayPredictions[(int)date];
        }
    }


    /// <summary>
    /// Gets all the blocked storage slots at a certain date, if any.
    /// </summary>
    /// <param name="date">What date to check</param>
    /// <param name="unsure">Set to true when a blocking incident at this date has an end date that is not yet known.
    /// Always false when the date that is being asked has passed.
    /// </param>
    public List<int> GetBlockedStorageSlotsAt(Date date, out bool unsure)
    {
        var blockedSlots = new List<int>();

        unsure = false;
        foreach (var incidentState in knownBlockedStorageIncidents)
        {
            // EndDate is exclusive. An incident from day 3 with a known end on day 6 blocks days
            // 3, 4 and 5, while one whose end is unknown blocks day 3 and every later day.
            // AddRangeUnique keeps a slot listed once when incidents overlap.
            if (date >= incidentState.StartDate)
            {
                if (!endDateKnown[incidentState] || date < incidentState.EndDate)
                {
                    blockedSlots.AddRangeUnique(incidentState.Incident.blockedStorageSlots);

                    if (!endDateKnown[incidentState])
                        unsure = true;
                }
            }
        }

        // A date that has already passed needs no hedging, so the flag is cleared.
        if (unsure && date < GameClock.I.Date)
            unsure = false;

        return blockedSlots;
    }
}
