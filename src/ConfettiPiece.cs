/*
 * Animates one confetti image once Setup has run. Each Update advances time and, through
 * HandleDisplay, sets alpha, scale and a local position that travels along direction while falling
 * downward, each driven by its own curve at time / duration. When time reaches duration the piece
 * is handed to GTPool.removeCopy. Setup resets time to 0, which restarts the animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfettiPiece : MonoBehaviour
{
    [Header("Settings")]
    public AnimationCurve shootCurve;
    public AnimationCurve sizeCurve;
    public AnimationCurve alphaCurve;
    public AnimationCurve dropCurve;
    public Vector3 direction;
    public float size;
    public float shootDistance;
    public float dropDistance;
    public float duration;

    [Header("State")]
    public float time;

    [Header("References")]
    public Image image;
    /// <summary>
    /// This field hides the inherited transform property, so HandleDisplay moves whatever
    /// RectTransform is assigned here.
    /// </summary>
    public RectTransform transform;

    public void Setup(Vector3 direction, float shootDistance, float dropDistance, float size, float duration, Color color)
    {
        this.direction = direction;
        this.shootDistance = shootDistance;
        this.dropDistance = dropDistance;
        this.size = size;
        this.duration = duration;
        image.color = color;
        time = 0;
    }

    private void HandleDisplay(float percent)
    {
        // Clamped because the last frame's time can overshoot duration.
        percent = percent.Clamp01();
        image.color = image.color.seta(alphaCurve.Evaluate(percent));
        this.transform.localScale = Vector3.one * size * sizeCurve.Evaluate(percent);
        // Local offset from the parent. For example, direction (1,0,0), shootDistance 100,
        // dropDistance 50 and both curves at 1 give (100,-50,0).
        this.transform.localPosition = (direction * shootDistance * shootCurve.Evaluate(percent)) + (Vector3.down * dropDistance * dropCurve.Evaluate(percent));
    }

    private void Update()
    {
        // With duration 0 and time 0 this test is false and the else branch runs, so such a piece
        // is removed on its first Update.
        if (time < duration)
        {
            if (duration == 0)
                return;
            time += Time.deltaTime;
            HandleDisplay(time / duration);
        }
        else
            GTPool.removeCopy(this);
    }
}
