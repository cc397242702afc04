/*
 * Runs the day-by-day building simulation. Clock events drive morning construction, midday
 * production, evening transport and nightly storage charges, and each step changes the storage and
 * building states held by GameState.I and charges costs to GameScoring.I. WorkOnBuilding,
 * ProduceGoods and TransportGoods also serve forecasting when isPrediction is set: that skips
 * costs, phone messages and failure records, but the states passed in are still changed. Incidents
 * become dated tasks in two lists, one drained each morning and one at day end, and both lists
 * must stay sorted by date. StartScenario must run before the day handlers, since it creates the
 * task lists and sets up clock, state and scoring.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameToolkit.Localization;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Receives clock and investment events and turns them into changes to the shared game state,
/// scoring charges and phone messages.
/// </summary>
public class GameSimulation : GTSingletonBehaviour<GameSimulation>
{
    /// <summary>
    /// Set by EndRound and cleared by StartScenario; EndRound checks it, so the round-end work
    /// happens at most once per scenario.
    /// </summary>
    public bool RoundEnded { get; private set; }

    /// <summary>
    /// Each pair is chosen by count: the Single variant when exactly one unit failed, the other
    /// otherwise. WorkOnBuilding formats them with the count and the localized material name, and
    /// the prerequisite texts also get the prerequisite's name.
    /// </summary>
    [Header("Phone messages")]
    public LocalizedText incident_materialsDestroyed;
    public LocalizedText incident_materialsDestroyedSingle;
    public LocalizedText building_alreadyPlacedAll;
    public LocalizedText building_alreadyPlacedAllSingle;
    public LocalizedText building_prerequisiteNotCompleted;
    public LocalizedText building_prerequisiteNotCompletedSingle;
    public LocalizedText building_noMaterialInStorage;
    public LocalizedText building_noMaterialInStorageSingle;

    /// <summary>
    /// Transport failure texts, used by TransportGoods for units that did not fit in storage and
    /// for units missing at the Leverancier.
    /// </summary>
    public LocalizedText transport_storageFull;
    public LocalizedText transport_storageFullSingle;
    public LocalizedText transport_missingAtLeverancier;
    public LocalizedText transport_missingAtLeverancierSingle;

    /// <summary>
    /// Handle of the running capacity-reveal coroutine, or null when none runs; WeekStarted only
    /// starts a reveal while it is null.
    /// </summary>
    Coroutine revealCapacityCoroutine = null;
    /// <summary>
    /// The contract being revealed, kept so StopRevealingCapacity can pass it to the stop event.
    /// </summary>
    ContractState revealCapacityContractState = null;

    #region Initialization

    /// <summary>
    /// Hooks the day-phase and investment handlers into GameEvents.I. The handlers use morningTasks
    /// and eveningTasks, which StartScenario replaces with fresh lists.
    /// </summary>
    protected override void OnSingletonInitialize()
    {
        GameEvents.I.onMorningStarted += MorningStarted;
        GameEvents.I.onMiddayStarted += MiddayStarted;
        GameEvents.I.onEveningStarted += EveningStarted;
        GameEvents.I.onDayEnded += DayEnded;

        GameEvents.I.onWeekStarted += WeekStarted;
        GameEvents.I.onExecutionPhaseStarted += ExecutionPhaseStarted;
        GameEvents.I.onInvestmentBought += HandleInvestmentBought;
        GameEvents.I.onInvestmentSold += HandleInvestmentSold;
    }
    
    /// <summary>
    /// Resets per-round state, then sets up clock, state and scoring for the chosen scenario and
    /// difficulty. Starting the clock and state and scheduling the always-happening incidents are
    /// deferred to the next frame through GTRun.NextFrame, so they run after all of this setup.
    /// </summary>
    public void StartScenario(ScenarioCollection scenarioCollection, Scenario scenario, Difficulty difficulty)
    {
        RoundEnded = false;
        morningTasks = new List<DateTask>();
        eveningTasks = new List<DateTask>();

        GameClock.I.Setup(scenarioCollection, scenario);
        GameState.I.Setup(scenarioCollection, scenario, difficulty);
        GameScoring.I.Reset();

        // Clock and state are started before SetupNonDynamicIncidents, which reads the scenario
        // and compares incident dates with the clock date.
        GTRun.NextFrame(() =>
        {
            GameClock.I.StartSimulation();
            GameState.I.StartSimulation();
            SetupNonDynamicIncidents();
        });
    }

    #endregion

    #region Workday Start

    /// <summary>
    /// Due morning tasks, such as incident announcements and starts, run before construction is
    /// worked out for the day. Negative dates are ignored here and in the other phase handlers, so
    /// nothing happens before day 0.
    /// </summary>
    void MorningStarted(Date date)
    {
        if ((int) date < 0) return;

        ExecuteMorningTasks();

        // Live states are passed with isPrediction false, so costs, messages and failure records
        // apply; the prediction is refreshed afterwards from the changed state.
        var workResult = WorkOnBuilding(GameClock.I.Date, GameState.I.StorageState, GameState.I.BuildingState, false);
        GameState.I.LastWorkResult = workResult;
        GameState.I.Prediction.UpdateAll();
    }

    /// <summary>
    /// Midday ends the round once the building reports completion, then lets Leverancier contracts
    /// produce into their storage.
    /// </summary>
    void MiddayStarted(Date date)
    {
        if ((int) date < 0) return;
        
        // EndRound returns early on later calls, so a completed building checked again does not
        // end the round twice.
        if (GameState.I.BuildingState.IsCompleted())
        {
            EndRound();
        }
        
        // Goods produced here only reach the site storage in the evening, through TransportGoods.
        var productionResult = ProduceGoods(GameClock.I.Date, GameState.I.LeverancierStorageState, false);
        GameState.I.LastProductionResult = productionResult;
        GameState.I.Prediction.UpdateAll();
    }

    /// <summary>
    /// Transport runs after midday production, so units produced today can be fetched the same
    /// evening.
    /// </summary>
    void EveningStarted(Date date)
    {
        if ((int) date < 0) return;

        var transportResult = TransportGoods(GameClock.I.Date, GameState.I.LeverancierStorageState, GameState.I.StorageState, false);
        GameState.I.LastTransportResult = transportResult;
        GameState.I.Prediction.UpdateAll();
    }

    /// <summary>
    /// Due evening tasks, such as incident ends, run first; the nightly charges are then measured
    /// on what is left in site and Leverancier storage.
    /// </summary>
    void DayEnded(Date date)
    {
        if ((int) date < 0) return;

        ExecuteEveningTasks();
        
        MeasureStorageWorkload();
        MeasureLeverancierStorageCost();
    }

    #endregion

    #region Weekday Start

    /// <summary>
    /// If the player is scheduling a contract whose revealed capacity can still grow and no reveal
    /// is running, a new reveal starts for that contract at the week start.
    /// </summary>
    void WeekStarted(int week)
    {
        if (GameInput.I.IsScheduling &&
            revealCapacityCoroutine == null &&
            GameInput.I.SchedulingContractState.CanIncreaseRevealedCapacity())
        {
            StartRevealingCapacity(GameInput.I.SchedulingContractState);
        }
    }

    #endregion
    
    #region Tasks

    /// <summary>
    /// Runs every task dated today or earlier. The loop stops at the first task dated later, so
    /// morningTasks must be sorted ascending by date, or due tasks would wait behind a later one.
    /// </summary>
    void ExecuteMorningTasks()
    {
        while (morningTasks.Count > 0 && GameClock.I.Date >= morningTasks[0].date)
        {
            // Shift takes the head task, so each due task runs once and the loop advances.
            var morningTask = morningTasks.Shift();
            morningTask.Execute();
        }
    }

    /// <summary>
    /// Same draining rule as ExecuteMorningTasks, applied to eveningTasks at day end.
    /// </summary>
    void ExecuteEveningTasks()
    {
        while (eveningTasks.Count > 0 && GameClock.I.Date >= eveningTasks[0].date)
        {
            var eveningTask = eveningTasks.Shift();
            eveningTask.Execute();
        }
    }

    #endregion

    #region Actions

    /// <summary>
    /// Outcome of one morning for one material; placed plus the three error counts equals the
    /// number of teams scheduled that day.
    /// </summary>
    public class WorkResult_PerBuildingMaterial
    {
        public int placed;
        public int errorAlreadyPlacedAll;
        public int errorPrerequisite;
        public int errorNoMaterialsInStorage;
    }

    /// <summary>
    /// Each scheduled Arbeidskracht team moves one unit from storage onto the building. The result
    /// holds three entries indexed by (int)buildingMaterial, so material values must be 0, 1 and 2.
    /// A material without a contract state keeps null. Example: 4 teams with 2 units in storage and
    /// both placements succeeding give placed = 4 - 0 - 0 - 2 = 2.
    /// </summary>
    public List<WorkResult_PerBuildingMaterial> WorkOnBuilding(Date date, StorageState storageState, BuildingState buildingState, bool isPrediction)
    {
        var workResult = new List<WorkResult_PerBuildingMaterial>
        {
            null, null, null
        };

        foreach (var buildingMaterial in GetOrderedBuildingMaterials())
        {
            var contractState = GameState.I.GetContractState(ContractType.Arbeidskracht, buildingMaterial);
            
            // Materials without an Arbeidskracht contract do no work and incur no staff cost.
            if (contractState == null) continue;

            var scheduledCount = contractState.GetScheduleAt(date);
            int countPlaced = 0;
            int countAlreadyPlacedAll = 0;
            int countBlocked = 0;
            int countNoMaterialsInStorage = 0;

            for (int unit = 0; unit < scheduledCount; unit++)
            {
                // A unit is taken from storage before placement is tried, and a failed placement
                // puts it back. Storage therefore only loses placed units, and a later team in
                // this loop can take the same unit again.
                if (storageState.Remove(buildingMaterial))
                {
                    var addResult = buildingState.TryToPlace(buildingMaterial);
                    
                    if (addResult != BuildingState.PlacementStatus.Placed)
                    {
                        storageState.Add(buildingMaterial, 1);
                        
                        if (addResult == BuildingState.PlacementStatus.AlreadyPlacedAll)
                        {
                            countAlreadyPlacedAll++;
                        }
                        else if (addResult == BuildingState.PlacementStatus.PrerequisiteNotCompleted)
                        {
                            countBlocked++;
                        }
                    }
                }
                else
                {
                    countNoMaterialsInStorage++;
                }
            }

            // placed is derived rather than counted: the scheduled count minus the three failure
            // counts.
            workResult[(int) buildingMaterial] = new WorkResult_PerBuildingMaterial()
            {
                placed = scheduledCount - countAlreadyPlacedAll - countBlocked - countNoMaterialsInStorage,
                errorAlreadyPlacedAll = countAlreadyPlacedAll,
                errorPrerequisite = countBlocked,
                errorNoMaterialsInStorage = countNoMaterialsInStorage
            };

            // Predictions stop here, leaving scoring, phone messages and the contract's failure
            // record untouched.
            if (!isPrediction)
            {
                // Staff cost is charged for every scheduled team, whether or not it placed
                // anything; e.g. 3 teams at costPerTeam 100 add 300.
                GameScoring.I.AddStaffCost(buildingMaterial, scheduledCount * ((ArbeidskrachtContract) contractState.Contract).costPerTeam); 
                
                if (countAlreadyPlacedAll > 0)
                {
                    string alreadyPlacedAllQuip = (countAlreadyPlacedAll == 1 ? building_alreadyPlacedAllSingle : building_alreadyPlacedAll).Format(countAlreadyPlacedAll.ToString(), GameLocalization.I.Localize(buildingMaterial).Value).ToString();
                    // Listener exceptions are logged and swallowed, so a failing message
                    // subscriber does not stop the remaining materials from being processed.
                    try { GameEvents.I.onPhoneMessageAvailable?.Invoke(new PhoneMessage(contractState, alreadyPlacedAllQuip)); }  catch (Exception e) { Debug.LogError(e); }
                }

                if (countBlocked > 0)
                {
                    var prerequisiteText = countBlocked == 1 ? building_prerequisiteNotCompletedSingle : building_prerequisiteNotCompleted;
                    string materialName = (string) GameLocalization.I.Localize(buildingMaterial);
                    // The prerequisite name stays empty for PrefabWanden; Isolatie is reported as
                    // waiting on PrefabWanden, and Gevelstenen on Isolatie.
                    string prerequisiteName = "";
                    if (buildingMaterial == BuildingMaterial.Isolatie)
                    {
                        prerequisiteName = (string) GameLocalization.I.Localize(BuildingMaterial.PrefabWanden);
                    }
                    if (buildingMaterial == BuildingMaterial.Gevelstenen)
                    {
                        prerequisiteName = (string) GameLocalization.I.Localize(BuildingMaterial.Isolatie);
                    }
                    string prerequisiteQuip = prerequisiteText.Format(countBlocked.ToString(), materialName, prerequisiteName).ToString();
                    try { GameEvents.I.onPhoneMessageAvailable?.Invoke(new PhoneMessage(contractState, prerequisiteQuip)); }  catch (Exception e) { Debug.LogError(e); }
                }

                if (countNoMaterialsInStorage > 0)
                {
                    string noMaterialInStorageQuip = (countNoMaterialsInStorage == 1 ? building_noMaterialInStorageSingle : building_noMaterialInStorage).Format(countNoMaterialsInStorage.ToString(), (string) GameLocalization.I.Localize(buildingMaterial)).ToString();
                    try { GameEvents.I.onPhoneMessageAvailable?.Invoke(new PhoneMessage(contractState, noMaterialInStorageQuip)); }  catch (Exception e) { Debug.LogError(e); }
                }

                // Failures are recorded against the clock's current date rather than the date
                // argument, as the sum of all three error counts.
                contractState.SetUnsuccessfulScheduleAt(GameClock.I.Date, countAlreadyPlacedAll + countBlocked + countNoMaterialsInStorage);
            }
        }
        
        return workResult;
    }

    /// <summary>
    /// Adds each Leverancier's scheduled amount for the date to the given Leverancier storage. It
    /// returns the amounts by material index, with 0 where nothing was scheduled or no contract
    /// exists.
    /// </summary>
    public List<int> ProduceGoods(Date date, LeverancierStorageState leverancierStorageState, bool isPrediction)
    {
        List<int> productionResult = new List<int>
        {
            0, 0, 0
        };
        
        // When Leveranciers handle transport, nothing is produced into Leverancier storage;
        // TransportGoods delivers their schedule straight to site storage instead.
        if (GameState.I.Scenario.leveranciersHandleTransport)
        {
            return productionResult;
        }

        foreach (var buildingMaterial in GetOrderedBuildingMaterials())
        {
            var contractState = GameState.I.GetContractState(ContractType.Leverancier, buildingMaterial);
            if (contractState == null) continue;

            var scheduleAmount = contractState.GetScheduleAt(date);
            if (scheduleAmount > 0)
            {
                leverancierStorageState.Add(buildingMaterial, scheduleAmount);
                productionResult[(int) buildingMaterial] = scheduleAmount;
            }
        }
        
        return productionResult;
    }

    /// <summary>
    /// One evening's transport outcome for one material. Vehicles are counted in loads of
    /// GetMaterialUnitsPerSlot units, rounded up.
    /// </summary>
    public class TransportResult_PerBuildingMaterial
    {
        public int transported;
        public int scheduledVehicles;
        public int errorNoMaterialsAtLeverancier;
        public int errorStorageFull;
        public int returnedVehicles;
    }

    /// <summary>
    /// Moves goods into site storage for the date and returns results by material index, null for
    /// materials without a contract or with nothing scheduled. The scenario decides which contract
    /// drives this: with leveranciersHandleTransport the Leverancier schedule is delivered
    /// directly, otherwise Transporteur contracts fetch from Leverancier storage. Both state
    /// arguments change in prediction mode too.
    /// </summary>
    public List<TransportResult_PerBuildingMaterial> TransportGoods(Date date, LeverancierStorageState leverancierStorageState, StorageState storageState, bool isPrediction)
    {
        var transportResult = new List<TransportResult_PerBuildingMaterial>
        {
            null, null, null
        };
        
        // Leverancier branch: there is no Leverancier stock to draw from, so the whole schedule is
        // offered to storage and only storage space limits it.
        if (GameState.I.Scenario.leveranciersHandleTransport)
        {
            foreach (var buildingMaterial in GetOrderedBuildingMaterials())
            {
                var contractState = GameState.I.GetContractState(ContractType.Leverancier, buildingMaterial);
                if (contractState == null) continue;

                var scheduleAmount = contractState.GetScheduleAt(date);
                var leverancierContract = (LeverancierContract) contractState.Contract;
                var materialUnitsPerSlot = GetMaterialUnitsPerSlot(buildingMaterial);

                if (scheduleAmount > 0)
                {
                    // The return value is used as the number of units that did not fit.
                    var countNotAddedToStorage = storageState.Add(buildingMaterial, scheduleAmount);

                    // Example: 25 units at 10 per slot with 18 fitting leave 7 refused, 3 vehicles
                    // scheduled (ceil 2.5) and 1 returned (ceil 0.7).
                    var scheduledVehicles = Mathf.CeilToInt(scheduleAmount / (float) materialUnitsPerSlot);
                    var returnedVehicles = Mathf.CeilToInt(countNotAddedToStorage / (float) materialUnitsPerSlot);

                    transportResult[(int) buildingMaterial] = new TransportResult_PerBuildingMaterial()
                    {
                        transported = scheduleAmount - countNotAddedToStorage,
                        scheduledVehicles = scheduledVehicles,
                        errorNoMaterialsAtLeverancier = 0,
                        errorStorageFull = countNotAddedToStorage,
                        returnedVehicles = returnedVehicles
                    };

                    if (!isPrediction)
                    {
                        // Production is paid only on units that fit, but transport is paid on the
                        // schedule plus refused units, so refused units are paid for twice. In the
                        // example above that is 18 units of production and 32 of transport.
                        var productionCost = ((scheduleAmount - countNotAddedToStorage) * leverancierContract.productionCostPerUnit);
                        var transportCost = ((scheduleAmount + countNotAddedToStorage) * leverancierContract.transportCostPerUnit);
                        GameScoring.I.AddProductionCost(buildingMaterial, productionCost + transportCost);
                        GameScoring.I.AddRides(buildingMaterial, scheduledVehicles + returnedVehicles);
                        
                        if (countNotAddedToStorage > 0)
                        {
                            contractState.SetUnsuccessfulScheduleAt(GameClock.I.Date, countNotAddedToStorage);

                            var quip = (countNotAddedToStorage == 1 ? transport_storageFullSingle : transport_storageFull).Format(countNotAddedToStorage.ToString(), (string) GameLocalization.I.Localize(buildingMaterial)).ToString();
                            try { GameEvents.I.onPhoneMessageAvailable?.Invoke(new PhoneMessage(contractState, quip)); } catch (Exception e) { Debug.LogError(e); }
                        }
                    }
                }
            }
        }
        else
        {
            // Transporteur branch: the amount fetched is limited first by Leverancier stock, then
            // by storage space.
            foreach (var buildingMaterial in GetOrderedBuildingMaterials())
            {
                var contractState = GameState.I.GetContractState(ContractType.Transporteur, buildingMaterial);
                if (contractState == null) continue;

                var scheduleAmount = contractState.GetScheduleAt(date);
                var transportContract = (TransporteurContract) contractState.Contract;
                if (scheduleAmount > 0)
                {
                    var available = leverancierStorageState.GetStored(buildingMaterial);
                    var materialUnitsPerSlot = GetMaterialUnitsPerSlot(buildingMaterial);
                    var scheduledVehicles = Mathf.CeilToInt(scheduleAmount / (float) materialUnitsPerSlot);
                    // Example: 10 scheduled, 4 in stock, 5 per slot, 3 fitting. That gives fetched
                    // 4, refused 1, transported 3, 2 vehicles, 1 returned and 6 not available.
                    var fetched = Math.Min(available, scheduleAmount);
                    var countNotAddedToStorage = storageState.Add(buildingMaterial, fetched);
                    var transported = fetched - countNotAddedToStorage;
                    var returnedVehicles = Mathf.CeilToInt(countNotAddedToStorage / (float) materialUnitsPerSlot);

                    // Only units that reached storage leave Leverancier stock; refused units stay
                    // there.
                    leverancierStorageState.Remove(buildingMaterial, transported);

                    // Shortfall at the Leverancier, clamped at zero when stock covers the
                    // schedule.
                    var countNotAvailable = Math.Max(0, scheduleAmount - available);

                    transportResult[(int) buildingMaterial] = new TransportResult_PerBuildingMaterial()
                    {
                        transported = transported,
                        scheduledVehicles = scheduledVehicles,
                        errorNoMaterialsAtLeverancier = countNotAvailable,
                        errorStorageFull = countNotAddedToStorage,
                        returnedVehicles = returnedVehicles
                    };

                    if (!isPrediction)
                    {
                        // The material's Leverancier contract state is used without a null check,
                        // so it must exist whenever a Transporteur contract is scheduled.
                        var leverancierContract = (LeverancierContract) GameState.I.GetContractState(ContractType.Leverancier, buildingMaterial).Contract;

                        int transportCost = 0;
                        // Each vehicle is priced by how many days before today it was booked: 1 or
                        // fewer days uses the 1-day rate, 2 days the 2-day rate, and more the
                        // remaining rate. The list must hold at least scheduledVehicles entries.
                        var vehicleSchedulingDates = contractState.GetVehicleSchedulingDates(GameClock.I.Date);
                        for (int i = 0; i < scheduledVehicles; i++)
                        {
                            var daysAhead = (int) (GameClock.I.Date - vehicleSchedulingDates[i]);

                            if (daysAhead <= 1)
                            {
                                transportCost += transportContract.transportCost1DayAhead;
                            }
                            else if (daysAhead <= 2)
                            {
                                transportCost += transportContract.transportCost2DaysAhead;
                            }
                            else
                            {
                                transportCost += transportContract.transportCostMoreDaysAhead;
                            }
                        }
                        
                        // Returned vehicles are priced at the 1-day rate, and production is paid
                        // only on transported units.
                        GameScoring.I.AddTransportCost(buildingMaterial, transportCost + (returnedVehicles * transportContract.transportCost1DayAhead));
                        GameScoring.I.AddProductionCost(buildingMaterial, transported * leverancierContract.productionCostPerUnit);
                        GameScoring.I.AddRides(buildingMaterial, scheduledVehicles + returnedVehicles);

                        // Both shortfalls, missing stock and refused units, count as unsuccessful
                        // for the day.
                        contractState.SetUnsuccessfulScheduleAt(GameClock.I.Date, countNotAvailable + countNotAddedToStorage);

                        if (countNotAddedToStorage > 0)
                        {
                            var quip =
                                (countNotAddedToStorage == 1 ? transport_storageFullSingle : transport_storageFull)
                                .Format(countNotAddedToStorage.ToString(), (string) GameLocalization.I.Localize(buildingMaterial)).ToString();
                            try { GameEvents.I.onPhoneMessageAvailable?.Invoke(new PhoneMessage(contractState, quip)); } catch (Exception e) { Debug.LogError(e); }
                        }

                        if (countNotAvailable > 0)
                        {
                            var quip =
                                (countNotAvailable == 1 ? transport_missingAtLeverancierSingle : transport_missingAtLeverancier)
                                .Format(countNotAvailable.ToString(), (string) GameLocalization.I.Localize(buildingMaterial)).ToString();
                            try { GameEvents.I.onPhoneMessageAvailable?.Invoke(new PhoneMessage(contractState, quip)); } catch (Exception e) { Debug.LogError(e); }
                        }
                    }
                }
            }
        }
        return transportResult;
    }

    /// <summary>
    /// Charges workload for each non-blocked, non-empty slot whose index is at or beyond
    /// firstStorageIndexThatCausesRegellast, adding storagePerSlotPerNight to that slot's material.
    /// Example: with the threshold at 4 and goods in slots 2, 4 and 5, slots 4 and 5 are charged.
    /// </summary>
    void MeasureStorageWorkload()
    {
        var storageState = GameState.I.StorageState;
        var regellastConfig = GameState.I.ScenarioCollection.regellastConfig;

        var storageSlots = storageState.GetSlots();
        for (var i = 0; i < storageSlots.Count; i++)
        {
            var slot = storageSlots[i];

            if (slot.isBlocked || slot.quantity == 0)
            {
                continue;
            }

            if (i >= regellastConfig.firstStorageIndexThatCausesRegellast)
            {
                GameScoring.I.AddWorkload(slot.buildingMaterial, regellastConfig.storagePerSlotPerNight);
            }
        }
    }

    /// <summary>
    /// Charges each Leverancier's storageCostPerNight on every unit still in Leverancier storage at
    /// day end, booked as production cost; e.g. 6 units at 5 per night add 30.
    /// </summary>
    void MeasureLeverancierStorageCost()
    {
        foreach (var buildingMaterial in GetOrderedBuildingMaterials())
        {
            var contractState = GameState.I.GetContractState(ContractType.Leverancier, buildingMaterial);
            if (contractState == null)
            {
                continue;
            }

            var quantity = GameState.I.LeverancierStorageState.GetStored(buildingMaterial);
            var storageCostPerNight = ((LeverancierContract) contractState.Contract).storageCostPerNight;

            GameScoring.I.AddProductionCost(buildingMaterial, quantity * storageCostPerNight);
        }
    }

    #endregion

    #region Contracts

    /// <summary>
    /// Makes sure every material has a contract of each type, confirming the first offer in the
    /// shop where one is missing. Contracts added this way are reported together in one
    /// onContractsEnforced event when notify is true. The shop must offer at least one contract,
    /// since contracts[0] is taken unchecked.
    /// </summary>
    public void EnforceContracts(bool notify = true)
    {
        var newContracts = new List<Contract>();

        foreach (var buildingMaterial in GetOrderedBuildingMaterials())
        {
            foreach (ContractType contractType in Enum.GetValues(typeof(ContractType)))
            {
                if (contractType == ContractType.Transporteur && GameState.I.Scenario.leveranciersHandleTransport)
                {
                    // Leverancier doest transport, but this code runs before the contract is actually switched over, i.e. still leaving the 'Transporteur' 
                    // contracts (which are still the same as before the switch occurs). Therefore, we need to skip these contract states
                    continue;
                }
                
                if (GameState.I.GetContractState(contractType, buildingMaterial) == null)
                {
                    // The shop is opened, the first offer confirmed and the shop closed again, in
                    // that order, so the contract goes through GameInput.I.
                    var contracts = GameInput.I.OpenContractShop(contractType, buildingMaterial);
                    GameInput.I.ConfirmContract(contracts[0]);
                    GameInput.I.CloseContractShop();
                    newContracts.Add(contracts[0]);
                }
            }
        }

        if (newContracts.Count > 0 & notify)
        {
            try { GameEvents.I.onContractsEnforced?.Invoke(newContracts); } catch (Exception e) { Debug.LogError(e); }
        }
    }

    #endregion

    #region Incident Planning

    /// <summary>
    /// Contracts are enforced first because dynamic incident dates read contract schedules and
    /// CanIncidentDateBeDetermined needs active contracts. Existing incident states are refreshed
    /// before new incidents are added.
    /// </summary>
    void ExecutionPhaseStarted()
    {
        EnforceContracts();

        GameState.I.GetIncidentStates().ForEach(incidentState => incidentState.Refresh());
        UpdateIncidents();
    }

    /// <summary>
    /// Schedules each scenario incident that has no state yet and whose dates can now be resolved.
    /// Both task lists are then re-sorted for the morning and evening drains.
    /// </summary>
    public void UpdateIncidents()
    {
        GameState.I.Scenario.incidents
            .Where(incident => !GameState.I.HasStateForIncident(incident) && CanIncidentDateBeDetermined(incident))
            .ForEach(SetupIncident);

        SortMorningTasks();
        SortEveningTasks();
    }

    /// <summary>
    /// At simulation start, sets up the incidents the scenario marks as always happening.
    /// </summary>
    void SetupNonDynamicIncidents()
    {
        var scenario = GameState.I.Scenario;
        SortMorningTasks();
        
        scenario.incidents
            .Where(incident => scenario.IncidentWillAlwaysHappen(incident))
            .ForEach(SetupIncident);

        SortEveningTasks();
    }

    /// <summary>
    /// Turns an incident into dated tasks: an optional announcement, a start, an end, and an
    /// optional end e-mail. The incident is skipped with a warning if a date cannot be resolved or
    /// the start lies before day 0 or before today. An end before the start or before today is set
    /// to the start date. Tasks are only appended, and callers sort the lists afterwards.
    /// </summary>
    void SetupIncident(Incident incident)
    {
        Date? startDateNullable = ConvertIncidentDateToDate(incident.startDate);
        if (!startDateNullable.HasValue)
        {
            Debug.LogWarning("Couldn't determine start date found for incident " + incident.name + ". Skipping incident.");
            return;
        }

        Date startDate = startDateNullable.Value;
        if ((int) startDate < 0 || startDate < GameClock.I.Date)
        {
            Debug.LogWarning($"Incident '{incident.name} has start date {incident.startDate}, which evaluates to date {startDate}. This date is invalid, and therefore, this incident will be skipped.");
            return;
        }
        
        Date? endDateNullable = ConvertIncidentDateToDate(incident.endDate);
        if (!endDateNullable.HasValue)
        {
            Debug.LogWarning("Couldn't determine end date for incident " + incident.name + ". Skipping incident.");
            return;
        }
        
        Date endDate = endDateNullable.Value;
        if (endDate < startDate || endDate < GameClock.I.Date)
        {
            Debug.LogError($"Incident '{incident.name}' end date is sooner than its start date! Start: {startDate}. End: {endDate}. Setting end date to same day as start date.");
            endDate = new Date(startDate);
        }

        // The state is registered before the investment check, so an incident blocked by an
        // investment still gets a state.
        var incidentState = new IncidentState(incident, startDate, endDate);

        GameState.I.RegisterIncident(incidentState);

        // Check if incident should not be triggered because user has invested in something that prevents it
        var incidentPreventingInvestment = GameState.I.InvestmentPreventingIncident(incident);

        // With a preventing investment, none of the incident's own tasks are scheduled, at most a
        // notice e-mail on its start date.
        if (incidentPreventingInvestment != null)
        {
            if (incident.skippedBecauseInvestmentEmail != null && !incident.skippedBecauseInvestmentEmail.message.IsBlank())
            {
                Debug.Log($"Incident '{incident.name}' will not be triggered because player has invested in '{incidentPreventingInvestment.name}'. Scheduling 'incident skipped because investment' e-mail to be sent on the original start date of the incident.");

                AddMorningTask(new IncidentSkippedBecauseInvestmentEmailTask(startDate, incidentState, incidentPreventingInvestment));
            }
            else
            {
                Debug.LogWarning($"Incident '{incident.name}' will not be triggered because player has invested in '{incidentPreventingInvestment.name}'; However, no e-mail was configured to be sent in this case");
            }

            return;
        }

        if (incident.announcementEmail != null && !incident.announcementEmail.message.IsBlank())
        {
            // Date(0) is already due at the first morning drain from day 0 on, so the announcement
            // goes out at once. Otherwise it comes announcementDaysBefore days early, e.g. start
            // day 10 with 3 days gives day 7.
            var announcementDate = GameState.I.InvestmentState.IsInformatieBronPurchaseForIncident(incident)
                ? new Date(0) // Force announce right away because investment has been purchased
                : startDate - incident.announcementDaysBefore;
            AddMorningTask(new IncidentAnnounceTask(announcementDate, incidentState));
        }

        // Start is a morning task and end an evening task, so an incident ending on its start date
        // lasts that whole day.
        AddMorningTask(new IncidentStartTask(startDate, incidentState));
        AddEveningTask(new IncidentEndTask(endDate, incidentState));

        if (incident.endEmail != null && !incident.endEmail.message.IsNullOrEmpty())
        {
            // The end e-mail arrives the morning after the evening in which the incident ends.
            AddMorningTask(new IncidentEndEmailTask(endDate + 1, incidentState));
        }

        Debug.Log($"Scheduled incident {incident.name} on {startDate.ToReadableStringShort()}");
    }

    /// <summary>
    /// Only BlockedStorage incidents, or incidents with at least one active contract, are checked
    /// for resolvable dates; all others give false.
    /// </summary>
    bool CanIncidentDateBeDetermined(Incident incident)
    {
        if (incident.incidentType == IncidentType.BlockedStorage || 
            incident.contracts.Any(contract => GameState.I.IsContractActive(contract)))
        {
            return CanResolveIncidentDateToDate(incident.startDate) && CanResolveIncidentDateToDate(incident.endDate);
        }

        return false;
    }

    /// <summary>
    /// Fixed dates always resolve. A dynamic date resolves when its contract exists and the full
    /// schedule sums to at least iteration, the same test ConvertIncidentDateToDate uses to find a
    /// day.
    /// </summary>
    bool CanResolveIncidentDateToDate(IncidentDate incidentDate)
    {
        if (!incidentDate.isDynamic) return true;

        var contractState = GameState.I.GetContractState(incidentDate.contractType.Value, incidentDate.buildingMaterial.Value);
        if (contractState == null) return false;

        var fullSchedule = contractState.GetFullSchedule();
        return fullSchedule.Sum() >= incidentDate.iteration;
    }

    /// <summary>
    /// A dynamic date is the first day on which the running total of the contract schedule reaches
    /// iteration, plus offset. Example: schedule [0, 2, 3], iteration 4, offset 1: the totals are
    /// 0, 2, 5, first reaching 4 at index 2, which gives Date(3). It returns null when the contract
    /// is missing or the total never gets there.
    /// </summary>
    Date? ConvertIncidentDateToDate(IncidentDate incidentDate)
    {
        if (incidentDate.isDynamic)
        {
            var contractState = GameState.I.GetContractState(incidentDate.contractType.Value, incidentDate.buildingMaterial.Value);
            if (contractState == null)
            {
                return null;
            }

            var schedule = contractState.GetFullSchedule();
            var orderedSum = 0;
            for (var i = 0; i < schedule.Count; i++)
            {
                orderedSum += schedule[i];
                if (orderedSum >= incidentDate.iteration)
                {
                    return new Date(i + incidentDate.offset);
                }
            }

            return null;
        }

        return new Date(incidentDate.week, (Weekday) incidentDate.day);
    }

    #endregion

    #region Task list management

    /// <summary>
    /// The Add methods only append; the matching Sort must run before the next drain, which assumes
    /// ascending dates according to DateTask's own comparison.
    /// </summary>
    List<DateTask> morningTasks = new List<DateTask>();
    List<DateTask> eveningTasks = new List<DateTask>();

    public void AddMorningTask(DateTask newDateTask)
    {
        morningTasks.Add(newDateTask);
    }

    public void SortMorningTasks()
    {
        morningTasks.Sort();
    }

    public void AddEveningTask(DateTask newDateTask)
    {
        eveningTasks.Add(newDateTask);
    }

    public void SortEveningTasks()
    {
        eveningTasks.Sort();
    }

    #endregion

    #region Capacity reveal

    /// <summary>
    /// Only one reveal runs at a time: a running one is stopped, raising its stop event, before the
    /// new one starts and the start event fires.
    /// </summary>
    public void StartRevealingCapacity(ContractState contractState)
    {
        StopRevealingCapacity();
        revealCapacityContractState = contractState;
        revealCapacityCoroutine = StartCoroutine(RevealCapacityCoroutine(contractState));
        try { GameEvents.I.onStartRevealingCapacity?.Invoke(revealCapacityContractState); } catch (Exception e) { Debug.LogError(e); }
    }

    /// <summary>
    /// Does nothing when no reveal is running, so the stop event only fires for a reveal that was
    /// active.
    /// </summary>
    public void StopRevealingCapacity()
    {
        if (revealCapacityCoroutine != null)
        {
            StopCoroutine(revealCapacityCoroutine);
            revealCapacityCoroutine = null;
            try { GameEvents.I.onStopRevealingCapacity?.Invoke(revealCapacityContractState); } catch (Exception e) { Debug.LogError(e); }
        }
    }

    /// <summary>
    /// Each round waits the contract's waitingTimeCapacityRequest seconds, then reveals one more
    /// week. When nothing more can be revealed, it stops itself, which clears the handle and fires
    /// the stop event.
    /// </summary>
    IEnumerator RevealCapacityCoroutine(ContractState contractState)
    {
        while (true)
        {
            if (!contractState.CanIncreaseRevealedCapacity())
            {
                StopRevealingCapacity();
                yield break;
            }

            // The loading event fires at the start of each wait.
            try { GameEvents.I.onStartLoadingCapacity?.Invoke(contractState); } catch (Exception e) { Debug.LogError(e); }
            
            yield return new WaitForSeconds(contractState.Contract.waitingTimeCapacityRequest);
            contractState.IncreaseRevealedCapacityWeek();
        }
    }

    #endregion

    #region Misc

    /// <summary>
    /// Units per storage slot for a material, read from the scenario collection; TransportGoods
    /// also uses it as one vehicle's load. Any other material value throws.
    /// </summary>
    public int GetMaterialUnitsPerSlot(BuildingMaterial buildingMaterial)
    {
        switch (buildingMaterial)
        {
            case BuildingMaterial.PrefabWanden:
                return GameState.I.ScenarioCollection.prefabWandenPerSlot;
            case BuildingMaterial.Isolatie:
                return GameState.I.ScenarioCollection.isolatiePerSlot;
            case BuildingMaterial.Gevelstenen:
                return GameState.I.ScenarioCollection.gevelstenenPerSlot;
            default:
                throw new ArgumentOutOfRangeException(nameof(buildingMaterial), buildingMaterial, null);
        }
    }

    /// <summary>
    /// Builds a new list on each call, in a fixed order. Processing follows this order, so earlier
    /// materials change the shared storage and building states before later ones in the same pass.
    /// </summary>
    public List<BuildingMaterial> GetOrderedBuildingMaterials()
    {
        return new List<BuildingMaterial> {BuildingMaterial.PrefabWanden, BuildingMaterial.Isolatie, BuildingMaterial.Gevelstenen};
    }

    #endregion

    #region Investment effects

    /// <summary>
    /// InformatieBron runs the still-pending announcements of its incidents now. Helpdesk passes
    /// the purchase to the material's contract states. Ketensamenwerking moves revealed capacity
    /// weeks ahead.
    /// </summary>
    void HandleInvestmentBought(Investment investment)
    {
        if (investment.investmentType == InvestmentType.InformatieBron)
        {
            var informedIncidents = investment.incidentsAnnouncedImmediately;
            if (informedIncidents.IsNullOrEmpty())
            {
                // The popup only reports; the code below still runs.
                GTPopup.ShowErrorPopup($"Voor de investering '{investment.name}' zijn geen incidenten ingesteld die de informatiebron laten zien...");
            }
            
            informedIncidents.Where(inc => GameState.I.HasStateForIncident(inc))
                .ForEach(incident =>
                {
                    List<IncidentAnnounceTask> announceTasks = morningTasks.OfType<IncidentAnnounceTask>().Where(iat => iat.incidentState.Incident == incident).ToList();
                    
                    announceTasks.ForEach(iat => iat.Execute());
                    
                    // The executed announcements are removed so the morning drain does not run
                    // them again.
                    morningTasks.RemoveAll(iat => announceTasks.Contains(iat));
                });
        }
        else if (investment.investmentType == InvestmentType.HelpdeskContact)
        {
            // Find the contract(s) that have capacity for the given building material
            var helpdeskContracts = GameState.I.GetContractStates(investment.helpdeskBuildingMaterial.Value);
            foreach (var helpdeskContractState in helpdeskContracts)
            {
                helpdeskContractState.HandleHelpdeskInvestmentPurchase(investment);
            }
        }
        else if(investment.investmentType == InvestmentType.Ketensamenwerking)
        {
            if (!investment.buildingMaterial.HasValue)
            {
                GTPopup.ShowErrorPopup($"The investment '{investment.name}' doesn't have the required building material set...");
                return;
            }
            
            // Counting starts no earlier than week -1: week -3 with 2 lookahead weeks gives 1, and
            // week 4 gives 6. Missing contract states are skipped through the null-conditional
            // call.
            GameState.I.GetContractState(ContractType.Leverancier, investment.buildingMaterial.Value)?.SetRevealedCapacityWeek(Math.Max(-1, GameClock.I.Date.Week) + investment.capacityLookaheadWeeks);
            GameState.I.GetContractState(ContractType.Transporteur, investment.buildingMaterial.Value)?.SetRevealedCapacityWeek(Math.Max(-1, GameClock.I.Date.Week) + investment.capacityLookaheadWeeks);
        }   

    }

    /// <summary>
    /// Only helpdesk investments are handled on sale; each contract state of the material is told
    /// of the sale.
    /// </summary>
    void HandleInvestmentSold(Investment investment)
    {
        if (investment.investmentType == InvestmentType.HelpdeskContact)
        {
            GameState.I.GetContractStates(investment.helpdeskBuildingMaterial.Value).ForEach(c => c.HandleHelpdeskInvestmentSale(investment));
        }
    }

    /// <summary>
    /// One transport day whose schedule AutoScheduleForKetensamenwerking lowered, with the values
    /// before and after.
    /// </summary>
    public struct ScheduleAdjustment
    {
        public Date date;
        public int oldSchedule;
        public int newSchedule;
    }

    /// <returns>List of scheduled adjustments made.
    /// List is empty when no adjustment have been made or when investment isn't purchased</returns>
    public List<ScheduleAdjustment> AutoScheduleForKetensamenwerking(BuildingMaterial buildingMaterial)
    {
        // Rewrites the Leverancier schedule from tomorrow on so it produces in time for every
        // scheduled transport, and trims transport days the Leverancier cannot supply. Both
        // contract states are used without null checks.
        var scheduleAdjustments = new List<ScheduleAdjustment>();

        var state = GameState.I;

        var investment = state.InvestmentState.GetPurchasedKetensamenwerking(buildingMaterial);
        if (investment == null)
        {
            return scheduleAdjustments;
        }
        
        var contractStateTransport = state.GetContractState(ContractType.Transporteur, buildingMaterial);
        var contractStateLeverancier = state.GetContractState(ContractType.Leverancier, buildingMaterial);

        // Planning starts the day after today, or at day 0 before the build starts; schedules up
        // to today stay as they are.
        var scheduleFrom = new Date(Math.Max((int) GameClock.I.Date, -1));

        // Stock the prediction expects at the Leverancier after today's delivery is used up first
        // by upcoming transports; before day 0 there is none.
        int leftoverCapacity = (int) GameClock.I.Date >= 0
            ? state.Prediction.GetDayPrediction(scheduleFrom).StoredAtLeverancierAfterDelivery.GetStored(buildingMaterial)
            : 0;

        var start = scheduleFrom + 1;

        List<int> leverancierProductionAmounts = Enumerable.Repeat(0, GameClock.I.TotalBuildDays).ToList();

        for (var transportDate = start; (int) transportDate < GameClock.I.TotalBuildDays; transportDate++)
        {
            int currentAmountTransport = contractStateTransport.GetScheduleAt(transportDate);
            if (currentAmountTransport == 0)
            {
                // nothing to do for this date
                continue; 
            }

            // Example: 3 in stock and 10 to transport leaves 7 to produce; 12 in stock and 10 to
            // transport leaves 2 in stock and nothing to produce.
            if (leftoverCapacity > 0)
            {
                if (leftoverCapacity > currentAmountTransport)
                {
                    leftoverCapacity -= currentAmountTransport;
                    currentAmountTransport = 0;
                }
                else
                {
                    currentAmountTransport -= leftoverCapacity;
                    leftoverCapacity = 0;
                }
            }
            
            // The remainder is produced as late as possible: capacity left on the transport day
            // itself is used first, then earlier days back to start. The same day works because
            // production runs at midday, before evening transport. Example: 7 needed at 4 capacity
            // per day gives 4 on the day and 3 the day before.
            for (var leverancierProductionDate = transportDate; currentAmountTransport > 0 && leverancierProductionDate.date >= (int) start; leverancierProductionDate--)
            {
                var leverancierCapacity = contractStateLeverancier.GetCapacityAt(leverancierProductionDate);

                var scheduledLeverancier = leverancierProductionAmounts[(int) leverancierProductionDate];
                var available = leverancierCapacity - scheduledLeverancier;
                
                var allocate = Math.Min(available, currentAmountTransport);
                leverancierProductionAmounts[(int) leverancierProductionDate] = scheduledLeverancier + allocate;
                currentAmountTransport -= allocate;
            }

            // Whatever cannot be produced is cut from the transport schedule and recorded; e.g. 3
            // short on a day with 10 scheduled sets it to 7.
            if (currentAmountTransport > 0)
            {
                var newSchedule = contractStateTransport.GetScheduleAt(transportDate) - currentAmountTransport;
                scheduleAdjustments.Add(new ScheduleAdjustment()
                {
                    date = transportDate,
                    newSchedule = newSchedule,
                    oldSchedule = contractStateTransport.GetScheduleAt(transportDate)
                });
                contractStateTransport.SetScheduleAt(transportDate, newSchedule);
            }
        }

        // Overwrites every Leverancier day from start, so days with no transport to feed are set
        // to zero.
        for (var leverancierProductionDate = start; (int) leverancierProductionDate < GameClock.I.TotalBuildDays; leverancierProductionDate++)
        {
            contractStateLeverancier.SetScheduleAt(leverancierProductionDate, leverancierProductionAmounts[(int) leverancierProductionDate]);
        }
        
        return scheduleAdjustments;
    }

    #endregion

    #region End Round

    /// <summary>
    /// Pauses the clock on this object's behalf, gathers round statistics and raises onRoundEnded.
    /// Later calls return at once while RoundEnded stays set.
    /// </summary>
    public void EndRound()
    {
        if (RoundEnded)
        {
            return;
        }
        
        RoundEnded = true;
        GameClock.I.RequestPause(this);

        var roundStats = new RoundStats();

        roundStats.GatherData();

        try
        {
            GameEvents.I.onRoundEnded?.Invoke(roundStats);
        } 
        catch (Exception e) { Debug.LogError(e); }
    }

    #endregion
}
