// Stand-in for UnityEngine (Unity is not rebuilt here): Physics2D without physics: rays hit nothing.
namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }
		public Transform transform => null;

		public static implicit operator bool(RaycastHit2D hit) => hit.transform != null;
	}

	public static class Physics2D
	{
		public static RaycastHit2D GetRayIntersection(Ray ray) => default(RaycastHit2D);

		public static RaycastHit2D GetRayIntersection(Ray ray, float distance) => default(RaycastHit2D);
	}
}
