using System;

/// <summary>
/// Inspector-only: draws an enum field as buttons, the given number per row. It does nothing at
/// run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class EnumButtonsAttribute : Attribute
{
    public EnumButtonsAttribute(int columns)
    {
    }
}
