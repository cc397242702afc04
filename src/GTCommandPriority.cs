/// <summary>
/// Priorities of the stack listeners of a command (see <see cref="GTCommandDefinition.AddOnStackExecuteListener"/>):
/// higher ones are asked first. What is drawn on top is asked first: popups, then overlays, then screens.
/// </summary>
public static class GTCommandPriority
{
    public const int Escape_Screen = 100;
    public const int Escape_Overlay = 500;
    public const int Escape_Popup = 5000;
}
