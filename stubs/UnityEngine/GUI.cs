// Stand-in for the Unity engine's immediate-mode GUI and GUIText (not the real engine): nothing is drawn;
// a button reports a press only when the host asked for one (Host.PressGuiButton).
namespace UnityEngine
{
	public static class GUI
	{
		/// Text of the button the host pressed; the next GUI.Button with that text returns true once.
		internal static string PendingPress;

		public static bool Button(Rect position, string text)
		{
			if (PendingPress == null || PendingPress != text) return false;
			PendingPress = null;
			return true;
		}

		public static void Box(Rect position, string text) { }
		public static void Label(Rect position, string text) { }
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}
}
