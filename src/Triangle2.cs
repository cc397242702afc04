/*
 * Holds three Vertex2 corners and caches their bounding box, signed area, winding flag and
 * absolute area when constructed. Edge and vertex queries compare corners with == and accept an
 * edge's endpoints in either order. The static area and containment helpers take plain Vector2
 * points. The circumcenter is found through Line2's unbounded intersection.
 */
using UnityEngine;

public class Triangle2
{
    public Vertex2 v1 { get; private set; }
    public Vertex2 v2 { get; private set; }
    public Vertex2 v3 { get; private set; }

    public float signedArea { get; private set; }
    public bool clockwise { get; private set; }
    public float area { get; private set; }

    private AABB2 aabb;

    public Triangle2(Vertex2 v1, Vertex2 v2, Vertex2 v3)
    {
        this.v1 = v1;
        this.v2 = v2;
        this.v3 = v3;

        this.aabb = AABB2.From3Points(v1, v2, v3);

        this.signedArea = Triangle2.SignedArea(v1, v2, v3);
        // For (0,0),(1,0),(0,1) SignedArea is 0.5, so clockwise is true for that order; collinear
        // points give 0 and are not clockwise.
        this.clockwise = this.signedArea > 0;
        this.area = Mathf.Abs(this.signedArea);
    }

    public bool Contains(Vertex2 vertex)
    {
        return (v1 == vertex || v2 == vertex || v3 == vertex);
    }

    /// <summary>
    /// The pair matches in either order, so (a,b) and (b,a) name the same edge.
    /// </summary>
    public bool ContainsEdge(Vertex2 other1, Vertex2 other2)
    {
        if (v1 == other1)
        {
            if (v2 == other2) return true;
            if (v3 == other2) return true;
            return false;
        }

        if (v2 == other1)
        {
            if (v1 == other2) return true;
            if (v3 == other2) return true;
            return false;
        }

        if (v3 == other1)
        {
            if (v1 == other2) return true;
            if (v2 == other2) return true;
            return false;
        }
        return false;
    }

    public bool ContainsEdge(Edge2 edge)
    {
        return ContainsEdge(edge.v1, edge.v2);
    }

    /// <summary>
    /// Intersects the lines through the midpoints of edges v1v2 and v2v3 taken along PerpendicularR
    /// of each edge; if IntersectUnbounded finds them parallel, the result is Line2.FAULTY.
    /// </summary>
    public Vector2 GetCircumscribedCircleCenter()
    {
        Vector3 midpoint1 = (v1 + v2) * 0.5f;
        Vector3 midpoint2 = (v2 + v3) * 0.5f;

        Vector3 diff1 = clockwise ? (v2 - v1).PerpendicularR() : (v2 - v1).PerpendicularR();
        Vector3 diff2 = clockwise ? (v3 - v2).PerpendicularR() : (v3 - v2).PerpendicularR();

        Line2 bisector1 = new Line2(midpoint1, midpoint1 + diff1);
        Line2 bisector2 = new Line2(midpoint2, midpoint2 + diff2);

        return bisector1.IntersectUnbounded(bisector2);
    }

    public float GetCircumscribedCircleSize()
    {
        return GTVectorExtension.Distance(this.GetCircumscribedCircleCenter(), v1);
    }

    /// <summary>
    /// Squared lengths skip square roots, so compare them only with other squared values.
    /// </summary>
    public float GetLongestEdgeSqrLength()
    {
        return Mathf.Max((v1 - v2).sqrMagnitude, (v2 - v3).sqrMagnitude, (v1 - v3).sqrMagnitude);
    }

    public float GetShortestEdgeSqrLength()
    {
        return Mathf.Min((v1 - v2).sqrMagnitude, (v2 - v3).sqrMagnitude, (v1 - v3).sqrMagnitude);
    }

    /// <summary>
    /// Each dot pairs the two edges meeting at one corner (v2, v3, then v1) and gives that corner's
    /// cosine, so the lowest value marks the widest angle. A right triangle returns 0 and an
    /// equilateral one returns 0.5.
    /// </summary>
    public float GetLowestCosineOfAngleOfCorners()
    {
        Vector2 edgeDirection12 = (v1 - v2).normalized;
        Vector2 edgeDirection23 = (v2 - v3).normalized;
        Vector2 edgeDirection31 = (v3 - v1).normalized;

        return Mathf.Min(Vector2.Dot(-edgeDirection12, edgeDirection23), Vector2.Dot(-edgeDirection23, edgeDirection31), Vector2.Dot(-edgeDirection31, edgeDirection12));
    }

    /// <summary>
    /// The largest cosine marks the narrowest corner.
    /// </summary>
    public float GetLargestCosineOfAngleOfCorners()
    {
        Vector2 edgeDirection12 = (v1 - v2).normalized;
        Vector2 edgeDirection23 = (v2 - v3).normalized;
        Vector2 edgeDirection31 = (v3 - v1).normalized;

        return Mathf.Max(Vector2.Dot(-edgeDirection12, edgeDirection23), Vector2.Dot(-edgeDirection23, edgeDirection31), Vector2.Dot(-edgeDirection31, edgeDirection12));
    }

    /// <summary>
    /// Returns the third corner for an edge given in either order, or null when the pair is not an
    /// edge of this triangle.
    /// </summary>
    public Vertex2 GetOpposingVertex(Vertex2 other1, Vertex2 other2)
    {
        if (this.v1 == other1)
        {
            if (this.v2 == other2) return v3;
            if (this.v3 == other2) return v2;
            return null;
        }

        if (this.v2 == other1)
        {
            if (this.v1 == other2) return v3;
            if (this.v3 == other2) return v1;
            return null;
        }

        if (this.v3 == other1)
        {
            if (this.v1 == other2) return v2;
            if (this.v2 == other2) return v1;
            return null;
        }

        return default;
    }

    public Vertex2 GetOpposingVertex(Edge2 edge)
    {
        return GetOpposingVertex(edge.v1, edge.v2);
    }

    /// <summary>
    /// Swapping two corners reverses the winding, so the flag is toggled to match; the cached box
    /// stays valid because the set of vertices is unchanged.
    /// </summary>
    public void ReverseClock()
    {
        this.clockwise = !this.clockwise;

        var swap = this.v1;
        this.v1 = this.v2;
        this.v2 = swap;
    }

    public bool IsInside(Vector2 other)
    {
        return IsInside(other, v1, v2, v3);
    }

    /// <summary>
    /// A cheap pre-check against the box cached in the constructor; passing it does not mean the
    /// point is inside the triangle.
    /// </summary>
    public bool IsInsideAABB(Vector2 other)
    {
        return this.aabb.IsInside(other);
    }

    /// <summary>
    /// Weights summing to 1 give an affine combination of the corners, e.g. (1/3, 1/3, 1/3) is the
    /// centroid, and non-negative weights keep the point inside.
    /// </summary>
    public Vector2 GetBarycentric(float barycentric1, float barycentric2, float barycentric3)
    {
        return (this.v1 * barycentric1) + (this.v2 * barycentric2) + (this.v3 * barycentric3);
    }

    public static float SignedArea(Vector2 p1, Vector2 p2, Vector2 p3)
    {
        return ((p1.x - p3.x) * (p2.y - p1.y) - (p1.x - p2.x) * (p3.y - p1.y)) / 2.0f;
    }

    public static float Area(Vector2 v1, Vector2 v2, Vector2 v3)
    {
        return Mathf.Abs(SignedArea(v1, v2, v3));
    }

    /// <summary>
    /// Recomputes the sign from the current corners rather than reading the cached clockwise flag.
    /// </summary>
    public static bool IsClockwise(Triangle2 t)
    {
        return SignedArea(t.v1, t.v2, t.v3) > 0;
    }

    /// <summary>
    /// Check if point resides inside Triangle
    /// </summary>
    /// <returns>If Point is Inside Triangle area</returns>
    /// <param name="point">Test Point</param>
    public static bool IsInside(Vector2 point, Vector2 v1, Vector2 v2, Vector2 v3)
    {
        return point.IsInsideTriangle(v1, v2, v3);
    }
}
