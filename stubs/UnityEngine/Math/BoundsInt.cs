// Stand-in for UnityEngine (Unity is not rebuilt here): BoundsInt, an integer box (min inclusive, max exclusive).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct BoundsInt : IEquatable<BoundsInt>
	{
		public Vector3Int position;
		public Vector3Int size;

		public BoundsInt(Vector3Int position, Vector3Int size) { this.position = position; this.size = size; }

		/// <summary>
		/// With a negative size component, min stays at position and max falls below it in this
		/// stub. Unity's min and max take the smaller and larger of position and position plus size
		/// on each axis.
		/// </summary>
		public Vector3Int min { get { return position; } }
		public Vector3Int max { get { return position + size; } }

		public bool Contains(Vector3Int position)
		{
			Vector3Int lo = min;
			Vector3Int hi = max;
			return position.x >= lo.x && position.y >= lo.y && position.z >= lo.z
				&& position.x < hi.x && position.y < hi.y && position.z < hi.z;
		}

		public static bool operator ==(BoundsInt lhs, BoundsInt rhs) { return lhs.position == rhs.position && lhs.size == rhs.size; }
		public static bool operator !=(BoundsInt lhs, BoundsInt rhs) { return !(lhs == rhs); }

		public override bool Equals(object other) { return other is BoundsInt b && Equals(b); }
		public bool Equals(BoundsInt other) { return this == other; }
		public override int GetHashCode() { return position.GetHashCode() ^ (size.GetHashCode() << 2); }
		public override string ToString() { return "Position: " + position + ", Size: " + size; }
	}
}
