/*
 * Singleton holding one round's game state: scenario data, building, storage and investment
 * states, the prediction, one active contract per contract type and material, incidents, and the
 * last simulation results. Setup creates all of it and must run before StartSimulation or any
 * contract lookup. Arbeidskracht contracts are active from Setup on, while Leverancier and
 * Transporteur slots start empty and are filled through SetContractState. StartSimulation
 * announces the contracts already confirmed and the available investments, then recomputes every
 * prediction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

public class GameState : GTSingletonBehaviour<GameState>
{
    #region Data

    public ScenarioCollection ScenarioCollection { get; private set; }

    public Scenario Scenario { get; private set; }

    public BuildingState BuildingState { get; private set; }
    public StorageState StorageState { get; private set; }
    public LeverancierStorageState LeverancierStorageState { get; private set; }
    public InvestmentState InvestmentState { get; private set; }

    public Difficulty Difficulty { get; private set; }

    public GameStatePrediction Prediction { get; private set; }

    /// <summary>
    /// Each list has one slot per material, indexed by (int)BuildingMaterial; a null slot means no
    /// active contract of that type.
    /// </summary>
    private List<ContractState> activeArbeidskrachtContractStates;
    private List<ContractState> activeLeverancierContractStates;
    private List<ContractState> activeTransporteurContractStates;

    private List<IncidentState> incidentStates;
    
    /// <summary>
    /// Three entries in material order, reset at Setup; the current day's prediction reads
    /// LastWorkResult between the morning and evening announcements.
    /// </summary>
    public List<GameSimulation.WorkResult_PerBuildingMaterial> LastWorkResult { get; set; }
    public List<int> LastProductionResult { get; set; }
    public List<GameSimulation.TransportResult_PerBuildingMaterial> LastTransportResult { get; set; }

    #endregion

    #region Setup

    protected override void OnSingletonInitialize()
    {
    }

    public void Setup(ScenarioCollection scenarioCollection, Scenario scenario, Difficulty difficulty)
    {
        ScenarioCollection = scenarioCollection;
        Scenario = scenario;

        // Live states are built with triggerEvents true; predictions work on event-free copies.
        BuildingState = new BuildingState(scenarioCollection.buildingFloors, scenarioCollection.unitsPerFloor, triggerEvents: true);
        StorageState = new StorageState(scenario.storageCapacity, triggerEvents: true);
        LeverancierStorageState = new LeverancierStorageState(triggerEvents: true);
        // Must exist before the contract states below, because the ContractState constructor reads
        // GameState.I.InvestmentState.
        InvestmentState = new InvestmentState(scenario.investmentsEnabled, scenario.availableInvestmentCoins, scenario.investments);
        Difficulty = difficulty;
        
        Prediction = new GameStatePrediction();
        
        // Three null slots: no Transporteur or Leverancier contract until one is set.
        activeTransporteurContractStates = Enumerable.Repeat((ContractState)null, 3).ToList();
        activeLeverancierContractStates = Enumerable.Repeat((ContractState)null, 3).ToList();
        // Lookups index by (int)BuildingMaterial, so the entries are listed in PrefabWanden,
        // Isolatie, Gevelstenen order.
        activeArbeidskrachtContractStates = new List<ContractState>()
        {
            new ContractState(scenario.arbeidskrachtPrefabWandenContract),
            new ContractState(scenario.arbeidskrachtIsolatieContract),
            new ContractState(scenario.arbeidskrachtGevelstenenContract)
        };

        incidentStates = new List<IncidentState>();

        LastWorkResult = new List<GameSimulation.WorkResult_PerBuildingMaterial>()
        {
            new GameSimulation.WorkResult_PerBuildingMaterial(),
            new GameSimulation.WorkResult_PerBuildingMaterial(),
            new GameSimulation.WorkResult_PerBuildingMaterial(),
        };
        LastProductionResult = new List<int>() { 0, 0, 0 };
        LastTransportResult = new List<GameSimulation.TransportResult_PerBuildingMaterial>()
        {
            new GameSimulation.TransportResult_PerBuildingMaterial(),
            new GameSimulation.TransportResult_PerBuildingMaterial(),
            new GameSimulation.TransportResult_PerBuildingMaterial(),
        };
    }

    public void StartSimulation()
    {
        // Confirm the Arbeidskracht contracts at the start
        foreach (var contractState in activeArbeidskrachtContractStates)
        {
            // Each event call has its own try, so one failing listener does not stop the other
            // contracts or the prediction update.
            try
            {
                GameEvents.I.onContractConfirmed?.Invoke(contractState);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        if (Scenario.investmentsEnabled == true)
        {
            try
            {
                GameEvents.I.onInvestmentsAvailable?.Invoke(Scenario.investments, Scenario.availableInvestmentCoins);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        // Run after the events so predictions see any state that listeners changed.
        Prediction.UpdateAll();
    }

    #endregion

    #region Contracts

    public bool HasContract(ContractType contractType, BuildingMaterial buildingMaterial)
    {
        return GetContractState(contractType, buildingMaterial) != null;
    }

    public ContractState GetContractState(ContractType contractType, BuildingMaterial buildingMaterial)
    {
        int bmIndex = (int)buildingMaterial;
        switch (contractType)
        {
            case ContractType.Arbeidskracht: return activeArbeidskrachtContractStates[bmIndex];
            case ContractType.Leverancier: return activeLeverancierContractStates[bmIndex];
            case ContractType.Transporteur: return activeTransporteurContractStates[bmIndex];
        }

        // Reached only for a contract type outside the three cases.
        return null;
    }

    public List<ContractState> GetContractStates(BuildingMaterial buildingMaterial)
    {
        // Goes through every ContractType value and drops the empty slots, so the result lists
        // only active contracts for the material.
        return Enum.GetValues(typeof(ContractType)).Cast<ContractType>().Select(c => GetContractState(c, buildingMaterial)).Where(c => c != null).ToList();
    }

    public void SetContractState(ContractState contractState)
    {
        // Overwrites whatever state held the slot for this type and material.
        int bmIndex = (int)contractState.Contract.buildingMaterial;
        switch (contractState.Contract.contractType)
        {
            case ContractType.Arbeidskracht: activeArbeidskrachtContractStates[bmIndex] = contractState; break;
            case ContractType.Leverancier: activeLeverancierContractStates[bmIndex] = contractState; break;
            case ContractType.Transporteur: activeTransporteurContractStates[bmIndex] = contractState; break;
        }
    }

    public bool IsContractActive(Contract contract)
    {
        var state = GetContractState(contract.contractType, contract.buildingMaterial);
        // Compares by ID, so a different contract of the same type and material gives false.
        return state != null && state.Contract.ID == contract.ID;
    }
    
    #endregion

    #region Incidents

    public void RegisterIncident(IncidentState incidentState)
    {
        // No duplicate check; the same state can be added more than once.
        incidentStates.Add(incidentState);
    }

    public IEnumerable<IncidentState> GetIncidentStates()
    {
        // A read-only view over the live list, so later registrations show through it.
        return incidentStates.AsReadOnly();
    }

    public List<IncidentState> GetActiveIncidentStates(ContractState contractState)
    {
        var allAffectingContract = new List<IncidentState>();
        foreach (var incidentState in incidentStates)
        {
            // Counts an incident only while its status is none of NotActive, Ended or
            // EndEmailSent, and only if its contract list contains this state.
            if (incidentState.activeContractStates != null
                && incidentState.Status != IncidentStatus.NotActive
                && incidentState.Status != IncidentStatus.Ended
                && incidentState.Status != IncidentStatus.EndEmailSent
                && incidentState.activeContractStates.Contains(contractState))
            {
                allAffectingContract.Add(incidentState);
            }
        }

        return allAffectingContract;
    }

    public bool HasStateForIncident(Incident incident)
    {
        return incidentStates.Any(i => i.Incident == incident);
    }

    // If true, this returns the purchased ketensamenwerking investment
    [CanBeNull]
    public Investment InvestmentPreventingIncident(Incident incident)
    {
        // BlockedStorage incidents and incidents not flagged as skippable are never prevented;
        // otherwise the first purchased Ketensamenwerking among the distinct materials of the
        // incident's contracts is returned.
        if (incident.incidentType == IncidentType.BlockedStorage || incident.skippedIfKetensamenwerkingInvestment == false)
        {
            return null;
        }

        // Get the purchased investment 
        return incident.contracts
            .Select(c => c.buildingMaterial)
            .Distinct()
            .Select(bm => InvestmentState.GetPurchasedKetensamenwerking(bm))
            .FirstOrDefault(i => i != null);
    }

    #endregion

}
