/*
 * Plays GTBaseCanvasEffect instances through GTCanvasEffects. Each runner places an instance when
 * it starts, passes it the followee, the configuration and the runner's own End, feeds it UV and
 * time, and removes it when it ends. Any number may run together. Whether they end by duration
 * depends on the assigned canvas effect.
 */
using UnityEngine;




[CreateAssetMenu(fileName = "Canvas Effect", menuName = "Juice/New Canvas Effect", order = 1)]
public class GTCanvasEffectDefinition : GTBaseJuiceEffectDefinition {

	[HeaderAttribute("Setup")]

	public GTBaseCanvasEffect canvasEffect;
	

	protected override bool AllowOnlyOneAtATime() {
		return false;
	}

	protected override string GetJuiceFeatureTag(){
		return "CanvasEffect";
	}

	protected override bool EffectEndsAutomatically() {
		// Read once per runner at construction, so the answer comes from the canvas effect
		// assigned at that time.
		return canvasEffect.EffectEndsAutomatically();
	}

	protected override void OnInitialize() {
		
	}

	protected override IGTJuiceEffectRunner CreateRunner(GTJuiceEffectConfiguration configuration) {
		return new GTCanvasEffectRunner(this, configuration);
	}

	protected override void OnRunnerStarted(IGTJuiceEffectRunner runner) {
	}

	protected override void OnRunnerEnded(IGTJuiceEffectRunner runner) {
	}

	public class GTCanvasEffectRunner : GTBaseJuiceEffectRunner<GTCanvasEffectDefinition> {

		private GTBaseCanvasEffect canvasEffect;

		public GTCanvasEffectRunner(GTCanvasEffectDefinition definition, GTJuiceEffectConfiguration configuration) : base(definition, configuration) {
		}

		public override void OnStart() {
			// Placement waits until after the delay, because OnStart runs from InternalStart.
			canvasEffect = GTCanvasEffects.I.PlaceEffect(definition.canvasEffect);
			// Passing End lets the placed effect finish the runner itself, which is how runners
			// end when the canvas effect does not end automatically.
			canvasEffect.Setup(follow, configuration, End);
		}

		public override void OnUpdateUV() {
			canvasEffect.SetUV(uv);
		}

		public override float GetDeltaTime() {
			return Time.deltaTime;
		}

		public override void OnEnd() {
			GTCanvasEffects.I.RemoveEffect(canvasEffect);
		}

		public override void OnUpdateTiming() {
			// Raw time is passed along with Percent, so the effect can animate past its duration
			// when it does not end automatically.
			canvasEffect.SetTime(time, Percent);
		}
	}
}
