/*
 * In Awake, subscribes lambdas to GameEvents that print each event's name and arguments to the
 * Unity console, grouped by topic. Each public flag enables one group. The flags are read only in
 * Awake, so changing them later neither adds nor removes subscriptions. The lambdas are anonymous
 * and are never removed here.
 */
using UnityEngine;

public class GameEventLogger : MonoBehaviour {
	/// <summary>
	/// Set these in the Inspector before the component wakes, since only their values at Awake
	/// matter.
	/// </summary>
	public bool logTimeEvents = true;
	public bool logScoreEvents = true;
	public bool logStateEvents = true;
	public bool logContractEvents = true;
	public bool logIncidentEvents = true;
	public bool logNotificationEvents = true;
	public bool logInvestmentEvents = true;
	public bool logPredictionEvents = true;

	private void Awake() {
		// Subscriptions start in Awake, so events raised before this runs are not logged.
		var events = GameEvents.I;
		if (logTimeEvents) {
			events.onRoundStarted += () => {
				print($"OnRoundStarted");
			};
			// Only the building-complete flag of RoundStats is printed.
			events.onRoundEnded += (RoundStats stats) => {
				print($"OnRoundEnded: building complete is {stats.isBuildingComplete}");
				
			};
			events.onWeekStarted += (int week) => {
				print($"OnWeekStarted: {week}");
			};
			events.onWeekEnded += (int week) => {
				print($"OnWeekEnded: {week}");
			};
			events.onDayStarted += (Date date) => {
				print($"OnDayStarted: {date}");
			};
			events.onMorningStarted += (Date date) => {
				print($"OnMorningStarted: {date}");
			};
			events.onMiddayStarted += (Date date) => {
				print($"OnMiddayStarted: {date}");
			};
			events.onEveningStarted += (Date date) => {
				print($"OnEveningStarted: {date}");
			};
			events.onDayEnded += (Date date) => {
				print($"OnDayEnded: {date}");
			};
			events.onExecutionPhaseStarted += () => {
				print($"OnExecutionPhaseStarted");
			};
		}

		if (logScoreEvents) {
			// Each score event carries the old and new values, and both are printed.
			events.onStaffCostChanged += (int oldScore, int newScore) => {
				print($"OnStaffCostChanged: from {oldScore} to {newScore}");
			};
			events.onProductionCostChanged += (int oldScore, int newScore) => {
				print($"OnProductionCostChanged: from {oldScore} to {newScore}");
			};
			events.onTransportCostChanged += (int oldScore, int newScore) => {
				print($"OnTransportCostChanged: from {oldScore} to {newScore}");
			};
			events.onRidesChanged += (int oldScore, int newScore) => {
				print($"OnRidesChanged: from {oldScore} to {newScore}");
			};
			events.onWorkloadChanged += (int oldScore, int newScore) => {
				print($"OnWorkloadChanged: from {oldScore} to {newScore}");
			};
		}

		if (logStateEvents) {
			events.onBuildingUnitPlaced += (int floor, int slot, BuildingMaterial buildingMaterial) => {
				print($"OnBuildingUnitPlaced: floor {floor}, slot {slot}, {buildingMaterial}");
			};
			events.onStorageSlotChanged += (int slotIndex, StorageSlot storageSlot) => {
				// Shows the slot's state after the change, including whether it is blocked.
				print($"OnStorageSlotChanged: slot {slotIndex} now has {storageSlot.quantity} {storageSlot.buildingMaterial}, blocked: {storageSlot.isBlocked}");
			};
			events.onLeverancierStorageChanged += (BuildingMaterial buildingMaterial, int oldStored, int newStored) => {
				print($"OnLeverancierStorageChanged: from {oldStored} to {newStored} {buildingMaterial} stored");
			};
			events.onMaterialsDestroyed += (BuildingMaterial buildingMaterial, int amount) => {
				print($"OnMaterialsDestroyed: {amount} {buildingMaterial}");
			};
		}

		if (logContractEvents) {
			events.onContractConfirmed += (contractState) => {
				// Contract lines show the contract name, plus the date and value for per-day
				// events.
				print($"OnContractConfirmed: " + contractState.Contract.name);
			};
			events.onContractScheduleChanged += (contractState, date, newScheduled) => {
				print($"OnContractScheduleChanged: {contractState.Contract.name} on {date}, value: {newScheduled}");
			};
			events.onContractScheduleAlteredByIncidents += (contractState, date, altered) => {
				print($"OnContractAlteredByIncidents: {contractState.Contract.name} on {date}, altered by: {altered}");
			};
			events.onContractUnsuccessfulAttemptsChanged += (contractState, date, unsuccessful) => {
				print($"OnUnsuccessfulAttemptsChanged: {contractState.Contract.name} on {date}, value: {unsuccessful}");
			};
			events.onContractCapacityRevealed += (contractState, date, capacity) => {
				print($"OnContractCapacityRevealed: {contractState.Contract.name} on {date}, capacity: {capacity}");
			};
			events.onStartRevealingCapacity += (contractState) => {
				print($"OnStartRevealingCapacity: " + contractState.Contract.name);
			};
			events.onStopRevealingCapacity += (contractState) => {
				print($"OnStopRevealingCapacity: " + contractState.Contract.name);
			};
		}

		if (logIncidentEvents) {
			// Only the incident name is printed, so the announcement, start and end of one
			// incident appear as three lines with the same name.
			events.onIncidentAnnounced += (incidentState) => {
				print($"OnIncidentAnnounced: " + incidentState.Incident.name);
			};
			events.onIncidentStarted += (incidentState) => {
				print($"OnIncidentStarted: " + incidentState.Incident.name);
			};
			events.onIncidentEnded += (incidentState) => {
				print($"OnIncidentEnded: " + incidentState.Incident.name);
			};
		}

		if (logNotificationEvents) {
			events.onEmailAvailable += (email) => {
				// Email lines show only the title, while phone lines show the message text.
				print($"OnEmailAvailable: " + email.title);
			};

			events.onPhoneMessageAvailable += (phoneMessage) => {
				print($"OnPhoneMessageAvailable: " + phoneMessage.message);
			};
		}

		if (logInvestmentEvents) {
			events.onInvestmentsAvailable += (investments, budget) => {
				// Prints the number of investments and the budget, not the individual investments.
				print($"OnInvestmentsAvailable: {investments.Count} investments with budget of {budget}");
			};
			events.onInvestmentBought += (investment) => {
				print($"OnInvestmentBought: " + investment.name);
			};
			events.onInvestmentSold += (investment) => {
				print($"OnInvestmentSold: " + investment.name);
			};
			events.onInvestmentShopClosed += () => {
				print($"OnInvestmentShopClosed");
			};
		}

		if (logPredictionEvents) {
			events.onPredictionChanged += (prediction) => {
				// Only the prediction's date is logged.
				print($"OnPredictionChanged: {prediction.Date}");
			};
		}
	}
}
