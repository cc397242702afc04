/// <summary>
/// Adds the post-processing link for juice effects: it fetches GTPostProcessing.I before base
/// initialization, so subclass OnInitialize can use it, and reports each runner's start and end to
/// it.
/// </summary>
public abstract class GTBasePostProcessingEffectDefinition : GTBaseJuiceEffectDefinition{

    protected GTPostProcessing postProcessing;
    
    public override void Initialize() {
        postProcessing = GTPostProcessing.I;
        base.Initialize();
    }

    protected override void OnRunnerStarted(IGTJuiceEffectRunner runner) {
        postProcessing.UsingPostProcessingEffect(true);
    }

    protected override void OnRunnerEnded(IGTJuiceEffectRunner runner) {
        postProcessing.UsingPostProcessingEffect(false);
    }
}
