/// <summary>
/// What started a navigation to another screen.
/// </summary>
public enum NavigationTriggerCause {
    FLOW,
    BUTTON_PRESS,
    KEYBOARD_COMMAND
}
