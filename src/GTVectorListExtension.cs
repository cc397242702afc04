/*
 * Gives Vector2 and Vector3 serializable twins with implicit conversions both ways. It also adds
 * list helpers for polylines: Merge thins points, Offset builds a new sideways-shifted line, and
 * Extend lengthens both ends in place.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

[System.Serializable]
public struct SerializableVector2
{
    public float x, y;

    public SerializableVector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static implicit operator Vector2(SerializableVector2 value)
    {
        return new Vector2(value.x, value.y);
    }
    public static implicit operator SerializableVector2(Vector2 v)
    {
        return new SerializableVector2(v.x, v.y);
    }
}

[System.Serializable]
public struct SerializableVector3
{
    public float x, y, z;

    public SerializableVector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static implicit operator Vector3(SerializableVector3 value)
    {
        return new Vector3(value.x, value.y, value.z);
    }
    public static implicit operator SerializableVector3(Vector3 v)
    {
        return new SerializableVector3(v.x, v.y, v.z);
    }
}

public static class GTVectorListExtension
{
    /// <summary>
    /// Keeps the first and last points, and keeps each middle point only if it lies farther than
    /// the limit from the last point kept. Example: with limit 1, points (0,0), (0.5,0), (2,0),
    /// (2.5,0) keep (2,0). The end point (2.5,0) is within 0.25 of it, so it replaces (2,0), giving
    /// (0,0), (2.5,0). An empty list throws on points[0].
    /// </summary>
    public static List<Vector3> Merge(this List<Vector3> points, float mergeDistanceSqr)
    {
        List<Vector3> mergedPoints = new List<Vector3>();

        Vector3 lastMergedPoint = points[0];
        mergedPoints.Add(lastMergedPoint);

        for (int i = 1; i < points.Count - 1; i++)
        {
            var point = points[i];
            if (lastMergedPoint.SqrDistance(point) > mergeDistanceSqr)
            {
                lastMergedPoint = point;
                mergedPoints.Add(point);
            }
        }

        if (mergedPoints.Count <= 1 || mergedPoints.Last().SqrDistance(points.Last()) > mergeDistanceSqr)
        {
            mergedPoints.Add(points.Last());
        }
        else
        {
            mergedPoints[mergedPoints.Count - 1] = points.Last();
        }

        return mergedPoints;
    }

    /// <summary>
    /// Same thinning as the Vector3 version, on 2D points.
    /// </summary>
    public static List<Vector2> Merge(this List<Vector2> points, float mergeDistanceSqr)
    {
        List<Vector2> mergedPoints = new List<Vector2>();

        Vector2 lastMergedPoint = points[0];
        mergedPoints.Add(lastMergedPoint);

        for (int i = 1; i < points.Count - 1; i++)
        {
            var point = points[i];
            if (lastMergedPoint.SqrDistance(point) > mergeDistanceSqr)
            {
                lastMergedPoint = point;
                mergedPoints.Add(point);
            }
        }

        if (mergedPoints.Count <= 1 || mergedPoints.Last().SqrDistance(points.Last()) > mergeDistanceSqr)
        {
            mergedPoints.Add(points.Last());
        }
        else
        {
            mergedPoints[mergedPoints.Count - 1] = points.Last();
        }

        return mergedPoints;
    }

    /// <summary>
    /// Each end point is shifted along the perpendicular of its one segment. Each middle point
    /// combines, using Center, the shifts taken from its incoming and outgoing segments. A
    /// zero-length segment normalizes to zero and adds no shift.
    /// </summary>
    public static List<Vector2> Offset(this List<Vector2> points, float offsetRight)
    {
        // With fewer than two points there is no direction, so it returns an unchanged copy.
        if (points.Count <= 1)
        {
            return new List<Vector2>(points);
        }

        List<Vector2> result = new List<Vector2>();

        result.Add(points[0] + (points[1] - points[0]).normalized.PerpendicularR() * offsetRight);

        for (int i = 1; i < points.Count - 1; i++)
        {
            var prev = points[i - 1];
            var current = points[i];
            var next = points[i + 1];

            var p1 = current + (current - prev).normalized.PerpendicularR() * offsetRight;
            var p2 = current + (next - current).normalized.PerpendicularR() * offsetRight;

            result.Add(p1.Center(p2));
        }

        result.Add(points[points.Count - 1] + (points[points.Count - 1] - points[points.Count - 2]).normalized.PerpendicularR() * offsetRight);

        return result;
    }

    public static void Extend(this List<Vector2> points, float extendBy)
    {
        if (points.Count <= 1)
        {
            return;
        }

        // Pushes each end outward along its end segment. Example: (0,0), (1,0) with extendBy 2
        // becomes (-2,0), (3,0).
        points[0] += (points[0] - points[1]).normalized * extendBy;
        points[points.Count - 1] += (points[points.Count - 1] - points[points.Count - 2]).normalized * extendBy;
    }
}
