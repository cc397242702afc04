// Stand-in for UnityEngine.Camera (Unity is not rebuilt here): renders nothing; its point conversions are a plain
// orthographic mapping around the camera's position, looking along +z (orthographicSize is half the view height
// in world units; the view is the target texture's size, or the screen's).
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		// The first enabled camera on an active object tagged MainCamera, as in Unity.
		public static Camera main
		{
			get
			{
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera")) return camera;
				}
				return null;
			}
		}

		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public RenderTexture targetTexture { get; set; }

		private float ViewWidth
		{
			get { return targetTexture != null ? targetTexture.width : Screen.width; }
		}

		private float ViewHeight
		{
			get { return targetTexture != null ? targetTexture.height : Screen.height; }
		}

		// Half the view's width and height in world units.
		private Vector2 HalfExtents
		{
			get
			{
				float aspect = ViewHeight == 0 ? 1f : ViewWidth / ViewHeight;
				return new Vector2(orthographicSize * aspect, orthographicSize);
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			Vector2 half = HalfExtents;
			float x = half.x == 0 ? 0.5f : (position.x - eye.x) / (2f * half.x) + 0.5f;
			float y = half.y == 0 ? 0.5f : (position.y - eye.y) / (2f * half.y) + 0.5f;
			return new Vector3(x * ViewWidth, y * ViewHeight, position.z - eye.z);
		}

		// z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			Vector2 half = HalfExtents;
			float x = ViewWidth == 0 ? 0.5f : position.x / ViewWidth;
			float y = ViewHeight == 0 ? 0.5f : position.y / ViewHeight;
			return new Vector3(eye.x + (x - 0.5f) * 2f * half.x, eye.y + (y - 0.5f) * 2f * half.y, eye.z + position.z);
		}

		// A ray from the near plane straight ahead, as an orthographic camera casts.
		public Ray ScreenPointToRay(Vector3 pos)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
			return new Ray(origin, Vector3.forward);
		}
	}
}
