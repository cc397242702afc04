using UnityEngine;

public static class GTMath
{
    /// <summary>
    /// Interpolates between two rotations along the shorter way, without clamping t, so an eased
    /// curve that goes above 1 overshoots past b.
    /// </summary>
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
    {
        return Quaternion.LerpUnclamped(a, b, t);
    }
}
