/*
 * Sets local z rotation in proportion to the local x offset, also while selected in the editor.
 */
using UnityEngine;

public class PositionalRotation : MonoBehaviour {

    public float positionXstart;
    public float positionXspeed;

    void LateUpdate() {
        var positionX = transform.localPosition.x;
        // Example: start 1, speed 90 and x 3 give (3 - 1) × 90 = 180 degrees.
        transform.localEulerAngles = transform.localEulerAngles.SetZ((positionX - positionXstart) * positionXspeed);
    }

    void OnDrawGizmosSelected() {
        LateUpdate();
    }
}
