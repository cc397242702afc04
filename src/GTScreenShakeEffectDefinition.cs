/*
 * Builds a screen shake vector for post-processing under the "ScreenShake" tag, one at a time,
 * ending after its duration. Each run draws Y and Z multipliers from inspector ranges and makes
 * sure it has a direction. Each timing step samples three curves at Percent, scales them by
 * strength and the multipliers, and rotates the result so its X axis points along the direction.
 */
using Sirenix.OdinInspector;
using UnityEngine;
// Helpers
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
[CreateAssetMenu(fileName = "Screen Shake Effect", menuName = "Juice/Post-Processing/Screen Shake Effect", order = 1)]
public class GTScreenShakeEffectDefinition : GTBasePostProcessingEffectDefinition{

	[HeaderAttribute("Setup")]

	public AnimationCurve shakeX;

	public AnimationCurve shakeY;
	/// <summary>
	/// The multiplier range is bounded to -1 to 1 in the inspector.
	/// </summary>
	[MinMax(-1, 1, true)]
	public Vector2 shakeYMultiplier;
	
	public AnimationCurve shakeZ;
	[MinMax(-1, 1, true)]
	public Vector2 shakeZMultiplier;

	private int _shakeVectorShaderProperty;

	#region Settings

	protected override bool AllowOnlyOneAtATime() {
		return true;
	}

	protected override string GetJuiceFeatureTag() {
		return "ScreenShake";
	}

	protected override bool EffectEndsAutomatically() {
		return true;
	}

	protected override void OnInitialize() {
		_shakeVectorShaderProperty = Shader.PropertyToID("_ShakeVector");
		
		postProcessing.SetFloat(_shakeVectorShaderProperty, 0);
	}

	protected override IGTJuiceEffectRunner CreateRunner(GTJuiceEffectConfiguration configuration) {
		return new GTScreenShakeEffectRunner(this, configuration);
	}

	#endregion

	
	
	public class GTScreenShakeEffectRunner : GTBaseJuiceEffectRunner<GTScreenShakeEffectDefinition> {
		
		/// <summary>
		/// Drawn once in OnStart and held for the whole run.
		/// </summary>
		private float activeYMultiplier;
		private float activeZMultiplier;

		public GTScreenShakeEffectRunner(GTScreenShakeEffectDefinition definition, GTJuiceEffectConfiguration configuration) : base(definition, configuration) {
		}

		public override void OnStart() {
			// A zero direction cannot define a rotation, so it is replaced by
			// Vector2.zero.Mutate(1, 1), normalized. The replacement goes only into this runner's
			// copied configuration.
			if (configuration.direction.sqrMagnitude.IsApproximately(0)) {
				configuration.direction = Vector2.zero.Mutate(1, 1).normalized;
			}

			activeYMultiplier = GTRandom.Range(definition.shakeYMultiplier);
			activeZMultiplier = GTRandom.Range(definition.shakeZMultiplier);
		}

		public override void OnUpdateUV() {
		}

		public override float GetDeltaTime() {
			return Time.deltaTime;
		}
		
		public override void OnEnd() {
		}

		public override void OnUpdateTiming() {
			float percent = Percent;
			Vector3 value = new(definition.shakeX.Evaluate(percent), definition.shakeY.Evaluate(percent), definition.shakeZ.Evaluate(percent));
			value *= configuration.strength;
			
			// Only Y and Z get per-run multipliers; X keeps the curve times strength.
			value = value.TimesY(activeYMultiplier).TimesZ(activeZMultiplier);

			// FromToRotation maps the X axis onto the direction. Example: with direction (0, 1), a
			// shake of (1, 0, 0) becomes (0, 1, 0), and a Y component turns into -X.
			value = Quaternion.FromToRotation(Vector3.right, configuration.direction) * value;

			definition.postProcessing.SetVector(definition._shakeVectorShaderProperty, value);
		}
	}
}
