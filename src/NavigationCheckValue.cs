/// <summary>
/// The outcome of the checks before a navigation to another screen.
/// </summary>
public enum NavigationCheckValue {
    ALLOWED,
    BLOCKED,
    POPUP,
    REDIRECT
}
