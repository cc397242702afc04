/*
 * Freezes game time by setting the time scale to 0, one pause at a time under the "ShortPause"
 * tag. It measures its duration with unscaled delta, so it still ends while frozen, and it
 * restores the captured time scale when it ends.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "Short Pause", menuName = "Juice/New Short Pause Effect", order = 1)]
public class GTShortPauseEffectDefinition : GTBaseJuiceEffectDefinition {
	protected override bool AllowOnlyOneAtATime() {
		return true;
	}

	protected override string GetJuiceFeatureTag() {
		return "ShortPause";
	}

	protected override bool EffectEndsAutomatically() {
		return true;
	}

	protected override void OnInitialize() {
		
	}

	protected override IGTJuiceEffectRunner CreateRunner(GTJuiceEffectConfiguration configuration) {
		return new GTShortPauseEffectRunner(this, configuration);
	}

	protected override void OnRunnerStarted(IGTJuiceEffectRunner runner) {
	}

	protected override void OnRunnerEnded(IGTJuiceEffectRunner runner) {
	}

	public class GTShortPauseEffectRunner : GTBaseJuiceEffectRunner<GTShortPauseEffectDefinition> {

		float rememberTimeScale;
		public GTShortPauseEffectRunner(GTShortPauseEffectDefinition definition, GTJuiceEffectConfiguration configuration) : base(definition, configuration) {
		}

		public override void OnStart() {
			// Captured at start. Because a new pause ends the previous one at registration, the
			// old one restores the scale before this line reads it, so a nonzero scale is captured
			// rather than 0.
			rememberTimeScale = Time.timeScale;
			Time.timeScale = 0;
		}

		public override void OnUpdateUV() {
			
		}

		public override float GetDeltaTime() {
			// Scaled delta would be zero while the scale is 0, so neither the delay nor the time
			// would ever advance.
			return Time.unscaledDeltaTime;
		}

		public override void OnEnd() {

			// Puts back the scale captured in OnStart, including when the pause is cut short by a
			// newer one.
			Time.timeScale = rememberTimeScale;
		}

		public override void OnUpdateTiming() {
			// Reasserts 0 on every timing step, overriding any change made to the time scale
			// during the pause.
			Time.timeScale = 0;
		}
	}
}
