using System;

/// <summary>
/// Inspector-only: draws a Vector2 or MinMaxF field as a range slider between the limits. It does
/// nothing at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class MinMaxAttribute : Attribute
{
    public MinMaxAttribute(float min, float max)
    {
    }

    public MinMaxAttribute(float min, float max, bool showValues)
    {
    }
}
