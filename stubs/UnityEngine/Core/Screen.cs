// Stand-in for UnityEngine (Unity is not rebuilt here): Screen and Display as plain data (no window).
namespace UnityEngine
{
	public enum FullScreenMode
	{
		ExclusiveFullScreen = 0,
		FullScreenWindow = 1,
		MaximizedWindow = 2,
		Windowed = 3
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		static int screenWidth = 1920;
		static int screenHeight = 1080;

		public static int width => screenWidth;

		public static int height => screenHeight;

		public static bool fullScreen { get; set; } = true;

		public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static Resolution currentResolution => new Resolution { width = 1920, height = 1080, refreshRate = 60 };

		/// <summary>
		/// This stub returns a fixed list of three sizes, while Unity lists the modes the monitor
		/// supports.
		/// </summary>
		public static Resolution[] resolutions => new[]
		{
			new Resolution { width = 1280, height = 720, refreshRate = 60 },
			new Resolution { width = 1600, height = 900, refreshRate = 60 },
			new Resolution { width = 1920, height = 1080, refreshRate = 60 }
		};

		/// <summary>
		/// Width and height change at once here, while Unity applies the switch only after the
		/// current frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			screenWidth = width;
			screenHeight = height;
			fullScreen = fullscreen;
		}

		public static void SetResolution(int width, int height, FullScreenMode mode)
		{
			SetResolution(width, height, mode != FullScreenMode.Windowed);
			fullScreenMode = mode;
		}
	}

	public class Display
	{
		public static Display[] displays { get; } = { new Display() };

		public static Display main => displays[0];

		public bool active => true;

		public int renderingWidth => Screen.width;
		public int renderingHeight => Screen.height;
		public int systemWidth => Screen.currentResolution.width;
		public int systemHeight => Screen.currentResolution.height;
	}
}
