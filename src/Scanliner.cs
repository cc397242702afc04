/*
 * Rasterizes a triangle with per-vertex colors by sorting its corners from highest to lowest y and
 * splitting it at the middle vertex into flat-edged trapezoids. Each trapezoid is walked row by
 * row downward. Edge x and color move linearly, and each row's color is lerped between the two
 * edges. Every visited pixel goes to the OnPixel callback with a weight that grows when
 * maxStepsPerAxis forces sparser sampling.
 */
using System;
using UnityEngine;

public class Scanliner
{
	public delegate void OnPixel(int x, int y, float precisionWeight, ColorCapsule color);

	/// <summary>
	/// Edges vTopL–vTopR and vBotL–vBotR are horizontal, with the top at the larger y; x and color
	/// move by their per-row slope as y decreases.
	/// </summary>
	private static void ScanColoredFlatTrapezoid(OnPixel onPixel, bool includeLastY, Vector2 vTopL, ColorCapsule cTopL, Vector2 vTopR, ColorCapsule cTopR, Vector2 vBotL, ColorCapsule cBotL, Vector2 vBotR, ColorCapsule cBotR, int maxStepsPerAxis = int.MaxValue)
	{
		float invYDiff = 1f / (vBotL.y - vTopL.y);
		float invSlopeLeft = (vBotL.x - vTopL.x) * invYDiff;
		float invSlopeRight = (vBotR.x - vTopR.x) * invYDiff;
		ColorCapsule colorSlopeLeft = (cBotL - cTopL) * invYDiff;
		ColorCapsule colorSlopeRight = (cBotR - cTopR) * invYDiff;
		float xLeft = vTopL.x;
		float xRight = vTopR.x;
		ColorCapsule colorLeft = cTopL;
		ColorCapsule colorRight = cTopR;
		int xCur;
		int xEnd;
		int yCur = (vTopL.y + 0.0001f).FloorInt();
		int yEnd = (vBotL.y + 0.0001f).FloorInt();
		// Shifts the edges from the vertex height down to the first integer row, e.g. a top at y
		// 5.3 scans from row 5 after a 0.3 shift.
		float correction = (vTopL.y - yCur).Abs();
		if (correction > 0f)
		{
			xLeft -= invSlopeLeft * correction;
			xRight -= invSlopeRight * correction;
			colorLeft -= colorSlopeLeft * correction;
			colorRight -= colorSlopeRight * correction;
		}
		// With the default limit this is 1. With maxStepsPerAxis 4 over 20 rows it is 5, and
		// yDelta times xDelta then counts the pixels each sample covers.
		float yStep = ((float)(yCur - yEnd) / maxStepsPerAxis).Max(1f);
		float yRunning = yCur;
		// This single budget is shared by rows and pixels, so the loops stop after 50000 steps in
		// total.
		int safetyCounter = 50000;
		while ((includeLastY ? (yCur >= yEnd) : (yCur > yEnd)) && safetyCounter-- > 0)
		{
			int yDelta = yCur - (yRunning - yStep).RoundInt();
			xCur = (xLeft - 0.0001f).CeilInt();
			xEnd = (xRight + 0.0001f).FloorInt();
			float xStep = ((float)(xEnd - xCur) / maxStepsPerAxis).Max(1f);
			float xRunning = xCur;
			while (xCur <= xEnd && safetyCounter-- > 0)
			{
				int xDelta = (xRunning + xStep).RoundInt() - xCur;
				int weight = yDelta * xDelta;
				// A zero-width span with xCur equal to xLeft yields 0/0, so the midpoint color is
				// used.
				float lerp = (xCur - xLeft) / (xRight - xLeft);
				if (float.IsNaN(lerp))
				{
					lerp = 0.5f;
				}
				onPixel(xCur, yCur, weight, lerp * colorRight + (1f - lerp) * colorLeft);
				xRunning += xStep;
				xCur = xRunning.RoundInt();
			}
			if (safetyCounter <= 1)
			{
				Debug.Log("ycur " + yCur.ToString() + " yrunning = " + yRunning.ToString() + " ystep = " + yStep.ToString());
				Debug.Log("xcur " + xCur.ToString() + " xrunning = " + xRunning.ToString() + " xstep = " + xStep.ToString() + " xend = " + xEnd.ToString() + " xstart = " + xLeft.CeilInt().ToString());
				Debug.Log("vTopL " + vTopL.ToString() + " vTopR" + vTopR.ToString());
				Debug.Log("vBotL " + vBotL.ToString() + " vTopR" + vBotR.ToString());
				Debug.Log("invSlopeLeft " + invSlopeLeft.ToString() + " invSlopeRight" + invSlopeRight.ToString());
				Debug.Log("correction " + correction.ToString());
				Debug.Log("invYDiff " + invYDiff.ToString());
			}
			xLeft -= invSlopeLeft * yDelta;
			xRight -= invSlopeRight * yDelta;
			colorLeft -= colorSlopeLeft * yDelta;
			colorRight -= colorSlopeRight * yDelta;
			yRunning -= yStep;
			yCur = yRunning.RoundInt();
		}
	}

	public static void ScanColoredTriangle(OnPixel onPixel, Vector2 v1, ColorCapsule col1, Vector2 v2, ColorCapsule col2, Vector2 v3, ColorCapsule col3, int maxStepsPerAxis = int.MaxValue)
	{
		GTCodeUtils.Sort(ref v1, ref col1, ref v2, ref col2, ref v3, ref col3, SortVector2DescendingY);
		// When v2 and v3 share the bottom row, v1 is passed as both top corners so the top edge
		// collapses to a point; the next case mirrors this with v3 as both bottom corners.
		if (v2.y == v3.y)
		{
			ScanColoredFlatTrapezoid(onPixel, true, v1, col1, v1, col1, v2, col2, v3, col3, maxStepsPerAxis);
			return;
		}
		if (v1.y == v2.y)
		{
			ScanColoredFlatTrapezoid(onPixel, true, v1, col1, v2, col2, v3, col3, v3, col3, maxStepsPerAxis);
			return;
		}
		// Example: v1=(0,10), v2=(4,6), v3=(2,0) give a ratio of 0.4 and v4=(0.8,6) on edge v1–v3;
		// v2 lies right of v4, so the last branch runs.
		float splitRatio = (v2.y - v1.y) / (v3.y - v1.y);
		Vector2 v4 = new Vector2(v1.x + (v3.x - v1.x) * splitRatio, v2.y);
		ColorCapsule splitColor = col1 + (col3 - col1) * splitRatio;
		if (v2.x < v4.x)
		{
			// The upper part skips its last row, so the shared row at v2.y is emitted once, by the
			// lower part.
			ScanColoredFlatTrapezoid(onPixel, false, v1, col1, v1, col1, v2, col2, v4, splitColor, maxStepsPerAxis);
			ScanColoredFlatTrapezoid(onPixel, true, v2, col2, v4, splitColor, v3, col3, v3, col3, maxStepsPerAxis);
			return;
		}
		ScanColoredFlatTrapezoid(onPixel, false, v1, col1, v1, col1, v4, splitColor, v2, col2, maxStepsPerAxis);
		ScanColoredFlatTrapezoid(onPixel, true, v4, splitColor, v2, col2, v3, col3, v3, col3, maxStepsPerAxis);
	}

	/// <summary>
	/// A negative result puts v1 first: higher y comes first, then lower x, so on a flat edge the
	/// left vertex comes before the right one.
	/// </summary>
	private static int SortVector2DescendingY(Vector2 v1, Vector2 v2)
	{
		if (v1.y < v2.y)
		{
			return 1;
		}
		if (v1.y > v2.y)
		{
			return -1;
		}
		if (v1.x < v2.x)
		{
			return -1;
		}
		if (v1.x > v2.x)
		{
			return 1;
		}
		return 0;
	}
}
