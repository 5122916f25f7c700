// The start: plays the Unity player's part for the game's first scenes. It boots the engine stand-in
// (PlayerPrefs from GAME_PREFS_DIR), loads the start scene (ReloadMainScreen), builds each scene the
// game asks for (see Scenes.cs), steps frames, quits through Application.Quit and prints what the
// game did.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

static class Program
{
	static int Main()
	{
		string dir = Environment.GetEnvironmentVariable("GAME_PREFS_DIR");
		if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "runner-game");
		string save = Path.Combine(dir, "prefs.json");
		Host.Reset();
		int earnedBefore = PlayerPrefs.GetInt("TotalMoneyEarned");
		Console.WriteLine("Save: " + save + (PlayerPrefs.HasKey("TotalMoneyEarned") ? " (found, " + earnedBefore + " earned so far)" : " (new)"));
		Host.OnLoadLevel = name => Scenes.Build(name);
		Host.SetJoystickNames("GameStick");   // the device's controller, connected

		Scenes.BuildStart();
		Host.Step(90);   // 3 seconds: title, menus, menu intro

		PlayerProfile profile = PlayerProfile.I();
		Console.WriteLine("Items loaded: " + ItemBaseManager.AllItems.ItemList.Count);
		Console.WriteLine("Screen sleep: " + (Screen.sleepTimeout == SleepTimeout.NeverSleep ? "never" : Screen.sleepTimeout.ToString()));
		Console.WriteLine("Start money granted this run: " + (profile.GetMoneyEarned() - earnedBefore));
		Console.WriteLine("Money: " + profile.GetTotalMoneyRemaining());
		Console.WriteLine("Worlds loaded: " + string.Join(", ", WorldManager.Worlds.Select(w => w.WorldName + " (" + w.Levels.Count + " levels)")));
		Console.WriteLine("Unlocked worlds: " + string.Join(", ", profile.GetUnlockedPlanets()));
		foreach (string world in WorldManager.WorldOrder)
		{
			bool[] levels = profile.GetLevelStatusForWorld(world);
			int[] open = Enumerable.Range(1, levels.Length).Where(l => levels[l - 1]).ToArray();
			Console.WriteLine("  " + world + " levels unlocked: " + (open.Length == 0 ? "none" : string.Join(" ", open)));
		}
		Console.WriteLine("Challenges built: " + MiniMissionManager.RegisteredMiniMissions.Count + " for "
			+ MiniMissionManager.MissionDatabase.Sum(w => w.Value.Count) + " levels");
		Console.WriteLine("Character: " + profile.GetPlayerCharacterType() + ", looks " + profile.GetCharacterCustomisable(profile.GetPlayerCharacterType(), ItemBase.eCustomisable.eC_BODY)
			+ ", label \"" + GameObject.Find("MenuChar").GetComponent<UILabel>().text + "\", version label \"" + GameObject.Find("MenuVersion").GetComponent<UILabel>().text + "\"");
		Console.WriteLine("Scenes asked for: " + string.Join(", ", Host.LevelsRequested));

		Application.Quit();
		Console.WriteLine("Quit: prefs saved to " + save);
		Console.WriteLine("Errors logged: " + Host.Errors.Count);
		foreach (string e in Host.Errors) Console.WriteLine("  " + e);
		return Host.Errors.Count == 0 ? 0 : 1;
	}
}
