/*
 * Turns player actions into changes to game state, clock, scoring and simulation, and raises the
 * matching GameEvents. Opening the contract shop or starting scheduling calls StartWorkload on the
 * clock, and closing the shop or stopping scheduling calls StopWorkload, so callers must pair
 * these calls. Scheduling changes and status requests add workload to GameScoring per building
 * material, with amounts taken from the scenario's regellast configuration. The investment shop
 * pauses the clock through a pause request keyed on the shop instance while it is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameInput : GTSingletonBehaviour<GameInput>
{
	/// <summary>
	/// Set only by StartScheduling and StopScheduling, so it reflects the most recent of those two
	/// calls.
	/// </summary>
	public bool IsScheduling { get; private set; }
	/// <summary>
	/// Null whenever no scheduling session is open.
	/// </summary>
	public ContractState SchedulingContractState { get; private set; }

	protected override void OnSingletonInitialize()
	{

	}

	#region Time

	public void StartWorkload()
	{
		GameClock.I.StartWorkload();
	}

	public void StopWorkload()
	{
		GameClock.I.StopWorkload();
	}

	#endregion // Time

	#region Contract Shop

	/// <summary>
	/// Returns the scenario's contracts of the given type for one material, sorted by reliability
	/// from lowest to highest.
	/// </summary>
	public List<Contract> OpenContractShop(ContractType contractType, BuildingMaterial buildingMaterial)
	{
		// Starts the workload clock even if no contracts are found. CloseContractShop must be
		// called afterwards to stop it.
		GameClock.I.StartWorkload();

		List<Contract> contracts = new List<Contract>();

		switch (contractType)
		{
			case ContractType.Leverancier:
				{
					contracts.AddRange(GameState.I.Scenario.leverancierContracten);
					break;
				}
			case ContractType.Transporteur:
				{
					contracts.AddRange(GameState.I.Scenario.transporteurContracten);
					break;
				}
			default:
				throw new ArgumentOutOfRangeException(nameof(contractType), contractType, null);
		}

		// Replaces the list with a filtered copy. With no match, the result is an empty list, not
		// null.
		contracts = contracts.FindAll(c => c.buildingMaterial == buildingMaterial);

		// Only logs; the empty list is still returned to the caller.
		if (contracts.Count == 0)
		{
			Debug.LogError($"Trying to open contract shop for {contractType}, {buildingMaterial} but found none.");
		}
		
		// Uses subtraction as the comparer: reliability 1 against 3 gives -2, so the less reliable
		// contract comes first.
		contracts.Sort((a, b) => (a.reliability - b.reliability));

		return contracts;
	}

	public void ConfirmContract(Contract contract)
	{
		// Creates a new state for every confirmation, so confirming the same contract twice passes
		// a second state to SetContractState.
		var contractState = new ContractState(contract);

		GameState.I.SetContractState(contractState);
		// Adds the fixed confirmContract workload for the contract's material.
		GameScoring.I.AddWorkload(contract.buildingMaterial, GameState.I.ScenarioCollection.regellastConfig.confirmContract);

		try
		{ 
			GameEvents.I.onContractConfirmed?.Invoke(contractState); 
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}
	}

	public void CloseContractShop()
	{
		GameClock.I.StopWorkload();
	}

	#endregion // Contract Shop

	#region Scheduling

	/// <summary>
	/// Records the session state, starts the workload clock and begins revealing capacity only when
	/// the contract still allows it.
	/// </summary>
	public void StartScheduling(ContractState contractState)
	{
		IsScheduling = true;
		SchedulingContractState = contractState;

		GameClock.I.StartWorkload();

		if (contractState.CanIncreaseRevealedCapacity())
		{
			GameSimulation.I.StartRevealingCapacity(contractState);
		}

		GameEvents.I.onStartScheduling?.Invoke(contractState);
	}

	public enum ChangeScheduleResult
	{
		SUCCESS,
		NOT_ENOUGH_CAPACITY,
		NOT_ENOUGH_CAPACITY_AT_LEVERANCIER
	}

	/// <summary>
	/// Always stores newScheduled, even when it exceeds capacity. The result only reports the
	/// problem, and the last matching check wins.
	/// </summary>
	public ChangeScheduleResult ChangeSchedule(ContractState contractState, Date date, int newScheduled)
	{
		ChangeScheduleResult result = ChangeScheduleResult.SUCCESS;

		// Capacity is checked against the date's capacity before the schedule is written.
		if (newScheduled > contractState.GetCapacityAt(date))
		{
			result = ChangeScheduleResult.NOT_ENOUGH_CAPACITY;
		}

		var oldScheduled = contractState.GetScheduleAt(date);
		contractState.SetScheduleAt(date, newScheduled);

		// Null when no ketensamenwerking investment has been bought for this material.
		Investment ketensamenwerking = GameState.I.InvestmentState.GetPurchasedKetensamenwerking(contractState.Contract.buildingMaterial);

		// Workload is charged only for increases; equal or lower schedules cost nothing.
		if (oldScheduled < newScheduled)
		{
			// Whole days between the target date and today. For example, 3 days ahead uses
			// planMoreDaysAhead, 2 uses plan2DaysAhead, and 1, 0 or a negative value uses
			// plan1DayAhead.
			var daysAhead = (int)(date - GameClock.I.Date);
			// A lower reliability adds more workload: reliability 2 gives 3, and reliability 5
			// gives 0.
			var baseReliability = 5 - contractState.Contract.reliability;

			int planAheadWorkload;
			var regellast = GameState.I.ScenarioCollection.regellastConfig;
			if (daysAhead > 2)
			{
				planAheadWorkload = regellast.planMoreDaysAhead;
			}
			else if (daysAhead > 1)
			{
				planAheadWorkload = regellast.plan2DaysAhead;
			}
			else
			{
				planAheadWorkload = regellast.plan1DayAhead;
			}

			int regellastInvestmentReduction = 0;
			if (contractState.Contract.contractType == ContractType.Leverancier ||
				contractState.Contract.contractType == ContractType.Transporteur)
			{
				if (ketensamenwerking != null)
				{
					// Holds a negative value, so the bought investment lowers the workload for
					// each action.
					regellastInvestmentReduction -= (int)ketensamenwerking.regellastReductionPerAction;
				}
			}

			// Clamped at 0 so the reduction never subtracts workload. For example, plan1DayAhead 2
			// plus reliability 2 (adding 3) minus a reduction of 8 gives -3, which becomes 0.
			GameScoring.I.AddWorkload(contractState.Contract.buildingMaterial,
				Mathf.Clamp(planAheadWorkload + baseReliability + regellastInvestmentReduction, 0, int.MaxValue));
		}

		// For a transporteur contract with the investment, auto-scheduling runs on every call. A
		// non-empty result overrides any earlier capacity result.
		if (ketensamenwerking != null 
			&& contractState.Contract.contractType == ContractType.Transporteur
			&& !GameSimulation.I.AutoScheduleForKetensamenwerking(contractState.Contract.buildingMaterial).IsNullOrEmpty())
		{
			result = ChangeScheduleResult.NOT_ENOUGH_CAPACITY_AT_LEVERANCIER;
		}

		// Incidents are re-evaluated only after an increase and outside the startup weeks.
		if (oldScheduled < newScheduled && !GameClock.I.InStartupWeeks())
		{
			GameSimulation.I.UpdateIncidents();
		}

		return result;
	}

	public void StopScheduling(ContractState contractState)
	{
		// State is cleared before the clock stops and before listeners run, so handlers already
		// see IsScheduling as false.
		IsScheduling = false;
		SchedulingContractState = null;

		GameClock.I.StopWorkload();

		GameSimulation.I.StopRevealingCapacity();

		GameEvents.I.onStopScheduling?.Invoke(contractState);
	}

	#endregion Scheduling

	#region Status Request

	/// <summary>
	/// Returns a waiting time and an optional phone message. The first free status updates cost no
	/// workload, and later ones add the statusRequests workload.
	/// </summary>
	public float RequestStatus(ContractState contractState, out string message)
	{
		if (contractState.FreeStatusUpdatesLeft > 0)
		{
			contractState.UseFreeStatusUpdate();
		} else
		{
			GameScoring.I.AddWorkload(contractState.Contract.buildingMaterial, GameState.I.ScenarioCollection.regellastConfig.statusRequests);
		}
		

		var incidentStates = GameState.I.GetActiveIncidentStates(contractState);

		// With no active incidents there is no message, and the fixed wait of 2 is returned
		// instead of the contract's waiting time.
		if (incidentStates.IsNullOrEmpty())
		{
			message = "";
			return 2f;
		}

		string returnMessage = "";
		IncidentState incidentState = null;

		bool returnNewMessageOnly = false;

		// Walks incidents from last to first, taking the latest incident that still has a message.
		for (var i = incidentStates.Count - 1; i >= 0; i--)
		{
			
			var nextMessage = incidentStates[i].GetNextPhoneMessage();

			if (returnMessage == "" && nextMessage != "")
			{
				returnMessage = nextMessage;
				incidentState = incidentStates[i];
				// If that incident already sent its last message, the search continues for an
				// earlier incident that has not, and prefers it.
				returnNewMessageOnly = incidentState.SentLastPhoneMessage();

				if (!returnNewMessageOnly)
				{
					break;
				}
			} else if (returnNewMessageOnly && nextMessage != "" && !incidentStates[i].SentLastPhoneMessage())
			{
				returnMessage = nextMessage;
				incidentState = incidentStates[i];

				break;
			}

		}

		message = returnMessage;
		// Only the incident whose message was returned advances its message index. No incident
		// advances when every message was empty.
		incidentState?.IncreasePhoneMessageIndex();

		return contractState.Contract.waitingTimeStatusRequest;
	}

	#endregion // Status Request

	#region Investment Shop

	/// <summary>
	/// Pauses the clock for as long as the shop is open, and returns investments grouped by type
	/// with the most expensive first within each type.
	/// </summary>
	public List<Investment> OpenInvestmentShop()
	{
		GameClock.I.RequestPause(InvestmentShop.I);

		return GameState.I.Scenario.investments
			.OrderBy(i => i.investmentType).ThenByDescending(i => i.costs)
			.ToList();
	}

	public InvestmentState.BuyInvestmentResult BuyInvestment(Investment investment)
	{
		return GameState.I.InvestmentState.BuyInvestment(investment);
	}

	public InvestmentState.SellInvestmentResult SellInvestment(Investment investment)
	{
		return GameState.I.InvestmentState.SellInvestment(investment);
	}

	/// <summary>
	/// Removes the shop's pause request, which must match the one made in OpenInvestmentShop.
	/// </summary>
	public void CloseInvestmentShop()
	{
		GameClock.I.RemovePauseRequest(InvestmentShop.I);
		GameEvents.I.onInvestmentShopClosed?.Invoke();
	}

	#endregion // Investment Shop
}
