using System.Collections.Generic;
using System.Linq;

public class GameStateDayPrediction
{
    public Date Date { get; private set; }

    public StorageState StoredAfterBuilding { get; private set; }
    public StorageState StoredAfterDelivery { get; private set; }

    public LeverancierStorageState StoredAtLeverancierAfterProduction { get; private set; }
    public LeverancierStorageState StoredAtLeverancierAfterDelivery { get; private set; }

    public BuildingState BuildingState { get; private set; }

    public GameStateDayPrediction PreviousDayPrediction { get; private set; }
    public GameStateDayPrediction NextDayPrediction { get; private set; }

    private GameStatePrediction statePrediction;

    private bool unsureNumberOfStorageSlots;

    private List<GameSimulation.WorkResult_PerBuildingMaterial> workResult;
    
    // Holds the same value for each building material - just so we can use the helper methods we have for workResult and transportResult
    private List<int> producedAtLeverancier;
    
    private List<GameSimulation.TransportResult_PerBuildingMaterial> transportResult;
    
    public void Setup(GameStatePrediction statePrediction, Date date)
    {
        this.statePrediction = statePrediction;
        Date = date;

        PreviousDayPrediction = statePrediction.GetDayPrediction(date - 1);
        NextDayPrediction = statePrediction.GetDayPrediction(date + 1);
    }

    /// <summary>
    /// If true, the blocking of storage slots did not carry over from the past.
    /// This means the amount of available storage slots is varying between the body of this and next week.
    /// Only applies to the currently visible week, past week results WILL carry their blocked slot results.
    /// </summary>
    /// <returns>If the amount of available storage slots is uncertain this week.</returns>
    public bool IsUnsureAboutNumberOfStorageSlots()
    {
        return unsureNumberOfStorageSlots;
    }

    public GameSimulation.WorkResult_PerBuildingMaterial GetWorkResult(BuildingMaterial buildingMaterial)
    {
        return workResult?.GetOrDefault((int)buildingMaterial);
    }
    
    public int GetProducedAtLeverancier(BuildingMaterial buildingMaterial)
    {
        return producedAtLeverancier[(int)buildingMaterial];
    }
    
    public GameSimulation.TransportResult_PerBuildingMaterial GetTransportResult(BuildingMaterial buildingMaterial)
    {
        return transportResult[(int)buildingMaterial];
    }

    /// <summary>
    /// This function will trigger a ripple update. This day's prediction will be calculated first.
    /// Then, this day's prediction will be passed down to the next day's calculation.
    /// </summary>
    public void UpdateSelfAndNext()
    {
        // 0. Skip updating past days

        if (Date < GameClock.I.Date)
        {
            NextDayPrediction?.UpdateSelfAndNext();
            return;
        }

        // 1. Get the storage of the day earlier

        if (Date == GameClock.I.Date && GameClock.I.IsMorningAnnounced == false)
        {
            StoredAfterBuilding = GameState.I.StorageState.Copy();
            StoredAtLeverancierAfterProduction = GameState.I.LeverancierStorageState.Copy();
            BuildingState = GameState.I.BuildingState.Copy();
        }
        else if(PreviousDayPrediction != null)
        {   // Copy from day prediction if not first day
            
            // We may have priority space, so don't zero this out
            StoredAfterBuilding = PreviousDayPrediction.StoredAfterDelivery.Copy();
            StoredAtLeverancierAfterProduction = PreviousDayPrediction.StoredAtLeverancierAfterDelivery.Copy();
            BuildingState = PreviousDayPrediction.BuildingState.Copy();
        }
        else
        {   // Fallback values for the first day
            StoredAfterBuilding = new StorageState(GameState.I.Scenario.storageCapacity, false);
            StoredAtLeverancierAfterProduction = new LeverancierStorageState(false);
            BuildingState = new BuildingState(GameState.I.ScenarioCollection.buildingFloors, GameState.I.ScenarioCollection.unitsPerFloor, false);
        }

        // 2. Configure the blocked storage slots

        var blockedSlots = statePrediction.GetBlockedStorageSlotsAt(Date, out unsureNumberOfStorageSlots);

        // 3. If not finalized, calculate things as predicted
        if (Date == GameClock.I.Date && GameClock.I.IsMorningAnnounced && GameClock.I.IsEveningAnnounced == false)
        {
            // Use latest Work result from when the week started
            StoredAfterBuilding = GameState.I.StorageState.Copy();
            BuildingState = GameState.I.BuildingState.Copy();
            workResult = GameState.I.LastWorkResult;
        }
        else
        {
            StoredAfterBuilding.SetBlockedSlots(blockedSlots);

            workResult = GameSimulation.I.WorkOnBuilding(Date, StoredAfterBuilding, BuildingState, isPrediction: true);
        }

        producedAtLeverancier = GameSimulation.I.ProduceGoods(Date, StoredAtLeverancierAfterProduction, isPrediction: true);

        // 5. Copy storage to record the after state in the prediction, so we can compare the day later
        StoredAfterDelivery = StoredAfterBuilding.Copy();
        StoredAtLeverancierAfterDelivery = StoredAtLeverancierAfterProduction.Copy();

        // 6. Transportation predictions 
        transportResult = GameSimulation.I.TransportGoods(Date, StoredAtLeverancierAfterDelivery, StoredAfterDelivery, isPrediction: true);

        // Notify listeners
        GameEvents.I.onPredictionChanged?.Invoke(this);

        // 7. Recursively ripple that it has changed
        NextDayPrediction?.UpdateSelfAndNext();
    }
}
