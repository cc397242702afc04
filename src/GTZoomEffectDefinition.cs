/*
 * A post-processing zoom. Each UV update writes the runner's uv.x and uv.y into the shader as the
 * zoom position. On each timing update the zoom strength is strengthCurve at Percent times the
 * configured strength plus offset, and the warp strength is warpCurve at Percent times warp. It
 * answers true to both AllowOnlyOneAtATime and EffectEndsAutomatically. Initialization resolves
 * all four property IDs and sets each to 0.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Zoom Effect", menuName = "Juice/Post-Processing/Zoom Effect", order = 1)]
public class GTZoomEffectDefinition : GTBasePostProcessingEffectDefinition
{
    [Header("Setup")]
    public float warp;
    /// <summary>
    /// Added after the curve is scaled, so the strength is never below this value where the curve
    /// is 0. For example, curve 0 and offset 0.1 give 0.1.
    /// </summary>
    public float offset;
    public AnimationCurve strengthCurve;
    public AnimationCurve warpCurve;

    private int _xShaderProperty;
    private int _yShaderProperty;
    private int _strengthShaderProperty;
    private int _warpShaderProperty;
    
    protected override bool AllowOnlyOneAtATime()
    {
        return true;
    }

    protected override string GetJuiceFeatureTag()
    {
        return "Zoom";
    }

    protected override bool EffectEndsAutomatically()
    {
        return true;
    }

    protected override void OnInitialize()
    {
        // The IDs are cached once here. The runners read them through the definition on every
        // update.
        _xShaderProperty = Shader.PropertyToID("_zoomX");
        _yShaderProperty = Shader.PropertyToID("_zoomY");
        _strengthShaderProperty = Shader.PropertyToID("_zoomStrength");
        _warpShaderProperty = Shader.PropertyToID("_zoomWarpStrength");

        postProcessing.SetFloat(_xShaderProperty, 0f);
        postProcessing.SetFloat(_yShaderProperty, 0f);
        postProcessing.SetFloat(_strengthShaderProperty, 0f);
        postProcessing.SetFloat(_warpShaderProperty, 0f);
    }

    protected override IGTJuiceEffectRunner CreateRunner(GTJuiceEffectConfiguration configuration)
    {
        return new GTZoomEffectRunner(this, configuration);
    }

    public class GTZoomEffectRunner : GTBaseJuiceEffectRunner<GTZoomEffectDefinition>
    {
        public GTZoomEffectRunner(GTZoomEffectDefinition definition, GTJuiceEffectConfiguration configuration) : base(definition, configuration)
        {
        }

        public override void OnStart()
        {
            
        }

        public override void OnUpdateUV()
        {
            // The zoom centre is the runner's uv, written as two separate floats.
            definition.postProcessing.SetFloat(definition._xShaderProperty, uv.x);
            definition.postProcessing.SetFloat(definition._yShaderProperty, uv.y);
        }

        public override float GetDeltaTime()
        {
            // Scaled time, so the zoom follows Time.timeScale.
            return Time.deltaTime;
        }

        public override void OnEnd()
        {
            
        }

        public override void OnUpdateTiming()
        {
            // Percent is read once, so both curves are sampled at the same moment.
            var percent = Percent;
            
            // Example: curve 1, configured strength 0.5 and offset 0.1 give a zoom strength of
            // 0.6.
            definition.postProcessing.SetFloat(definition._strengthShaderProperty, definition.strengthCurve.Evaluate(percent) * configuration.strength + definition.offset);
            definition.postProcessing.SetFloat(definition._warpShaderProperty, definition.warpCurve.Evaluate(percent) * definition.warp);
        }
    }
}
