/*
 * Labels one day column with its short day name, a week label shown only on Mondays, and a
 * deadline marker on the scenario's deadline date.
 */
using UnityEngine;
using TMPro;

public class DayIndicator : ScheduleRowEntry
{
    public TMP_Text weekText;
    public TMP_Text dayText;
    public GameObject deadline;

    public override void Setup(ScheduleRowMiddle scheduleRow, Date date)
    {
        base.Setup(scheduleRow, date);
        // Week numbers are zero-based, so week 0 is labelled W1.
        weekText.text = "W" + (date.Week + 1);
        weekText.gameObject.SetActive(date.Day == Weekday.Monday);
        dayText.text = GTSingletonBehaviour<GameLocalization>.I.LocalizeShort(date.Day);

        deadline.SetActive(date == GTSingletonBehaviour<GameState>.I.ScenarioCollection.deadline);
    }
}
