using UnityEngine;
using UnityEngine.UI;

public class GTAnimateImageFill : MonoBehaviour {
    public float fillSpeed = 5.0f;
    public float maxSpeed = 0.2f;
    private Image image;

    private void Awake() {
        image = GetComponent<Image>();
    }

    private void OnEnable() {
        // Restarts from empty each time the object is enabled, so the fill animates in again.
        image.fillAmount = 0.0f;
    }

    private void Update() {
        // Eases toward full: with fill 0 and deltaTime 0.02, the step is 0.2*0.1=0.02, and it
        // shrinks as fill nears 1.
        image.fillAmount += Mathf.Clamp(1f - image.fillAmount, -maxSpeed, maxSpeed) * Mathf.Clamp01(Time.deltaTime * fillSpeed);
    }
}
