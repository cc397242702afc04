/*
 * Tracks how many units of each of the three handled building materials have been placed on a
 * building of Floors × UnitsPerFloor units, and enforces a floor-by-floor order: insulation on a
 * floor waits until all of that floor's prefab walls are placed, and facade bricks wait until all
 * of that floor's insulation is placed. TryToPlace is the only path that advances the counts,
 * reporting why a placement failed and, when triggerEvents is set, raising onBuildingUnitPlaced
 * with the floor and slot of the new unit. Copy yields an event-free duplicate, so predictions can
 * simulate placements without visible side effects.
 */
using System;

public class BuildingState
{
    public int Floors { get; private set; }
    public int UnitsPerFloor { get; private set; }

    public int PrefabWandenPlaced { get; private set; }
    public int IsolatiePlaced { get; private set; }
    public int GevelstenenPlaced { get; private set; }

    /// <summary>
    /// Applies per material: 4 floors × 5 units gives 20 of each material, so the building needs 60
    /// placements in total.
    /// </summary>
    public int TotalToPlace { get; private set; }

    /// <summary>
    /// When false, placements only change the counts and raise no onBuildingUnitPlaced event.
    /// </summary>
    private bool triggerEvents;

    public BuildingState(int floors, int unitsPerFloor, bool triggerEvents)
    {
        Floors = floors;
        UnitsPerFloor = unitsPerFloor;

        PrefabWandenPlaced = 0;
        IsolatiePlaced = 0;
        GevelstenenPlaced = 0;

        this.triggerEvents = triggerEvents;

        // Computed once with no range check, so zero or negative floors or units give a zero or
        // negative total.
        TotalToPlace = floors * unitsPerFloor;
    }

    /// <summary>
    /// Restores an in-progress state; the given counts are taken as they are, without checking them
    /// against TotalToPlace or the floor order.
    /// </summary>
    public BuildingState(int floors, int unitsPerFloor, int prefabWandenPlaced, int isolatiePlaced, int gevelstenenPlaced, bool triggerEvents)
    {
        Floors = floors;
        UnitsPerFloor = unitsPerFloor;

        PrefabWandenPlaced = prefabWandenPlaced;
        IsolatiePlaced = isolatiePlaced;
        GevelstenenPlaced = gevelstenenPlaced;

        this.triggerEvents = triggerEvents;

        TotalToPlace = floors * unitsPerFloor;
    }

    public BuildingState Copy()
    {
        // Always passes false, so placements on a copy never raise building events.
        return new BuildingState(Floors, UnitsPerFloor, PrefabWandenPlaced, IsolatiePlaced, GevelstenenPlaced, false);
    }

    public enum PlacementStatus
    {
        Placed,
        AlreadyPlacedAll,
        PrerequisiteNotCompleted
    }

    /// <summary>
    /// Each material case checks the cap first, then the floor prerequisite, then increments and
    /// reports Placed, so AlreadyPlacedAll wins over PrerequisiteNotCompleted.
    /// </summary>
    public PlacementStatus TryToPlace(BuildingMaterial buildingMaterial)
    {
        switch(buildingMaterial)
        {
            case BuildingMaterial.PrefabWanden:
                if (PrefabWandenPlaced >= TotalToPlace)
                {
                    return PlacementStatus.AlreadyPlacedAll;
                }
                PrefabWandenPlaced += 1;
                // Only the event sits inside the try, so a throwing listener is logged and the
                // already incremented count stays.
                try
                {
                    if (triggerEvents == true)
                    {
                        // Passes the zero-based floor and slot of the unit just placed: with 5
                        // units per floor, the 7th wall gives (6 / 5, 6 % 5) = floor 1, slot 1.
                        GameEvents.I.onBuildingUnitPlaced?.Invoke((PrefabWandenPlaced - 1) / UnitsPerFloor, (PrefabWandenPlaced - 1) % UnitsPerFloor, buildingMaterial);
                    }
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError(e);
                }
                return PlacementStatus.Placed;
            case BuildingMaterial.Isolatie:
                if (IsolatiePlaced >= TotalToPlace)
                {
                    return PlacementStatus.AlreadyPlacedAll;
                }
                // Floor that the next insulation unit belongs to.
                int isolatieFloor = IsolatiePlaced / UnitsPerFloor;
                // Requires the whole floor of walls, not just the matching unit: with 5 per floor
                // and 5 insulation placed, floor 1 needs at least 10 walls.
                if (PrefabWandenPlaced >= (isolatieFloor + 1) * UnitsPerFloor)
                {
                    IsolatiePlaced += 1;
                    try
                    {
                        if (triggerEvents == true)
                        {
                            GameEvents.I.onBuildingUnitPlaced?.Invoke((IsolatiePlaced - 1) / UnitsPerFloor, (IsolatiePlaced - 1) % UnitsPerFloor, buildingMaterial);
                        }
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogError(e);
                    }
                    return PlacementStatus.Placed;
                }
                return PlacementStatus.PrerequisiteNotCompleted;
            case BuildingMaterial.Gevelstenen:
                if (GevelstenenPlaced >= TotalToPlace)
                {
                    return PlacementStatus.AlreadyPlacedAll;
                }
                int gevelsFloor = GevelstenenPlaced / UnitsPerFloor;
                // The same rule one layer up: facade bricks on a floor need that floor's
                // insulation to be complete.
                if(IsolatiePlaced >= (gevelsFloor + 1) * UnitsPerFloor)
                {
                    GevelstenenPlaced += 1;
                    try
                    {
                        if (triggerEvents == true)
                        {
                            GameEvents.I.onBuildingUnitPlaced?.Invoke((GevelstenenPlaced - 1) / UnitsPerFloor, (GevelstenenPlaced - 1) % UnitsPerFloor, buildingMaterial);
                        }
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogError(e);
                    }
                    return PlacementStatus.Placed;
                }
                return PlacementStatus.PrerequisiteNotCompleted;
        }
        // This should not happen
        UnityEngine.Debug.LogError("Reached unreachable code point...");
        // Any other material value lands here and is reported as PrerequisiteNotCompleted after
        // the error log.
        return PlacementStatus.PrerequisiteNotCompleted;
    }

    public bool IsCompleted()
    {
        // True only when each of the three counts equals TotalToPlace exactly.
        return PrefabWandenPlaced == TotalToPlace && IsolatiePlaced == TotalToPlace && GevelstenenPlaced == TotalToPlace;
    }

    public int MissingMaterials()
    {
        // Remaining placements over all three materials: total 20 with 20, 12 and 4 placed gives
        // 60 - 36 = 24.
        return TotalToPlace * 3 - PrefabWandenPlaced - IsolatiePlaced - GevelstenenPlaced;
    }

    public int GetPlaced(BuildingMaterial material)
    {
        switch(material)
        {
            case BuildingMaterial.PrefabWanden: return PrefabWandenPlaced;
            case BuildingMaterial.Isolatie: return IsolatiePlaced;
            case BuildingMaterial.Gevelstenen: return GevelstenenPlaced;
            // Unlike TryToPlace, which logs and returns, this throws for any other material value.
            default: throw new ArgumentOutOfRangeException(nameof(material), material, null);
        }
    }
}
