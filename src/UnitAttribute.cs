using System;

/// <summary>
/// Inspector-only: shows a unit (" s", " times") after the field's value. It does nothing at run
/// time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class UnitAttribute : Attribute
{
    public UnitAttribute(string unit)
    {
    }
}
