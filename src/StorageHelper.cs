/*
 * Forms a row of per-day storage cells that passes each day's prediction to the cell for that date
 * when the difficulty enables the storage helper. OnRoundStarted reads the flag and builds
 * helperEntries from the base row's entries. OnDestroy unsubscribes only while the GameEvents
 * singleton still exists.
 */
using System.Collections.Generic;
using System.Linq;

public class StorageHelper : ScheduleRowMiddle
{
    private List<StorageHelperEntry> helperEntries;

    private bool helperEnabled;

    protected override void Awake()
    {
        base.Awake();
        GTSingletonBehaviour<GameEvents>.I.onPredictionChanged += OnPredictionChanged;
    }

    private void OnDestroy()
    {
        if (GTSingletonBehaviour<GameEvents>.HasInstance)
        {
            GTSingletonBehaviour<GameEvents>.I.onRoundStarted -= OnRoundStarted;
            GTSingletonBehaviour<GameEvents>.I.onPredictionChanged -= OnPredictionChanged;
        }
    }

    protected override void OnRoundStarted()
    {
        helperEnabled = GTSingletonBehaviour<GameState>.I.Difficulty.enableStorageHelper;
        base.OnRoundStarted();
        // The list is built even when the helper is off; the flag alone stops updates.
        helperEntries = entries.Cast<StorageHelperEntry>().ToList();
    }

    private void OnPredictionChanged(GameStateDayPrediction dayPrediction)
    {
        if(!helperEnabled)
        {
            return;
        }

        helperEntries[dayPrediction.Date].UpdateHelper(dayPrediction);
    }

    public StorageHelperEntry GetStorageHelperEntry(Date date)
    {
        // Negative dates return null instead of failing as an index.
        if (date < 0)
            return null;

        return helperEntries[date];
    }
}
