/*
 * Tracks a single hovered tooltip area and shows its text once the mouse has stayed on it for
 * tooltipWaitTime seconds. Areas report hover changes through SetMouseHovering and SetMouseClear,
 * and each change restarts the timer and hides the container. Each frame, Update re-reads the
 * current area's text and counts unscaled time, so the wait still runs while Time.timeScale is 0.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Shows the text of the tooltip area the mouse hovers over, once it has hovered there for a while.
/// </summary>
public class TooltipManager : GTSingletonBehaviour<TooltipManager>
{
    [Header("References")]
    public GameObject tooltipContainer;
    public TMP_Text tooltipText;

    [Header("Settings")]
    [Tooltip("How long in seconds the mouse hovers over an area before its tooltip shows")]
    public float tooltipWaitTime;

    private BaseTooltipArea hoveringArea;
    private float hoverTime;

    protected override void OnSingletonInitialize()
    {
        tooltipContainer.SetActive(false);
    }

    public void SetMouseClear()
    {
        SetMouseHovering(null);
    }

    public void SetMouseHovering(BaseTooltipArea area)
    {
        // Reporting the same area again keeps the running timer, so repeated hover calls don't
        // restart the wait.
        if (area == hoveringArea)
        {
            return;
        }

        hoveringArea = area;
        hoverTime = 0f;
        tooltipContainer.SetActive(false);
    }

    private void Update()
    {
        if (hoveringArea == null)
        {
            return;
        }

        string text = hoveringArea.GetText();
        if (string.IsNullOrEmpty(text))
        {
            tooltipContainer.SetActive(false);
            return;
        }

        hoverTime += Time.unscaledDeltaTime;
        if (hoverTime >= tooltipWaitTime)
        {
            tooltipText.text = text;
            tooltipContainer.SetActive(true);
        }
    }
}
