/*
 * Drives a post-processing screen offset under the "Offset" tag, one at a time, ending after its
 * duration. Initialization zeroes the offset vector and its strength. Each runner writes its
 * configured direction once at start, then on each timing step writes strengthCurve at Percent
 * times strength.
 */
using Sirenix.OdinInspector;
using UnityEngine;
// Helpers
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
[CreateAssetMenu(fileName = "Offset Effect", menuName = "Juice/Post-Processing/Offset Effect", order = 1)]
public class GTOffsetEffectDefinition : GTBasePostProcessingEffectDefinition{

	[HeaderAttribute("Setup")]
	
	public AnimationCurve strengthCurve;
	
	private int _offsetVectorShaderProperty;
    private int _offsetStrengthShaderProperty;

	#region Settings

	protected override bool AllowOnlyOneAtATime() {
		return true;
	}

	protected override string GetJuiceFeatureTag() {
		return "Offset";
	}

	protected override bool EffectEndsAutomatically() {
		return true;
	}

	protected override void OnInitialize() {
		_offsetVectorShaderProperty = Shader.PropertyToID("_OffsetVector");
		_offsetStrengthShaderProperty = Shader.PropertyToID("_OffsetStrength");
		// Zero vector and zero strength keep the offset at rest before any runner plays.
		postProcessing.SetVector(_offsetVectorShaderProperty, Vector4.zero);
		postProcessing.SetFloat(_offsetStrengthShaderProperty, 0);
	}

	protected override IGTJuiceEffectRunner CreateRunner(GTJuiceEffectConfiguration configuration) {
		return new GTOffsetEffectRunner(this, configuration);
	}

	#endregion

	
	
	public class GTOffsetEffectRunner : GTBaseJuiceEffectRunner<GTOffsetEffectDefinition> {
		

		public GTOffsetEffectRunner(GTOffsetEffectDefinition definition, GTJuiceEffectConfiguration configuration) : base(definition, configuration) {
		}

		public override void OnStart() {
			// Written once per run, so only the strength animates; changing the direction mid-run
			// needs a new play.
			definition.postProcessing.SetVector(definition._offsetVectorShaderProperty, configuration.direction);
		}
		
		
		
		public override void OnUpdateUV() {
		}
		
		public override float GetDeltaTime() {
			return Time.deltaTime;
		}
		
		public override void OnEnd() {
		}

		public override void OnUpdateTiming() {
			// Example: strengthCurve gives 1 at Percent 0 and strength is 0.05, so the first write
			// is 0.05.
			definition.postProcessing.SetFloat(definition._offsetStrengthShaderProperty, definition.strengthCurve.Evaluate(Percent) * configuration.strength);
		}
	}
}
