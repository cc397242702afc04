/*
 * Resets scale to startScale on each enable, then each frame closes a fraction of the remaining
 * gap to targetScale.
 */
using UnityEngine;

public class ScaleIntro : MonoBehaviour {

    [Header("Settings")]
    public Vector3 startScale = Vector3.one;
    public Vector3 targetScale = Vector3.one;
    public float speed = 1f;

    void OnEnable() {
        transform.localScale = startScale;
    }

    void Update() {
        transform.localScale += (targetScale - transform.localScale) * GTTime.safeDelta(speed);
    }
}
