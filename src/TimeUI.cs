/*
 * Drives the clock and calendar HUD from game events and the clock's day progress. Round start
 * writes the scenario title and shows the startup-phase panel, and the execution phase swaps it
 * for the build panel. Day and week events rewrite every registered text field, and Update turns
 * day progress into a pointer angle and an "HH:mm" string each frame.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using GameToolkit.Localization;

public class TimeUI : MonoBehaviour
{
    #region Parameters
    [Header("References")]
    public RectTransform clockPointer;
    public TMP_Text scenarioNameField;
    public GameObject startupPhaseObject;
    public GameObject buildPhaseObject;
    public TMP_Text startupPhaseDaysLeft;
    public TMP_Text startupPhaseDays;

    public List<TMP_Text> textFieldsWeek;
    public List<TMP_Text> textFieldsDay;
    public List<TMP_Text> textFieldsDayShort;
    public List<TMP_Text> textFieldsTime;

    // Localization
    [Header("Localization")]
    public LocalizedText scenarioLocalization;

    public LocalizedText weekLocalization;
    public LocalizedText startupWeekLocalization;

    #endregion

    private void Awake()
    {
        GameEvents.I.onRoundStarted += OnRoundStarted;
        GameEvents.I.onExecutionPhaseStarted += OnExecutionPhaseStarted;
        GameEvents.I.onWeekStarted += OnWeekChanged;
        GameEvents.I.onDayStarted += OnDayChanged;
    }

    private void OnRoundStarted()
    {
        // The ID is shown one-based, so ID 0 reads as 1.
        scenarioNameField.text = scenarioLocalization.Value + " " + (ScenarioImporter.I.ScenarioID + 1);
        startupPhaseObject.SetActive(true);
        buildPhaseObject.SetActive(false);
    }

    private void OnExecutionPhaseStarted()
    {
        startupPhaseObject.SetActive(false);
        buildPhaseObject.SetActive(true);
    }

    private void OnDayChanged(Date date)
    {
        string dayString = GameLocalization.I.Localize(date.Day).Value;

        foreach (TMP_Text textField in textFieldsDay)
        {
            textField.text = dayString.ToUpper();
        }
        var dayShortString = GameLocalization.I.LocalizeShort(date.Day).Value;
        foreach (TMP_Text textField in textFieldsDayShort)
        {
            textField.text = dayShortString;
        }

        if (GameClock.I.InStartupWeeks())
        {
            // The date's integer value is shown without its sign, and the shorter word is used
            // only when that value is exactly -1.
            startupPhaseDaysLeft.text = System.Math.Abs(((int) date)).ToString();
            startupPhaseDays.text = ((int) date == -1 ? "dag" : "dagen");
        }
    }

    private void OnWeekChanged(int newWeek)
    {
        // Negative weeks are offset by the configured startup weeks so they count up from 1: with
        // 2 startup weeks, week -2 shows 1 and week -1 shows 2.
        if (newWeek < 0)
        {
            int startupWeeks = GameState.I.ScenarioCollection.startupWeeks;
            var displayString = startupWeekLocalization.Value + " " + (newWeek + startupWeeks + 1);
            foreach (TMP_Text textField in textFieldsWeek)
            {
                textField.text = displayString;
            }
        }
        else
        {
            var displayString = weekLocalization.Value + " " + (newWeek + 1);
            foreach (TMP_Text textField in textFieldsWeek)
            {
                textField.text = displayString.ToUpper();
            }
        }
    }

    private void Update()
    {
        // Progress 0 points the hand at 180 degrees and a full day makes one turn; progress 0.25
        // gives 270.
        clockPointer.eulerAngles = new Vector3
        {
            z = 180 + GameClock.I.DayProgress * 360
        };

        // Example: progress 0.6 gives 14.4 hours, shown as "14:24"; both parts are floored, so the
        // display never rounds up.
        float hoursFloat = GameClock.I.DayProgress * 24;
        float hours = hoursFloat.Floor();
        float minutes = ((hoursFloat - hours) * 60).Floor();

        string text = hours.ToString("00") + ":" + minutes.ToString("00");
        foreach (TMP_Text textField in textFieldsTime)
        {
            textField.text = text;
        }
    }
}
