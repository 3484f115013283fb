// Stand-in for UnityEngine.Debug: writes to the console and passes each message to the Application log callbacks.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		[ThreadStatic] static bool inCallback;
		/// <summary>
		/// This is always false here, whereas Unity returns true in the Editor and in development
		/// builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Write(LogType.Log, message, ""); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, ""); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write(LogType.Error, message, ""); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? ""); }
		/// <summary>
		/// This does nothing here, whereas Unity pauses the Editor.
		/// </summary>
		public static void Break() { }

		static void Write(LogType type, object message, string stackTrace)
		{
			var text = message == null ? "Null" : message.ToString();
			if (type == LogType.Log) Console.WriteLine(text);
			else Console.Error.WriteLine(type + ": " + text + (type == LogType.Exception ? Environment.NewLine + stackTrace : ""));
			if (inCallback) return;
			inCallback = true;
			try { Application.Raise(text, stackTrace, type); } finally { inCallback = false; }
		}
	}
}
