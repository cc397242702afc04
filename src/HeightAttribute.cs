using System;

/// <summary>
/// Inspector-only: draws the field (e.g. a curve) with the given height in pixels. It does nothing
/// at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class HeightAttribute : Attribute
{
    public HeightAttribute(float height)
    {
    }
}
