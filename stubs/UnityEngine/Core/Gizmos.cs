// Stand-in for UnityEngine (Unity is not rebuilt here): Gizmos and Graphics draw nothing (there is no renderer);
// ScreenCapture answers with the blank screen.
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}
	}

	public static class ScreenCapture
	{
		// No frame is rendered: the file gets the blank screen, as a JPEG (the served encoder writes no PNG),
		// whatever the file's extension.
		public static void CaptureScreenshot(string filename)
		{
			System.IO.File.WriteAllBytes(filename, CaptureScreenshotAsTexture().EncodeToJPG());
		}

		// A blank texture the size of the screen.
		public static Texture2D CaptureScreenshotAsTexture()
		{
			return new Texture2D(Screen.width, Screen.height);
		}
	}
}
