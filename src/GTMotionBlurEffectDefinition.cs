/*
 * Drives a post-processing motion blur strength under the "MotionBlur" tag, one at a time, ending
 * after its duration. It also turns on the post-processing use of the previous frame when a runner
 * registers and turns it off when a runner is removed. Each timing step writes the fadeOut curve
 * at Percent times strength.
 */
using Sirenix.OdinInspector;
using UnityEngine;
// Helpers
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
[CreateAssetMenu(fileName = "Motion Blur Effect", menuName = "Juice/Post-Processing/New Motion Blur Effect", order = 1)]
public class GTMotionBlurEffectDefinition : GTBasePostProcessingEffectDefinition{

	[HeaderAttribute("Setup")]

	public AnimationCurve fadeOut;

	private int _strengthShaderProperty;

	#region Settings

	protected override void OnRunnerStarted(IGTJuiceEffectRunner runner) {
		// Calling the base first keeps the UsingPostProcessingEffect call paired with this one.
		base.OnRunnerStarted(runner);
		// Because a new runner ends the previous one first but that one is removed on a later
		// update, the previous runner's false call comes after the new runner's true call.
		postProcessing.UsingPreviousFrameForPostProcessing(true);
	}

	protected override void OnRunnerEnded(IGTJuiceEffectRunner runner) {
		base.OnRunnerEnded(runner);
		postProcessing.UsingPreviousFrameForPostProcessing(false);
	}

	protected override bool AllowOnlyOneAtATime() {
		return true;
	}

	protected override string GetJuiceFeatureTag() {
		return "MotionBlur";
	}

	protected override bool EffectEndsAutomatically() {
		return true;
	}

	protected override void OnInitialize() {
		_strengthShaderProperty = Shader.PropertyToID("_MotionBlurStrength");
		
		// Zero strength until a runner plays.
		postProcessing.SetFloat(_strengthShaderProperty, 0);
	}

	protected override IGTJuiceEffectRunner CreateRunner(GTJuiceEffectConfiguration configuration) {
		return new GTMotionBlurEffectRunner(this, configuration);
	}

	#endregion

	
	
	public class GTMotionBlurEffectRunner : GTBaseJuiceEffectRunner<GTMotionBlurEffectDefinition> {
		

		public GTMotionBlurEffectRunner(GTMotionBlurEffectDefinition definition, GTJuiceEffectConfiguration configuration) : base(definition, configuration) {
		}

		public override void OnStart() {
		}
		
		

		public override void OnUpdateUV() {
		}

		public override float GetDeltaTime() {
			return Time.deltaTime;
		}

		public override void OnEnd() {
		}

		public override void OnUpdateTiming() {
			// Example: fadeOut gives 0.5 at Percent 0.2 and strength is 3, so 1.5 is written. End
			// writes the curve's value at 1.
			definition.postProcessing.SetFloat(definition._strengthShaderProperty, definition.fadeOut.Evaluate(Percent) * configuration.strength);
		}
	}
}
