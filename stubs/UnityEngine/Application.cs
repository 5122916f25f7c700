// Stand-in for the Unity engine's Application (not the real engine): level loads go through Host
// (the host builds what a scene would hold in Host.OnLoadLevel); URLs are recorded, not opened.
namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isLoadingLevel { get { return Host.IsLoadingLevel; } }
		public static int targetFrameRate { get; set; } = -1;

		/// The stand-in vouches for no build: the integrity check is there and never passes.
		public static bool genuineCheckAvailable { get { return true; } }
		public static bool genuine { get { return false; } }

		public static void LoadLevel(string name) { Host.RequestLoad(name, false); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Host.RequestLoad(levelName, false); }
		public static void LoadLevelAdditive(string name) { Host.RequestLoad(name, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Host.RequestLoad(levelName, true); }

		public static void OpenURL(string url) { Host.OpenedURLs.Add(url); }

		public static void Quit() { Host.Quit(); }
	}
}
