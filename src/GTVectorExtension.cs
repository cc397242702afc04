using UnityEngine;

/// <summary>
/// Short forms for vector maths, written as extensions so they read left to right:
/// position.SetX(0), a.SqrDistance(b), start.Lerp(end, t).
/// </summary>
public static class GTVectorExtension
{
    public static Vector2 SetX(this Vector2 v, float x) => new Vector2(x, v.y);

    public static Vector3 SetX(this Vector3 v, float x) => new Vector3(x, v.y, v.z);

    public static Vector3 SetZ(this Vector3 v, float z) => new Vector3(v.x, v.y, z);

    public static Vector3 TimesY(this Vector3 v, float y) => new Vector3(v.x, v.y * y, v.z);

    public static Vector3 TimesZ(this Vector3 v, float z) => new Vector3(v.x, v.y, v.z * z);

    /// <summary>
    /// Multiplies per axis (as Vector2.Scale).
    /// </summary>
    public static Vector2 Times(this Vector2 v, Vector2 other) => new Vector2(v.x * other.x, v.y * other.y);

    /// <summary>
    /// Multiplies per axis (as Vector3.Scale).
    /// </summary>
    public static Vector3 Times(this Vector3 v, Vector3 other) => new Vector3(v.x * other.x, v.y * other.y, v.z * other.z);

    public static Vector3 Times(this Vector3 v, float x, float y, float z) => new Vector3(v.x * x, v.y * y, v.z * z);

    /// <summary>
    /// Divides per axis; (1,1,1).Divide(scale) gives the scale that undoes scale.
    /// </summary>
    public static Vector3 Divide(this Vector3 v, Vector3 other) => new Vector3(v.x / other.x, v.y / other.y, v.z / other.z);

    public static Vector2 ToVector2XY(this Vector3 v) => new Vector2(v.x, v.y);

    /// <summary>
    /// from + (to - from) * t, not clamped: a t above 1 overshoots past to.
    /// </summary>
    public static Vector3 Lerp(this Vector3 from, Vector3 to, float t) => from + (to - from) * t;

    public static float Distance(this Vector2 a, Vector2 b) => (a - b).magnitude;

    public static float SqrDistance(this Vector2 a, Vector2 b) => (a - b).sqrMagnitude;

    public static float SqrDistance(this Vector3 a, Vector3 b) => (a - b).sqrMagnitude;

    public static Vector2 Center(this Vector2 a, Vector2 b) => (a + b) * 0.5f;

    public static Vector2 Min(this Vector2 a, Vector2 b) => new Vector2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y));

    public static Vector2 Min(this Vector2 a, Vector2 b, Vector2 c) => a.Min(b).Min(c);

    public static Vector2 Max(this Vector2 a, Vector2 b) => new Vector2(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));

    public static Vector2 Max(this Vector2 a, Vector2 b, Vector2 c) => a.Max(b).Max(c);

    /// <summary>
    /// The vector turned a quarter to the right (clockwise): (1,0) gives (0,-1).
    /// </summary>
    public static Vector2 PerpendicularR(this Vector2 v) => new Vector2(v.y, -v.x);

    /// <summary>
    /// The vector moved by a random amount from -x to +x and from -y to +y.
    /// </summary>
    public static Vector2 Mutate(this Vector2 v, float x, float y) => new Vector2(v.x + GTRandom.Symmetrical(x), v.y + GTRandom.Symmetrical(y));

    /// <summary>
    /// True when the point lies inside the triangle a, b, c or on one of its edges, whatever the
    /// winding of the corners.
    /// </summary>
    public static bool IsInsideTriangle(this Vector2 point, Vector2 a, Vector2 b, Vector2 c)
    {
        float d1 = Cross(point, a, b);
        float d2 = Cross(point, b, c);
        float d3 = Cross(point, c, a);

        bool hasNegative = d1 < 0f || d2 < 0f || d3 < 0f;
        bool hasPositive = d1 > 0f || d2 > 0f || d3 > 0f;
        return !(hasNegative && hasPositive);
    }

    // Which side of the line from a to b the point lies on: > 0 left, < 0 right, 0 on it.
    private static float Cross(Vector2 point, Vector2 a, Vector2 b)
    {
        return (b.x - a.x) * (point.y - a.y) - (b.y - a.y) * (point.x - a.x);
    }
}
