/*
 * Each frame, in the editor too, lays a UI rect as a line from one transform to another: centred
 * at their midpoint, turned along the gap and stretched to its length.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class GTConnectingLine : MonoBehaviour
{
    [Header("References")]
    public RectTransform rectTransform;
    public Transform from;
    public Transform to;
    
    [Header("Settings")]
    public bool rotate90;

    private void Reset()
    {
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
        }
    }

    public void LateUpdate()
    {
        // With any reference missing the frame is skipped and the rect keeps its last layout.
        if (from == null || to == null || rectTransform == null)
        {
            return;
        }

        Vector3 origin = from.position;
        Vector3 destination = to.position;
        
        if (rotate90)
        {
            // Casting to Vector2 drops z, so direction and length are measured in the XY plane
            // only.
            Vector3 dirFromTo = (Vector2)destination - (Vector2)origin;
            rectTransform.position = origin + dirFromTo * 0.5f;
            // The extra 90 degrees turns the rect's local x, not y, onto the line, so width
            // carries the length.
            rectTransform.rotation = Quaternion.LookRotation(Vector3.forward, dirFromTo) * Quaternion.Euler(0f, 0f, 90f);
            // World distance over parent scale gives local units: points 4 apart under a parent
            // scaled 2 make the rect 2 wide.
            rectTransform.sizeDelta = new Vector2(dirFromTo.magnitude / transform.parent.lossyScale.x, rectTransform.sizeDelta.y);
        }
        else
        {
            Vector3 dirFromTo = (Vector2)destination - (Vector2)origin;
            rectTransform.position = origin + dirFromTo * 0.5f;
            rectTransform.rotation = Quaternion.LookRotation(Vector3.forward, dirFromTo);  
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, dirFromTo.magnitude / transform.parent.lossyScale.y);
        }
    }
}
