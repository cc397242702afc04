using UnityEngine;

/// <summary>
/// Input shortcuts that are the same throughout the toolkit.
/// </summary>
public static class GTInput
{
    /// <summary>
    /// Alt + left arrow, the back shortcut of browsers, was pressed this frame.
    /// </summary>
    public static bool OnBackKeyboardShortcut()
    {
        return (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)) && Input.GetKeyDown(KeyCode.LeftArrow);
    }

    /// <summary>
    /// The back button of the mouse (the fourth button) was pressed this frame.
    /// </summary>
    public static bool OnMouseBackButton()
    {
        return Input.GetMouseButtonDown(3);
    }

    /// <summary>
    /// The forward button of the mouse (the fifth button) was pressed this frame.
    /// </summary>
    public static bool OnMouseForwardButton()
    {
        return Input.GetMouseButtonDown(4);
    }
}
