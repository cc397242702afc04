/*
 * Marks the current day and time of day on the schedule. Round start shows the sun and sets the
 * vertical line's height for the scenario. Each day start moves the pointer to the centre of that
 * day's column, or hides it for dates below zero. Every frame the sun slides across one day width
 * as the day progresses, and round end hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScheduleTimeIndicator : MonoBehaviour
{
    public RectTransform pointer;
    public RectTransform line;
    public RectTransform sun;

    private void Awake()
    {
        GTSingletonBehaviour<GameEvents>.I.onRoundStarted += OnRoundStarted;
        GTSingletonBehaviour<GameEvents>.I.onDayStarted += OnDayStarted;
        GTSingletonBehaviour<GameEvents>.I.onRoundEnded += OnRoundEnded;
    }

    private void OnRoundStarted()
    {
        sun.gameObject.SetActive(true);
        // Scenarios where suppliers handle transport hide transporter rows, so the shorter height
        // is used.
        float height = GTSingletonBehaviour<GameState>.I.Scenario.leveranciersHandleTransport
            ? GTSingletonBehaviour<ScheduleUI>.I.panelHeightNoTransport
            : GTSingletonBehaviour<ScheduleUI>.I.panelHeight;
        line.sizeDelta = new Vector2(line.sizeDelta.x, height);
    }
    
    private void OnDayStarted(Date date)
    {
        pointer.gameObject.SetActive(date >= 0);

        if (date < 0)
        {
            return;
        }
        
        // Example: leftPanelWidth 200, dayWidth 40 and day 3 give 200 + 120 + 20 = 340.
        float offsetToCenterOfDayEntry = GTSingletonBehaviour<ScheduleUI>.I.dayWidth / 2f;
        
        float x = GetDayXPosition(date) + offsetToCenterOfDayEntry;
        pointer.anchoredPosition = new Vector2(x, 0f);
    }

    private void Update()
    {
        
        float maxOffset = GTSingletonBehaviour<ScheduleUI>.I.dayWidth / 2f;
        
        // With dayWidth 40, progress 0 gives -20, 0.5 gives 0 and 1 gives 20; Lerp clamps progress
        // to 0..1.
        float x = Mathf.Lerp(-maxOffset, maxOffset, GTSingletonBehaviour<GameClock>.I.DayProgress);
        sun.anchoredPosition = new Vector2(x, 0f);
    }

    /// <summary>
    /// Returns the left side corner of the given date
    /// </summary>
    public float GetDayXPosition(Date date)
    {
        // Neither spacing nor weekend spacers are added to this position.
        return GTSingletonBehaviour<ScheduleUI>.I.leftPanelWidth + GTSingletonBehaviour<ScheduleUI>.I.dayWidth * date;
    }

    private void OnRoundEnded(RoundStats stats)
    {
        sun.gameObject.SetActive(false);
    }
}
