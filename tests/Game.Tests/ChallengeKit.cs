using UnityEngine;

namespace GameTests;

/// <summary>
/// The challenge tests' helpers: the level's GUI on the start's title as the HUD that shows the
/// challenges, levels armed and runs started as the level does, aliens to hand to the game's catch
/// events, tiles and the player's collider as trigger callbacks receive them.
/// </summary>
public static class ChallengeKit
{
	/// <summary>World data loaded, challenges built (title screen) and the level picked, and its challenges armed, as the level screen leaves it.</summary>
	public static void Level(string world, int level)
	{
		WorldManager.LoadWorlds("Data/Worlds");
		WorldManager.SetCurrentWorld(world);
		WorldManager.LoadLevel(level);
		TheGame.I().Reset();
		MiniMissionManager.Init();
		MiniMissionManager.ActivateValidMiniMissions();
	}

	/// <summary>
	/// The start's title (sound, music, voice, speech bubble) and the level's GUI (Scenes.BuildLevelGUI),
	/// which shows the challenges; the game behaviour, which raises the frame events in play. The
	/// picked level's challenges are armed again after the title has built them anew.
	/// </summary>
	public static GUIScript Hud()
	{
		string world = WorldManager.CurrentWorld.WorldName;
		int level_number = WorldManager.CurrentLevel.LevelNumber;
		GameTest.Boot(3);
		Level(world, level_number);
		GameObject level = Scenes.Obj("TheLevel", null, false);
		GUIScript gui = Scenes.BuildLevelGUI(level);
		level.SetActive(true);
		TheGameBehaviour.I();
		Host.Step();
		return gui;
	}

	/// <summary>Starts the run as LevelManager does.</summary>
	public static void StartRun()
	{
		MiniMissionManager.CallLevelStart();
		TheGame.GameState = TheGame.eGameState.STATE_PLAY;
		MiniMissionManager.EventPlayerStart();
	}

	/// <summary>An alien as the spawner names them (e.g. "Spider_Yellow"); inactive, so it only serves as the caught object.</summary>
	public static AlienObject Alien(string name, bool friendly = false)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		var a = go.AddComponent<AlienObject>();
		a.IsFriendly = friendly;
		return a;
	}

	public static void Catch(params AlienObject[] aliens)
	{
		foreach (var a in aliens) MiniMissionManager.EventEnemyCaught(a, Time.time);
	}

	/// <summary>n catches of spawned aliens of a prefab name.</summary>
	public static void Catch(int n, string name, bool friendly = false)
	{
		for (int i = 0; i < n; i++) Catch(Alien(name + "(Clone)", friendly));
	}

	/// <summary>Ends the running level's challenges and arms another level's.</summary>
	public static MiniMissionBase[] Run(string world, int level)
	{
		if (MiniMissionManager.ActiveMiniMissions != null) MiniMissionManager.CallLevelEnd();
		Level(world, level);
		StartRun();
		return MiniMissionManager.GetMissionsForLevel(world, level);
	}

	/// <summary>The player's collider, as trigger callbacks receive it.</summary>
	public static Collider Player()
	{
		var go = new GameObject("Player");
		go.layer = (int)LAYERS.PLAYER;
		return go.AddComponent<BoxCollider>();
	}

	/// <summary>A track tile with item spawn points named by their ids.</summary>
	public static BlockProperty Tile(string name, BlockProperty.BlockType type, params int[] spawnIds)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		var b = go.AddComponent<BlockProperty>();
		b.BlockName = name;
		b.TheBlockType = type;
		var root = new GameObject("ItemSpawnPoints");
		root.transform.parent = go.transform;
		foreach (int id in spawnIds) new GameObject(id.ToString()).transform.parent = root.transform;
		go.SetActive(true);
		return b;
	}

	public static MiniMissionBase Mission(string world, int level, string id)
	{
		foreach (var m in MiniMissionManager.GetMissionsForLevel(world, level)) if (m != null && m.ID == id) return m;
		return null;
	}
}
