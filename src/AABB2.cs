/*
 * Axis-aligned 2D box stored as min and max corners. It can be built from two points, three points
 * or any number of points, and it can test whether a point lies inside it.
 */
using System.Linq;
using UnityEngine;

public struct AABB2
{
	public static AABB2 From2Points(Vector2 p1, Vector2 p2)
	{
		return new AABB2(GTVectorExtension.Min(p1, p2), GTVectorExtension.Max(p1, p2));
	}

	public static AABB2 From3Points(Vector2 p1, Vector2 p2, Vector2 p3)
	{
		return new AABB2(GTVectorExtension.Min(p1, p2, p3), GTVectorExtension.Max(p1, p2, p3));
	}

	public static AABB2 FromManyPoints(params Vector2[] points)
	{
		// Starting from the opposite extremes lets the first point set both corners. With no
		// points, min stays at float.MaxValue and max at float.MinValue, so the box is inverted.
		var min_x = float.MaxValue;
		var min_y = float.MaxValue;
		var max_x = float.MinValue;
		var max_y = float.MinValue;

		for(int i = 0; i < points.Length; i++)
		{
			min_x = Mathf.Min(min_x, points[i].x);
			min_y = Mathf.Min(min_y, points[i].y);
			max_x = Mathf.Max(max_x, points[i].x);
			max_y = Mathf.Max(max_y, points[i].y);
		}

		return new AABB2(new Vector2(min_x, min_y), new Vector2(max_x, max_y));
	}
	
	public Vector2 min;
	public Vector2 max;

	public AABB2(Vector2 min, Vector2 max)
	{
		this.min = min;
		this.max = max;
	}

	public bool IsInside(Vector2 point)
	{
		return
			point.x.IsBetween(min.x, max.x) &&
			point.y.IsBetween(min.y, max.y);
	}
}
