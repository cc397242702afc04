/// <summary>
/// Is told by <see cref="GTNavigation"/> when an overlay opens or closes.
/// </summary>
public interface IGTOnOverlayShownListener {
    void OnOverlayShown(GTOverlayDefinition overlay, bool showing);
}
