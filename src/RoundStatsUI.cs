using System.Collections.Generic;
using System.Globalization;
using GameToolkit.Localization;
using TMPro;
using UnityEngine;

public class RoundStatsUI : GTSingletonBehaviour<RoundStatsUI> {
    [Header("Localization")]
    public LocalizedText notFinished;
    public LocalizedText finishedOnTime;
    public LocalizedText finishedEarly;
    public LocalizedText finishedLate;
    
    [Header("Colors")]
    public Color notFinishedColor;
    public Color finishedOnTimeColor;
    public Color finishedEarlyColor;
    public Color finishedLateColor;
    
    [Header("References")]
    public LocalizedTextBehaviour resultText;
        
    [SerializeField] protected List<OverlayMinimizeMaximizeResponder> maximizeMinimizeResponders;
    
    // Columns for each KPI
    public Dictionary<KPI, RoundStatsColumn> rows;
    
    public GTScreenDefinition scenarioSelectorScreen;
    public GTNavigationObjectVariable roundStatsVariable;
    public GTStoryScriptDefinition easterEgg;

    private RoundStats roundStats;
    private CultureInfo cultureInfo;
    private bool minimized;
    
    /// <summary>
    /// Initializes localization
    /// </summary>
    protected override void OnSingletonInitialize() {
        // Monetary values are formatted using the Dutch culture
        cultureInfo = CultureInfo.GetCultureInfo("nl-NL");
        // At the round's end its stats are shown in the overlay this sits on
        GTSingletonBehaviour<GameEvents>.I.onRoundEnded += stats => {
            roundStatsVariable.Value = stats;
            GTSingletonBehaviour<GTNavigation>.I.ShowOverlay(GetComponent<GTOverlayCanvas>().definition);
        };
    }
    
    /// <summary>
    /// Fills out all fields in the UI as defined by the RoundStatsColumns. Which fields
    /// are defined is dependant on the KPIs in the level; KPIs which are not present
    /// are not used for score calculation, and therefore should be marked as inactive
    /// </summary>
    public void OnOpen() {
        roundStats = (RoundStats)roundStatsVariable.Value;

        // Set timing result
        if (roundStats.isBuildingComplete) {
            // Early
            if (roundStats.daysOverDeadline < 0) {
                resultText.LocalizedAsset = finishedEarly;
                resultText.FormatArgs = new[] { $"{-roundStats.daysOverDeadline}{GTSingletonBehaviour<GameLocalization>.I.DayOrDays(-roundStats.daysOverDeadline)}"};
                resultText.GetComponent<TMP_Text>().color = finishedEarlyColor;
            }
            
            // On Time
            if (roundStats.daysOverDeadline == 0) {
                resultText.LocalizedAsset = finishedOnTime;
                resultText.GetComponent<TMP_Text>().color = finishedOnTimeColor;
            }
            
            // Late
            if (roundStats.daysOverDeadline > 0) {
                resultText.LocalizedAsset = finishedLate;
                resultText.FormatArgs = new[] { $"{roundStats.daysOverDeadline}{GTSingletonBehaviour<GameLocalization>.I.DayOrDays(roundStats.daysOverDeadline)}"};
                resultText.GetComponent<TMP_Text>().color = finishedLateColor;
            }
        } else {
            resultText.LocalizedAsset = notFinished;
            resultText.FormatArgs = new[] { 
                $"{roundStats.missingMaterials}{GTSingletonBehaviour<GameLocalization>.I.UnitOrUnits(roundStats.missingMaterials)}",
                roundStats.missingMaterials == 1 ? "ontbreekt" : "ontbreken"
            };
            resultText.GetComponent<TMP_Text>().color = notFinishedColor;
        }

        // Fill out all columns
        foreach (var row in rows) {
            FillColumn(row.Value, row.Key);
        }
        
        // Easter egg; played when the building was finished before the deadline
        if (roundStats.daysOverDeadline <= -1) {
            easterEgg.Trigger();
        }
    }

    /// <summary>
    /// Retrieve a row's data from the provided round stats
    /// </summary>
    private void FillColumn(RoundStatsColumn row, KPI kpi) {
        // Custom rule: if transport is done by the suppliers, disable the TransportCost kpi column
        if (kpi == KPI.TransportCost && GTSingletonBehaviour<GameState>.I.Scenario.leveranciersHandleTransport) {
            row.gameObject.SetActive(false);
            return;
        }

        row.gameObject.SetActive(true);
        
        RoundStats_PerKPI perKpistats = roundStats.KPIStats[kpi];

        // Setup first 7 elements in row
        row.textFields[0].text = GTSingletonBehaviour<GameLocalization>.I.Localize(kpi).Value;
        if (kpi == KPI.StaffCost || kpi == KPI.TransportCost || kpi == KPI.ProductionCost) {
            row.textFields[1].text = string.Format(cultureInfo, "{0:C0}", perKpistats.prefabWandenScore);
            row.textFields[2].text = string.Format(cultureInfo, "{0:C0}", perKpistats.isolatieScore);
            row.textFields[3].text = string.Format(cultureInfo, "{0:C0}", perKpistats.gevelstenenScore);
            row.textFields[4].text = string.Format(cultureInfo, "{0:C0}", perKpistats.score);
            row.textFields[5].text = perKpistats.budget == 0 ? "-" : string.Format(cultureInfo, "{0:C0}", perKpistats.budget);
            row.textFields[6].text = perKpistats.budget == 0 ? "-" : string.Format(cultureInfo, "{0:C0}", perKpistats.budgetDifference);
        }
        
        switch (kpi) {
            // Points based system NOT in monetary value
            case KPI.Rides:
            case KPI.NotDelivered:
            case KPI.DeliveredEarly:
            case KPI.DeliveredLate:
                row.textFields[1].text = perKpistats.prefabWandenScore.ToString();
                row.textFields[2].text = perKpistats.isolatieScore.ToString();
                row.textFields[3].text = perKpistats.gevelstenenScore.ToString();
                row.textFields[4].text = perKpistats.score.ToString();
                row.textFields[5].text = perKpistats.budget == 0 ? "" : perKpistats.budget.ToString();
                row.textFields[6].text = perKpistats.budget == 0 ? "" : perKpistats.budgetDifference.ToString();
                break;
        }

        // Workload score is displayed in workloadIcons
        if (kpi == KPI.Workload) {
            row.workloadIcons[1].Initialize();
            row.workloadIcons[2].Initialize();
            row.workloadIcons[3].Initialize();
            row.workloadIcons[4].Initialize();
            
            row.workloadIcons[1].SetValue(perKpistats.prefabWandenScore * 3);
            row.workloadIcons[2].SetValue(perKpistats.isolatieScore * 3);
            row.workloadIcons[3].SetValue(perKpistats.gevelstenenScore * 3);
            row.workloadIcons[4].SetValue(perKpistats.score);
        }
    }

    public void Minimize() {
        if(minimized) return;
        maximizeMinimizeResponders.ForEach(m => m.OnMinimize());
        minimized = true;
    }

    public void Maximize() {
        if(!minimized) return;
        maximizeMinimizeResponders.ForEach(m => m.OnMaximize());
        minimized = false;
    }

    public void BackToMenu() {
        GTSingletonBehaviour<GTNavigation>.I.NavigateToScreenByButton(scenarioSelectorScreen);
    }
}
