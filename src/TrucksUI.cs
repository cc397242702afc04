/*
 * Spawns DrivingTruck copies through GTPool for each day's deliveries and returns. On evening
 * start it sends outbound trucks carrying everything from the last transport result, moved by
 * evening progress. On morning start it completes and removes any still out, then sends trucks
 * back with the units rejected for full storage, moved by morning progress and removed at midday.
 * A new round clears both lists. Trucks spawn in the order GameSimulation gives, spaced by
 * secondsBetweenTrucks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages and spawns DrivingTrucks at the start and end point at different times of day.
/// </summary>
public class TrucksUI : GTSingletonBehaviour<TrucksUI>
{
    #region Parameters
    
    public Transform startXpivot;
    public Transform endXpivot;
    public Transform trucksParent;
    public DrivingTruck truckPrefab;
    public float secondsBetweenTrucks = 0.5f;
    
    #endregion

    /// <summary>
    /// Outbound trucks advance only on evening progress and returning trucks only on morning
    /// progress; each list is emptied whenever its trucks are removed.
    /// </summary>
    private List<DrivingTruck> activeTrucks = new();
    private List<DrivingTruck> returningTrucks = new();

    protected override void OnSingletonInitialize()
    {
        GameEvents.I.onRoundStarted += OnRoundStarted;
        GameEvents.I.onMorningStarted += OnMorningStarted;
        GameEvents.I.onMiddayStarted += OnMiddayStarted;
        GameEvents.I.onEveningStarted += OnEveningStarted;
        GameEvents.I.onDayPartProgress += OnDayPartProgress;
    }

    /// <summary>
    /// Immediately delivers all active trucks and cleans them up.
    /// </summary>
    private void OnRoundStarted()
    {
        ClearActiveTrucks();
        ClearReturningTrucks();
    }

    private void ClearActiveTrucks()
    {
        foreach (DrivingTruck drivingTruck in activeTrucks)
        {
            // FinishDelivery does nothing for a truck that already delivered, so only a truck
            // still on the road hands over its load here before going back through GTPool.
            drivingTruck.FinishDelivery();
            GTPool.removeCopy(drivingTruck);
        }
        activeTrucks.Clear();
    }
    
    private void ClearReturningTrucks()
    {
        foreach (DrivingTruck drivingTruck in returningTrucks)
        {
            drivingTruck.FinishDelivery();
            GTPool.removeCopy(drivingTruck);
        }
        returningTrucks.Clear();
        
    }

    private void OnDayPartProgress(GameClock.DayPart dayPart, float length, float percent)
    {
        if (dayPart == GameClock.DayPart.EVENING)
        {
            // All trucks get the same day-part percent and stagger only through each one's random
            // slice of it; a truck spawned late joins at the current percent.
            activeTrucks.ForEachItem(t => t.UpdateState(percent));
        }
        if (dayPart == GameClock.DayPart.MORNING)
        {
            returningTrucks.ForEachItem(t => t.UpdateState(percent));
        }
    }
    
    private void OnMorningStarted(Date date)
    {
        ClearActiveTrucks();
        StartCoroutine(SpawnReturningTrucks());
    }

    private void OnMiddayStarted(Date date)
    {
        ClearReturningTrucks();
    }

    private void OnEveningStarted(Date date)
    {
        StartCoroutine(SpawnActiveTrucks());
    }

    /// <summary>
    /// Spawns active trucks while also taking into account which materials are ordered first.
    /// </summary>
    private IEnumerator SpawnActiveTrucks()
    {
        // Skipping a frame means LastTransportResult is read after the current event dispatch has
        // finished rather than inside it.
        yield return null;
        foreach (BuildingMaterial buildingMaterial in GameSimulation.I.GetOrderedBuildingMaterials())
        {
            var transportResult = GameState.I.LastTransportResult[(int)buildingMaterial];
            if (transportResult != null)
            {
                // Outbound trucks also carry the rejected units, which then come back in the
                // morning.
                int transportedMaterials = transportResult.transported + transportResult.errorStorageFull;
                while (transportedMaterials > 0)
                {
                    DrivingTruck drivingTruck = GTPool.placeCopy(truckPrefab, trucksParent);
                    // Loads are split by units per slot: 7 units at 3 per slot spawn trucks of 3,
                    // 3 and 1.
                    int materialsInTruck = GameSimulation.I.GetMaterialUnitsPerSlot(buildingMaterial).Min(transportedMaterials);
                    drivingTruck.Setup(buildingMaterial, materialsInTruck, startXpivot.position.x, endXpivot.position.x);
                    transportedMaterials -= materialsInTruck;
                    activeTrucks.Add(drivingTruck);
                    yield return new WaitForSeconds(secondsBetweenTrucks);
                }
            }
        }
    }
    
    /// <summary>
    /// Spawns returning trucks while also taking into account which materials are ordered first.
    /// </summary>
    private IEnumerator SpawnReturningTrucks()
    {
        yield return null;
        foreach (BuildingMaterial buildingMaterial in GameSimulation.I.GetOrderedBuildingMaterials())
        {
            var transportResult = GameState.I.LastTransportResult[(int)buildingMaterial];
            if (transportResult != null)
            {
                int returnedMaterials = transportResult.errorStorageFull;
                while (returnedMaterials > 0)
                {
                    DrivingTruck drivingTruck = GTPool.placeCopy(truckPrefab, trucksParent);
                    int materialsInTruck = GameSimulation.I.GetMaterialUnitsPerSlot(buildingMaterial).Min(returnedMaterials);
                    // The endpoints are swapped, so these trucks drive from the end pivot back to
                    // the start and Setup mirrors them.
                    drivingTruck.Setup(buildingMaterial, materialsInTruck, endXpivot.position.x, startXpivot.position.x);
                    returnedMaterials -= materialsInTruck;
                    returningTrucks.Add(drivingTruck);
                    yield return new WaitForSeconds(secondsBetweenTrucks);
                }
            }
        }
    }
}
