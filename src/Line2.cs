/*
 * Represents a 2D segment by its endpoints plus the line equation a·x + b·y = c. The equation is
 * rebuilt whenever the endpoints change through the constructor, the start/end setters or
 * SetPoints. Intersection solves both equations with Cramer's rule, then keeps the point only if
 * it lies in both segments' bounding boxes. The float operators resize the line around a fixed
 * start, and the Vector2 operators translate both endpoints.
 */
using UnityEngine;

public struct Line2
{
    public Vector2 start { get { return _p1; } set { _p1 = value; deriveEquation(); } }
    public Vector2 end { get { return _p2; } set { _p2 = value; deriveEquation(); } }
    public float a { get; private set; }
    public float b { get; private set; }
    public float c { get; private set; }

    public Vector2 slope { get { return (_p2 - _p1).normalized; } }
    public Vector2 direction { get { return _p2 - _p1; } }
    public float length { get { return Vector2.Distance(_p2, _p1); } }

    public Line2 reverse { get { return new Line2(_p2, _p1); } }

    private Vector2 _p1;
    private Vector2 _p2;

    /// <summary>
    /// For (0,0)→(2,2) this gives a=2, b=-2, c=0, and every point on the infinite line satisfies
    /// a·x + b·y = c.
    /// </summary>
    public Line2(Vector2 start, Vector2 end)
    {
        _p1 = start;
        _p2 = end;

        a = end.y - start.y;
        b = start.x - end.x;
        c = a * start.x + b * start.y;
    }

    public void SetPoints(Vector2 start, Vector2 end)
    {
        _p1 = start;
        _p2 = end;
        deriveEquation();
    }

    private void deriveEquation()
    {
        a = end.y - start.y;
        b = start.x - end.x;
        c = a * start.x + b * start.y;
    }

    /// <summary>
    /// Sentinel returned when no intersection exists; its infinite coordinates fail IsWithinAABB
    /// for any finite segment.
    /// </summary>
    public static Vector2 FAULTY = new Vector2(float.PositiveInfinity, float.PositiveInfinity);

    /// <summary>
    /// Keeps start fixed; a zero-length line has a zero slope, so the result collapses onto start.
    /// </summary>
    public Line2 Resize(float newSize)
    {
        Vector2 newEnd = _p1 + (this.slope * newSize);
        return new Line2(_p1, newEnd);
    }

    public Line2 ResizeFromEnd(float newSize)
    {
        Vector2 newStart = _p2 - (this.slope * newSize);
        return new Line2(newStart, _p2);
    }

    public static Line2 operator -(Line2 l, Vector2 v) { return new Line2(l._p1 - v, l._p2 - v); }
    public static Line2 operator +(Line2 l, Vector2 v) { return new Line2(l._p1 + v, l._p2 + v); }

    /// <summary>
    /// These keep start and direction and change only length, e.g. a 3-unit line minus 1 becomes 2
    /// units long.
    /// </summary>
    public static Line2 operator -(Line2 l, float v) { return l.Resize(l.length - v); }
    public static Line2 operator +(Line2 l, float v) { return l.Resize(l.length + v); }
    public static Line2 operator *(Line2 l, float v) { return l.Resize(l.length * v); }
    public static Line2 operator /(Line2 l, float v) { return l.Resize(l.length / v); }

    /// <summary>
    /// A value of zero (as judged by IsApproximately) means the two lines are parallel or
    /// identical.
    /// </summary>
    public float GetDelta(Line2 other)
    {
        return a * other.b - other.a * b;
    }

    public bool IsParallel(Line2 other)
    {
        return GetDelta(other).IsApproximately(0);
    }

    public Vector2 IntersectUnbounded(Line2 other)
    {
        float d = GetDelta(other);
        if (!d.IsApproximately(0))
        {
            // Example: (0,0)→(2,2) against (0,2)→(2,0) gives d=-8, x=(0-8)/-8=1 and y=(-8-0)/-8=1,
            // so the lines meet at (1,1).
            return new Vector2((other.b * c - b * other.c) / d, (a * other.c - other.a * c) / d);
        }

        return FAULTY;
    }

    /// <summary>
    /// The result already lies on both infinite lines, so being inside both bounding boxes places
    /// it on both segments.
    /// </summary>
    public Vector2 Intersect(Line2 other)
    {
        Vector2 res = IntersectUnbounded(other);
        if (!IsWithinAABB(res) || !other.IsWithinAABB(res))
        {
            return FAULTY;
        }
        else
        {
            return res;
        }
    }

    public bool Intersects(Line2 other)
    {
        Vector2 res = IntersectUnbounded(other);
        return IsWithinAABB(res) && other.IsWithinAABB(res);
    }

    /// <summary>
    /// The box is inclusive, so points exactly on an edge count, and axis-aligned segments still
    /// pass.
    /// </summary>
    public bool IsWithinAABB(Vector2 point)
    {
        if (point.x < _p1.x && point.x < _p2.x
                || point.y < _p1.y && point.y < _p2.y
                || point.x > _p1.x && point.x > _p2.x
                || point.y > _p1.y && point.y > _p2.y)
        {
            return false;
        }
        return true;
    }
}
