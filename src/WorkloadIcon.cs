using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A visual icon that shows the current workload and colors itself accordingly.
/// </summary>
public class WorkloadIcon : MonoBehaviour
{
    public List<Color> colors;
    public Image[] imagesToColor;
    public RectTransform[] thresholds;
    public Image[] barFills;
    private int _state;

    private void Start()
    {
        GTSingletonBehaviour<GameEvents>.I.onRoundStarted += OnRoundStarted;
    }

    private void OnRoundStarted()
    {
        Initialize();
    }

    /// <summary>
    /// Positions the threshold indicators based on config.
    /// </summary>
    public void Initialize()
    {
        if (thresholds.Length != 3)
        {
            Debug.LogError("Workloadvisual should have exactly 3 threshold bars");
        }
        var scenario = GTSingletonBehaviour<GameState>.I.Scenario;
        float max = scenario.workloadThreshold4;
        SetThreshold(thresholds[0], scenario.workloadThreshold1, max);
        SetThreshold(thresholds[1], scenario.workloadThreshold2, max);
        SetThreshold(thresholds[2], scenario.workloadThreshold3, max);
    }

    /// <summary>
    /// Positions a thresholds based on a threshold and max value.
    /// </summary>
    /// <param name="thresholdTransform">The UI element representing the threshold.</param>
    /// <param name="threshold">The threshold.</param>
    /// <param name="max">The threshold that equals the max of the UI object.</param>
    private void SetThreshold(RectTransform thresholdTransform, int threshold, float max)
    {
        float normalizedThreshold = threshold / max;
        thresholdTransform.anchorMin = thresholdTransform.anchorMin.SetX(normalizedThreshold);
        thresholdTransform.anchorMax = thresholdTransform.anchorMax.SetX(normalizedThreshold);
    }

    /// <summary>
    /// Determines what the displayed state of visuals should be based on the provided workload.
    /// </summary>
    /// <param name="workload">The workload amount.</param>
    /// <returns>Whether or not the state changed.</returns>
    public bool SetValue(int workload)
    {
        var scenario = GTSingletonBehaviour<GameState>.I.Scenario;
        int oldState = _state;
        if (workload < scenario.workloadThreshold1)
        {
            _state = 0;
        }
        else if (workload < scenario.workloadThreshold2)
        {
            _state = 1;
        }
        else if (workload < scenario.workloadThreshold3)
        {
            _state = 2;
        }
        else if (workload < scenario.workloadThreshold4)
        {
            _state = 3;
        }
        else
        {
            _state = 4;
        }

        imagesToColor.ForEachItem(i => i.color = colors[_state]);
        barFills.ForEachItem(i => i.fillAmount = workload / (float)scenario.workloadThreshold4);

        return _state != oldState;
    }

    /// <summary>
    /// Gets the current color depending on the current state.
    /// </summary>
    /// <returns>A color.</returns>
    public Color GetColor()
    {
        return colors[_state];
    }
}
