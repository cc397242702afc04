using UnityEngine;

/// <summary>
/// A colour as four plain floats with the arithmetic that interpolation needs (adding, subtracting,
/// scaling), with no clamping on the way, so steps such as (end - start) / length can go below 0.
/// </summary>
public struct ColorCapsule
{
    public float r;
    public float g;
    public float b;
    public float a;

    public ColorCapsule(float r, float g, float b, float a)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static implicit operator ColorCapsule(Color c) => new ColorCapsule(c.r, c.g, c.b, c.a);
    public static implicit operator Color(ColorCapsule c) => new Color(c.r, c.g, c.b, c.a);

    public static ColorCapsule operator +(ColorCapsule c1, ColorCapsule c2) => new ColorCapsule(c1.r + c2.r, c1.g + c2.g, c1.b + c2.b, c1.a + c2.a);
    public static ColorCapsule operator -(ColorCapsule c1, ColorCapsule c2) => new ColorCapsule(c1.r - c2.r, c1.g - c2.g, c1.b - c2.b, c1.a - c2.a);
    public static ColorCapsule operator *(ColorCapsule c, float value) => new ColorCapsule(c.r * value, c.g * value, c.b * value, c.a * value);
    public static ColorCapsule operator *(float value, ColorCapsule c) => c * value;
}
