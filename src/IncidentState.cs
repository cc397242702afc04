/*
 * Drives one scheduled incident through its states and applies its effects. Status moves from
 * NotActive to Announced, but only when an announcement email is sent, and then to Started, Ended
 * and EndEmailSent. When an investment prevents the incident, it goes straight from NotActive to
 * EndEmailSent. Each transition method checks the current status and logs a warning instead of
 * acting out of order. Starting sends the start email, applies the type-specific effect to
 * contract schedules, scoring or storage slots, and raises onIncidentStarted. The affected
 * contracts are matched against the game's current contract states, and message text is filled in
 * by ReplaceVariables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;


public class IncidentState
{
    public Incident Incident { get; }

    public IncidentStatus Status { get; private set; }

    public Date StartDate { get; }

    public Date EndDate { get; }

    /// <summary>
    /// Contract states the incident affects, rebuilt by UpdateActiveContractStates and read by the
    /// effects, CanBeExecuted and the text placeholders.
    /// </summary>
    public List<ContractState> activeContractStates;

    public Email AnnouncementEmail { get; private set; }
    public Email StartEmail { get; private set; }
    public Email EndEmail { get; private set; }
    public Email SkippedBecauseInvestmentEmail { get; private set; }

    /// <summary>
    /// Index of the last phone message handed out, where -1 means none yet. It is reset when the
    /// incident starts, because the message list then switches away from the announcement list.
    /// </summary>
    private int phoneMessageIndex;

    /// <summary>
    /// Guards ApplyNoDelivery so the schedule reduction happens only once, whether it first runs at
    /// announcement or at start.
    /// </summary>
    private bool noDeliveryApplied;

    public IncidentState(Incident incident, Date startDate, Date endDate)
    {
        this.Incident = incident;
        StartDate = startDate;
        EndDate = endDate;

        Status = IncidentStatus.NotActive;

        phoneMessageIndex = -1;

        noDeliveryApplied = false;

        UpdateActiveContractStates();
    }

    public void Refresh()
    {
        UpdateActiveContractStates();
    }

    /// <summary>
    /// Announce an incident.
    /// </summary>
    public void AnnounceIncident()
    {
        // An incident that will not be executed returns without raising any event.
        if (!WillBeExecuted())
            return;

        if (Status != IncidentStatus.NotActive)
            return;

        // Without a non-blank announcement email, the status stays NotActive, but
        // onIncidentAnnounced is still raised below.
        if (Incident.announcementEmail != null && !Incident.announcementEmail.message.IsBlank())
        {
            AnnouncementEmail = Incident.announcementEmail.Prepare(this);
            AnnouncementEmail.Send();

            // A no-delivery incident whose announcement reveals the end date takes effect
            // immediately if an affected Leverancier contract's material has a purchased
            // Ketensamenwerking investment; the later start then does not apply it again.
            if (Incident.announcementEmailRevealsEndDate && Incident.incidentType == IncidentType.NoDelivery)
            {
                if (activeContractStates.Any(c => c.Contract.contractType == ContractType.Leverancier && GameState.I.InvestmentState.GetPurchasedKetensamenwerking(c.Contract.buildingMaterial) != null))
                {
                    ApplyNoDelivery();
                }
            }

            Status = IncidentStatus.Announced;
        }

        GameEvents.I.onIncidentAnnounced?.Invoke(this);
    }

    /// <summary>
    /// Start an incident.
    /// This should be called on the start date (or earlier).
    /// </summary>
    public void StartIncident()
    {
        // Unlike announcing, starting checks only CanBeExecuted, so an incident the scenario
        // forces still needs active contracts unless it blocks storage.
        if (!CanBeExecuted())
        {
            Debug.LogWarning("Cannot start incident " + Incident.name + " because it has no active contracts.");
            return;
        }

        if (Status != IncidentStatus.NotActive && Status != IncidentStatus.Announced)
        {
            Debug.LogWarning($"Cannot start incident {Incident.name} because it was already started. Status: {Status}.");
            return;
        }

        Status = IncidentStatus.Started;

        phoneMessageIndex = -1;
        if (Incident.email != null && !Incident.email.message.IsNullOrEmpty())
        {
            StartEmail = Incident.email.Prepare(this);
            StartEmail.Send();
        }

        // type specific stuff
        switch (Incident.incidentType)
        {
            case IncidentType.NoDelivery:
                StartNoDelivery();
                break;
            case IncidentType.DelayedDelivery:
                StartDelayedDelivery();
                break;
            case IncidentType.EarlyDelivery:
                StartEarlyDelivery();
                break;
            case IncidentType.BlockedStorage:
                StartBlockedStorage();
                break;
            default:
                // Incident types without a start handler throw here.
                throw new ArgumentOutOfRangeException();
        }

        GameEvents.I.onIncidentStarted?.Invoke(this);
    }

    private void StartNoDelivery()
    {
        ApplyNoDelivery();
    }

    private void ApplyNoDelivery()
    {
        if (noDeliveryApplied)
            return;

        noDeliveryApplied = true;

        // Both StartDate and EndDate are included, and the reduction is applied for each day and
        // each contract.
        for (int day = (int)StartDate; day <= (int)EndDate; day++)
        {
            var date = new Date(day);

            // apply logic for each active contract state
            foreach (var contractState in activeContractStates)
            {
                // The not-delivered count uses the absolute value of the reduction.
                int reducedBy = contractState.ReduceScheduleByIncident(date, Incident.percentage);

                var buildingMaterial = contractState.Contract.buildingMaterial;
                GameScoring.I.AddNotDelivered(buildingMaterial, Math.Abs(reducedBy));

                if (Incident.hasEffectOnScoring)
                {
                    float unitsPerSlot = GameSimulation.I.GetMaterialUnitsPerSlot(contractState.Contract.buildingMaterial);

                    // Adding reducedBy back to the already-reduced schedule gives the old amount,
                    // so newScheduled equals the current schedule. For example, with 10 units per
                    // slot, a schedule of 15 after a reduction of 10 gives oldScheduled 25, which
                    // is ceil(2.5) = 3 slots, against ceil(1.5) = 2 slots, so one ride fewer.
                    int oldScheduled = contractState.GetScheduleAt(date) + reducedBy;
                    int newScheduled = oldScheduled - reducedBy;

                    int oldSlots = Mathf.CeilToInt(oldScheduled / unitsPerSlot);
                    int newSlots = Mathf.CeilToInt(newScheduled / unitsPerSlot);

                    switch (contractState.Contract)
                    {
                        case ArbeidskrachtContract arbeidskrachtContract:
                            GameScoring.I.AddStaffCost(buildingMaterial, arbeidskrachtContract.costPerTeam * reducedBy);
                            break;
                        case TransporteurContract transporteurContract:
                            GameScoring.I.AddTransportCost(buildingMaterial, transporteurContract.GetTransportCost(GameClock.I.Date, date));
                            GameScoring.I.AddRides(buildingMaterial, oldSlots - newSlots);
                            break;
                        case LeverancierContract leverancierContract:
                            GameScoring.I.AddProductionCost(buildingMaterial, reducedBy * leverancierContract.productionCostPerUnit);

                            // Leverancier transport cost and rides change only in scenarios where
                            // Leveranciers handle transport.
                            if (GameState.I.Scenario.leveranciersHandleTransport)
                            {
                                GameScoring.I.AddProductionCost(buildingMaterial, reducedBy * leverancierContract.transportCostPerUnit);
                                GameScoring.I.AddRides(buildingMaterial, oldSlots - newSlots);
                            }
                            break;
                    }
                }

                // Runs after each contract and each day, so automatic scheduling for
                // Ketensamenwerking sees the reduced schedule.
                GameSimulation.I.AutoScheduleForKetensamenwerking(contractState.Contract.buildingMaterial);
            }
        }
    }

    private void StartDelayedDelivery()
    {
        foreach (var contractState in activeContractStates)
        {
            // Moves the reduced amount from the start date to the end date.
            int reducedBy = contractState.ReduceScheduleByIncident(StartDate, Incident.percentage);
            contractState.AddScheduleByIncident(EndDate, reducedBy);

            GameScoring.I.AddDeliveredLate(contractState.Contract.buildingMaterial, Math.Abs(reducedBy));
        }
    }

    private void StartEarlyDelivery()
    {
        if (GameState.I.Scenario.leveranciersHandleTransport)
        {
            Debug.LogWarning("Early Delivery Incident in scenario where leveranciers handle transport: there might be unknown consequences.");
        }

        foreach (var contractState in activeContractStates)
        {
            // The reverse of a delay: the amount taken from the end date is added to the start
            // date.
            int reducedBy = contractState.ReduceScheduleByIncident(EndDate, Incident.percentage);
            contractState.AddScheduleByIncident(StartDate, reducedBy);

            GameScoring.I.AddDeliveredEarly(contractState.Contract.buildingMaterial, Math.Abs(reducedBy));
        }
    }

    private void StartBlockedStorage()
    {
        foreach (var slotNr in Incident.blockedStorageSlots)
        {
            // The contents are read before BlockSlot, so the message reports what the slot held
            // when the blocking began.
            var slot = GameState.I.StorageState.GetSlot(slotNr);

            int removedMaterial = slot.quantity;
            var destroyedMaterial = slot.buildingMaterial;

            GameState.I.StorageState.BlockSlot(slotNr);



            if (removedMaterial > 0)
            {
                // The singular text is used for exactly one unit, and the message is attributed to
                // the Arbeidskracht contract for the destroyed material.
                string message = (removedMaterial == 1 ? GameSimulation.I.incident_materialsDestroyedSingle : GameSimulation.I.incident_materialsDestroyed).Format(removedMaterial.ToString(), (string)GameLocalization.I.Localize(destroyedMaterial)).ToString();

                var contractState = GameState.I.GetContractState(ContractType.Arbeidskracht, destroyedMaterial);
                GameEvents.I.onPhoneMessageAvailable?.Invoke(new PhoneMessage(contractState, message));
            }
        }
    }

    /// <summary>
    /// End an incident immediately.
    /// </summary>
    public void EndIncident()
    {
        // Only a started incident can end; for blocked storage, its slots are then released.
        if (Status != IncidentStatus.Started)
        {
            Debug.LogWarning($"Cannot end incident {Incident.name} because it is not active. Status: {Status}.");
            return;
        }

        Status = IncidentStatus.Ended;

        if (Incident.incidentType == IncidentType.BlockedStorage)
        {
            EndBlockedStorage();
        }

        GameEvents.I.onIncidentEnded?.Invoke(this);
    }

    private void EndBlockedStorage()
    {
        foreach (var slotNr in Incident.blockedStorageSlots)
        {
            GameState.I.StorageState.UnblockSlot(slotNr);
        }
    }

    /// <summary>
    /// Send the email that is sent on the end date.
    /// This should only be called after the incident was ended and the message is visible to the player.
    /// </summary>
    public void SendEndEmail()
    {
        // Must follow EndIncident. The status advances even when no end email is configured.
        if (Status != IncidentStatus.Ended)
        {
            Debug.LogWarning($"Cannot send end email for incident {Incident.name} because it is not ended. Status: {Status}.");
            return;
        }

        Status = IncidentStatus.EndEmailSent;

        if (Incident.endEmail != null && !Incident.endEmail.message.IsNullOrEmpty())
        {
            EndEmail = Incident.endEmail.Prepare(this);
            EndEmail.Send();
        }
    }

    /// <summary>
    /// Send the 'incident skipped because investment' email.
    /// </summary>
    public void SendIncidentSkippedBecauseInvestmentEmail(Investment investmentPreventingIncident)
    {
        if (Status != IncidentStatus.NotActive)
        {
            Debug.LogWarning($"Cannot send 'incident skipped because investment email' for incident {Incident.name} because the incident is somehow no longer in the state 'not active'");
            return;
        }

        // A skipped incident jumps straight to the final status, so later announce and start calls
        // return early.
        Status = IncidentStatus.EndEmailSent;

        if (Incident.skippedBecauseInvestmentEmail != null && !Incident.skippedBecauseInvestmentEmail.message.IsBlank())
        {
            // Supplies the name of the preventing investment for the {investment} placeholder.
            SkippedBecauseInvestmentEmail = Incident.skippedBecauseInvestmentEmail.Prepare(this, new Dictionary<string, string> { { "{investment}", investmentPreventingIncident.name } });
            SkippedBecauseInvestmentEmail.Send();
        }
    }

    private void UpdateActiveContractStates()
    {
        activeContractStates = new List<ContractState>();

        foreach (var contract in Incident.contracts)
        {
            var contractState = GameState.I.GetContractState(contract.contractType, contract.buildingMaterial);

            // A contract counts only if it is the one currently held for its type and material,
            // matched by ID. A missing contract state is skipped.
            if (contractState != null && contractState.Contract.ID == contract.ID)
            {
                activeContractStates.Add(contractState);
            }
        }
    }

    public bool WillBeExecuted()
    {
        // A scenario can force an incident even when it has no affected contracts.
        return GameState.I.Scenario.IncidentWillAlwaysHappen(Incident) || CanBeExecuted();
    }

    public bool CanBeExecuted()
    {
        // Blocked storage needs no contract, so it can always run.
        if (Incident.incidentType == IncidentType.BlockedStorage)
            return true;

        return activeContractStates.Count > 0;
    }


    private List<string> GetPhoneMessagesList()
    {
        // While the incident is only announced, the announcement messages are used; every other
        // status uses the regular list.
        return Status switch
        {
            IncidentStatus.Announced => Incident.announcementPhoneMessages,
            _ => Incident.phoneMessages
        };
    }

    public string GetNextPhoneMessage()
    {
        var phoneMessages = GetPhoneMessagesList();

        if (phoneMessages.IsNullOrEmpty())
            return "";

        // Returns the message after the current index, or repeats the last one once the list is
        // used up. With three messages and index -1 this returns the first; at index 2 it returns
        // the third again.
        string value = (phoneMessageIndex + 1 < phoneMessages.Count) ? phoneMessages[phoneMessageIndex + 1] : ((phoneMessageIndex > -1) ? phoneMessages[phoneMessageIndex] : "");
        return ReplaceVariables(value);
    }

    public void IncreasePhoneMessageIndex()
    {
        var phoneMessages = GetPhoneMessagesList();

        if (phoneMessages.IsNullOrEmpty())
            return;

        // Stops at the last message, so the index never passes Count - 1.
        if (phoneMessageIndex + 1 < phoneMessages.Count)
        {
            phoneMessageIndex++;
        }
    }

    public bool SentLastPhoneMessage()
    {
        var phoneMessages = GetPhoneMessagesList();

        // A missing or empty list counts as finished.
        if (phoneMessages.IsNullOrEmpty())
            return true;

        return phoneMessageIndex == phoneMessages.Count - 1;
    }

    public string ReplaceVariables(string value, Dictionary<string, string> additionalReplacements = null)
    {
        var incident = Incident;
        string contractName = "";
        string contractNames = "";
        string contractType = "";
        string contractTypePlural = "";
        string buildingMaterial = "";

        // Contract placeholders use the first active contract, except {contractNames}, which lists
        // all of them. With no active contracts, they are replaced by empty text.
        if (!activeContractStates.IsNullOrEmpty())
        {
            contractName = activeContractStates[0].Contract.name;
            contractNames = GameLocalization.I.LocalizeList(activeContractStates, contractState => contractState.Contract.name);
            contractType = (string)GameLocalization.I.Localize(activeContractStates[0].Contract.contractType);
            contractTypePlural = (string)GameLocalization.I.LocalizePlural(activeContractStates[0].Contract.contractType);
            buildingMaterial = (string)GameLocalization.I.Localize(activeContractStates[0].Contract.buildingMaterial);
        }

        // Blocked-storage texts always speak of Arbeidskracht.
        if (Incident.incidentType is IncidentType.BlockedStorage)
        {
            contractType = (string)GameLocalization.I.Localize(ContractType.Arbeidskracht);
            contractTypePlural = (string)GameLocalization.I.LocalizePlural(ContractType.Arbeidskracht);
        }

        // Days until start and end are clamped at zero, so a start on day 5 reads as 0 days when
        // it is day 7.
        int startInDays = Math.Max(0, (int)StartDate - (int)GameClock.I.Date);
        int endInDays = Math.Max(0, (int)EndDate - (int)GameClock.I.Date);

        int nrOfBlockedStorageSlots = 0;
        string blockedStorageSlots = "";
        if (!incident.blockedStorageSlots.IsNullOrEmpty())
        {
            nrOfBlockedStorageSlots = incident.blockedStorageSlots.Count;
            // Slot numbers are shown one-based, so slots 0 and 3 appear as 1 and 4.
            blockedStorageSlots = GameLocalization.I.LocalizeList(incident.blockedStorageSlots, i => (i + 1).ToString());
        }

        if (!additionalReplacements.IsNullOrEmpty())
        {
            // Replacements supplied by the caller are applied first, before the built-in
            // placeholders.
            additionalReplacements.ForEach((k, v) => value = value.Replace(k, v));
        }

        return value
            .Replace("{contractNames}", contractNames)
            .Replace("{contractName}", contractName)
            .Replace("{contractType}", contractType.ToFirstLower())
            .Replace("{contractTypePlural}", contractTypePlural.ToFirstLower())
            .Replace("{buildingMaterial}", buildingMaterial.ToFirstLower())
            .Replace("{daysToStart}", startInDays + GameLocalization.I.DayOrDays(startInDays))
            .Replace("{startDate}", StartDate.ToReadableString())
            .Replace("{dayBeforeStartDate}", (StartDate - 1).ToReadableString())
            .Replace("{dayAfterStartDate}", (StartDate + 1).ToReadableString())
            .Replace("{daysToEnd}", endInDays + GameLocalization.I.DayOrDays(endInDays))
            .Replace("{endDate}", EndDate.ToReadableString())
            .Replace("{dayBeforeEndDate}", (EndDate - 1).ToReadableString())
            .Replace("{dayAfterEndDate}", (EndDate + 1).ToReadableString())
            .Replace("{percentage}", incident.percentage.ToString())
            .Replace("{blockedStorageCount}", nrOfBlockedStorageSlots + GameLocalization.I.StorageSlotOrSlots(nrOfBlockedStorageSlots))
            .Replace("{blockedStorageSlots}", blockedStorageSlots)
            ;
    }
}
