using System;

/// <summary>
/// Short forms for float, int and byte maths, written as extensions so they read left to right:
/// (a / b).CeilInt(), count.Min(max), bytes[i].GetBit(3).
/// </summary>
public static class GTPrimitiveExtenstion
{
    public static int FloorInt(this float value) => (int)MathF.Floor(value);

    public static int CeilInt(this float value) => (int)MathF.Ceiling(value);

    /// <summary>
    /// Rounds as Mathf.RoundToInt: halves go to the even number (2.5 gives 2, 3.5 gives 4).
    /// </summary>
    public static int RoundInt(this float value) => (int)MathF.Round(value);

    public static float Floor(this float value) => MathF.Floor(value);

    public static float Abs(this float value) => MathF.Abs(value);

    public static int Clamp(this int value, int min, int max)
    {
        if (value < min)
            return min;
        if (value > max)
            return max;
        return value;
    }

    public static float Clamp01(this float value)
    {
        if (value < 0f)
            return 0f;
        if (value > 1f)
            return 1f;
        return value;
    }

    public static int Min(this int value, int other) => value < other ? value : other;

    public static int Max(this int value, int other) => value > other ? value : other;

    public static float Max(this float value, float other) => value > other ? value : other;

    /// <summary>
    /// from + (to - from) * t, not clamped: a t above 1 overshoots past to.
    /// </summary>
    public static float Lerp(this float from, float to, float t) => from + (to - from) * t;

    /// <summary>
    /// True when min &lt;= value &lt;= max.
    /// </summary>
    public static bool IsBetween(this float value, float min, float max) => value >= min && value <= max;

    /// <summary>
    /// Equal up to float rounding, as Mathf.Approximately: the tolerance is a millionth of the
    /// larger magnitude, and a few times the smallest float near zero.
    /// </summary>
    public static bool IsApproximately(this float value, float other)
    {
        return MathF.Abs(other - value) < MathF.Max(0.000001f * MathF.Max(MathF.Abs(value), MathF.Abs(other)), float.Epsilon * 8f);
    }

    /// <summary>
    /// The remainder that is never negative for a positive modulus: (-1).PositiveMod(5) is 4, where
    /// -1 % 5 is -1.
    /// </summary>
    public static int PositiveMod(this int value, int modulus)
    {
        int remainder = value % modulus;
        return remainder < 0 ? remainder + modulus : remainder;
    }

    /// <summary>
    /// Bit 0 is the lowest bit.
    /// </summary>
    public static bool GetBit(this int value, int bitIndex) => (value & (1 << bitIndex)) != 0;

    public static int SetBit(this int value, int bitIndex, bool state)
    {
        return state ? value | (1 << bitIndex) : value & ~(1 << bitIndex);
    }

    public static bool GetBit(this byte value, int bitIndex) => (value & (1 << bitIndex)) != 0;

    public static byte SetBit(this byte value, int bitIndex, bool state)
    {
        return (byte)(state ? value | (1 << bitIndex) : value & ~(1 << bitIndex));
    }

    /// <summary>
    /// The number with the given decimals and the current culture's group separators, e.g.
    /// 1234.56f with 1 decimal gives "1,234.6" (en) or "1.234,6" (nl).
    /// </summary>
    public static string ToNumberString(this float value, int decimals) => value.ToString("N" + decimals);
}
