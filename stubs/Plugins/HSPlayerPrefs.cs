// Stand-in for the HSPlayerPrefs plugin (not the real plugin): hands loading and saving on to UnityEngine.PlayerPrefs.
using UnityEngine;

public static class HSPlayerPrefs
{
	/// <summary>Loads the prefs from their file unless already loaded; values set since are kept.</summary>
	public static void Load()
	{
		PlayerPrefs.Load();
	}

	/// <summary>Writes the prefs to their file.</summary>
	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
