// The scenes' objects, built by the host as the Unity player would load them from the scene files
// (which are not in the repo). There is one builder per scene the game loads: GameTitle, GameMenus,
// TheBar, GameLevel, GameShop and StoryLevel_New (Scenes.*.cs). Each creates the scene's objects with
// the components the game's code looks up, wired as the scene would have them, inactive first and
// then woken together. The start and the tests both use them, through Build.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The start scene: ReloadMainScreen, which resets the game and loads the title.</summary>
	public static void BuildStart()
	{
		Assets();
		Root("ReloadMainScreen").AddComponent<ReloadMainScreen>();
		Wake();
	}

	/// <summary>Builds the scene of that name, if it is one the game loads; true when built.</summary>
	public static bool Build(string scene)
	{
		Assets();
		switch (scene)
		{
			case "GameTitle": BuildTitle(); break;
			case "GameMenus": BuildMenus(); break;
			case "TheBar": BuildBar(); break;
			case "GameLevel": BuildLevel(); break;
			case "GameShop": BuildShop(); break;
			case "StoryLevel_New": BuildStory(); break;
			default: return false;
		}
		Wake();
		return true;
	}

	// ---------------------------------------------------------------- assets

	static GameObject[] characters;

	/// <summary>
	/// The prefabs the scenes and the shipped data name (characters, tiles, start blocks, aliens,
	/// labels, shop panels...), registered once per world: before the title loads the worlds.
	/// </summary>
	static void Assets()
	{
		if (characters != null && characters[1] != null) return;
		List<string> looks = Looks();
		characters = new GameObject[] { null, Character("mh_char_male", looks), Character("mh_char_girl", looks), Character("mh_char_gentleman", looks) };
		LevelPrefabs();
		ChallengePrefabs();
		MenuPrefabs();
		ShopPrefabs();
		StoryPrefabs();
	}

	/// <summary>The looks the shipped wearables name (shop_LOOK_PART images).</summary>
	static List<string> Looks()
	{
		List<string> looks = new List<string>();
		string file = Path.Combine(Host.ResourcesRoot, "Data", "Items", "GameItemDatabase.json");
		foreach (JsonElement item in JsonDocument.Parse(File.ReadAllText(file)).RootElement.GetProperty("ItemList").EnumerateArray())
		{
			string[] image = item.GetProperty("ItemImage").GetString().Split('_');
			if (item.GetProperty("ItemType").GetString() == "ITEM_CUSTOMISABLE" && !looks.Contains(image[1])) looks.Add(image[1]);
		}
		return looks;
	}

	/// <summary>A character model: a skinned part per look and slot, named prefix_part_look.</summary>
	static GameObject Character(string prefix, List<string> looks)
	{
		GameObject go = Obj(prefix, null, false);
		foreach (string part in new[] { "body", "extras", "jetpack", "net" })
			foreach (string look in looks)
				Obj(prefix + "_" + part + "_" + look, go).AddComponent<SkinnedMeshRenderer>();
		return Host.AddPrefab("Prefabs/Characters/" + prefix, go);
	}

	/// <summary>An avatar that wears the characters' parts, with its animation clips.</summary>
	public static AvatarCharacter Avatar(string name, GameObject parent, params string[] clips)
	{
		AvatarCharacter a = Animated(name, parent, clips).AddComponent<AvatarCharacter>();
		a.AvatarMeshes = (GameObject[])characters.Clone();
		a.AvatarTextures = new Texture[] {
			new Texture2D { name = "mh_char_male_body_redbilly" }, new Texture2D { name = "mh_char_girl_body_school" } };
		return a;
	}

	// ---------------------------------------------------------------- helpers

	static readonly List<GameObject> roots = new List<GameObject>();

	/// <summary>A root object of the scene being built, inactive until Wake.</summary>
	static GameObject Root(string name)
	{
		GameObject go = Obj(name, null, false);
		roots.Add(go);
		return go;
	}

	/// <summary>Activates the roots made since the last Wake, in the order they were made.</summary>
	public static void Wake()
	{
		GameObject[] woken = roots.ToArray();
		roots.Clear();
		foreach (GameObject go in woken) go.SetActive(true);
	}

	/// <summary>Puts a UI hierarchy on the UI layer, its cameras seeing only that layer.</summary>
	static void UI(GameObject root)
	{
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = BlockProperty.LAYER_UI;
		foreach (Camera c in root.GetComponentsInChildren<Camera>(true)) c.cullingMask = 1 << BlockProperty.LAYER_UI;
	}

	public static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(string name, GameObject parent) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	public static UILabel Label(string name, GameObject parent) { return Add<UILabel>(name, parent); }

	public static UISprite Sprite(string name, GameObject parent) { return Add<UISprite>(name, parent); }

	public static Camera Cam(string name, GameObject parent) { return Add<Camera>(name, parent); }

	/// <summary>An object with an Animation holding the named clips.</summary>
	public static GameObject Animated(string name, GameObject parent, params string[] clips)
	{
		GameObject go = Obj(name, parent);
		Animation animation = go.AddComponent<Animation>();
		foreach (string clip in clips) animation.AddClip(new AnimationClip { name = clip }, clip);
		return go;
	}

	/// <summary>An NGUI button: a collider and a UIButtonMessage sending function to target.</summary>
	public static GameObject Button(string name, GameObject parent, GameObject target, string function)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<BoxCollider>();
		UIButtonMessage button = go.AddComponent<UIButtonMessage>();
		button.target = target;
		button.functionName = function;
		return go;
	}

	/// <summary>An NGUI button that the pad's button (in that group) also sends: function to target.</summary>
	public static IXTADORButtonMessage Button(string name, GameObject parent, GameObject target, string function, eIXTADORButtonEnum pad, string group = "")
	{
		return Pad(Button(name, parent, target, function), target, function, pad, group);
	}

	/// <summary>A gamepad binding: the button sends function to receiver.</summary>
	public static IXTADORButtonMessage Pad(GameObject go, GameObject receiver, string function, eIXTADORButtonEnum button, string group = "")
	{
		IXTADORButtonMessage m = go.AddComponent<IXTADORButtonMessage>();
		m.ReceiverObject = receiver;
		m.ActionFunction = function;
		m.GameStickButton = button;
		m.GroupName = group;
		return m;
	}

	/// <summary>
	/// Fills each public field of a scene component left empty, as the scene would: a GameObject
	/// or an engine/NGUI component gets a child named after the field (holding that component), an
	/// asset (material, clip, texture) a blank one. Game-class fields and [HideInInspector] ones stay.
	/// </summary>
	public static void Wire(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type t = f.FieldType;
			if (f.GetValue(c) as UnityEngine.Object != null || t.IsAbstract || t.Assembly == typeof(TheGame).Assembly
				|| f.IsDefined(typeof(HideInInspector), true) || f.IsDefined(typeof(NonSerializedAttribute), true)) continue;
			if (t == typeof(GameObject)) f.SetValue(c, Obj(f.Name, c.gameObject));
			else if (t == typeof(Transform)) f.SetValue(c, Obj(f.Name, c.gameObject).transform);
			else if (typeof(Component).IsAssignableFrom(t)) f.SetValue(c, Obj(f.Name, c.gameObject).AddComponent(t));
			else if (typeof(UnityEngine.Object).IsAssignableFrom(t)) f.SetValue(c, Activator.CreateInstance(t));
		}
	}
}
