using TMPro;
using UnityEngine;

/// <summary>
/// Shows the current date information as text.
/// </summary>
[RequireComponent(typeof(TextMeshProUGUI))]
public class DateViewer : MonoBehaviour
{
    private void Awake()
    {
        GameEvents.I.onDayStarted += DayStart;
    }

    /// <summary>
    /// Sets the text based on the date.
    /// </summary>
    /// <param name="date">The date.</param>
    private void DayStart(Date date)
    {
        GetComponent<TextMeshProUGUI>().text = $"Week {date.Week + 1} - {date.Day}";
    }
}
