// Stand-in for UnityEngine (Unity is not rebuilt here): Application. persistentDataPath is set by the host
// (or the STANDIN_PERSISTENT_DATA_PATH environment variable); streamingAssetsPath is the StreamingAssets
// folder beside the program.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static string persistentPath;

		public static event LogCallback logMessageReceived;

		internal static bool HasLogListeners => logMessageReceived != null;

		internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}

		// Unity is playing from the moment the scene starts (Awake included) until the program ends.
		public static bool isPlaying => true;

		public static bool isEditor => false;

		public static RuntimePlatform platform
		{
			get
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		public static string persistentDataPath
		{
			get
			{
				if (persistentPath == null)
				{
					persistentPath = Environment.GetEnvironmentVariable("STANDIN_PERSISTENT_DATA_PATH");
					if (string.IsNullOrEmpty(persistentPath))
						persistentPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", companyName, productName);
				}
				Directory.CreateDirectory(persistentPath);
				return persistentPath;
			}
			set { persistentPath = value; }
		}

		/// <summary>
		/// Empty in this stub; Unity gives the path of the player log file.
		/// </summary>
		public static string consoleLogPath => "";

		public static string version { get; set; } = "1.0";

		public static string productName { get; set; } = "Game";

		public static string companyName { get; set; } = "DefaultCompany";

		public static int targetFrameRate { get; set; } = -1;

		public static bool runInBackground { get; set; }

		public static void Quit()
		{
			StandInEngine.Quit();
		}

		/// <summary>
		/// The exit code is ignored here; Unity ends the process with it.
		/// </summary>
		public static void Quit(int exitCode)
		{
			StandInEngine.Quit();
		}

		/// <summary>
		/// This stub only logs the URL; Unity opens it in the system's browser or handler.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}
	}
}
