/*
 * Drives a screen colour flash through post-processing under the "Color" tag, one at a time,
 * ending after its duration. Initialization writes the asset's colour and a zero strength. Each
 * runner writes its own copied colour when it starts, then writes strength as the fadeOut curve at
 * Percent times configuration strength.
 */
using Sirenix.OdinInspector;
using UnityEngine;
// Helpers
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
[CreateAssetMenu(fileName = "Color Effect", menuName = "Juice/Post-Processing/Color Effect", order = 1)]
public class GTColorEffectDefinition : GTBasePostProcessingEffectDefinition{

	[HeaderAttribute("Setup")]

	public AnimationCurve fadeOut;

	private int _strengthShaderProperty;
	private int _colorShaderProperty;

	#region Settings

	protected override bool AllowOnlyOneAtATime() {
		return true;
	}

	protected override string GetJuiceFeatureTag() {
		return "Color";
	}

	protected override bool EffectEndsAutomatically() {
		return true;
	}

	protected override void OnInitialize() {
		_strengthShaderProperty = Shader.PropertyToID("_FlashStrength");
		_colorShaderProperty = Shader.PropertyToID("_FlashColor");

		// Writes the asset's own colour so the shader holds a defined colour while strength stays
		// at zero.
		postProcessing.SetVector(_colorShaderProperty, configuration.color);
		
		postProcessing.SetFloat(_strengthShaderProperty, 0);
	}

	protected override IGTJuiceEffectRunner CreateRunner(GTJuiceEffectConfiguration configuration) {
		return new GTColorEffectRunner(this, configuration);
	}

	#endregion

	
	
	public class GTColorEffectRunner : GTBaseJuiceEffectRunner<GTColorEffectDefinition> {
		

		public GTColorEffectRunner(GTColorEffectDefinition definition, GTJuiceEffectConfiguration configuration) : base(definition, configuration) {
		}

		public override void OnStart() {
			// Uses the runner's copied configuration, so a manipulator can give a single play a
			// different colour.
			definition.postProcessing.SetVector(definition._colorShaderProperty, configuration.color);
		}

		public override void OnUpdateUV() {
		}
		
		public override float GetDeltaTime() {
			return Time.deltaTime;
		}

		public override void OnEnd() {
		}

		public override void OnUpdateTiming() {
			// Example: fadeOut gives 0.25 at Percent 0.75 and strength is 4, so strength 1.0 is
			// written.
			definition.postProcessing.SetFloat(definition._strengthShaderProperty, definition.fadeOut.Evaluate(Percent) * configuration.strength);
		}
	}
}
