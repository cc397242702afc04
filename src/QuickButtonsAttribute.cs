using System;

/// <summary>
/// Inspector-only: draws the component's quick buttons on a ButtonsContainer field. It does
/// nothing at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class QuickButtonsAttribute : Attribute
{
    public QuickButtonsAttribute(bool flag)
    {
    }
}
