// Stand-in for the Unity engine's Input (not the real engine): state the host sets through Host.Set*.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Return = 13, Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum DeviceOrientation { Unknown, PortraitUpsideDown }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public sealed class Compass
	{
		public bool enabled { get; set; }
		public float magneticHeading { get; internal set; }
	}

	public sealed class Gyroscope
	{
		public bool enabled { get; set; }
	}

	public static class Input
	{
		// Host-set state; the *Down/*Up queries compare the state at this frame's start with the previous frame's.
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), frameKeys = new HashSet<KeyCode>(), prevKeys = new HashSet<KeyCode>();
		internal static readonly HashSet<string> buttons = new HashSet<string>(), frameButtons = new HashSet<string>(), prevButtons = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static bool mouse0, frameMouse0, prevMouse0;
		internal static Touch[] touchList = new Touch[0];
		internal static string[] joysticks = new string[0];

		public static Vector3 mousePosition { get; internal set; }
		public static Vector3 acceleration { get; internal set; }
		public static DeviceOrientation deviceOrientation { get; internal set; }
		public static Compass compass { get; private set; } = new Compass();
		public static Gyroscope gyro { get; private set; } = new Gyroscope();

		static readonly Dictionary<string, KeyCode> keyNames = new Dictionary<string, KeyCode>
		{
			{ "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow },
			{ "return", KeyCode.Return }, { "escape", KeyCode.Escape },
		};

		/// <summary>
		/// Only these six names are known; any other name gives false here, where Unity throws an
		/// ArgumentException for an unknown key name.
		/// </summary>
		public static bool GetKey(string name) { return keyNames.TryGetValue(name, out KeyCode k) && keys.Contains(k); }
		public static bool GetKeyDown(KeyCode key) { return frameKeys.Contains(key) && !prevKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !frameKeys.Contains(key) && prevKeys.Contains(key); }

		/// <summary>
		/// A button the host never set reads as not held; Unity throws an ArgumentException for a
		/// button name not set up in its input settings.
		/// </summary>
		public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return frameButtons.Contains(buttonName) && !prevButtons.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return !frameButtons.Contains(buttonName) && prevButtons.Contains(buttonName); }

		/// <summary>
		/// An axis the host never set reads 0 here; Unity throws an ArgumentException for an axis
		/// not set up in its input settings.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }

		/// <summary>
		/// Only the left button is tracked, so buttons 1 and 2 always read false here, unlike
		/// Unity, which reports them.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouse0; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && frameMouse0 && !prevMouse0; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !frameMouse0 && prevMouse0; }

		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static Touch GetTouch(int index) { return touchList[index]; }

		public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }

		/// Called by Host.Step as a frame starts: this frame's state becomes the previous one, the host's the current one.
		internal static void StartFrame()
		{
			prevKeys.Clear(); prevKeys.UnionWith(frameKeys); frameKeys.Clear(); frameKeys.UnionWith(keys);
			prevButtons.Clear(); prevButtons.UnionWith(frameButtons); frameButtons.Clear(); frameButtons.UnionWith(buttons);
			prevMouse0 = frameMouse0; frameMouse0 = mouse0;
		}

		internal static void Reset()
		{
			keys.Clear(); frameKeys.Clear(); prevKeys.Clear(); buttons.Clear(); frameButtons.Clear(); prevButtons.Clear(); axes.Clear();
			mouse0 = frameMouse0 = prevMouse0 = false;
			touchList = new Touch[0];
			joysticks = new string[0];
			mousePosition = acceleration = Vector3.zero;
			deviceOrientation = DeviceOrientation.Unknown;
			compass = new Compass();
			gyro = new Gyroscope();
		}
	}
}
