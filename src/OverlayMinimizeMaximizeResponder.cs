/// <summary>
/// Reacts when an overlay is minimized or maximized again (see RoundStatsUI).
/// </summary>
public interface OverlayMinimizeMaximizeResponder
{
	void OnMinimize();
	void OnMaximize();
}
