/*
 * Hides this object while its overlay is minimized and shows it again when maximized.
 */
using UnityEngine;

public class DeactivateOnMinimize : MonoBehaviour, OverlayMinimizeMaximizeResponder
{
    public void OnMinimize()
    {
        gameObject.SetActive(false);
    }

    public void OnMaximize()
    {
        gameObject.SetActive(true);
    }
}
