/// <summary>
/// Takes part in deciding whether a screen transition may happen, by blocking, redirecting or adding popups to it.
/// </summary>
public interface IGTNavigationAllowedChecker {
    void EvaluateTransitionAllowed(RunningNavigationCheckObject objectToWriteTo);
}
