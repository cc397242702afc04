// Stand-in for UnityEngine (Unity is not rebuilt here): Rect, a 2D rectangle given by position and size.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Rect : IEquatable<Rect>
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public Vector2 position { get { return new Vector2(x, y); } set { x = value.x; y = value.y; } }
		public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }

		// Setting a side moves that side only; the opposite side stays.
		public float xMin { get { return Mathf.Min(x, x + width); } set { float old = xMax; x = value; width = old - x; } }
		/// <summary>
		/// These getters return the smaller and the larger edge of each pair, unlike Unity, whose
		/// xMin is x and whose xMax is x plus width even when width is negative; so with a negative
		/// size, Contains here accepts points that Unity rejects.
		/// </summary>
		public float yMin { get { return Mathf.Min(y, y + height); } set { float old = yMax; y = value; height = old - y; } }
		public float xMax { get { return Mathf.Max(x, x + width); } set { width = value - x; } }
		public float yMax { get { return Mathf.Max(y, y + height); } set { height = value - y; } }

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public static bool operator ==(Rect lhs, Rect rhs) { return lhs.x == rhs.x && lhs.y == rhs.y && lhs.width == rhs.width && lhs.height == rhs.height; }
		public static bool operator !=(Rect lhs, Rect rhs) { return !(lhs == rhs); }

		public override bool Equals(object other) { return other is Rect r && Equals(r); }
		public bool Equals(Rect other) { return this == other; }
		public override int GetHashCode() { return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }

		public override string ToString()
		{
			NumberFormatInfo n = CultureInfo.InvariantCulture.NumberFormat;
			return "(x:" + x.ToString("F2", n) + ", y:" + y.ToString("F2", n) + ", width:" + width.ToString("F2", n) + ", height:" + height.ToString("F2", n) + ")";
		}
	}
}
