// Stand-in for the Unity engine's SystemInfo (not the real engine): describes the stand-in itself, no real device.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceModel { get { return "Engine stand-in"; } }
		public static string graphicsDeviceName { get { return "None"; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
	}
}
