using UnityEngine;

/// <summary>
/// Marks a form field whose value is chosen with a picker rather than typed; GTCursor shows the form element cursor
/// over it. No form in this project adds one.
/// </summary>
public class GTFormAdvancedPickerField : MonoBehaviour
{
}
