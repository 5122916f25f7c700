// Stand-in for the Unity engine's Debug (not the real engine): lines go to Host.Log (errors also to Host.Errors).
namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Host.AddLog(message == null ? "Null" : message.ToString(), false); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Host.AddLog("Warning: " + message, false); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Host.AddLog("Error: " + message, true); }

		/// Pauses the editor in Unity; there is no editor here.
		public static void Break() { }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
