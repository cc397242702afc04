/*
 * A flare image whose scale and opacity follow curves over the completion percent, tinted with the
 * configured colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class GTFlareEffect : GTBaseCanvasEffect
{
    public Image image;
    public AnimationCurve sizeCurve;
    public AnimationCurve opacityCurve;

    protected override void OnSetup()
    {
        image.color = configuration.color;
    }

    public override bool EffectEndsAutomatically() => true;
    
    public override void SetTime(float time, float percent)
    {
        // Opacity is always taken from the configured alpha, not from the image's current colour,
        // so repeated calls don't compound. For example, alpha 0.8 with a curve value of 0.5 gives
        // 0.4.
        float opacity = configuration.color.a;
        transform.localScale = Vector3.one * (sizeCurve.Evaluate(percent) * configuration.size);
        image.color = image.color.seta(opacity * opacityCurve.Evaluate(percent));
    }
}
