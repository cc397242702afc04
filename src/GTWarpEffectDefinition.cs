/*
 * A post-processing warp. At start it writes the configuration's direction into the warp vector
 * shader property. On each timing update it sets the warp strength to strengthCurve sampled at the
 * run's Percent, times the configured strength. It answers true to both AllowOnlyOneAtATime and
 * EffectEndsAutomatically. Initialization resolves both property IDs and zeroes the two shader
 * values.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Warp Effect", menuName = "Juice/Post-Processing/Warp Effect", order = 1)]
public class GTWarpEffectDefinition : GTBasePostProcessingEffectDefinition
{
    [Header("Setup")]
    public AnimationCurve strengthCurve;

    private int _warpVectorShaderProperty;
    private int _warpStrengthShaderProperty;
    
    protected override bool AllowOnlyOneAtATime()
    {
        return true;
    }

    protected override string GetJuiceFeatureTag()
    {
        return "Warp";
    }

    protected override bool EffectEndsAutomatically()
    {
        return true;
    }

    protected override void OnInitialize()
    {
        // Runners read these cached IDs through their definition, so OnInitialize must have run
        // before any runner writes to the shader.
        _warpVectorShaderProperty = Shader.PropertyToID("_WarpVector");
        _warpStrengthShaderProperty = Shader.PropertyToID("_WarpStrength");

        postProcessing.SetVector(_warpVectorShaderProperty, Vector4.zero);
        postProcessing.SetFloat(_warpStrengthShaderProperty, 0f);
    }

    protected override IGTJuiceEffectRunner CreateRunner(GTJuiceEffectConfiguration configuration)
    {
        return new GTWarpEffectRunner(this, configuration);
    }

    public class GTWarpEffectRunner : GTBaseJuiceEffectRunner<GTWarpEffectDefinition>
    {
        public GTWarpEffectRunner(GTWarpEffectDefinition definition, GTJuiceEffectConfiguration configuration) : base(definition, configuration)
        {
        }

        public override void OnStart()
        {
            // Unity converts the Vector3 direction to a Vector4 with w set to 0.
            definition.postProcessing.SetVector(definition._warpVectorShaderProperty, configuration.direction);
        }

        public override void OnUpdateUV()
        {
            
        }

        public override float GetDeltaTime()
        {
            // Time.deltaTime is scaled time, so the warp slows down or stops along with
            // Time.timeScale.
            return Time.deltaTime;
        }

        public override void OnEnd()
        {
            
        }

        public override void OnUpdateTiming()
        {
            // Example: if strengthCurve gives 0.8 at the current Percent and the configured
            // strength is 2, the shader receives 1.6.
            definition.postProcessing.SetFloat(definition._warpStrengthShaderProperty, definition.strengthCurve.Evaluate(Percent) * configuration.strength);
        }
    }
}
