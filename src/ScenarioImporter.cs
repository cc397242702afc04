/*
 * Loads a JSON scenario collection from streaming assets, links its ID references to shared
 * contract, investment and incident objects, checks it for configuration problems and starts a
 * chosen scenario. LoadScenarioCollection reads the file asynchronously and deserializes it. It
 * then runs ResolveReferences, which throws on references it cannot satisfy, before
 * ValidateScenarioCollection, which only collects results that are logged and shown in one popup.
 * The collection and its file name are kept as state, so asking for the same file again skips
 * straight to the callback. StartScenario needs a completed load, because it indexes into
 * ScenarioCollection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using GameToolkit.Localization;

/// <summary>
/// Scene-wide single instance through its singleton base. All of its state is filled by
/// LoadScenarioCollection, not at initialization.
/// </summary>
public class ScenarioImporter : GTSingletonBehaviour<ScenarioImporter>
{
    /// <summary>
    /// Passed to the streaming asset loader while the file is being read.
    /// </summary>
    public LocalizedText loadingText;
    /// <summary>
    /// Set as soon as deserialization succeeds and before references are resolved. StartScenario
    /// reads it.
    /// </summary>
    public ScenarioCollection ScenarioCollection { get; private set; }
    /// <summary>
    /// Index into ScenarioCollection.scenarios of the scenario last passed to StartScenario.
    /// </summary>
    public int ScenarioID { get; private set; }
    /// <summary>
    /// Cache key for LoadScenarioCollection. It is cleared when resolving or validating throws, so
    /// the same file is read again on the next call.
    /// </summary>
    public string LoadedScenarioCollectionFileName { get; private set; }

    /// <summary>
    /// Left empty on purpose: there is nothing to set up before a collection is loaded.
    /// </summary>
    protected override void OnSingletonInitialize()
    {
    }

    /// <summary>
    /// Loads, resolves and validates a collection, then calls onLoaded on every path: cached, read
    /// failure, success with or without validation results, and caught exception. Only the
    /// read-failure branch checks onLoaded for null before calling it.
    /// </summary>
    public void LoadScenarioCollection(string scenarioCollectionFileName, Action onLoaded)
    {
        // The file name alone decides whether loading is skipped. Reloading a file that changed on
        // disk under the same name therefore needs LoadedScenarioCollectionFileName to be cleared
        // first.
        if (LoadedScenarioCollectionFileName == scenarioCollectionFileName)
        {
            // On this path the callback runs synchronously, before the method returns. On the path
            // below it runs later, from the loader's completion callback.
            onLoaded();
            return;
        }

        // Everything inside this lambda runs when the asynchronous read completes, not during this
        // call.
        GTFiles.LoadStreamingStringAsset(scenarioCollectionFileName, loadingText, result =>
        {
            try
            {
                // On a read failure the previously loaded collection and file name stay as they
                // were.
                if (result.Failed)
                {
                    const string errorMessage = "Failed to load scenario collection: couldn't read file";
                    Debug.LogError(errorMessage);
                    GTPopup.ShowErrorPopup((GTFormattedLocalizedText)errorMessage);
                    // The return below skips the onLoaded call at the end, so the callback still
                    // runs exactly once.
                    if (onLoaded != null)
                    {
                        onLoaded();
                    }
                    return;
                }

                string data = result.Result;
                // Logs the whole file content, which helps trace deserialization problems.
                Debug.Log(data);
                // Malformed JSON makes this throw. Execution then jumps to the catch, which resets
                // the cached file name.
                ScenarioCollection = JsonConvert.DeserializeObject<ScenarioCollection>(data);
                // Recorded before resolving. If resolving or validating throws, the catch clears
                // it again.
                LoadedScenarioCollectionFileName = scenarioCollectionFileName;

                // Must run before validation, because the validator reads the contract lists and
                // objects that only this step fills in from IDs.
                ResolveReferences(ScenarioCollection);

                // Results never stop the load. Even Error-level entries only produce log lines and
                // a popup, and onLoaded still runs with this collection kept.
                List<ScenarioValidationResult> validationResults = ValidateScenarioCollection(ScenarioCollection);
                if (!validationResults.IsNullOrEmpty())
                {
                    // Header of the popup text. Each result appends one line below it.
                    string warningMessage = $"Some issues were found scenario collection {scenarioCollectionFileName}:\r\n";
                    foreach (ScenarioValidationResult validationResult in validationResults)
                    {
                        // First switch sends each result to the Unity log at a severity matching
                        // its level.
                        switch (validationResult.errorLevel)
                        {
                            case ErrorLevel.Error:
                                Debug.LogError($"ERROR validating {scenarioCollectionFileName}: {validationResult.message}");
                                break;
                            case ErrorLevel.Warning:
                                Debug.LogWarning($"WARNING validating {scenarioCollectionFileName}: {validationResult.message}");
                                break;
                            case ErrorLevel.Notice:
                                Debug.Log($"NOTICE validating {scenarioCollectionFileName}: {validationResult.message}");
                                break;
                            default:
                                Debug.Log($"{scenarioCollectionFileName}: {validationResult.message}");
                                break;
                        }

                        // Second switch builds rich text for the popup. Every line ends by
                        // switching the colour back to black so the next line does not inherit red
                        // or orange.
                        switch (validationResult.errorLevel)
                        {
                            case ErrorLevel.Error:
                                warningMessage += $"<color=\"red\">ERROR: {validationResult.message}<color=\"black\">\r\n";
                                break;
                            case ErrorLevel.Warning:
                                warningMessage += $"<color=\"orange\">WARNING: {validationResult.message}<color=\"black\">\r\n";
                                break;
                            case ErrorLevel.Notice:
                                warningMessage += $"<color=\"black\">NOTICE: {validationResult.message}<color=\"black\">\r\n";
                                break;
                            default:
                                // Reached only for an ErrorLevel value outside its three named
                                // members, for example an integer cast to the enum.
                                warningMessage += $"<color=\"black\">{validationResult.errorLevel}: {validationResult.message}\r\n";
                                break;
                        }
                    }

                    // All results are shown together in a single popup, not one popup per issue.
                    GTPopup.ShowWarningPopup((GTFormattedLocalizedText)warningMessage);
                }
            }
            catch (Exception e)
            {
                // Clears the cache key so a later call with the same name does not skip loading a
                // collection that failed to resolve or validate.
                LoadedScenarioCollectionFileName = null;
                Debug.LogException(e);
                // Shows the exception message and offers to open the folder that holds the log,
                // where the full exception was written just above.
                GTPopup.ShowConfirmPopup((GTFormattedLocalizedText)$"Failed to read scenario collection. The error message was: {e.Message}. Do you want to open the log file location?",
                    () =>
                    {
                        GTFiles.OpenLogFileFolder();
                    });
            }
            // Runs after both a successful load and a caught exception. The read-failure branch
            // returned earlier after calling the callback itself.
            onLoaded?.Invoke();
        });
    }

    /// <summary>
    /// Walks every scenario and collects Error, Warning and Notice results without throwing for
    /// configuration issues. It relies on ResolveReferences having already filled the contract,
    /// investment and incident lists.
    /// </summary>
    private List<ScenarioValidationResult> ValidateScenarioCollection(ScenarioCollection scenarioCollection)
    {
        List<ScenarioValidationResult> results = new List<ScenarioValidationResult>();

        if (ScenarioCollection.scenarios.IsNullOrEmpty())
        {
            results.Add(new ScenarioValidationResult("Scenario collection does not have any scenarios", ErrorLevel.Error));
        }

        // Number of units the build must complete. For example, 4 floors with 6 units per floor
        // gives 24, and every capacity check below compares against it.
        int totalUnits = scenarioCollection.buildingFloors * scenarioCollection.unitsPerFloor;
        // Number of members in BuildingMaterial. Leverancier and transporteur coverage must reach
        // this count of distinct materials.
        int buildingMaterialCount = Enum.GetValues(typeof(BuildingMaterial)).Length;

        // One-based scenario number used only in messages.
        int scenarioNr = 1;
        foreach (Scenario scenario in scenarioCollection.scenarios)
        {
            // Prefix that identifies the scenario in most messages, for example "2: 'Name'".
            string shortDescription = $"{scenarioNr}: '{scenario.name}'";
            if (scenario.name.IsBlank())
            {
                results.Add(new ScenarioValidationResult($"Scenario {scenarioNr} does not have a name", ErrorLevel.Warning));
            }

            // Arbeidskracht for Gevelstenen
            if (scenario.arbeidskrachtGevelstenenContract == null)
            {
                results.Add(new ScenarioValidationResult($"No arbeidskracht defined for gevelstenen for scenario {shortDescription}", ErrorLevel.Error));
            }
            else
            {
                // A cost of zero or below is only a warning, so such a scenario still loads.
                if (scenario.arbeidskrachtGevelstenenContract.costPerTeam <= 0)
                {
                    results.Add(new ScenarioValidationResult($"The arbeidskracht for gevelstenen in scenario {shortDescription} has no costs", ErrorLevel.Warning));
                }
                // Compares this one contract's capacity over the whole build period with
                // totalUnits. See CalculateTotalCapacity for how that capacity is summed.
                if (CalculateTotalCapacity(scenarioCollection.buildWeeks, scenario.arbeidskrachtGevelstenenContract) < totalUnits)
                {
                    results.Add(new ScenarioValidationResult($"The arbeidskracht for gevelstenen in scenario {shortDescription} has a too low total capacity to complete the build", ErrorLevel.Warning));
                }
            }

            // Arbeidskracht for Isolatie
            if (scenario.arbeidskrachtIsolatieContract == null)
            {
                results.Add(new ScenarioValidationResult($"No arbeidskracht defined for isolatie for scenario {shortDescription}", ErrorLevel.Error));
            }
            else
            {
                if (scenario.arbeidskrachtIsolatieContract.costPerTeam <= 0)
                {
                    results.Add(new ScenarioValidationResult($"The arbeidskracht for isolatie in scenario {shortDescription} has no costs", ErrorLevel.Warning));
                }
                if (CalculateTotalCapacity(scenarioCollection.buildWeeks, scenario.arbeidskrachtIsolatieContract) < totalUnits)
                {
                    results.Add(new ScenarioValidationResult($"The arbeidskracht for isolatie in scenario {shortDescription} has a too low total capacity to complete the build", ErrorLevel.Warning));
                }
            }

            // Arbeidskracht for prefab Wanden
            if (scenario.arbeidskrachtPrefabWandenContract == null)
            {
                results.Add(new ScenarioValidationResult($"No arbeidskracht defined for prefab wander for scenario {scenarioNr}: {scenario.name}", ErrorLevel.Error));
            }
            else
            {
                if (scenario.arbeidskrachtPrefabWandenContract.costPerTeam <= 0)
                {
                    results.Add(new ScenarioValidationResult($"The arbeidskracht for prefab wanden in scenario {shortDescription} has no costs", ErrorLevel.Warning));
                }
                if (CalculateTotalCapacity(scenarioCollection.buildWeeks, scenario.arbeidskrachtPrefabWandenContract) < totalUnits)
                {
                    results.Add(new ScenarioValidationResult($"The arbeidskracht for prefab wanden in scenario {shortDescription} has a too low total capacity to complete the build", ErrorLevel.Warning));
                }
            }

            // Transporteurs
            if (!scenario.leveranciersHandleTransport)
            {
                if (scenario.transporteurContracten.IsNullOrEmpty())
                {
                    results.Add(new ScenarioValidationResult($"Leveranciers don't handle transport in scenario {shortDescription} but no transporteurs are defined", ErrorLevel.Error));
                }
                else
                {
                    // Duplicates count once. For example, if BuildingMaterial has three members
                    // and the transporteurs cover only two distinct materials, this reports an
                    // error even if there are five transporteurs.
                    if (scenario.transporteurContracten.Select(t => t.buildingMaterial).Distinct().Count() != buildingMaterialCount)
                    {
                        results.Add(new ScenarioValidationResult($"Not all building materials have a transporteur available in scenario {shortDescription}", ErrorLevel.Error));
                    }
                    // Each transporteur is compared alone against totalUnits. Capacities of
                    // transporteurs for the same material are not added together.
                    foreach (TransporteurContract transporteur in scenario.transporteurContracten)
                    {
                        if (CalculateTotalCapacity(scenarioCollection.buildWeeks, transporteur) < totalUnits)
                        {
                            results.Add(new ScenarioValidationResult($"Transporteur {transporteur.name} in scenario {shortDescription} has a too low total capacity to complete the build", ErrorLevel.Warning));
                        }
                        if (transporteur.transportCost1DayAhead <= 0)
                        {
                            results.Add(new ScenarioValidationResult($"Transporteur {transporteur.name} in scenario {shortDescription} has no costs for transport 1 day ahead.", ErrorLevel.Warning));
                        }
                        if (transporteur.transportCost2DaysAhead <= 0)
                        {
                            results.Add(new ScenarioValidationResult($"Transporteur {transporteur.name} in scenario {shortDescription} has no costs for transport 2 days ahead.", ErrorLevel.Warning));
                        }
                        if (transporteur.transportCostMoreDaysAhead <= 0)
                        {
                            results.Add(new ScenarioValidationResult($"Transporteur {transporteur.name} in scenario {shortDescription} has no costs for transport more days ahead.", ErrorLevel.Warning));
                        }
                    }
                }
            }

            // Leveranciers
            if (scenario.leverancierContracten.IsNullOrEmpty())
            {
                results.Add(new ScenarioValidationResult($"There are no leveranciers defined for scenario {shortDescription}", ErrorLevel.Error));
            }
            else
            {
                // Same distinct-material coverage rule as for transporteurs above.
                if (scenario.leverancierContracten.Select(l => l.buildingMaterial).Distinct().Count() != buildingMaterialCount)
                {
                    results.Add(new ScenarioValidationResult($"Not all building materials have a leverancier available in scenario {scenario.name}", ErrorLevel.Error));
                }
                foreach (LeverancierContract leverancier in scenario.leverancierContracten)
                {
                    if (CalculateTotalCapacity(scenarioCollection.buildWeeks, leverancier) < totalUnits)
                    {
                        results.Add(new ScenarioValidationResult($"Leverancier {leverancier.name} in scenario {shortDescription} has a too low total capacity to complete the build", ErrorLevel.Warning));
                    }
                    if (leverancier.productionCostPerUnit <= 0)
                    {
                        results.Add(new ScenarioValidationResult($"Leverancier {leverancier.name} in scenario {shortDescription} has no production costs per unit", ErrorLevel.Warning));
                    }
                    // A zero transport cost matters only when leveranciers handle transport.
                    // Otherwise transport is costed by the transporteurs.
                    if (leverancier.transportCostPerUnit <= 0)
                    {
                        if (scenario.leveranciersHandleTransport)
                        {
                            results.Add(new ScenarioValidationResult($"Leverancier {leverancier.name} in scenario {shortDescription} has no transport costs, but leveranciers handle transport in this scenario", ErrorLevel.Warning));
                        }
                    }
                }
            }

            // Storage
            if (scenario.storageCapacity <= 0)
            {
                results.Add(new ScenarioValidationResult($"The storage capacity in scenario {scenario.name} must be greater than 1, but is '{scenario.storageCapacity}'", ErrorLevel.Error));
            }

            // Incidents
            if (scenario.incidents.IsNullOrEmpty())
            {
                results.Add(new ScenarioValidationResult($"There are no incidents defined for scenario {scenario.name}", ErrorLevel.Warning));
            }
            else
            {
                foreach (Incident incident in scenario.incidents)
                {
                    // Validate
                    if (incident.startDate == null)
                    {
                        results.Add(new ScenarioValidationResult($"Incident '{incident.name}' in scenario {shortDescription} does not have a start date", ErrorLevel.Error));
                    }
                    else
                    {
                        // Dynamic dates skip the range checks, since their week and day are not
                        // used as absolute values here.
                        if (!incident.startDate.isDynamic && incident.startDate.week < 0)
                        {
                            results.Add(new ScenarioValidationResult($"Start date of incident '{incident.name}' in scenario {shortDescription} is not dynamic so must have week >= 1, but is {incident.startDate.week + 1}", ErrorLevel.Error));
                        }
                        if (!incident.startDate.isDynamic && incident.startDate.day < 0)
                        {
                            results.Add(new ScenarioValidationResult($"Start date of incident '{incident.name}' in scenario {shortDescription} is not dynamic so must have day >= 1, but is {incident.startDate.day + 1}", ErrorLevel.Error));
                        }
                    }

                    if (incident.endDate == null)
                    {
                        results.Add(new ScenarioValidationResult($"Incident '{incident.name}' in scenario {shortDescription} does not have an end date", ErrorLevel.Error));
                    }
                    else
                    {
                        if (!incident.endDate.isDynamic && incident.endDate.week < 0)
                        {
                            results.Add(new ScenarioValidationResult($"End date of incident '{incident.name}' in scenario {shortDescription} is not dynamic so must have week >= 1, but is {incident.endDate.week + 1}", ErrorLevel.Error));
                        }
                        if (!incident.endDate.isDynamic && incident.endDate.day < 0)
                        {
                            results.Add(new ScenarioValidationResult($"End date of incident '{incident.name}' in scenario {shortDescription} is not dynamic so must have day >= 1, but is {incident.endDate.day + 1}", ErrorLevel.Error));
                        }
                    }

                    // Ordering checks need both dates. A missing date was already reported above.
                    if (incident.startDate != null && incident.endDate != null)
                    {
                        // Mixed dynamic and static dates cannot be ordered here, so only a warning
                        // is given.
                        if (incident.startDate.isDynamic && !incident.endDate.isDynamic)
                        {
                            results.Add(new ScenarioValidationResult($"Incident '{incident.name}' in scenario {shortDescription} has a dynamic startdate and static enddate, there is no guarantee that enddate is later than startdate", ErrorLevel.Warning));
                        }

                        if (!incident.startDate.isDynamic && incident.endDate.isDynamic)
                        {
                            results.Add(new ScenarioValidationResult($"Incident '{incident.name}' in scenario {shortDescription} has a static startdate and dynamic enddate, there is no guarantee that enddate is later than startdate", ErrorLevel.Warning));
                        }

                        // Both static: the end is before the start if its week is earlier, or if
                        // the weeks are equal and its day is earlier. For example, a start of week
                        // 2, day 3 and an end of week 2, day 1 is an error. An end in week 3
                        // passes whatever the days are.
                        if (!incident.startDate.isDynamic && !incident.endDate.isDynamic)
                        {
                            if (incident.endDate.week < incident.startDate.week)
                            {
                                results.Add(new ScenarioValidationResult($"Incident '{incident.name}' in scenario {shortDescription} ends before it is started: starts in week {incident.startDate.week + 1} and ends in week {incident.endDate.week + 1}", ErrorLevel.Error));
                            }

                            if (incident.endDate.week == incident.startDate.week && incident.endDate.day < incident.startDate.day)
                            {
                                results.Add(new ScenarioValidationResult($"Incident '{incident.name}' in scenario {shortDescription} ends before it is started: starts in week {incident.startDate.week + 1}, day {incident.startDate.day + 1} and ends in week {incident.endDate.week + 1}, day {incident.endDate.day + 1}", ErrorLevel.Error));
                            }
                        }

                        // Both dynamic: each date must name a contract type and a building
                        // material. Their ordering can only be judged when both point at the same
                        // ones.
                        if (incident.startDate.isDynamic && incident.endDate.isDynamic)
                        {
                            if (!incident.startDate.contractType.HasValue)
                            {
                                results.Add(new ScenarioValidationResult($"Incident '{incident.name}' in scenario {shortDescription} has dynamic start date, but no contract type selected.", ErrorLevel.Error));
                            }
                            if (!incident.startDate.buildingMaterial.HasValue)
                            {
                                results.Add(new ScenarioValidationResult($"Incident '{incident.name}' in scenario {shortDescription} has dynamic start date, but no building material selected.", ErrorLevel.Error));
                            }
                            if (!incident.endDate.contractType.HasValue)
                            {
                                results.Add(new ScenarioValidationResult($"Incident '{incident.name}' in scenario {shortDescription} has dynamic end date, but no contract type selected.", ErrorLevel.Error));
                            }
                            if (!incident.endDate.buildingMaterial.HasValue)
                            {
                                results.Add(new ScenarioValidationResult($"Incident '{incident.name}' in scenario {shortDescription} has dynamic end date, but no building material selected.", ErrorLevel.Error));
                            }
                            ContractType? startContractType = incident.startDate.contractType;
                            ContractType? endContractType = incident.endDate.contractType;
                            // Nullable comparison: two missing values count as equal, so an
                            // incident with neither contract type set reaches the iteration and
                            // offset checks below.
                            if (startContractType != endContractType)
                            {
                                results.Add(new ScenarioValidationResult($"Incident '{incident.name}' in scenario {shortDescription} has dynamic start and end dates but their contract type is not the same, there is no guarantee that enddate is later than startdate", ErrorLevel.Warning));
                            }

                            BuildingMaterial? startBuildingMaterial = incident.startDate.buildingMaterial;
                            BuildingMaterial? endBuildingMaterial = incident.endDate.buildingMaterial;
                            if (startBuildingMaterial != endBuildingMaterial)
                            {
                                results.Add(new ScenarioValidationResult($"Incident '{incident.name}' in scenario {shortDescription} has dynamic start and end dates but their building material is not the same, there is no guarantee that enddate is later than startdate", ErrorLevel.Warning));
                            }

                            if (startContractType == endContractType && startBuildingMaterial == endBuildingMaterial)
                            {
                                // Only a warning, because the order of the two iterations is
                                // judged as likely rather than certain here.
                                if (incident.startDate.iteration > incident.endDate.iteration)
                                {
                                    results.Add(new ScenarioValidationResult($"Incident '{incident.name}' in scenario {shortDescription} has dynamic start and end dates but the iteration of enddate ({incident.endDate.iteration}) is higher than startdate ({incident.startDate.iteration}), startdate will likely be after enddate", ErrorLevel.Warning));
                                }
                                // With equal iterations, a larger start offset means the start
                                // comes after the end, so this is an error.
                                if (incident.startDate.iteration == incident.endDate.iteration && incident.startDate.offset > incident.endDate.offset)
                                {
                                    results.Add(new ScenarioValidationResult($"Incident '{incident.name}' in scenario {shortDescription} has dynamic start and end dates but the offset of enddate ({incident.endDate.offset}) is higher than startdate ({incident.startDate.offset}), startdate will occur after enddate", ErrorLevel.Error));
                                }
                            }
                        }
                    }

                    // incident type specific checks
                    if (incident.incidentType == IncidentType.Multiple ||
                        incident.incidentType == IncidentType.DelayedDelivery ||
                        incident.incidentType == IncidentType.EarlyDelivery)
                    {
                        if (incident.arbeidskrachtContractIDs.IsNullOrEmpty() &&
                            incident.leverancierContractIDs.IsNullOrEmpty() &&
                            incident.transporteurContractIDs.IsNullOrEmpty())
                        {
                            results.Add(new ScenarioValidationResult($"Incident '{incident.name}' in scenario {shortDescription} is a delivery incident but has no affected contracts set", ErrorLevel.Error));
                        }
                    }
                    // Slots are indices that must be below storageCapacity. With a capacity of 4,
                    // slots 0 to 3 pass and slot 4 fails.
                    if (incident.incidentType == IncidentType.BlockedStorage)
                    {
                        if (incident.blockedStorageSlots.IsNullOrEmpty())
                        {
                            results.Add(new ScenarioValidationResult($"Incident '{incident.name}' in scenario {shortDescription} is a blocked storage incident but has no blocked storage slots", ErrorLevel.Error));
                        }
                        else if (!incident.blockedStorageSlots.TrueForAll(slotIndex => slotIndex < scenario.storageCapacity))
                        {
                            results.Add(new ScenarioValidationResult($"Incident '{incident.name}' in scenario {shortDescription} is trying to block storage slots outside of the storage capacity of that scenario", ErrorLevel.Error));
                        }
                    }
                }
            }

            // investments
            if (scenario.investmentsEnabled)
            {
                if (scenario.availableInvestmentCoins <= 0)
                {
                    results.Add(new ScenarioValidationResult($"Investments are enabled in scenario {shortDescription}, but there is no investment budget", ErrorLevel.Warning));
                }

                if (scenario.investments.IsNullOrEmpty())
                {
                    results.Add(new ScenarioValidationResult($"Investments are enabled in scenario {shortDescription}, but there are no available investments configured", ErrorLevel.Warning));
                }

                // ResolveReferences always assigns a list to scenario.investments, so this loop
                // runs, or finds nothing, even after the empty warning above.
                foreach (Investment investment in scenario.investments)
                {
                    if (investment.costs <= 0)
                    {
                        results.Add(new ScenarioValidationResult($"Investment '{investment.name}' of type {investment.investmentType} in scenario {shortDescription} has a cost of zero (or lower)", ErrorLevel.Warning));
                    }

                    // Each investment type needs its own fields. Any other type is reported as an
                    // error by the default branch.
                    switch (investment.investmentType)
                    {
                        case InvestmentType.Ketensamenwerking:
                            if (!investment.buildingMaterial.HasValue)
                            {
                                results.Add(new ScenarioValidationResult($"Investment '{investment.name}' of type '{investment.investmentType}' in scenario {shortDescription} doesn't have a building material defined. This is required for ketensamenwerking", ErrorLevel.Error));
                            }
                            if (investment.regellastReductionPerAction <= 0)
                            {
                                results.Add(new ScenarioValidationResult($"Investment '{investment.name}' of type '{investment.investmentType}' in scenario {shortDescription} has no regellast reduction defined", ErrorLevel.Warning));
                            }
                            if (investment.capacityLookaheadWeeks <= 0)
                            {
                                results.Add(new ScenarioValidationResult($"Investment '{investment.name}' of type '{investment.investmentType}' in scenario {shortDescription} has no capacity lookahead days defined", ErrorLevel.Warning));
                            }
                            break;
                        case InvestmentType.HelpdeskContact:
                            if (!investment.helpdeskBuildingMaterial.HasValue)
                            {
                                results.Add(new ScenarioValidationResult($"Investment '{investment.name}' of type '{investment.investmentType}' in scenario {shortDescription} has no helpdesk building material type set. This is required for a helpdesk contact investment", ErrorLevel.Error));
                            }
                            if (investment.freeStatusUpdatesAmount <= 0)
                            {
                                results.Add(new ScenarioValidationResult($"Investment '{investment.name}' of type '{investment.investmentType}' in scenario {shortDescription} has no amount of free status updates defined", ErrorLevel.Warning));
                            }
                            break;
                        case InvestmentType.InformatieBron:
                            if (investment.incidentsAnnouncedImmediately.IsNullOrEmpty())
                            {
                                results.Add(new ScenarioValidationResult($"Investment '{investment.name}' of type '{investment.investmentType}' in scenario {shortDescription} has no incidents defined that will be announced immediately.", ErrorLevel.Warning));
                            }
                            else
                            {
                                // An incident announced up front must have static dates, must
                                // always happen, and should have an announcement message.
                                foreach (Incident incident in investment.incidentsAnnouncedImmediately)
                                {
                                    // The null-conditional checks mean a missing start or end date
                                    // does not trigger this error. That case is reported in the
                                    // incident checks above.
                                    if (incident.startDate?.isDynamic == true || incident.endDate?.isDynamic == true)
                                    {
                                        results.Add(new ScenarioValidationResult($"The incident '{incident.name}' with dynamic start/end date, is configured to be announced immediately for investment '{investment.name}' of type '{investment.investmentType}' in scenario {shortDescription}. Incidents for the informatiebron investment are not allowed to have a dynamic start/end date", ErrorLevel.Error));
                                    }

                                    if (!scenario.IncidentWillAlwaysHappen(incident))
                                    {
                                        results.Add(new ScenarioValidationResult($"The incident '{incident.name}' is configured to be announced immediately when investing in {investment.name}. However, it isn't guaranteed to always happen, because it doesn't happen for all possible combination of contracts chosen, or it can be disabled by investing in e.g. ketensamenwerking. Therefore, it can't be announced immediately", ErrorLevel.Error));
                                    }

                                    if (incident.announcementEmail == null || incident.announcementEmail.message.IsBlank())
                                    {
                                        results.Add(new ScenarioValidationResult($"The incident '{incident.name}' is configured to be announced immediately when investing in {investment.name}. However, it doesn't have an announcement e-mail specified, and therefore can't be announced immediately", ErrorLevel.Warning));
                                    }
                                }
                            }
                            break;
                        default:
                            results.Add(new ScenarioValidationResult($"Unknown investment type for investment '{investment.name}' of type '{investment.investmentType}' in scenario {shortDescription}", ErrorLevel.Error));
                            break;
                    }
                }
            }
            else if (!scenario.investments.IsNullOrEmpty())
            {
                results.Add(new ScenarioValidationResult($"Investments are disabled in scenario {shortDescription}, but there are some investments configured. Are you sure you want to disable investments?", ErrorLevel.Notice));
            }

            // Advanced at the end of each pass so every message in this iteration uses the same
            // number.
            scenarioNr++;
        }

        return results;
    }

    /// <summary>
    /// Sums the repeating daily capacity pattern over every day of the build period. For example,
    /// with 10 days in total and capacityPerDay of [3, 0, 2], the days cycle 3, 0, 2, 3, 0, 2, 3,
    /// 0, 2, 3, for a total of 18.
    /// </summary>
    private int CalculateTotalCapacity(int buildingWeeks, Contract contract) {
        int totalDays = buildingWeeks * Date.DaysInAWeek;
        int totalCapacity = 0;
        // Loop over all the days (no capacity at all if none is given per day)
        for (int i = 0; i < totalDays && contract.capacityPerDay.Count > 0; i++) {
            // Calculate the capacity per day
            totalCapacity += contract.capacityPerDay[i % contract.capacityPerDay.Count];
        }
        return totalCapacity;
    }

    /// <summary>
    /// Needs a completed load. The scenario is taken by position, and the difficulty is matched by
    /// exact name within that scenario.
    /// </summary>
    public void StartScenario(int index, string difficultyName)
    {
        ScenarioID = index;
        Scenario selectedScenario = ScenarioCollection.scenarios[ScenarioID];
        var selectedDifficulty = selectedScenario.difficulties.Find(d => d.name == difficultyName);
        GameSimulation.I.StartScenario(ScenarioCollection, selectedScenario, selectedDifficulty);
    }

    /// <summary>
    /// Replaces ID strings with the objects they name and throws on missing required references.
    /// The exception is caught in LoadScenarioCollection. Contracts and investments are shared
    /// instances: every scenario that references an ID gets the same object.
    /// </summary>
    private void ResolveReferences(ScenarioCollection scenarioCollection)
    {
        // The deadline day number is cast straight to Weekday, so it must match that enum's
        // numbering.
        scenarioCollection.deadline = new Date(scenarioCollection.deadlineWeek, (Weekday)scenarioCollection.deadlineDay);

        // resolve the ID references, and also give the contracts a type
        var arbeidskrachtDictionary = scenarioCollection.arbeidskrachten.ToDictionary(a => a.ID);
        // Stamps each contract with its kind here, because the contract type is set from which
        // list a contract came from, not read from the file.
        scenarioCollection.arbeidskrachten.ForEach(a => a.contractType = ContractType.Arbeidskracht);

        var leverancierDictionary = scenarioCollection.leveranciers.ToDictionary(l => l.ID);
        scenarioCollection.leveranciers.ForEach(l => l.contractType = ContractType.Leverancier);

        var transporteurDictionary = scenarioCollection.transporteurs.ToDictionary(t => t.ID);
        scenarioCollection.transporteurs.ForEach(t => t.contractType = ContractType.Transporteur);
        
        // Collection-level investments are optional. An empty dictionary makes any scenario
        // investment ID fail the lookup below.
        var investmentsDictionary = scenarioCollection.investments != null ? scenarioCollection.investments.ToDictionary(i => i.ID) : new Dictionary<string, Investment>();

        foreach (Scenario scenario in scenarioCollection.scenarios)
        {
            // Incidents are resolved per scenario, so InformatieBron investments can only point at
            // incidents of the scenario being processed.
            var incidentsDictionary = scenario.incidents.ToDictionary(i => i.ID);

            // All three arbeidskracht references are required. A missing or unknown ID stops
            // resolution for the whole collection.
            if (!arbeidskrachtDictionary.ContainsKey(scenario.arbeidskrachtPrefabWandenID))
            {
                throw new Exception($"No 'Arbeidskracht' defined for 'prefab wanden' in scenario '{scenario.name}'");
            }
            scenario.arbeidskrachtPrefabWandenContract = arbeidskrachtDictionary[scenario.arbeidskrachtPrefabWandenID];
            if (!arbeidskrachtDictionary.ContainsKey(scenario.arbeidskrachtIsolatieID))
            {
                throw new Exception($"No 'Arbeidskracht' defined for 'isolatie' in scenario '{scenario.name}'");
            }
            scenario.arbeidskrachtIsolatieContract = arbeidskrachtDictionary[scenario.arbeidskrachtIsolatieID];
            if (!arbeidskrachtDictionary.ContainsKey(scenario.arbeidskrachtGevelstenenID))
            {
                throw new Exception($"No 'Arbeidskracht' defined for 'gevelstenen' in scenario '{scenario.name}'");
            }
            scenario.arbeidskrachtGevelstenenContract = arbeidskrachtDictionary[scenario.arbeidskrachtGevelstenenID];

            // leverancierIDs and transporteurIDs must be present, since their Count is read. Their
            // order is kept in the resolved lists.
            scenario.leverancierContracten = new List<LeverancierContract>(scenario.leverancierIDs.Count);
            foreach (string leverancierID in scenario.leverancierIDs)
            {
                if (!leverancierDictionary.ContainsKey(leverancierID))
                {
                    throw new Exception($"Unknown leverancier with ID '{leverancierID}' in scenario '{scenario.name}'. Did you forgot to add it to the scenario collection?");
                }
                scenario.leverancierContracten.Add(leverancierDictionary[leverancierID]);
            }
            scenario.transporteurContracten = new List<TransporteurContract>(scenario.transporteurIDs.Count);
            foreach (string transporteurID in scenario.transporteurIDs)
            {
                if (!transporteurDictionary.ContainsKey(transporteurID))
                {
                    throw new Exception($"Unknown transporteur with ID '{transporteurID}' in scenario '{scenario.name}'. Did you forgot to add it to the scenario collection?");
                }
                scenario.transporteurContracten.Add(transporteurDictionary[transporteurID]);
            }
            // investmentIDs is optional. Without it the scenario gets an empty list, so later code
            // can loop over investments without a null check.
            if (scenario.investmentIDs != null)
            {
                scenario.investments = new List<Investment>(scenario.investmentIDs.Count);
                foreach (string investmentID in scenario.investmentIDs)
                {
                    if (!investmentsDictionary.ContainsKey(investmentID))
                    {
                        throw new Exception($"Unknown investment with ID '{investmentID}' in scenario '{scenario.name}'. Did you forgot to add it to the scenario collection?");
                    }
                    scenario.investments.Add(investmentsDictionary[investmentID]);
                }
            }
            else
            {
                scenario.investments = new List<Investment>();
            }

            foreach (Incident incident in scenario.incidents)
            {
                incident.arbeidskrachtContracts = new List<ArbeidskrachtContract>();
                if (!incident.arbeidskrachtContractIDs.IsNullOrEmpty())
                {
                    // Arbeidskracht IDs are checked against the whole collection, and the first
                    // unknown ID throws. The Select below can then index the dictionary directly.
                    incident.arbeidskrachtContractIDs.Where(a => !arbeidskrachtDictionary.ContainsKey(a)).ForEach(
                        a =>
                        {
                            throw new Exception($"Unknown arbeidskracht with ID '{a}' referenced in incident '{incident.name}' of scenario '{scenario.name}'");
                        });
                    incident.arbeidskrachtContracts = incident.arbeidskrachtContractIDs.Select(a => arbeidskrachtDictionary[a]).ToList();
                }

                incident.leverancierContracts = new List<LeverancierContract>();
                if (!incident.leverancierContractIDs.IsNullOrEmpty())
                {
                    // Leverancier IDs are filtered against the scenario's own list instead: IDs
                    // outside it are logged and dropped, not treated as errors. Every kept ID was
                    // resolved above, so the dictionary lookup cannot miss.
                    incident.leverancierContractIDs.Where(l => !scenario.leverancierIDs.Contains(l)).ForEach(
                        l => Debug.LogWarning($"Leverancier with ID '{l}' referenced in incident '{incident.name}' of scenario '{scenario.name}' is not available in that scenario"));
                    incident.leverancierContracts = incident
                            .leverancierContractIDs.Where(l => scenario.leverancierIDs.Contains(l))
                            .Select(a => leverancierDictionary[a])
                            .ToList();
                }

                incident.transporteurContracts = new List<TransporteurContract>();
                if (!incident.transporteurContractIDs.IsNullOrEmpty())
                {
                    // Same filtering rule as for leveranciers, here applied to this scenario's
                    // transporteurs.
                    incident.transporteurContractIDs.Where(t => !scenario.transporteurIDs.Contains(t)).ForEach(
                        t => Debug.LogWarning($"Transporteur with ID '{t}' referenced in incident '{incident.name}' of scenario '{scenario.name}' is not available in that scenario, skipping"));
                    incident.transporteurContracts = incident
                            .transporteurContractIDs.Where(t => scenario.transporteurIDs.Contains(t))
                            .Select(a => transporteurDictionary[a])
                            .ToList();
                }

                incident.contracts = new List<Contract>();
                // The combined list keeps the order arbeidskracht, then leverancier, then
                // transporteur contracts.
                incident.contracts = incident.arbeidskrachtContracts
                    .Concat<Contract>(incident.leverancierContracts)
                    .Concat(incident.transporteurContracts)
                    .ToList();
            }

            foreach (Investment investment in scenario.investments)
            {
                // InformatieBron investments must name incidents. IDs that belong to other
                // scenarios are dropped, and the load throws if none remain for this scenario.
                if (investment.investmentType == InvestmentType.InformatieBron)
                {
                    if (investment.incidentsAnnouncedImmediatelyIDs.IsNullOrEmpty())
                    {
                        throw new Exception($"The investment '{investment.name}' is of type '{investment.investmentType}', but has no incidents to be announced immediately defined");
                    }
                    // The investment object is shared, so when several scenarios reference it,
                    // each one reassigns this list while it is processed.
                    investment.incidentsAnnouncedImmediately = investment.incidentsAnnouncedImmediatelyIDs.Where(incId => incidentsDictionary.ContainsKey(incId)).Select(incId => incidentsDictionary[incId]).ToList();
                    if (investment.incidentsAnnouncedImmediately.IsNullOrEmpty())
                    {
                        throw new Exception($"The investment '{investment.name}' is of type '{investment.investmentType}', but there are no incidents that should be announced immediately active in scenario '{scenario.name}'");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Immutable pair of message and severity. ValidateScenarioCollection produces these, and
    /// LoadScenarioCollection only logs and displays them.
    /// </summary>
    private class ScenarioValidationResult
    {
        public readonly string message;
        public readonly ErrorLevel errorLevel;

        public ScenarioValidationResult(string message, ErrorLevel errorLevel)
        {
            this.message = message;
            this.errorLevel = errorLevel;
        }
    }

    /// <summary>
    /// Severity of a validation result. The log call and popup colour depend on it, but no level
    /// stops loading.
    /// </summary>
    private enum ErrorLevel
    {
        Error,
        Warning,
        Notice
    }
}
