/*
 * Counts the units held in Leverancier storage per building material, starting each of three
 * materials at zero. Add and Remove change a count and, when events are enabled, raise
 * onLeverancierStorageChanged with the old and new values. Copy gives an independent snapshot with
 * events switched off, so changes to it raise no events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class LeverancierStorageState
{
    Dictionary<BuildingMaterial, int> stored;

    private bool triggerEvents;

    public LeverancierStorageState(bool triggerEvents)
    {
        this.triggerEvents = triggerEvents;

        // Only these three materials have entries; any other material makes the lookups throw.
        stored = new Dictionary<BuildingMaterial, int>()
        {
            { BuildingMaterial.PrefabWanden, 0 },
            { BuildingMaterial.Isolatie, 0 },
            { BuildingMaterial.Gevelstenen, 0 }
        };
    }

    private LeverancierStorageState(Dictionary<BuildingMaterial, int> stored, bool triggerEvents)
    {
        // Copies the dictionary, so the copy and the original do not share counts.
        this.stored = new Dictionary<BuildingMaterial, int>(stored);
        this.triggerEvents = triggerEvents;
    }

    public LeverancierStorageState Copy()
    {
        return new LeverancierStorageState(this.stored, false);
    }

    public int GetStored(BuildingMaterial buildingMaterial)
    {
        return stored[buildingMaterial];
    }

    /// <summary>
    /// Add <paramref name="add"/> units of material <paramref name="buildingMaterial"/> to storage.
    /// </summary>
    public void Add(BuildingMaterial buildingMaterial, int add)
    {
        var oldNumber = stored[buildingMaterial];

        stored[buildingMaterial] += add;

        if (triggerEvents)
            GameEvents.I.onLeverancierStorageChanged?.Invoke(buildingMaterial, oldNumber, stored[buildingMaterial]);
    }

    /// <summary>
    /// Remove <paramref name="remove"/> units of material <paramref name="buildingMaterial"/> from storage.
    /// </summary>
    public int Remove(BuildingMaterial buildingMaterial, int remove)
    {
        var oldNumber = stored[buildingMaterial];

        // Removal clamps at zero and returns the amount that could not be taken: 4 stored minus 7
        // leaves 0 and returns 3.
        stored[buildingMaterial] -= remove;

        int overshoot = 0;
        if (stored[buildingMaterial] < 0)
        {
            overshoot = Math.Abs(stored[buildingMaterial]);
            stored[buildingMaterial] = 0;
        }

        // The event fires even when the count did not change.
        if (triggerEvents)
            GameEvents.I.onLeverancierStorageChanged?.Invoke(buildingMaterial, oldNumber, stored[buildingMaterial]);

        return overshoot;
    }

    public override string ToString()
    {
        return string.Join(", ", stored.Select(e => $"{e.Value} {e.Key}"));
    }
}
