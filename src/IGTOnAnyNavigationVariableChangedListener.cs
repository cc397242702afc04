/// <summary>
/// Is told by <see cref="GTNavigation"/>, once a frame at most, that one or more navigation variables changed.
/// </summary>
public interface IGTOnAnyNavigationVariableChangedListener {
    void OnAnyNavigationVariableChanged();
}
