using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uses an animation curve to animate the day/night cycle sky.
/// </summary>

public class DayNightCycle : GTSingletonBehaviour<DayNightCycle>
{
    [Header("Settings")]

    // these are to first strictly set the important points in this, and then let the graph handle everything in between
    
    public Gradient skyColorOverTime;

    public AnimationCurve sunsetCurve;

    public AnimationCurve nightCurve;

    public AnimationCurve dayCurve;

    public bool useUnityTime;

    public float realtimeScale;

    [Header("References")]
    public Image[] skyColorImages;

    public CanvasGroup[] sunsetAssets;
    public CanvasGroup[] nightAssets;
    public CanvasGroup[] dayAssets;

    protected override void OnSingletonInitialize()
    {
    }

    private void Update()
    {
        float time = (Time.realtimeSinceStartup * realtimeScale + 0.5f) % 1;
        if (!useUnityTime)
        {
            time = GameClock.I.DayProgress % 1;
        }
        var dayColor = skyColorOverTime.Evaluate(time);
        var sunsetValue = sunsetCurve.Evaluate(time);
        var nightValue = nightCurve.Evaluate(time);
        var dayValue = dayCurve.Evaluate(time);

        skyColorImages?.ForEachItem(i => i.color = dayColor);
        sunsetAssets?.ForEachItem(i => i.alpha = sunsetValue);
        nightAssets?.ForEachItem(i => i.alpha = nightValue);
        dayAssets?.ForEachItem(i => i.alpha = dayValue);
    }
}
