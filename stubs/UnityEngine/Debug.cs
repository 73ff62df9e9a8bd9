// Stand-in for the Unity engine's Debug: log lines go to the console (warnings and errors prefixed) and to EngineHost.LogReceived.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always true here; Unity gives false in release player builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		static void Write(string type, string message)
		{
			if (EngineHost.LogToConsole)
				Console.WriteLine(type == "Log" ? message : type + ": " + message);
			Action<string, string> received = EngineHost.LogReceived;
			if (received != null)
				received(type, message);
		}

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Write("Log", Text(message)); }
		/// <summary>
		/// The context is ignored here; Unity highlights that object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Write("Log", Text(message)); }
		public static void LogWarning(object message) { Write("Warning", Text(message)); }
		public static void LogWarning(object message, Object context) { Write("Warning", Text(message)); }
		public static void LogError(object message) { Write("Error", Text(message)); }
		public static void LogError(object message, Object context) { Write("Error", Text(message)); }
		public static void LogException(Exception exception) { Write("Exception", exception.ToString()); }
		public static void LogException(Exception exception, Object context) { Write("Exception", exception.ToString()); }

		public static void Assert(bool condition)
		{
			if (!condition)
				Write("Assert", "Assertion failed");
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition)
				Write("Assert", Text(message));
		}

		/// <summary>
		/// Logs a warning, where Unity pauses the editor.
		/// </summary>
		public static void Break() { Write("Warning", "Debug.Break"); }

		// Lines and rays are drawn in the editor's scene view only: nothing to draw here.
		public static void DrawLine(Vector3 start, Vector3 end) {}
		public static void DrawLine(Vector3 start, Vector3 end, Color color) {}
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) {}
		public static void DrawRay(Vector3 start, Vector3 dir) {}
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) {}
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) {}
	}
}
