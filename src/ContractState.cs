/*
 * Holds the mutable day-by-day view of one contract over the build period: scheduled amounts, net
 * incident changes, capacities, unsuccessful attempts and, for Transporteur contracts, a date for
 * each scheduled vehicle per day. The per-day lists have GameClock.I.TotalBuildDays entries and
 * are indexed directly by Date. Capacity is revealed week by week through revealedCapacityWeek,
 * which only moves forward, on each week start, through IncreaseRevealedCapacityWeek or through
 * SetRevealedCapacityWeek, and every newly revealed day is announced with
 * onContractCapacityRevealed. The constructor subscribes to week-start and round-end events, and
 * the round-end handler unsubscribes both. The setters return early on unchanged values and raise
 * an event otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ContractState
{
    public Contract Contract { get; }

    private List<int> scheduledPerDay;
    private List<int> alteredPerDay;
    private List<int> capacityPerDay;

    private List<int> unsuccessfulPerDay;

    /// <summary>
    /// Last week whose capacity is revealed; starts at the current week (clamped to at least -1)
    /// plus the investment lookahead.
    /// </summary>
    private int revealedCapacityWeek;
    /// <summary>
    /// Extra lookahead weeks from a purchased Ketensamenwerking investment for this material, 0 if
    /// none; it also widens the limit in CanIncreaseRevealedCapacity.
    /// </summary>
    private int investmentCapacityRevealModifier;

    public int FreeStatusUpdatesLeft { get; private set; }

    /// <summary>
    /// Created only for Transporteur contracts; GetVehicleSchedulingDates returns null for the
    /// other types.
    /// </summary>
    private List<List<Date>> vehicleSchedulingDates;
    
    public ContractState(Contract contract)
    {
        Contract = contract;

        scheduledPerDay = Enumerable.Repeat(0, GameClock.I.TotalBuildDays).ToList();

        investmentCapacityRevealModifier = GameState.I.InvestmentState.GetPurchasedKetensamenwerking(contract.buildingMaterial)?.capacityLookaheadWeeks ?? 0;
        // Example: at week -1 with a one-week investment the revealed week starts at 0.
        revealedCapacityWeek = System.Math.Max(-1, GameClock.I.Date.Week) + this.investmentCapacityRevealModifier;

        var helpdeskContactInvestment = GameState.I.InvestmentState.GetPurchasedHelpdeskContact(contract.buildingMaterial);
        FreeStatusUpdatesLeft = helpdeskContactInvestment != null ? helpdeskContactInvestment.freeStatusUpdatesAmount : 0;
        
        if (contract is ArbeidskrachtContract arbeidskracht)
        {
            // ToList builds a new list, so later schedule edits do not touch the contract's
            // plannedPerDay.
            scheduledPerDay = arbeidskracht.plannedPerDay.ToList();
        }
        else
        {
            scheduledPerDay = Enumerable.Repeat(0, GameClock.I.TotalBuildDays).ToList();
        }

        alteredPerDay = Enumerable.Repeat(0, GameClock.I.TotalBuildDays).ToList();
        unsuccessfulPerDay = Enumerable.Repeat(0, GameClock.I.TotalBuildDays).ToList();

        capacityPerDay = new List<int>(GameClock.I.TotalBuildDays);
        for (int i = 0; i < GameClock.I.TotalBuildDays; ++i)
        {
            // The contract's capacity pattern repeats over the build days: with 5 entries, day 7
            // takes entry 2.
            capacityPerDay.Add(Contract.capacityPerDay[i % Contract.capacityPerDay.Count]);
        }

        if (contract.contractType == ContractType.Transporteur)
        {
            vehicleSchedulingDates = new List<List<Date>>(GameClock.I.TotalBuildDays);
            
            for (int i = 0; i < GameClock.I.TotalBuildDays; ++i)
            {
                // The 8 is only an initial list capacity; each list holds one date per vehicle
                // scheduled on that day.
                vehicleSchedulingDates.Add(new List<Date>(8) );
            }
        }
        
        // Both handlers are removed in OnRoundEnded, so this instance stops reacting once the
        // round ends.
        GameEvents.I.onWeekStarted += OnWeekStarted;
        GameEvents.I.onRoundEnded += OnRoundEnded;
    }

    private void OnRoundEnded(RoundStats stats)
    {
        GameEvents.I.onWeekStarted -= OnWeekStarted;
        GameEvents.I.onRoundEnded -= OnRoundEnded;
    }
    
    private void OnWeekStarted(int week)
    {
        // Advances one week at a time, so every newly revealed week raises its per-day capacity
        // events.
        while (revealedCapacityWeek < week)
        {
            IncreaseRevealedCapacityWeek();
        }
    }

    /// <summary>
    /// Returns the live list, so changes made by callers change this state directly.
    /// </summary>
    public List<int> GetFullSchedule()
    {
        return scheduledPerDay;
    }
    
    public int GetScheduleAt(Date date)
    {
        // Dates before the build period read as 0 instead of indexing out of range.
        if ((int)date < 0)
        {
            return 0;
        }
        
        return scheduledPerDay[date];
    }

    /// <summary>
    /// Stores the given list itself; unlike SetScheduleAt it raises no event and leaves the vehicle
    /// dates as they are.
    /// </summary>
    public void SetFullSchedule(List<int> newSchedule)
    {
        scheduledPerDay = newSchedule;
    }

    public void SetScheduleAt(Date date, int newSchedule)
    {
        if (newSchedule == scheduledPerDay[date])
        {
            return;
        }

        var oldPlannedMaterialCount = scheduledPerDay[date];
        scheduledPerDay[date] = newSchedule;

        // A vehicle is needed for each exact multiple of the material capacity
        // e.g. 100 planned isolatie and 75 isolatie / truck capacity -> need 2 trucks
        // So changing 75 to 76 planned will add an extra truck, while 74 to 75 does not alter trucks.
        if (Contract.contractType == ContractType.Transporteur)
        {
            // Kept as a float so the divisions below are not integer divisions before rounding up.
            float materialCapacity = GameSimulation.I.GetMaterialUnitsPerSlot(Contract.buildingMaterial);
            
            var vehiclesForOldPlan = Mathf.CeilToInt(oldPlannedMaterialCount / materialCapacity);
            var vehiclesForNewPlan = Mathf.CeilToInt(newSchedule / materialCapacity);
            
            if (vehiclesForNewPlan > vehiclesForOldPlan)
            {
                // Adds one entry stamped with the current clock date per extra vehicle: 60 to 160
                // with capacity 75 goes from 1 to 3 vehicles, adding two dates.
                for (int i = vehiclesForOldPlan; i < vehiclesForNewPlan; ++i)
                {
                    vehicleSchedulingDates[date].Add(new Date(GameClock.I.Date));
                }
            }

            if (vehiclesForNewPlan < vehiclesForOldPlan)
            {
                for (int i = vehiclesForNewPlan; i < vehiclesForOldPlan; ++i)
                {
                    // Removes from the end, so the most recently added vehicle dates are dropped
                    // first.
                    vehicleSchedulingDates[date].RemoveAt(vehicleSchedulingDates[date].Count - 1);
                }
            }
        }

        GameEvents.I.onContractScheduleChanged?.Invoke(this, date, newSchedule);
    }

    /// <summary>
    /// Cuts the day's schedule and capacity by the percentage, each cut rounded up: 30% of 7
    /// scheduled removes ceil(2.1) = 3, leaving 4. Returns the removed amount as a positive number.
    /// </summary>
    public int ReduceScheduleByIncident(Date date, int percentage)
    {
        if (percentage == 0)
        {
            return 0;
        }

        var scheduledToDo = GetScheduleAt(date);
        var capToDo = GetCapacityAt(date);

        var scheduleChange = -Mathf.CeilToInt(scheduledToDo * (percentage / 100f));
        var capChange = -Mathf.CeilToInt(capToDo * (percentage / 100f));

        // Accumulates the net change over all incidents on that day, negative for reductions.
        alteredPerDay[date] += scheduleChange;
        SetScheduleAt(date, scheduledToDo + scheduleChange);
        SetCapacityAt(date, capToDo + capChange);

        GameEvents.I.onContractScheduleAlteredByIncidents?.Invoke(this, date, scheduleChange);

        // Return in positive amount
        return -scheduleChange;
    }

    /// <summary>
    /// Adds to the day's schedule and raises capacity only when the new schedule would exceed it:
    /// capacity 10, schedule 8, +5 gives capacity 13.
    /// </summary>
    public void AddScheduleByIncident(Date date, int scheduleChange)
    {
        if (scheduleChange == 0)
        {
            return;
        }

        var currentSchedule = GetScheduleAt(date);
        var currentCapacity = GetCapacityAt(date);
        var newCapacity = System.Math.Max(currentCapacity, currentSchedule + scheduleChange);

        alteredPerDay[date] += scheduleChange;
        // Capacity is raised before the schedule, so its event is raised before the schedule
        // event.
        SetCapacityAt(date, newCapacity);
        SetScheduleAt(date, currentSchedule + scheduleChange);

        GameEvents.I.onContractScheduleAlteredByIncidents?.Invoke(this, date, scheduleChange);
    }

    public int GetAlteredAt(Date date)
    {
        return alteredPerDay[date];
    }
    


    public List<int> GetFullUnsuccessfulSchedule()
    {
        return unsuccessfulPerDay;
    }

    public int GetUnsuccessfulScheduleAt(Date date)
    {
        if ((int)date < 0)
        {
            return 0;
        }

        return unsuccessfulPerDay[date];
    }

    public void SetUnsuccessfulScheduleAt(Date date, int newUnsuccessful)
    {
        if (newUnsuccessful == unsuccessfulPerDay[date])
        {
            return;
        }

        unsuccessfulPerDay[date] = newUnsuccessful;
        // Raised only when the value actually changes, because of the early return above.
        GameEvents.I.onContractUnsuccessfulAttemptsChanged?.Invoke(this, date, newUnsuccessful);
    }

    public int GetCapacityAt(Date date)
    {
        return capacityPerDay[date];
    }

    public void SetCapacityAt(Date date, int newCapacity)
    {
        if (newCapacity == capacityPerDay[date])
        {
            return;
        }

        capacityPerDay[date] = newCapacity;

        // The same event as revealing, so listeners get both reveals and incident-driven capacity
        // changes through it.
        GameEvents.I.onContractCapacityRevealed?.Invoke(this, date, newCapacity);
    }

    public bool IsCapacityRevealed(Date date)
    {
        // With revealedCapacityWeek at -1, no week counts as revealed.
        return date.Week <= revealedCapacityWeek;
    }

    /// <summary>
    /// True only for the week right after the revealed one, when the lookahead limit allows it and
    /// that week comes before the last build week.
    /// </summary>
    public bool IsCapacityLoadable(Date date)
    {
        if (IsCapacityRevealed(date))
        {
            return false;
        }

        // Do not reveal next week during the final round
        if (date.Week >= GameState.I.ScenarioCollection.buildWeeks - 1)
        {
            return false;
        }

        if (CanIncreaseRevealedCapacity() == false)
        {
            return false;
        }

        return date.Week == revealedCapacityWeek + 1;
    }

    public bool CanIncreaseRevealedCapacity()
    {
        // The revealed week never passes the last build week, buildWeeks - 1.
        if (revealedCapacityWeek >= GameState.I.ScenarioCollection.buildWeeks - 1)
        {
            return false;
        }

        // The revealed week may stay only a limited distance ahead of now: at week 2 with a max of
        // 2 and no investment, week 3 may advance to 4, but not past 4.
        return (revealedCapacityWeek - System.Math.Max(-1, GameClock.I.Date.Week)) < (GameState.I.ScenarioCollection.capacityRevealMaxWeeks + investmentCapacityRevealModifier);
    }

    public bool IncreaseRevealedCapacityWeek()
    {
        if (CanIncreaseRevealedCapacity() == false)
        {
            return false;
        }

        revealedCapacityWeek += 1;

        for (int weekday = 0; weekday < Date.DaysInAWeek; ++weekday)
        {
            // Builds each day of the newly revealed week from the week number and the weekday
            // index.
            var newlyRevealedDate = new Date(revealedCapacityWeek, (Weekday)weekday);
            GameEvents.I.onContractCapacityRevealed?.Invoke(this, newlyRevealedDate, GetCapacityAt(newlyRevealedDate));
        }

        return true;
    }

    /// <summary>
    /// Skips the lookahead limits of CanIncreaseRevealedCapacity; it only refuses to move
    /// backwards.
    /// </summary>
    public void SetRevealedCapacityWeek(int week)
    {
        if (revealedCapacityWeek > week)
        {
            Debug.LogWarning("Cannot decrease revealed capacity week, only increase");
            return;
        }

        if (revealedCapacityWeek == week)
        {
            return;
        }

        int oldWeek = revealedCapacityWeek;
        revealedCapacityWeek = week;

        // Announces every day of each newly covered week, from the old week + 1 up to the new one.
        for (int i = oldWeek + 1; i <= revealedCapacityWeek; ++i)
        {
            for (int weekday = 0; weekday < Date.DaysInAWeek; ++weekday)
            {
                var newlyRevealedDate = new Date(i, (Weekday)weekday);
                GameEvents.I.onContractCapacityRevealed?.Invoke(this, newlyRevealedDate, GetCapacityAt(newlyRevealedDate));
            }
        }
    }

    public List<Date> GetVehicleSchedulingDates(Date date)
    {
        if(Contract.contractType != ContractType.Transporteur)
        {
            return null;    // Only transporters have a vehicle scheduling
        }

        return vehicleSchedulingDates[date];
    }

    public bool UseFreeStatusUpdate()
    {
        if (FreeStatusUpdatesLeft <= 0)
        {
            return false;
        }

        // Each successful call uses up one free update; at zero or below it returns false without
        // changing anything.
        FreeStatusUpdatesLeft--;
        return true;
    }

    public void HandleHelpdeskInvestmentPurchase(Investment investment)
    {
        FreeStatusUpdatesLeft += investment.freeStatusUpdatesAmount;
    }

    public void HandleHelpdeskInvestmentSale(Investment investment)
    {
        // A sale can push the count to zero or below, after which UseFreeStatusUpdate returns
        // false.
        FreeStatusUpdatesLeft -= investment.freeStatusUpdatesAmount;
    }
}
