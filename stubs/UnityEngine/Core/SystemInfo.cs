// Stand-in for UnityEngine (Unity is not rebuilt here): SystemInfo, plain values of this machine
// (no graphics device).
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum DeviceType
	{
		Unknown = 0,
		Handheld = 1,
		Console = 2,
		Desktop = 3
	}

	public enum OperatingSystemFamily
	{
		Other = 0,
		MacOSX = 1,
		Windows = 2,
		Linux = 3
	}

	public enum BatteryStatus
	{
		Unknown = 0,
		Charging = 1,
		Discharging = 2,
		NotCharging = 3,
		Full = 4
	}

	public enum NPOTSupport
	{
		None = 0,
		Restricted = 1,
		Full = 2
	}

	[Flags]
	public enum CopyTextureSupport
	{
		None = 0,
		Basic = 1
	}

	public static class SystemInfo
	{
		public const string unsupportedIdentifier = "n/a";

		public static DeviceType deviceType => DeviceType.Desktop;
		public static string deviceModel => "Stand-in PC";
		public static string deviceName => Environment.MachineName;

		// Stable for this machine and user, as Unity's is.
		public static string deviceUniqueIdentifier
		{
			get
			{
				using (var sha = SHA1.Create())
				{
					var bytes = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
					return BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
				}
			}
		}

		/// <summary>
		/// The text is .NET's own OS description, so its wording differs from the operating system
		/// string that Unity builds.
		/// </summary>
		public static string operatingSystem => RuntimeInformation.OSDescription;

		public static OperatingSystemFamily operatingSystemFamily
		{
			get
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return OperatingSystemFamily.Windows;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return OperatingSystemFamily.MacOSX;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux)) return OperatingSystemFamily.Linux;
				return OperatingSystemFamily.Other;
			}
		}

		/// <summary>
		/// This is the name of the process architecture, such as X64, where Unity gives the
		/// processor's model name.
		/// </summary>
		public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
		/// <summary>
		/// This is fixed at 0, where Unity reports the processor's frequency in MHz.
		/// </summary>
		public static int processorFrequency => 0;
		public static int processorCount => Environment.ProcessorCount;
		/// <summary>
		/// Unity reports the machine's physical memory in MB. This value comes from the .NET
		/// garbage collector's total available memory instead, which a container or a GC heap limit
		/// can set below the physical memory.
		/// </summary>
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
		public static float batteryLevel => -1f;
		public static BatteryStatus batteryStatus => BatteryStatus.Unknown;

		public static bool supportsAccelerometer => false;
		public static bool supportsGyroscope => false;
		public static bool supportsLocationService => false;
		public static bool supportsVibration => false;
		public static bool supportsAudio => false;

		public static string graphicsDeviceName => "Null Device";
		public static string graphicsDeviceVendor => unsupportedIdentifier;
		public static int graphicsDeviceID => 0;
		public static int graphicsDeviceVendorID => 0;
		public static string graphicsDeviceVersion => "NULL 1.0";
		public static UnityEngine.Rendering.GraphicsDeviceType graphicsDeviceType => UnityEngine.Rendering.GraphicsDeviceType.Null;
		public static int graphicsMemorySize => 0;
		public static bool graphicsMultiThreaded => false;
		public static int graphicsShaderLevel => 0;
		public static bool graphicsUVStartsAtTop => false;
		public static bool usesReversedZBuffer => false;
		public static int maxTextureSize => 16384;
		public static int maxCubemapSize => 16384;
		public static NPOTSupport npotSupport => NPOTSupport.Full;
		public static CopyTextureSupport copyTextureSupport => CopyTextureSupport.None;
		public static int supportedRenderTargetCount => 0;
		public static bool supportsShadows => false;
		public static bool supportsRawShadowDepthSampling => false;
		public static bool supportsMotionVectors => false;
		public static bool supportsRenderToCubemap => false;
		public static bool supportsImageEffects => false;
		public static bool supports3DTextures => false;
		public static bool supports2DArrayTextures => false;
		public static bool supports3DRenderTextures => false;
		public static bool supportsCubemapArrayTextures => false;
		public static bool supportsComputeShaders => false;
		public static bool supportsInstancing => false;
		public static bool supportsHardwareQuadTopology => false;
		public static bool supports32bitsIndexBuffer => false;
		public static bool supportsSparseTextures => false;
		public static int supportsMultisampledTextures => 0;
		public static bool supportsMultisampleAutoResolve => false;
		public static int supportsTextureWrapMirrorOnce => 0;
		public static bool supportsAsyncCompute => false;
		public static bool supportsAsyncGPUReadback => false;
		public static bool supportsMipStreaming => false;
	}
}

namespace UnityEngine.Rendering
{
	public enum GraphicsDeviceType
	{
		Null = 4
	}
}
