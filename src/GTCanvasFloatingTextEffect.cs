/*
 * A text effect that drifts by a fixed amount each frame. Its colour and opacity are looked up
 * from a gradient and an alpha curve at the given completion percent.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GTCanvasFloatingTextEffect : GTBaseCanvasEffect
{
    public RectTransform textTransform;
    public TMP_Text text;
    public Image shadow;
    public Gradient gradient;
    public AnimationCurve alphaCurve;
    public CanvasGroup canvasGroup;

    protected override void OnSetup()
    {
        // Component-wise product of the gradient's start colour and the configured colour. This
        // gives the text its first-frame tint before any SetTime call.
        text.color = gradient.Evaluate(0) * configuration.color;
        text.fontSize = configuration.size;
        text.text = configuration.text;
        // Resets any drift, so every Setup starts from the anchor point.
        textTransform.anchoredPosition = new Vector2(0, 0);
    }

    public override bool EffectEndsAutomatically() => true;
    
    public override void SetTime(float time, float percent)
    {
        // Movement uses Time.deltaTime, not the time argument, so the offset adds up once per
        // call. SetTime must be called once per frame for the speed to equal strength units per
        // second along direction.
        textTransform.anchoredPosition += (Vector2)(configuration.direction * (configuration.strength * Time.deltaTime));
        text.color = gradient.Evaluate(percent) * configuration.color;
        canvasGroup.alpha = alphaCurve.Evaluate(percent);
    }
}
