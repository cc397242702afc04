/*
 * Rebuilds one row of day cells each round. It destroys old children, copies padding and spacing
 * from the schedule's layout sizes, then creates one entry per build day. A weekend spacer follows
 * each week's last day unless disabled. Entries are set up only after all exist, so any Setup can
 * already reach the others through GetEntry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(HorizontalLayoutGroup))]
public class ScheduleRowMiddle : MonoBehaviour
{
    public Transform entryParent;

    public GameObject rowEntryPrefab;
    public GameObject weekendSpacerPrefab;
    public bool skipWeekendSpacers;
   
    protected List<ScheduleRowEntry> entries;

    private HorizontalLayoutGroup horizontalLayoutGroup;
    
    protected virtual void Awake()
    {
        GTSingletonBehaviour<GameEvents>.I.onRoundStarted += OnRoundStarted;
        horizontalLayoutGroup = GetComponent<HorizontalLayoutGroup>();
    }

    protected virtual void OnRoundStarted()
    {
        // Cleanup
        foreach (Transform t in entryParent)
        {
            // Destroy takes effect at the end of the frame, so old children are still present
            // while new ones are added.
            Destroy(t.gameObject);
        }
        
        horizontalLayoutGroup.padding.left = GTSingletonBehaviour<ScheduleUI>.I.leftPanelWidth;
        horizontalLayoutGroup.padding.right = GTSingletonBehaviour<ScheduleUI>.I.rightPanelWidth;
        horizontalLayoutGroup.spacing = GTSingletonBehaviour<ScheduleUI>.I.spacing;

        entries = new List<ScheduleRowEntry>(GTSingletonBehaviour<GameClock>.I.TotalBuildDays);
        
        for (int i = 0; i < GTSingletonBehaviour<GameClock>.I.TotalBuildDays; i++)
        {
            GameObject entryObject = Instantiate(rowEntryPrefab, entryParent);
            ScheduleRowEntry entry = entryObject.GetComponent<ScheduleRowEntry>();
            // Spacers are never added to entries, so a list index always equals the day number.
            entries.Add(entry);

            // Skip the last day of the week
            if (!skipWeekendSpacers && i % Date.DaysInAWeek == Date.DaysInAWeek - 1 && i != GTSingletonBehaviour<GameClock>.I.TotalBuildDays - 1)
            {
                Instantiate(weekendSpacerPrefab, entryParent);
            }
        }

        // Notify of day and stuff
        for (int i = 0; i < entries.Count; i++)
        {
            entries[i].Setup(this, new Date(i));
        }
    }

    /// <summary>
    /// Returns entry at given date, or null if it does not exist (like day -1)
    /// </summary>
    public ScheduleRowEntry GetEntry(Date date)
    {
        // Out of bounds
        if (date < 0 || date >= entries.Count)
        {
            return null;
        }
        
        return entries[date];
    }
}
