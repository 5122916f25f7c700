// The scenes' objects, built by the host as the Unity player would load them from the scene files
// (which are not in the repo): each builder creates a scene's objects with the components the
// game's code looks up, wired as the scene would have them, inactive first and then woken together.
using UnityEngine;

public static class Scenes
{
	/// <summary>The start scene: an object with TheGameLoader and one with ReloadMainScreen.</summary>
	public static TheGameLoader BuildStart()
	{
		GameObject loader = new GameObject("GameLoader");
		loader.SetActive(false);
		TheGameLoader game_loader = loader.AddComponent<TheGameLoader>();
		GameObject reload = new GameObject("ReloadMainScreen");
		reload.SetActive(false);
		reload.AddComponent<ReloadMainScreen>();
		loader.SetActive(true);
		reload.SetActive(true);
		return game_loader;
	}

	/// <summary>
	/// GameTitle: TitleScreen (TitleScreenMenu + GSTitleScreen) with its cameras, title, panel and
	/// menu (buttons, MenuChar and MenuVersion labels), exit pop-up (Yes/No), the avatar with
	/// both characters' meshes; AudioManager and SoundManager beside it.
	/// </summary>
	public static TitleScreenMenu BuildTitle()
	{
		GameObject root = new GameObject("TitleScreen");
		root.SetActive(false);
		TitleScreenMenu title = root.AddComponent<TitleScreenMenu>();
		GSTitleScreen gs = root.AddComponent<GSTitleScreen>();
		GameObject objects = Child(root, "TitleScreenMenu");
		title.TitleScreenObjects = objects;
		title.TitleScreenCamera = Child(objects, "TitleScreenCamera");
		title.TitleScreenCamera.AddComponent<Camera>();
		title.BackdropCamera = Child(root, "BackdropCamera").AddComponent<Camera>();
		title.Titles = Animated(Child(objects, "Titles"), "NewTitleMenuDisappear");
		title.Panel = Animated(Child(objects, "Panel"), "PanelDisappear");
		title.Menu = Animated(Child(title.Panel, "Menu"), "TitleMenuIntro");
		title.MenuPlay = Button(title.Menu, "Play", root, "PlanetSelectionScreen");
		title.MenuSettings = Button(title.Menu, "Settings", root, "OnClickSettings");
		GameObject bar = Button(title.Menu, "Bar", root, "OnClickBar");
		GameObject shop = Button(title.Menu, "Shop", root, "OnClickShop");
		GameObject exit = Button(title.Menu, "Exit", root, "OnClickExit");
		GameObject menuChar = Button(title.Menu, "MenuChar", root, "OnClickChangeChar");
		menuChar.AddComponent<UILabel>();
		Child(title.Menu, "MenuVersion").AddComponent<UILabel>();
		gs.MenuButtons = new UIButtonMessage[] {
			title.MenuPlay.GetComponent<UIButtonMessage>(), title.MenuSettings.GetComponent<UIButtonMessage>(),
			bar.GetComponent<UIButtonMessage>(), shop.GetComponent<UIButtonMessage>(), exit.GetComponent<UIButtonMessage>() };
		title.ExitGamePopUp = Child(objects, "ExitGamePopUp");
		Button(title.ExitGamePopUp, "Yes", root, "OnConfirmExitYes");
		Button(title.ExitGamePopUp, "No", root, "OnConfirmExitNo");
		GameObject avatar = Animated(Child(objects, "Avatar"), "run", WrapMode.Loop);
		title.MainAvatar = avatar.AddComponent<AvatarCharacter>();
		title.MainAvatar.AvatarMeshes = new GameObject[] { null,
			AvatarMesh("mh_char_male", "redbilly", "bluebilly"), AvatarMesh("mh_char_girl", "school", "punk") };
		title.MainAvatar.AvatarTextures = new Texture[] {
			new Texture2D { name = "mh_char_male_body_redbilly" }, new Texture2D { name = "mh_char_girl_body_school" } };
		title.RimMaterial = new Material { name = "RimMaterial" };

		GameObject audio = new GameObject("AudioManager");
		audio.SetActive(false);
		AudioManager music = audio.AddComponent<AudioManager>();
		music.PlayOnStartup = false;
		music.MenuMusic = new AudioClip { name = "Menu" };
		music.RockaDudeMusic = new AudioClip[] { new AudioClip { name = "Rockabilly" } };
		music.RobotGirlMusic = new AudioClip[] { new AudioClip { name = "RobotGirl" } };
		music.WorldAmbientMusic = new AudioClip[0];
		GameObject sound = new GameObject("SoundManager");
		sound.SetActive(false);
		sound.AddComponent<SoundManager>();

		sound.SetActive(true);
		audio.SetActive(true);
		root.SetActive(true);
		return title;
	}

	/// <summary>
	/// GameMenus (loaded additively over the title): WorldScreen (WorldScreenMenu + GSWorldMenu) with
	/// the space ship and a locked and an unlocked object per planet (PlanetN / PlanetNLocked, each
	/// unlocked one with a CloseUp child), MissionSelection/MainMenuCamera and LevelLoading/Camera.
	/// </summary>
	public static WorldScreenMenu BuildMenus()
	{
		GameObject root = new GameObject("WorldScreen");
		root.SetActive(false);
		WorldScreenMenu worlds = root.AddComponent<WorldScreenMenu>();
		root.AddComponent<GSWorldMenu>();
		worlds.SpaceShip = Animated(Child(root, "SpaceShip"), "Fly", WrapMode.Loop);
		worlds.SpaceShip.SetActive(false);
		worlds.PlanetEntries = new PlanetEntry[WorldManager.WorldOrder.Length];
		for (int i = 0; i < worlds.PlanetEntries.Length; i++)
		{
			PlanetEntry entry = worlds.PlanetEntries[i] = new PlanetEntry();
			entry.Name = WorldManager.WorldOrder[i];
			entry.UnlockedPlanet = Child(root, "Planet" + (i + 1));
			Child(entry.UnlockedPlanet, "CloseUp");
			entry.UnlockedPlanet.SetActive(false);
			entry.LockedPlanet = Child(root, "Planet" + (i + 1) + "Locked");
		}
		worlds.BackMenuBottom = Child(root, "BackMenuBottom");
		worlds.PlanetInfoButton = Child(root, "PlanetInfoButton");

		GameObject missions = new GameObject("MissionSelection");
		missions.SetActive(false);
		Child(missions, "MainMenuCamera").AddComponent<Camera>();
		GameObject loading = new GameObject("LevelLoading");
		loading.SetActive(false);
		Child(loading, "Camera").AddComponent<Camera>();

		missions.SetActive(true);
		loading.SetActive(true);
		root.SetActive(true);
		return worlds;
	}

	/// <summary>Builds the scene of that name, if it is one of these; true when built.</summary>
	public static bool Build(string scene)
	{
		if (scene == "GameTitle") BuildTitle();
		else if (scene == "GameMenus") BuildMenus();
		else return false;
		return true;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static GameObject Animated(GameObject go, string clip, WrapMode wrap = WrapMode.Default)
	{
		Animation animation = go.AddComponent<Animation>();
		animation.AddClip(new AnimationClip { name = clip }, clip);
		animation[clip].wrapMode = wrap;
		return go;
	}

	static GameObject Button(GameObject parent, string name, GameObject target, string function)
	{
		GameObject go = Child(parent, name);
		UIButtonMessage button = go.AddComponent<UIButtonMessage>();
		button.target = target;
		button.functionName = function;
		return go;
	}

	/// An avatar mesh prefab: a skinned renderer per look and part, named prefix_part_look.
	static GameObject AvatarMesh(string prefix, params string[] looks)
	{
		GameObject go = new GameObject(prefix);
		go.SetActive(false);
		foreach (string part in new string[] { "body", "extras", "jetpack", "net" })
			foreach (string look in looks)
				Child(go, prefix + "_" + part + "_" + look).AddComponent<SkinnedMeshRenderer>();
		return Host.AddPrefab("Characters/" + prefix, go);
	}
}
