/*
 * Zooms a ScrollRect's content by scaling it toward a point held still on screen. The mouse wheel
 * or SetZoom sets a target zoom and records the content point under the cursor or screen centre;
 * Update then eases the scale toward the target and shifts the content so that point stays put.
 * Limits, speeds and the slider come from GTZoomRectSettings.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(GTZoomRectSettings))]
public class GTZoomRect : ScrollRect
{
    private Vector2 _startPinchCenterPosition;
    private Vector2 _startPinchScreenPosition;

    private RectTransform myRect;
    private Camera mainCamera;

    private GTZoomRectSettings settings;

    private float _currentZoom = 1f;

    protected override void Awake()
    {
        base.Awake();
        // Zero sensitivity stops the ScrollRect scrolling on the wheel, leaving the wheel to zoom.
        scrollSensitivity = 0f;

        myRect = GetComponent<RectTransform>();
        settings = GetComponent<GTZoomRectSettings>();
        mainCamera = Camera.main;
    }

    public void SetZoom(float zoom)
    {
        // Maps 0 to 1 onto the zoom range: 0.5 with range 0.3 to 3 gives 1.65.
        _currentZoom = settings.minZoom + (zoom * (settings.maxZoom - settings.minZoom));
        DeterminePinchCenterPosition(new Vector2(Screen.width / 2, Screen.height / 2));
    }

    private void DeterminePinchCenterPosition(Vector2 zoomScreenPosition)
    {
        _startPinchScreenPosition = zoomScreenPosition;

        Vector2 positionInRect;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(myRect, _startPinchScreenPosition, mainCamera, out positionInRect);
        // Screen to rect-local, then world, then content-local, so the point stays tied to the
        // same spot on the content as it scales.
        _startPinchCenterPosition = content.InverseTransformPoint(myRect.TransformPoint(positionInRect));
    }

    private void Update()
    {
        float zoomDelta = Input.GetAxis("Mouse ScrollWheel");
        if (Mathf.Abs(zoomDelta) > float.Epsilon)
        {
            // Zoom is multiplied: a wheel step of 0.1 at sensitivity 1 raises it by 10%, the same
            // share at any scale.
            _currentZoom *= (1f + (zoomDelta * settings.mouseWheelSensitivity));
            _currentZoom = Mathf.Clamp(_currentZoom, settings.minZoom, settings.maxZoom);
            settings.slider.value = (_currentZoom - settings.minZoom) / (settings.maxZoom - settings.minZoom);

            DeterminePinchCenterPosition(Input.mousePosition);
        }

        // The 0.001 tolerance ends the easing once close, leaving scale just short of the target.
        if (Mathf.Abs(content.localScale.x - _currentZoom) > 0.001f)
        {
            // The anchor point is measured before and after rescaling, and the content moves by
            // the difference.
            Vector3 lastPinchCenterPositionToRect = content.LocalPointWithin(_startPinchCenterPosition, myRect);

            // Each frame closes a share of the gap equal to speed times delta time: at speed 10
            // and 60 fps, about a sixth.
            content.localScale = Vector3.Lerp(content.localScale, Vector3.one * _currentZoom, settings.zoomLerpSpeed * Time.deltaTime);

            Vector3 pinchCenterPositionToRect = content.LocalPointWithin(_startPinchCenterPosition, myRect);
            content.localPosition += (lastPinchCenterPositionToRect - pinchCenterPositionToRect);
        }
    }

    private static void SetPivot(RectTransform rectTransform, Vector2 pivot)
    {
        if (rectTransform == null)
        {
            return;
        }

        Vector2 size = rectTransform.rect.size;
        Vector2 deltaPivot = rectTransform.pivot - pivot;
        // Pivot change times size and x scale is the shift that keeps the rect visually in place
        // when the pivot moves.
        Vector3 deltaPosition = new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y) * rectTransform.localScale.x;
        rectTransform.pivot = pivot;
        rectTransform.localPosition -= deltaPosition;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(content.TransformPoint(_startPinchCenterPosition), 0.5f);
    }
}
