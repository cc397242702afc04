/*
 * Fades the Image on this object from startAlpha down to 0 at speed units per second, restarting
 * on each enable. With startAlpha 1.2 and speed 1.5, reaching 0 takes 0.8 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fader : MonoBehaviour
{
    public float startAlpha = 1.2f;
    public float speed = 1.5f;
    private Image fadingForeground;

    private float alpha;

    private void Awake()
    {
        fadingForeground = GetComponent<Image>();
    }

    private void OnEnable()
    {
        alpha = startAlpha;
    }

    private void Update()
    {
        // Once the alpha reaches 0, Update does no further work until the next OnEnable.
        if (alpha < 0.0001f)
            return;

        alpha -= Time.deltaTime * speed;

        fadingForeground.color = fadingForeground.color.seta(alpha);

        // Snaps to exactly 0 so a small negative value is not left on the color.
        if (alpha < 0.0001f)
        {
            alpha = 0;
            fadingForeground.color = fadingForeground.color.seta(alpha);
        }
    }
}
