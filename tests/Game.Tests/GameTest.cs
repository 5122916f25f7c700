using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine stand-in is one world per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh world (no objects, time 0, no input), an empty save in a temporary
/// prefs folder, the plugin stand-ins cleared, and the game's static fields as they were after the
/// classes were first initialised (collections copied, so a test's additions don't carry over).
/// </summary>
public abstract class GameTest
{
	static readonly string PrefsDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
	static List<KeyValuePair<FieldInfo, object>> statics;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", PrefsDir);
		if (Directory.Exists(PrefsDir)) Directory.Delete(PrefsDir, true);
		Host.Reset();
		Host.OnLoadLevel = null;
		PluginStandIns.TestReset();
		RestoreStatics();
	}

	/// <summary>
	/// The start as the program runs it: the start scene, then each scene the game asks for built by
	/// the example's builders (unless a test hands in its own), stepped until the title and its menus are up.
	/// </summary>
	internal static TitleScreenMenu Boot(int frames = 40)
	{
		Host.OnLoadLevel ??= name => Scenes.Build(name);
		Host.SetJoystickNames("GameStick");   // the device's controller, connected
		Scenes.BuildStart();
		Host.Step(frames);
		return TitleScreenMenu.I();
	}

	/// <summary>A restart of the program: a fresh world and fresh statics, the save file kept.</summary>
	protected static void Restart()
	{
		Host.Reset();
		RestoreStatics();
	}

	static void RestoreStatics()
	{
		if (statics == null)
		{
			statics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type t in typeof(TheGame).Assembly.GetTypes())
			{
				if (t.ContainsGenericParameters) continue;
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) statics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
			}
		}
		foreach (KeyValuePair<FieldInfo, object> s in statics) s.Key.SetValue(null, Copy(s.Value));
	}

	static object Copy(object value)
	{
		if (value is Array a) return a.Clone();
		if (value is IList || value is IDictionary) return Activator.CreateInstance(value.GetType(), value);
		return value;
	}
}
