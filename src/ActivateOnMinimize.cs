/*
 * Shows this object while its overlay is minimized and hides it when maximized.
 */
using UnityEngine;

public class ActivateOnMinimize : MonoBehaviour, OverlayMinimizeMaximizeResponder
{
    public void OnMinimize()
    {
        gameObject.SetActive(true);
    }

    public void OnMaximize()
    {
        gameObject.SetActive(false);
    }
}
