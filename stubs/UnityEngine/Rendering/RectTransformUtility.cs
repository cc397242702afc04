// Stand-in for UnityEngine.RectTransformUtility (Unity is not rebuilt here): plain maths. Without a camera (an
// overlay canvas) a screen point is the same point in world space; with one, the camera's mapping is used.
namespace UnityEngine
{
	public sealed class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
			Vector3 screen = cam.WorldToScreenPoint(worldPoint);
			return new Vector2(screen.x, screen.y);
		}

		// The screen point is taken onto the rect's plane (its world z) and given in the rect's local space.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			if (rect == null) return false;
			float planeZ = rect.position.z;
			Vector3 world;
			if (cam == null)
			{
				world = new Vector3(screenPoint.x, screenPoint.y, planeZ);
			}
			else
			{
				world = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, planeZ - cam.transform.position.z));
			}
			Vector3 local = rect.InverseTransformPoint(world);
			localPoint = new Vector2(local.x, local.y);
			return true;
		}
	}
}
