/*
 * Overwrites this object's position, rotation and scale every frame with fixed values, each
 * enabled on its own and set in either local or world space.
 */
using UnityEngine;

public class TransformForcer : MonoBehaviour
{

    public bool positionEnabled;
    public Space positionSpace;
    public Vector3 position;

    [Space(20f)]
    public bool rotationEnabled;
    public Space rotationSpace;
    public Vector3 rotation;

    [Space(20f)]
    public bool scaleEnabled;
    public Space scaleSpace;
    public Vector3 scale;

    // Update is called once per frame
    void Update()
    {
        // Because this runs each `Update`, any other change to an enabled channel is undone the
        // next frame.
        if (positionEnabled) {
            if (positionSpace == Space.Local) transform.localPosition = position;
            else transform.position = position;
        }

        if (rotationEnabled) {
            if (rotationSpace == Space.Local) transform.localEulerAngles = rotation;
            else transform.eulerAngles = rotation;
        }

        if (scaleEnabled) {
            if (scaleSpace == Space.Local) transform.localScale = scale;
            else {
                // Resetting first makes `lossyScale` reflect only the parents. Example: parent
                // scale 2 and wanted world scale 4 gives local scale 2.
                transform.localScale = Vector3.one;
                transform.localScale = new Vector3(scale.x / transform.lossyScale.x, scale.y / transform.lossyScale.y, scale.z / transform.lossyScale.z);
            }

        }

    }

    /// <summary>
    /// This nested enum hides `UnityEngine.Space` inside this class, so the fields above use it.
    /// </summary>
    public enum Space
    {
        World,
        Local
    }
}
