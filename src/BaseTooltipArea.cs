using UnityEngine;

/// <summary>
/// An area that shows a tooltip (by the TooltipManager) while the mouse hovers over it.
/// </summary>
public abstract class BaseTooltipArea : MonoBehaviour
{
    public abstract string GetText();
}
