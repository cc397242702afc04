// Stand-in for UnityEngine.Camera (Unity is not rebuilt here): renders nothing; its point conversions are a plain
// orthographic mapping around the camera's position (orthographicSize is half the view height in world units).
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public const string MainCameraTag = "MainCamera";

		// The first enabled camera on an active object tagged MainCamera, as in Unity.
		public static Camera main
		{
			get
			{
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.isActiveAndEnabled && camera.CompareTag(MainCameraTag)) return camera;
				}
				return null;
			}
		}

		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public RenderTexture targetTexture { get; set; }

		public int pixelWidth
		{
			get { return targetTexture != null ? targetTexture.width : Screen.width; }
		}

		public int pixelHeight
		{
			get { return targetTexture != null ? targetTexture.height : Screen.height; }
		}

		public float aspect
		{
			get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; }
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 viewport = WorldToViewportPoint(position);
			return new Vector3(viewport.x * pixelWidth, viewport.y * pixelHeight, viewport.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float width = pixelWidth;
			float height = pixelHeight;
			return ViewportToWorldPoint(new Vector3(width == 0 ? 0 : position.x / width, height == 0 ? 0 : position.y / height, position.z));
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			float halfHeight = orthographicSize;
			float halfWidth = orthographicSize * aspect;
			return new Vector3(
				halfWidth == 0 ? 0.5f : (position.x - eye.x) / (2f * halfWidth) + 0.5f,
				halfHeight == 0 ? 0.5f : (position.y - eye.y) / (2f * halfHeight) + 0.5f,
				position.z - eye.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			float halfHeight = orthographicSize;
			float halfWidth = orthographicSize * aspect;
			return new Vector3(
				eye.x + (position.x - 0.5f) * 2f * halfWidth,
				eye.y + (position.y - 0.5f) * 2f * halfHeight,
				eye.z + position.z);
		}

		// A ray from the near plane straight ahead (+z), as an orthographic camera casts.
		public Ray ScreenPointToRay(Vector3 pos)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
			return new Ray(origin, Vector3.forward);
		}
	}
}
