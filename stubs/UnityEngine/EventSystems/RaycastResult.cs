// Stand-in for UnityEngine.EventSystems.RaycastResult (Unity is not rebuilt here): a plain hit record.
namespace UnityEngine.EventSystems
{
	public struct RaycastResult
	{
		public GameObject gameObject;
	}
}
