/*
 * A canvas effect that passes its duration and colour to a GTCanvasParticleSystem. It finishes
 * when that system raises onFinished, not according to a percent.
 */
using UnityEngine;

public class GTCanvasParticleEffect : GTBaseCanvasEffect
{
    public GTCanvasParticleSystem particleSystem;

    private void Awake()
    {
        // Subscribed once in Awake, so every reuse of this component reports completion through
        // the callback passed to its latest Setup.
        particleSystem.onFinished.AddListener(OnFinished);
    }

    protected override void OnSetup()
    {
        particleSystem.duration = configuration.duration;
        // Both ends of the colour range get the same value, so every particle gets the configured
        // colour.
        particleSystem.mutateColorFrom = configuration.color;
        particleSystem.mutateColorTo = configuration.color;
        particleSystem.StartSpawning();
    }
    
    public override bool EffectEndsAutomatically() => false;
    public override void SetTime(float time, float percent) { }
}
