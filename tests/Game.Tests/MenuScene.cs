using System;
using UnityEngine;

namespace GameTests;

/// <summary>The menu tests' look at the start's scenes (example/Scenes*.cs).</summary>
static class MenuScene
{
	/// <summary>The unlocked planet object of a world, with its SelectPlanet.</summary>
	public static SelectPlanet Planet(string world) =>
		Array.Find(WorldScreenMenu.I().PlanetEntries, e => e.Name == world).UnlockedPlanet.GetComponent<SelectPlanet>();

	/// <summary>Names of the parts the avatar now wears.</summary>
	public static string[] Worn(AvatarCharacter a) =>
		Array.ConvertAll(a.GetComponentsInChildren<SkinnedMeshRenderer>(), r => r.name);
}
