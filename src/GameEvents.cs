/*
 * Acts as a central hub of public delegate fields, one per game notification, grouped by round,
 * time, game state, score, building, warehouse, contract, incident, email, phone and investment.
 * Publishers such as the input and scoring singletons call a field through the null-conditional
 * invoke, so raising an event with no subscribers does nothing. Subscribers usually attach with +=
 * and detach with -= on the shared instance. Because these are plain public fields rather than C#
 * events, any code can also invoke them or replace every handler with a plain assignment, so only
 * = null or a new assignment clears other listeners.
 */
using System.Collections.Generic;
using UnityEngine;

#region GameEvents

public class GameEvents : GTSingletonBehaviour<GameEvents>
{
	#region RoundEvents
	public delegate void RoundStarted();
	/// <summary>
	/// Raised at the end of a round with that round's statistics.
	/// </summary>
	public delegate void RoundEnded(RoundStats stats);

	/// <summary>
	/// Each field starts null until something subscribes to it.
	/// </summary>
	public RoundStarted onRoundStarted;
	public RoundEnded onRoundEnded;
	#endregion // RoundEvents

	#region Time events

	public delegate void PauseChanged(bool isPaused);
	public delegate void WeekChanged(int week);
	public delegate void DayChanged(Date date);
	/// <summary>
	/// Reports how far the current part of the day has run, with the part, its length and a
	/// percentage.
	/// </summary>
	public delegate void DayPartProgress(GameClock.DayPart dayPart, float length, float percent);

    public PauseChanged onPauseChanged;
    /// <summary>
    /// Week start and week end share one delegate type; only the field used tells them apart.
    /// </summary>
    public WeekChanged onWeekStarted;
    public WeekChanged onWeekEnded;
    public DayChanged onDayStarted;
    /// <summary>
    /// Morning, midday and evening starts reuse the day signature, so handlers receive the date
    /// without the part of the day.
    /// </summary>
    public DayChanged onMorningStarted;
    public DayChanged onMiddayStarted;
    public DayChanged onEveningStarted;
    public DayChanged onDayEnded;
    public DayPartProgress onDayPartProgress;

    #endregion // Time events

    #region game state events

    public delegate void ExecutionPhaseStarted();

    public ExecutionPhaseStarted onExecutionPhaseStarted;

    #endregion // game state events

    #region Score events

    /// <summary>
    /// Every score delegate receives old and new totals. GameScoring derives the old total by
    /// subtracting the change gathered during the frame from the current sum.
    /// </summary>
    public delegate void ScoreChanged(int oldScore, int newScore);

    /// <summary>
    /// Raised from GameScoring.LateUpdate at most once per frame, and only when the summed change
    /// in that frame is not zero.
    /// </summary>
    public ScoreChanged onStaffCostChanged;
    public ScoreChanged onProductionCostChanged;
    public ScoreChanged onTransportCostChanged;
    public ScoreChanged onRidesChanged;
    public ScoreChanged onWorkloadChanged;

    #endregion // Score events

    #region Building events
    /// <summary>
    /// Reports a placed unit by floor, slot and material.
    /// </summary>
    public delegate void BuildingUnitPlaced(int floor, int slot, BuildingMaterial buildingMaterial);
    public BuildingUnitPlaced onBuildingUnitPlaced;
    #endregion // Building events

    #region Warehouse events

    public delegate void StorageSlotChanged(int slotIndex, StorageSlot storageSlot);
    /// <summary>
    /// Carries both the previous and the new stored amount, so listeners can compute the
    /// difference.
    /// </summary>
    public delegate void LeverancierStorageChanged(BuildingMaterial buildingMaterial, int oldStored, int newStored);
    public delegate void MaterialsDestroyed(BuildingMaterial buildingMaterial, int amount);

    public StorageSlotChanged onStorageSlotChanged;
    public LeverancierStorageChanged onLeverancierStorageChanged;
    public MaterialsDestroyed onMaterialsDestroyed;

    #endregion // Warehouse events

    #region Contract events

    public delegate void ContractChanged(ContractState contractState);
    public delegate void ContractScheduleChanged(ContractState contractState, Date date, int newScheduled);
    public delegate void ContractScheduleAlteredByIncidents(ContractState contractState, Date date, int altered);
    public delegate void ContractUnsuccessfulAttemptsChanged(ContractState contractState, Date date, int newUnsuccessful);
    public delegate void ContractCapacityRevealed(ContractState contractState, Date date, int capacity);
    /// <summary>
    /// The only contract event that carries Contract objects instead of a ContractState.
    /// </summary>
    public delegate void ContractsEnforced(List<Contract> contracts);

    /// <summary>
    /// GameInput.ConfirmContract invokes this inside a try/catch, so an exception in a handler is
    /// logged and does not reach the confirming code.
    /// </summary>
    public ContractChanged onContractConfirmed;
    public ContractScheduleChanged onContractScheduleChanged;
    public ContractScheduleAlteredByIncidents onContractScheduleAlteredByIncidents;
    public ContractUnsuccessfulAttemptsChanged onContractUnsuccessfulAttemptsChanged;
    public ContractCapacityRevealed onContractCapacityRevealed;
    /// <summary>
    /// Raised by GameInput.StartScheduling after scheduling flags are set and capacity revealing
    /// may have started. It is paired with onStopScheduling.
    /// </summary>
    public ContractChanged onStartScheduling;
    public ContractChanged onStopScheduling;
    public ContractChanged onStartRevealingCapacity;
    public ContractChanged onStartLoadingCapacity;
    public ContractChanged onStopRevealingCapacity;
    public ContractsEnforced onContractsEnforced;

    #endregion // Contract events

    #region Incident events

    public delegate void IncidentChanged(IncidentState incidentState);

    public IncidentChanged onIncidentAnnounced;
    public IncidentChanged onIncidentStarted;
    public IncidentChanged onIncidentEnded;
    #endregion // Incident events

    #region Email events

    public delegate void EmailAvailable(Email email);

    public EmailAvailable onEmailAvailable;

    #endregion // Email events

    #region Phone events
    public delegate void PhoneMessageAvailable(PhoneMessage phoneMessage);
    public PhoneMessageAvailable onPhoneMessageAvailable;
    #endregion // Phone events

    #region Investment events
    public delegate void InvestmentsAvailable(List<Investment> investments, int investmentBudget);
    public delegate void InvestmentBought(Investment investment);
    public delegate void InvestmentShopClosed();
    public delegate void PredictionChanged(GameStateDayPrediction dayPrediction);

    public InvestmentsAvailable onInvestmentsAvailable;
    public InvestmentBought onInvestmentBought;
    /// <summary>
    /// Selling reuses the purchase delegate type, so sold and bought handlers share one signature.
    /// </summary>
    public InvestmentBought onInvestmentSold;
    /// <summary>
    /// Raised by GameInput.CloseInvestmentShop after the shop's pause request has been removed.
    /// </summary>
    public InvestmentShopClosed onInvestmentShopClosed;
    public PredictionChanged onPredictionChanged;
    #endregion // Investment events

    /// <summary>
    /// No setup is needed, because every delegate field starts null.
    /// </summary>
    protected override void OnSingletonInitialize()
    {
    }
}

#endregion // GameEvents
