using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// A column is used as a table-like structure to show all KPI details to the user.
/// </summary>
public class RoundStatsColumn : MonoBehaviour
{
    public List<TMP_Text> textFields;
    public List<WorkloadIcon> workloadIcons;
}
