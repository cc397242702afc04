/*
 * Feeds a twirl shader through post-processing under the "Twirl" tag, one at a time, ending after
 * its duration. Initialization caches four shader IDs and zeroes them. Each runner writes the
 * twirl centre from its UV at start, and every frame while followSource is set. On each timing
 * step it writes strengthCurve times strength and sizeCurve times size, sampled at Percent.
 */
using Sirenix.OdinInspector;
using UnityEngine;
// Helpers
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
[CreateAssetMenu(fileName = "Twirl Effect", menuName = "Juice/Post-Processing/Twirl Effect", order = 1)]
public class GTTwirlEffectDefinition : GTBasePostProcessingEffectDefinition{

	[HeaderAttribute("Setup")]

	public AnimationCurve strengthCurve;
	public AnimationCurve sizeCurve;

	/// <summary>
	/// Shader IDs cached by OnInitialize and read by runners, so runners need the definition
	/// initialized first.
	/// </summary>
	private int _xShaderProperty;
	private int _yShaderProperty;
    private int _strengthShaderProperty;
    private int _sizeShaderProperty;

	#region Settings

	protected override bool AllowOnlyOneAtATime() {
		return true;
	}

	protected override string GetJuiceFeatureTag() {
		return "Twirl";
	}

	protected override bool EffectEndsAutomatically() {
		return true;
	}

	protected override void OnInitialize() {
		_xShaderProperty = Shader.PropertyToID("_twistX");
		_yShaderProperty = Shader.PropertyToID("_twistY");
		_strengthShaderProperty = Shader.PropertyToID("_twistStrength");
		_sizeShaderProperty = Shader.PropertyToID("_twistSize");
		// Zeroed so the twirl has defined inputs before its first run.
		postProcessing.SetFloat(_xShaderProperty, 0);
		postProcessing.SetFloat(_yShaderProperty, 0);
		postProcessing.SetFloat(_strengthShaderProperty, 0);
		postProcessing.SetFloat(_sizeShaderProperty, 0);
	}

	protected override IGTJuiceEffectRunner CreateRunner(GTJuiceEffectConfiguration configuration) {
		return new GTTwirlEffectRunner(this, configuration);
	}

	#endregion

	
	
	public class GTTwirlEffectRunner : GTBaseJuiceEffectRunner<GTTwirlEffectDefinition> {
		

		public GTTwirlEffectRunner(GTTwirlEffectDefinition definition, GTJuiceEffectConfiguration configuration) : base(definition, configuration) {
		}

		public override void OnStart() {
		}

		public override void OnUpdateUV() {
			// When following a transform, this writes the UV recomputed by UpdateUV, keeping the
			// centre on the followee.
			definition.postProcessing.SetFloat(definition._xShaderProperty, uv.x);
			definition.postProcessing.SetFloat(definition._yShaderProperty, uv.y);
		}
        
        

        public override float GetDeltaTime() {
			return Time.deltaTime;
		}
		
		public override void OnEnd() {
		}

		public override void OnUpdateTiming() {
			float percent = Percent;
			// Example: with strength 1.5, size 0.2 and curves giving 1 and 0.5 at this Percent,
			// strength 1.5 and size 0.1 are written.
			definition.postProcessing.SetFloat(definition._strengthShaderProperty, definition.strengthCurve.Evaluate(percent) * configuration.strength);
			definition.postProcessing.SetFloat(definition._sizeShaderProperty, definition.sizeCurve.Evaluate(percent) * configuration.size);
		}
	}
}
