// Stand-in for UnityEngine 2D colliders (Unity is not rebuilt here): shapes as data; no physics runs.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
	}
}
