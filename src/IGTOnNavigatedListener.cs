/// <summary>
/// Is told by <see cref="GTNavigation"/> when the current screen changed.
/// </summary>
public interface IGTOnNavigatedListener {
    void OnNavigated(GTScreenDefinition oldScreen, GTScreenDefinition newCurrentScreen);
}
