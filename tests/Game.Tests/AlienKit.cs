using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace GameTests;

/// <summary>
/// The host's part for aliens, catching, power-ups and death on top of LevelKit: what the scene and
/// prefabs hold beyond the kit: the avatar's AudioSource, AvatarAnimEvents with the swipe clips'
/// "AlienCaught" event and PowerSwipeNet with the big swipe's "BigSwipeCatch" event, the player's
/// catchment zone on layer 19, the DeathRepeatedPanel on "DieEnoughPanel".
/// </summary>
public static class AlienKit
{
	public static Collider CatchZone, CharacterCollider;
	public static DeathRepeatedPanel RepeatedDeathPanel;

	/// LevelKit.StartLevel with this kit's additions to the level scene.
	public static void StartLevel(string world, int level, System.Action setup = null)
	{
		// The menus' gamepad buttons and speech bubble stay under the additively loaded level (the end screen cancels its voice).
		new GameObject("MenuButton").AddComponent<IXTADORButtonMessage>().GroupName = "Menu";
		GameObject bubble = new GameObject("SpeechBubble");
		bubble.SetActive(false);
		LevelKit.Wire(bubble.AddComponent<SpeechBubble>());
		bubble.SetActive(true);
		LevelKit.StartLevel(world, level, () => { LevelKit.OnSceneBuilt = AddToScene; setup?.Invoke(); });
		LevelKit.OnSceneBuilt = null;
	}

	static void AddToScene(GameObject gm)
	{
		GameObject avatar = LevelKit.Character.transform.Find("Avatar").gameObject;
		foreach (string clip in new[] { "swipe", "swipe_boost" })
			avatar.animation[clip].clip.AddEvent(new AnimationEvent { functionName = "AlienCaught", time = 0.1f });
		avatar.animation["swipeBig"].clip.AddEvent(new AnimationEvent { functionName = "BigSwipeCatch", time = 0.1f });
		avatar.AddComponent<PowerSwipeNet>();
		avatar.AddComponent<AudioSource>();
		LevelKit.Wire(avatar.AddComponent<AvatarAnimEvents>());
		GameObject zone = new GameObject("CatchZone");
		zone.transform.parent = LevelKit.Character.transform;
		zone.layer = BlockProperty.LAYER_MONSTER_TAKER;
		CatchZone = zone.AddComponent<BoxCollider>();
		CharacterCollider = LevelKit.Character.transform.Find("CharacterCollider").GetComponent<Collider>();
		GameObject panel = LevelKit.GUIRoot.transform.Find("GUIScript/DieEnoughPanel").gameObject;
		DeathRepeatedPanel p = RepeatedDeathPanel = panel.AddComponent<DeathRepeatedPanel>();
		LevelKit.Wire(p);
		p.YesButton.AddComponent<UILabel>();
		p.YesButton.AddComponent<UIButtonMessage>();
		p.YesButton.AddComponent<IXTADORButtonMessage>().GroupName = "DieEnough";
		// The end screen's sub-screens, by EndScreenTypes order (none, success, failure).
		LevelEndScreen les = LevelKit.GUIRoot.GetComponentsInChildren<LevelEndScreen>(true)[0];
		les.ScreenComponents = new EndScreenComponents[3];
		for (int i = 1; i < 3; i++)
		{
			EndScreenComponents c = les.ScreenComponents[i] = new GameObject(i == 1 ? "Success" : "Failure").AddComponent<EndScreenComponents>();
			c.transform.parent = les.EndScreenPanel.transform;
			LevelKit.Wire(c);
			c.FloatMessageManager = UIFloatingMessageManager.I();
		}
	}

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
