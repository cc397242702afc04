/*
 * Plays the assigned minimize animation when the overlay minimizes and the maximize animation when
 * it maximizes, each animating an anchored position.
 */
using UnityEngine;

public class AnimateAnchoredPositionOnMinimize : MonoBehaviour, OverlayMinimizeMaximizeResponder
{
    public GTAnimateAnchoredPosition animateMinimize;
    public GTAnimateAnchoredPosition animateMaximize;
    public void OnMinimize()
    {
        animateMinimize.PlayAnimation();
    }

    public void OnMaximize()
    {
        animateMaximize.PlayAnimation();
    }
}
