/*
 * Draws one schedule row's bars and per-day counters for a single material and contract type. Each
 * round start reads the difficulty and scenario flags, refills a per-day count list with zeros for
 * every build day, and destroys the previous visuals. Prediction events then fill one day's count
 * at a time and set a dirty flag. LateUpdate rebuilds everything at most once per frame from the
 * whole list: one bar per run of nonzero days, and one counter wherever the count rises, or falls
 * without reaching zero. With flow off, one full-width bar is drawn at round start and later
 * rebuilds return at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ScheduleLine : MonoBehaviour
{
    public ContractType contractType;
    public BuildingMaterial buildingMaterial;
    public float lineWidth = 6f;
    public float lineStartOffset;
    public float lineEndOffset;
    public float lineYOffset = 0f;

    /// <summary>
    /// Replaces lineEndOffset for supplier rows when the scenario makes suppliers handle transport.
    /// </summary>
    public float leverancierHandleTransportLineEndOffsetOverride = 5f;

    [Header("Prefabs")]
    public GameObject linePrefab;
    public GameObject lineCounterPrefab;
    
    [Header("References")] 
    public Transform lineParent;
    public Transform lineCounterParent;

    // Lines & stored objects
    private List<GameObject> lineObjects = new List<GameObject>();
    /// <summary>
    /// Counter markers; hover toggles them, and they are destroyed along with the bars.
    /// </summary>
    private List<GameObject> indicatorObjects = new List<GameObject>();

    /// <summary>
    /// Count per build day, indexed by day number; holds TotalBuildDays zeros right after each
    /// round start.
    /// </summary>
    private List<int> storedPerDay;
    private bool flowEnabled;
    private bool flowCountersEnabled;
    /// <summary>
    /// MarkDirty sets this and LateUpdate clears it, so several prediction events in one frame
    /// cause a single rebuild.
    /// </summary>
    private bool dirty;
    private Color color;
    /// <summary>
    /// End offset chosen each round in OnRoundStarted; AddLine uses this instead of lineEndOffset.
    /// </summary>
    private float actualLineEndOffset;

    private bool hovering;
    
    private void Awake()
    {
        GTSingletonBehaviour<GameEvents>.I.onRoundStarted += OnRoundStarted;
        GTSingletonBehaviour<GameEvents>.I.onPredictionChanged += OnPredictionChanged;
    }

    private void OnRoundStarted()
    {
        flowEnabled = GTSingletonBehaviour<GameState>.I.Difficulty.enableFlow;
        flowCountersEnabled = GTSingletonBehaviour<GameState>.I.Difficulty.enableFlowCounters;
        // Days that get no prediction stay at zero, which UpdateVisuals reads as empty.
        storedPerDay = Enumerable.Repeat(0, GTSingletonBehaviour<GameClock>.I.TotalBuildDays).ToList();
        color = GTSingletonBehaviour<GameStyle>.I.GetSettings(buildingMaterial).normalColor;
        hovering = false;
        
        foreach (GameObject l in lineObjects)
        {
            Destroy(l.gameObject);
        }
        foreach (GameObject l in indicatorObjects)
        {
            Destroy(l.gameObject);
        }
        lineObjects.Clear();
        indicatorObjects.Clear();

        if (contractType == ContractType.Transporteur)
        {
            // Hide transporteurs if scenario has the transport task
            gameObject.SetActive(!GTSingletonBehaviour<GameState>.I.Scenario.leveranciersHandleTransport);
        }

        // Reset every round so an override from an earlier scenario does not carry over.
        actualLineEndOffset = lineEndOffset;
        if (contractType == ContractType.Leverancier && GTSingletonBehaviour<GameState>.I.Scenario.leveranciersHandleTransport)
        {
            actualLineEndOffset = leverancierHandleTransportLineEndOffsetOverride;
        }

        // Immediately add big purple line if no flow is enabled
        if (!flowEnabled)
        {
            // Day -1 to TotalBuildDays reaches past both edges, and AddLine pushes each end a
            // further 1000 units out, so the bar covers the whole row.
            AddLine(new Date(-1), new Date(GTSingletonBehaviour<GameClock>.I.TotalBuildDays));
        }

        // With flow on, the rebuild from the all-zero list leaves the row empty until predictions
        // arrive; with flow off UpdateVisuals returns at once.
        MarkDirty();
    }

    public void OnHoverEnter()
    {
        hovering = true;
        foreach (GameObject g in indicatorObjects)
        {
            // Destroyed Unity objects compare equal to null, so these checks skip markers already
            // removed.
            if (g != null)
            {
                g.SetActive(true);
            }
        }
    }

    public void OnHoverExit()
    {
        hovering = false;
        foreach (GameObject g in indicatorObjects)
        {
            if (g != null)
            {
                g.SetActive(false);
            }
        }
    }
    
    private void OnPredictionChanged(GameStateDayPrediction dayPrediction)
    {
        if (!flowEnabled)
        {
            return;
        }
        // Labour rows track the placed amount, transporter rows the amount stored after delivery,
        // and supplier rows one of two stored amounts, chosen by the scenario.
        switch (contractType)
        {
            case ContractType.Arbeidskracht:
                // The prediction's date indexes the list directly, so it must lie between 0 and
                // TotalBuildDays - 1.
                storedPerDay[dayPrediction.Date] = dayPrediction.BuildingState.GetPlaced(buildingMaterial);
                break;
            case ContractType.Transporteur:
                storedPerDay[dayPrediction.Date] = dayPrediction.StoredAfterDelivery.GetStored(buildingMaterial);
                break;
            case ContractType.Leverancier:
                if (GTSingletonBehaviour<GameState>.I.Scenario.leveranciersHandleTransport)
                {
                    storedPerDay[dayPrediction.Date] = dayPrediction.StoredAfterDelivery.GetStored(buildingMaterial);
                }
                else
                {
                    storedPerDay[dayPrediction.Date] = dayPrediction.StoredAtLeverancierAfterDelivery.GetStored(buildingMaterial);
                }
                break;
            default: throw new ArgumentOutOfRangeException();
        }

        MarkDirty();
    }

    public int GetStored(Date date)
    {
        // Day -1, before the build starts, returns -1 instead of indexing the list.
        if (date < 0) return -1;
        return storedPerDay[date];
    }

    private void MarkDirty()
    {
        dirty = true;
    }

    private void LateUpdate()
    {
        if (dirty)
        {
            dirty = false;
            UpdateVisuals();
        }
    }

    private void UpdateVisuals()
    {
        if (!flowEnabled)
        {
            return;
        }
        
        // Each run of nonzero days adds one start and, unless it lasts to the end, one end; index
        // i pairs the i-th start with the i-th end.
        List<Date> startDates = new List<Date>();
        List<Date> endDates = new List<Date>();

        // Remove all previous lines and indicators
        foreach (GameObject l in lineObjects)
        {
            Destroy(l.gameObject);
        }
        foreach (GameObject l in indicatorObjects)
        {
            Destroy(l.gameObject);
        }
        lineObjects.Clear();
        indicatorObjects.Clear();
        
        // Create new lines
        for (int d = 0; d < GTSingletonBehaviour<GameClock>.I.TotalBuildDays; d++)
        {
            Date date = new Date(d);

            // Day 0 is compared with zero, so a nonzero count on the first day starts a bar there.
            int storedYesterday = 0;
            if (date > 0)
            {
                storedYesterday = storedPerDay[d - 1];
            }
            int storedToday = storedPerDay[d];
            
            // Increasing
            if (storedToday > storedYesterday)
            {
                // Only add line if we increased from 0
                if (storedYesterday == 0)
                {
                    startDates.Add(date);
                }
                AddLineCounter(date, storedToday, storedYesterday);
            }
            // decreasing
            if (storedToday < storedYesterday)
            {
                // Only add line if we went to 0
                if (storedToday == 0)
                {
                    endDates.Add(date);
                }
                else
                {
                    AddLineCounter(date, storedToday, storedYesterday);
                }
            }
        }

        // If an increase list was still going (did not end with a decrease), add an end point at the very end
        if (startDates.Count != endDates.Count)
        {
            endDates.Add(new Date(GTSingletonBehaviour<GameClock>.I.TotalBuildDays));
        }

        // The pairing is checked again; on a mismatch no bars are drawn, but the counters already
        // made stay.
        if (startDates.Count != endDates.Count)
        {
            Debug.LogError("Not equal amount of start and end line points");
            return;
        }
        
        for (int i = 0; i < startDates.Count; i++)
        {
            AddLine(startDates[i], endDates[i]);
        }

        // New counters take the current hover state, because the pointer may already be over the
        // row when it rebuilds.
        foreach (GameObject g in indicatorObjects)
        {
            g.SetActive(hovering);
        }
    }

    private void AddLine(Date startDate, Date endDate)
    {
        GameObject lineObject = Instantiate(linePrefab, lineParent);
        lineObjects.Add(lineObject);
        RectTransform rect = lineObject.GetComponent<RectTransform>();

        // A bar starts at the right edge of its start day: with dayWidth 40, leftPanelWidth 200
        // and offset 0, start day 1 gives 2*40+200 = 280.
        float xStart = (startDate.asDayNumber + 1) * GTSingletonBehaviour<ScheduleUI>.I.dayWidth + lineStartOffset + GTSingletonBehaviour<ScheduleUI>.I.leftPanelWidth;

        // Hack to get the day -1 to be OFFSCREEN instead of in the middle of the schedule
        if ((startDate.asDayNumber + 1) == 0)
        {
            xStart -= 1000f;
        }

        // It ends at the left edge of its end day: end day 3 gives 3*40+200 = 320, plus
        // actualLineEndOffset.
        float xEnd = endDate.asDayNumber * GTSingletonBehaviour<ScheduleUI>.I.dayWidth + actualLineEndOffset + GTSingletonBehaviour<ScheduleUI>.I.leftPanelWidth;

        // Hack to get the final day to be OFFSCREEN instead of in the middle of the schedule
        if (endDate.asDayNumber == GTSingletonBehaviour<GameClock>.I.TotalBuildDays)
        {
            xEnd += 1000f;
        }
        
        rect.anchoredPosition = new Vector2(xStart, lineYOffset);
        rect.sizeDelta = new Vector2(xEnd - xStart, lineWidth);
        
        lineObject.GetComponent<Image>().color = color;
    }

    private void AddLineCounter(Date date, int count, int countYesterday)
    {
        // When difficulty disables counters, none are created, so hovering shows nothing.
        if (!flowCountersEnabled)
        {
            return;
        }
        
        GameObject counterObject = Instantiate(lineCounterPrefab, lineCounterParent);
        indicatorObjects.Add(counterObject);
        
        // Setup
        counterObject.GetComponent<ScheduleLineCounter>().Setup(count, countYesterday, color, buildingMaterial);
        

        RectTransform rect = counterObject.GetComponent<RectTransform>();
        // A counter sits where a bar starting on that date would begin, (day + 1) * dayWidth +
        // leftPanelWidth, but without lineStartOffset.
        float xPos = (date.asDayNumber + 1) * GTSingletonBehaviour<ScheduleUI>.I.dayWidth + GTSingletonBehaviour<ScheduleUI>.I.leftPanelWidth;

        rect.anchoredPosition = new Vector2(xPos, lineYOffset);
    }
}
