/*
 * Keeps score per building material and exposes totals as sums over all materials. Add methods
 * update the material's counters, and for the five cost, ride and workload scores they also build
 * up a change for the current frame. LateUpdate turns each non-zero change into one old/new event
 * on GameEvents and then clears it, so many additions within a frame produce a single
 * notification. Reset starts the scoring over with fresh counters and no pending changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GameScoring : GTSingletonBehaviour<GameScoring>
{
    /// <summary>
    /// Mutable counters for one material. The totals read these live objects.
    /// </summary>
    public class PerMaterial
    {
        public int staffCost;
        public int transportCost;
        public int productionCost;
        public int rides;
        public int workload;
        public int notDelivered;
        public int deliveredEarly;
        public int deliveredLate;

        /// <summary>
        /// Maps a KPI to its counter and throws for an unknown value.
        /// </summary>
        public int GetKPI(KPI kpi)
        {
            switch (kpi)
            {
                case KPI.StaffCost:
                    return this.staffCost;
                case KPI.TransportCost:
                    return this.transportCost;
                case KPI.ProductionCost:
                    return this.productionCost;
                case KPI.Rides:
                    return this.rides;
                case KPI.Workload:
                    return this.workload;
                case KPI.NotDelivered:
                    return this.notDelivered;
                case KPI.DeliveredEarly:
                    return this.deliveredEarly;
                case KPI.DeliveredLate:
                    return this.deliveredLate;
                default:
                    throw new ArgumentOutOfRangeException(nameof(kpi), kpi, null);
            }
        }
    }

    /// <summary>
    /// Contains only PrefabWanden, Isolatie and Gevelstenen. Any Add or Get call with another
    /// material throws KeyNotFoundException.
    /// </summary>
    private Dictionary<BuildingMaterial, PerMaterial> scoringPerMaterial;

    /// <summary>
    /// Change accumulated since the last LateUpdate, used to rebuild the old total for events.
    /// </summary>
    private int staffCostChange;
    private int productionCostChange;
    private int transportCostChange;
    private int ridesChange;
    private int workloadChange;

    #region Getters

    /// <summary>
    /// Must run before any Add call, because the dictionary is null until then.
    /// </summary>
    protected override void OnSingletonInitialize()
    {
        scoringPerMaterial = new Dictionary<BuildingMaterial, PerMaterial>
        {
            { BuildingMaterial.PrefabWanden, new PerMaterial() },
            { BuildingMaterial.Isolatie, new PerMaterial() },
            { BuildingMaterial.Gevelstenen, new PerMaterial() }
        };
    }

    /// <summary>
    /// Each total is recomputed on every read by summing the three materials.
    /// </summary>
    public int StaffCost => scoringPerMaterial.Values.Sum(s => s.staffCost);
    public int TransportCost => scoringPerMaterial.Values.Sum(s => s.transportCost);
    public int ProductionCost => scoringPerMaterial.Values.Sum(s => s.productionCost);
    public int Rides => scoringPerMaterial.Values.Sum(s => s.rides);
    public int Workload => scoringPerMaterial.Values.Sum(s => s.workload);
    public int NotDelivered => scoringPerMaterial.Values.Sum(s => s.notDelivered);
    public int DeliveredEarly => scoringPerMaterial.Values.Sum(s => s.deliveredEarly);
    public int DeliveredLate => scoringPerMaterial.Values.Sum(s => s.deliveredLate);

    #endregion // Getters

    #region Adding to scores

    public void AddStaffCost(BuildingMaterial buildingMaterial, int add)
    {
        scoringPerMaterial[buildingMaterial].staffCost += add;
        staffCostChange += add;
    }

    public void AddTransportCost(BuildingMaterial buildingMaterial, int add)
    {
        scoringPerMaterial[buildingMaterial].transportCost += add;
        transportCostChange += add;
    }

    public void AddProductionCost(BuildingMaterial buildingMaterial, int add)
    {
        scoringPerMaterial[buildingMaterial].productionCost += add;
        productionCostChange += add;
    }

    public void AddRides(BuildingMaterial buildingMaterial, int add)
    {
        scoringPerMaterial[buildingMaterial].rides += add;
        ridesChange += add;
    }

    public void AddWorkload(BuildingMaterial buildingMaterial, int add)
    {
        scoringPerMaterial[buildingMaterial].workload += add;
        workloadChange += add;
    }

    /// <summary>
    /// The delivery counters have no change field, so updating them never raises a score event.
    /// </summary>
    public void AddNotDelivered(BuildingMaterial buildingMaterial, int add)
    {
        scoringPerMaterial[buildingMaterial].notDelivered += add;
    }

    public void AddDeliveredEarly(BuildingMaterial buildingMaterial, int add)
    {
        scoringPerMaterial[buildingMaterial].deliveredEarly += add;
    }

    public void AddDeliveredLate(BuildingMaterial buildingMaterial, int add)
    {
        scoringPerMaterial[buildingMaterial].deliveredLate += add;
    }

    #endregion // Adding to scores

    /// <summary>
    /// Returns the stored object itself, so changes made through it alter the totals without being
    /// counted toward events.
    /// </summary>
    public PerMaterial GetScoringForMaterial(BuildingMaterial buildingMaterial)
    {
        return scoringPerMaterial[buildingMaterial];
    }

    /// <summary>
    /// Same mapping as PerMaterial.GetKPI, but uses totals across all materials.
    /// </summary>
    public int GetKPI(KPI kpi)
    {
        switch (kpi)
        {
            case KPI.StaffCost:
                return this.StaffCost;
            case KPI.TransportCost:
                return this.TransportCost;
            case KPI.ProductionCost:
                return this.ProductionCost;
            case KPI.Rides:
                return this.Rides;
            case KPI.Workload:
                return this.Workload;
            case KPI.NotDelivered:
                return this.NotDelivered;
            case KPI.DeliveredEarly:
                return this.DeliveredEarly;
            case KPI.DeliveredLate:
                return this.DeliveredLate;
            default:
                throw new ArgumentOutOfRangeException(nameof(kpi), kpi, null);
        }
    }

    #region Events

    /// <summary>
    /// Runs after the frame's Update calls. For example, with a workload total of 10, adding 3 and
    /// then 2 in one frame gives a total of 15 and a change of 5, so onWorkloadChanged(10, 15)
    /// fires once.
    /// </summary>
    private void LateUpdate()
    {
        // Additions that cancel out to 0 within a frame raise no event.
        if (staffCostChange != 0)
            GameEvents.I.onStaffCostChanged?.Invoke(StaffCost - staffCostChange, StaffCost);
        if (productionCostChange != 0)
            GameEvents.I.onProductionCostChanged?.Invoke(ProductionCost - productionCostChange, ProductionCost);
        if (transportCostChange != 0)
            GameEvents.I.onTransportCostChanged?.Invoke(TransportCost - transportCostChange, TransportCost);
        if (ridesChange != 0)
            GameEvents.I.onRidesChanged?.Invoke(Rides - ridesChange, Rides);
        if (workloadChange != 0)
            GameEvents.I.onWorkloadChanged?.Invoke(Workload - workloadChange, Workload);

        // Cleared even when no event fired, so the next frame starts counting from zero.
        staffCostChange = 0;
        productionCostChange = 0;
        transportCostChange = 0;
        ridesChange = 0;
        workloadChange = 0;
    }

    #endregion // Events

    /**
     * Resets the kpi's
     */
    public void Reset()
    {
        // Replaces the dictionary instead of zeroing it, so any PerMaterial obtained earlier from
        // GetScoringForMaterial is no longer counted.
        scoringPerMaterial = new Dictionary<BuildingMaterial, PerMaterial>
        {
            { BuildingMaterial.PrefabWanden, new PerMaterial() },
            { BuildingMaterial.Isolatie, new PerMaterial() },
            { BuildingMaterial.Gevelstenen, new PerMaterial() }
        };

        // Dropping pending changes means neither the reset nor the additions earlier in the frame
        // trigger score events.
        staffCostChange = 0;
        productionCostChange = 0;
        transportCostChange = 0;
        ridesChange = 0;
        workloadChange = 0;
    }
    
}
