using System;

/// <summary>
/// Inspector-only: draws a row of buttons on the field. The strings come in pairs of label and
/// name of the method to call; a lone last string is both label and method name. It does nothing
/// at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ButtonsAttribute : Attribute
{
    public bool wide;
    public bool tiny;

    public ButtonsAttribute(params string[] labelsAndMethods)
    {
    }

    public ButtonsAttribute(bool flag, params string[] labelsAndMethods)
    {
    }
}
