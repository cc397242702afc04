/*
 * Tuning values read by GTZoomRect: zoom limits, easing speed, wheel sensitivity and the slider
 * showing zoom.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(GTZoomRect))]
public class GTZoomRectSettings : MonoBehaviour
{
    public Slider slider;
    public float minZoom = 0.3f;
    public float maxZoom = 3f;
    public float zoomLerpSpeed = 10f;
    public float mouseWheelSensitivity = 1f;
}
