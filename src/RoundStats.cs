/*
 * Snapshot of a round's outcome, filled by GatherData from the live singletons: building
 * completion, remaining placements, days past the deadline, and for each KPI the per-material
 * scores, total score, budget and budget difference. Serializable so the result can be stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class RoundStats
{
    public bool isBuildingComplete;
    public int missingMaterials;
    /// <summary>
    /// Current clock date minus the scenario deadline, as computed by Date subtraction.
    /// </summary>
    public int daysOverDeadline;

    public Dictionary<KPI, RoundStats_PerKPI> KPIStats;

    public void GatherData()
    {
        // Building Variables
        var buildingState = GameState.I.BuildingState;
        isBuildingComplete = buildingState.IsCompleted();
        // Remaining placements over all three materials.
        missingMaterials = buildingState.MissingMaterials();

        // ---- Deadline ----

        daysOverDeadline = (int)(GameClock.I.Date - GameState.I.ScenarioCollection.deadline);

        // One scoring object per material, reused for every KPI in the loop below.
        var prefabWandenScoring = GameScoring.I.GetScoringForMaterial(BuildingMaterial.PrefabWanden);
        var isolatieScoring = GameScoring.I.GetScoringForMaterial(BuildingMaterial.Isolatie);
        var gevelstenenScoring = GameScoring.I.GetScoringForMaterial(BuildingMaterial.Gevelstenen);

        // Fill KPI score Dictionary to be able to save these.
        KPIStats = new Dictionary<KPI, RoundStats_PerKPI>();
        // A new dictionary is made on each call, so calling again replaces the earlier results
        // instead of adding to them.
        foreach (var kpi in Enum.GetValues(typeof(KPI)).Cast<KPI>())
        {
            KPIStats.Add(kpi, new RoundStats_PerKPI());

            KPIStats[kpi].prefabWandenScore = prefabWandenScoring.GetKPI(kpi);
            KPIStats[kpi].isolatieScore = isolatieScoring.GetKPI(kpi);
            KPIStats[kpi].gevelstenenScore = gevelstenenScoring.GetKPI(kpi);
            KPIStats[kpi].score = GameScoring.I.GetKPI(kpi);

            KPIStats[kpi].budget = GameState.I.Scenario.GetBudget(kpi);
            // With a budget of 0 the difference stays at 0; a budget of 100 and a score of 80 give
            // 20.
            if (KPIStats[kpi].budget != 0)
            {
                KPIStats[kpi].budgetDifference = KPIStats[kpi].budget - KPIStats[kpi].score;
            }
        }
    }
}

[Serializable]
public class RoundStats_PerKPI
{
    public int prefabWandenScore;
    public int isolatieScore;
    public int gevelstenenScore;
    public int score;
    public int budget;
    public int budgetDifference;
}
