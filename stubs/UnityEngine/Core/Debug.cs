// Stand-in for UnityEngine (Unity is not rebuilt here): Debug, logging to the console (warnings and errors
// marked) and raising Application.logMessageReceived.
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		static readonly object consoleLock = new object();

		/// <summary>
		/// Always true here, unlike Unity, where it is false in a release (non-development) player
		/// build.
		/// </summary>
		public static bool isDebugBuild => true;

		public static void Log(object message) => Write(LogType.Log, message, null);
		/// <summary>
		/// The context object is ignored in this stub, while Unity uses it to point at that object
		/// from the Console.
		/// </summary>
		public static void Log(object message, Object context) => Write(LogType.Log, message, null);
		public static void LogWarning(object message) => Write(LogType.Warning, message, null);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message, null);
		public static void LogError(object message) => Write(LogType.Error, message, null);
		public static void LogError(object message, Object context) => Write(LogType.Error, message, null);

		public static void LogException(Exception exception) => LogException(exception, null);

		public static void LogException(Exception exception, Object context)
		{
			if (exception == null) return;
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}

		public static void Assert(bool condition)
		{
			if (!condition) Write(LogType.Assert, "Assertion failed", null);
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition) Write(LogType.Assert, message, null);
		}

		public static void Break()
		{
			// There is no editor to pause.
		}

		static void Write(LogType type, object message, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			string mark = type == LogType.Log ? "" : type == LogType.Warning ? "[Warning] " : "[" + type + "] ";
			lock (consoleLock)
			{
				if (type == LogType.Log || type == LogType.Warning) Console.Out.WriteLine(mark + text);
				else Console.Error.WriteLine(mark + text + (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace) ? Environment.NewLine + stackTrace : ""));
			}
			if (Application.HasLogListeners)
			{
				if (stackTrace == null) stackTrace = new StackTrace(2, true).ToString();
				Application.RaiseLogMessage(text, stackTrace, type);
			}
		}
	}
}
