using System;

/// <summary>
/// Holds no data. A field of this type only gives a [Buttons] or [QuickButtons] attribute a place
/// to sit in the inspector.
/// </summary>
[Serializable]
public class ButtonsContainer
{
}
