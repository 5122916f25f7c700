using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace GameTests;

/// <summary>The alien, catching, power-up and death tests' look at the level scene (LevelKit).</summary>
public static class AlienKit
{
	public static Collider CatchZone => LevelKit.Character.transform.Find("CatchZone").GetComponent<Collider>();
	public static Collider CharacterCollider => LevelKit.Character.transform.Find("CharacterCollider").GetComponent<Collider>();
	public static DeathRepeatedPanel RepeatedDeathPanel => GUIScript.I().TheDeathRepeatedPanel.GetComponent<DeathRepeatedPanel>();

	/// LevelKit.StartLevel.
	public static void StartLevel(string world, int level, System.Action setup = null) { LevelKit.StartLevel(world, level, setup); }

	/// The aliens in play, nearest first.
	public static List<AlienObject> Aliens()
	{
		List<AlienObject> list = new List<AlienObject>();
		foreach (AlienObject a in Object.FindObjectsOfType(typeof(AlienObject))) list.Add(a);
		list.Sort((a, b) => a.transform.position.z.CompareTo(b.transform.position.z));
		return list;
	}

	/// Sends a trigger callback to the alien's collider (its deferred handler passes it on).
	public static void Touch(AlienObject a, string message, Collider other)
	{
		a.LocalAlienTransform.gameObject.SendMessage(message, other);
	}

	/// The floating texts shown so far, oldest first.
	public static List<UILabel> FloatingTexts()
	{
		List<UILabel> list = new List<UILabel>(UIFloatingMessageManager.I().GetComponentsInChildren<UILabel>());
		list.Remove(UIFloatingMessageManager.I().LabelPrefab);
		return list;
	}

	/// Whether the default lane only places straight tiles (its lane manager's flag).
	public static bool StraightOnly()
	{
		object lane = typeof(PathBlockGenerator).GetField("BlockManager", BindingFlags.NonPublic | BindingFlags.Instance)
			.GetValue(LevelGenerator.I().PathGenerators[0]);
		return ((BlockLaneManager)lane).IsStraightLaneOnly;
	}
}
