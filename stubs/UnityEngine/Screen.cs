// Stand-in for the Unity engine's Screen (not the real engine): a fixed portrait phone screen.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 640;
		public static int height => 1136;
		/// SleepTimeout value the game asked for.
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		internal const int SystemSetting = -2;
	}
}
