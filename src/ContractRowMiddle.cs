/*
 * Drives the middle part of one contract's schedule row, with one ContractRowEntry per day that is
 * updated from game events. Each handler ignores events whose contract state differs from the
 * row's. Setup binds a material and contract type and looks up the matching ContractRow, which
 * supplies the current contract state and whether scheduling mode is on. OnRoundStarted then
 * builds contractEntries. ContractConfirmed fills every day from a new contract, StartScheduling
 * and StopScheduling toggle the capacity and edit buttons, and ChangeSchedule forwards edits to
 * GameInput.
 */
using System.Linq;
using System.Collections.Generic;

public class ContractRowMiddle : ScheduleRowMiddle
{
    private ContractRow contractRow;
    /// <summary>
    /// Indexed by date; empty until the first round starts.
    /// </summary>
    private List<ContractRowEntry> contractEntries;

    public BuildingMaterial BuildingMaterial { get; private set; }
    public ContractType ContractType { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        GTSingletonBehaviour<GameEvents>.I.onDayStarted += OnDayStarted;
        GTSingletonBehaviour<GameEvents>.I.onContractScheduleChanged += OnScheduleChanged;
        GTSingletonBehaviour<GameEvents>.I.onContractScheduleAlteredByIncidents += OnScheduleAlteredByIncidents;
        GTSingletonBehaviour<GameEvents>.I.onContractUnsuccessfulAttemptsChanged += OnUnsuccessfulAttemptsChanged;
        GTSingletonBehaviour<GameEvents>.I.onContractCapacityRevealed += OnCapacityRevealed;
        GTSingletonBehaviour<GameEvents>.I.onStartLoadingCapacity += OnStartLoadingCapacity;
        GTSingletonBehaviour<GameEvents>.I.onPredictionChanged += OnPredictionChanged;
    }

    public void Setup(BuildingMaterial buildingMaterial, ContractType contractType)
    {
        BuildingMaterial = buildingMaterial;
        ContractType = contractType;
        contractRow = GTSingletonBehaviour<ScheduleUI>.I.GetContractRow(buildingMaterial, contractType);
        
        // A Transporteur row is hidden whenever the scenario's leveranciersHandleTransport flag is
        // set.
        if(contractType == ContractType.Transporteur)
        {
            gameObject.SetActive(!GTSingletonBehaviour<GameState>.I.Scenario.leveranciersHandleTransport);
        }
    }

    protected override void OnRoundStarted()
    {
        base.OnRoundStarted();
        contractEntries = entries.Cast<ContractRowEntry>().ToList();
        // Each day entry gets its own round-start reset after the list is built.
        contractEntries.ForEach(entry => entry.OnRoundStarted());
    }

    private void OnDayStarted(Date date)
    {
        // Negative dates have no entry and would fail as an index.
        if (date < 0)
            return;

        contractEntries[date].OnDayStarted();
    }

    public ContractRowEntry GetContractRowEntry(Date date)
    {
        return contractEntries[date];
    }

    public void ContractConfirmed(ContractState newContractState)
    {
        // schedule[i] is read for every entry index, so the full schedule must hold at least one
        // value per day of the row.
        var schedule = newContractState.GetFullSchedule();
        for (int i = 0; i < contractEntries.Count; i++)
        {
            contractEntries[i].SetScheduled(schedule[i]);
            contractEntries[i].SetCapacity(newContractState.GetCapacityAt(new Date(i)));
        }
    }

    private void OnScheduleChanged(ContractState contractState, Date date, int newScheduled)
    {
        // Events for other contracts reach every row, and this check keeps each row to its own
        // contract.
        if (contractRow.ContractState != contractState)
        {
            return;
        }

        contractEntries[date].SetScheduled(newScheduled);
    }

    private void OnScheduleAlteredByIncidents(ContractState contractState, Date date, int altered)
    {
        if (contractRow.ContractState != contractState)
        {
            return;
        }

        contractEntries[date].SetAltered(altered);
    }

    private void OnUnsuccessfulAttemptsChanged(ContractState contractState, Date date, int newUnsuccessful)
    {
        if (contractRow.ContractState != contractState)
        {
            return;
        }

        contractEntries[date].SetUnsuccessful(newUnsuccessful);
    }

    private void OnStartLoadingCapacity(ContractState contractState)
    {
        if (contractRow.ContractState != contractState)
        {
            return;
        }

        // Loading indicators appear only in scheduling mode, and only on days whose capacity can
        // be loaded.
        if (contractRow.IsScheduling)
        {
            foreach (var entry in contractEntries)
            {
                if (contractState.IsCapacityLoadable(entry.Date))
                    entry.ShowLoadingCapacity(true);
            }
        }

    }

    private void OnCapacityRevealed(ContractState contractState, Date date, int capacity)
    {
        if (contractRow.ContractState != contractState)
        {
            return;
        }

        // The capacity is always stored but is shown only in scheduling mode.
        contractEntries[date].SetCapacity(capacity);

        if (contractRow.IsScheduling)
        {
            contractEntries[date].ShowCapacity(true);
            if (CanEdit(date))
            {
                contractEntries[date].ShowEditButtons(true);
            }
        }
    }

    private void OnPredictionChanged(GameStateDayPrediction dayPrediction)
    {
        // There is no contract filter here, so every row updates its entry for the predicted date.
        contractEntries[dayPrediction.Date].UpdatePrediction(dayPrediction);
    }

    public void StartScheduling()
    {
        for (int i = 0; i < contractEntries.Count; i++)
        {
            if (contractRow.ContractState.IsCapacityRevealed(new Date(i)))
            {
                contractEntries[i].ShowCapacity(true);
                if (CanEdit(new Date(i)))
                {
                    contractEntries[i].ShowEditButtons(true);
                }
            }
        }
    }

    public void ChangeSchedule(Date date, int newScheduled)
    {
        // Only a supplier capacity shortage gets a response. The clock stays paused until the
        // popup's callback lifts this row's pause request.
        var result = GTSingletonBehaviour<GameInput>.I.ChangeSchedule(contractRow.ContractState, date, newScheduled);
        if (result == GameInput.ChangeScheduleResult.NOT_ENOUGH_CAPACITY_AT_LEVERANCIER)
        {
            GTSingletonBehaviour<GameClock>.I.RequestPause(this);
            GTPopup.ShowNotificationPopup(contractRow.transportScheduleFailedBecauseNotEnoughCapacityAtLeverancierNotificationLocalization, () => GTSingletonBehaviour<GameClock>.I.RemovePauseRequest(this));
            return;
        }
    }

    public void StopScheduling()
    {
        foreach (var entry in contractEntries)
        {
            entry.ShowCapacity(false);
            entry.ShowEditButtons(false);
        }
    }

    private bool CanEdit(Date date)
    {
        // Only future days with revealed capacity are editable; with the clock on day 3, day 4
        // onward qualifies.
        return date > GTSingletonBehaviour<GameClock>.I.Date && contractRow.ContractState.IsCapacityRevealed(date);
    }

    public void DisableInteractions(params UnityEngine.UI.Button[] except)
    {
        // Guards calls made before the first round has built the entry list.
        if (contractEntries.IsNullOrEmpty())
            return;

        foreach (var entry in contractEntries)
        {
            entry.DisableInteractions(except);
        }
    }

    public void EnableInteractions()
    {
        if (contractEntries.IsNullOrEmpty())
            return;

        foreach (var entry in contractEntries)
        {
            entry.EnableInteractions();
        }
    }
}
