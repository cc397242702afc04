using UnityEngine;
using UnityEngine.UI;

public class Fader : MonoBehaviour
{
    public float startAlpha = 1.2f;
    public float speed = 1.5f;
    private Image fadingForeground;

    private float a;

    private void Awake()
    {
        fadingForeground = GetComponent<Image>();
    }

    private void OnEnable()
    {
        a = startAlpha;
    }

    private void Update()
    {
        if (a < 0.0001f)
            return;

        a -= Time.deltaTime * speed;

        fadingForeground.color = fadingForeground.color.seta(a);

        if (a < 0.0001f)
        {
            a = 0;
            fadingForeground.color = fadingForeground.color.seta(a);
        }
    }
}
