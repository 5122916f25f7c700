using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameTests;

/// <summary>
/// The level tests' way into the level scene (GameLevel) of the start's scenes (example/Scenes*.cs):
/// the start, the title's Play, then the level as its button opens it; and a look at the scene's objects.
/// </summary>
public static class LevelKit
{
	public static GameObject GameManager => GameObject.Find("TheLevel/GameManager");
	public static GameObject PlayerRig => GameObject.Find("TheLevel/PlayerRig");
	public static GameObject Character => CharacterObject.I().gameObject;
	public static GameObject GameCamera => GameObject.Find("TheLevel/PlayerRig/LevelCamera");
	public static GameObject GUIRoot => GameObject.Find("TheLevel/GUIRoot");

	/// <summary>
	/// The start for a returning player who has seen the intro and reached the world, then as the player
	/// goes: the title's Play, the world's planet, the level's button (which loads GameLevel additively),
	/// stepped until LevelManager waits for "press to start". setup runs once the game data is loaded
	/// and the level picked, before it loads: the place to change the save (equip items, own gels,
	/// money) and the level data that the level set-up reads. clicked runs right after the button's click, while
	/// the level loads.
	/// </summary>
	public static void LoadLevel(string world, int level, Action setup = null, Action clicked = null)
	{
		PlayerPrefs.SetInt("INTRO", 1);
		GameTest.Boot(1);
		PlayerProfile.I().UnlockWorld(world);
		Host.Step(40);
		GameObject.Find("Play").SendMessage("OnClick");
		Host.Step(20);
		GameObject planet = GameObject.Find("Planet" + (Array.IndexOf(WorldManager.WorldOrder, world) + 1));
		planet.SendMessage("OnClick");
		Host.Step(20);
		WorldManager.SetCurrentWorld(world);
		WorldManager.LoadLevel(level);
		setup?.Invoke();
		planet.transform.Find("CloseUp/Levels").GetChild(level - 1).SendMessage("OnClick");
		clicked?.Invoke();
		for (int i = 0; i < 200 && (LevelManager.I() == null || !LevelManager.I().IsLevelReady); i++) Step(1);
	}

	/// <summary>LoadLevel, then the start press and the intro until STATE_PLAY.</summary>
	public static void StartLevel(string world, int level, Action setup = null)
	{
		LoadLevel(world, level, setup);
		GameObject.Find("LoadingButton").SendMessage("OnClick");
		for (int i = 0; i < 300 && TheGame.GameState != TheGame.eGameState.STATE_PLAY; i++) Step(1);
	}

	/// <summary>Frames with the floors' trigger part done (Scenes.Step).</summary>
	public static void Step(int frames, float dt = 1f / 30f) { Scenes.Step(frames, dt); }

	/// <summary>The tile (a BlockProperty root) the player stands on: its floor enters the player's trigger.</summary>
	public static void StandOn(GameObject tile) { Scenes.StandOn(tile); }

	/// <summary>
	/// Sends a trigger callback ("OnTriggerEnter"/"OnTriggerStay"/"OnTriggerExit") with that collider
	/// to the character (CharacterObject, AccelerationControl, BlockIdentifier are on it).
	/// </summary>
	public static void Touch(string message, Collider collider)
	{
		Character.SendMessage(message, collider, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Whether the two colliders' world boxes meet (where a physics world would have their triggers touch).</summary>
	public static bool Meet(Collider a, Collider b)
	{
		Bounds x = a.bounds, y = b.bounds;
		Vector3 d = x.center - y.center, e = x.extents + y.extents;
		return Mathf.Abs(d.x) <= e.x && Mathf.Abs(d.y) <= e.y && Mathf.Abs(d.z) <= e.z;
	}

	/// <summary>
	/// A frame (Step) after the trigger calls a physics world would send the character: each named part of the
	/// live tiles enters as its box comes to meet the character's collider and exits as it leaves (met: those it is in).
	/// </summary>
	public static void StepThrough(HashSet<Collider> met, params string[] parts)
	{
		foreach (BlockProperty t in Tiles())
			foreach (string part in parts)
			{
				Transform p = t.transform.Find("Mesh/Model/" + part);
				Collider c = p == null ? null : p.GetComponent<Collider>();
				if (c != null && (Meet(AlienKit.CharacterCollider, c) ? met.Add(c) : met.Remove(c)))
					Touch(met.Contains(c) ? "OnTriggerEnter" : "OnTriggerExit", c);
			}
		Step(1);
	}

	/// <summary>A collider of a tile by its Model child name ("Floor", "TurnTrigger", "SlowLeft", "FloorDeath" ...).</summary>
	public static Collider Part(GameObject tile, string name) { return Scenes.Part(tile, name); }

	/// <summary>The tiles placed on the lanes (parent "Lane"), by BlockID.</summary>
	public static List<BlockProperty> Tiles()
	{
		List<BlockProperty> tiles = new List<BlockProperty>();
		foreach (BlockProperty bp in UnityEngine.Object.FindObjectsOfType(typeof(BlockProperty)))
			if (bp.name.StartsWith("Block") && bp.BlockID >= 0 && bp.transform.parent != null && bp.transform.parent.name == "Lane") tiles.Add(bp);
		tiles.Sort((a, b) => a.BlockID.CompareTo(b.BlockID));
		return tiles;
	}
}
