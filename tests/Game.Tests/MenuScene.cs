using System;
using UnityEngine;

namespace GameTests;

/// <summary>
/// What the title, menus and bar scenes would hold for the menu tests: the named objects and wired
/// fields the game's code looks up. Components are wired on inactive objects and woken by Wake, so
/// Awake/OnEnable see their fields set, as when Unity loads a scene.
/// </summary>
static class MenuScene
{
	public static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(GameObject go, Action<T> wire = null) where T : Component
	{
		var c = go.AddComponent<T>();
		wire?.Invoke(c);
		return c;
	}

	public static GameObject Wake(GameObject go) { go.SetActive(true); return go; }

	public static UILabel Label(string name, GameObject parent) => Obj(name, parent).AddComponent<UILabel>();

	public static GameObject Animated(string name, GameObject parent, params string[] clips)
	{
		var go = Obj(name, parent);
		var anim = go.AddComponent<Animation>();
		foreach (string c in clips) anim.AddClip(new AnimationClip { name = c }, c);
		return go;
	}

	/// <summary>A character mesh prefab: two looks per part, the "punk" look first.</summary>
	static GameObject Meshes(string prefix)
	{
		var go = new GameObject(prefix);
		go.SetActive(false);
		foreach (string part in new[] { "body", "extras", "jetpack", "net" })
			foreach (string look in new[] { "punk", "school", "redbilly" })
				Obj(prefix + "_" + part + "_" + look, go).AddComponent<SkinnedMeshRenderer>();
		return Host.AddPrefab("Prefabs/Characters/" + prefix, go);
	}

	public static AvatarCharacter Avatar(string name, GameObject parent = null)
	{
		var go = Animated(name, parent, "run", "bar_idle", "bar_select_girl", "bar_select_male");
		go.SetActive(false);
		Add<AvatarCharacter>(go, a => { a.AvatarMeshes = new[] { null, Meshes("mh_char_male"), Meshes("mh_char_girl") }; a.AvatarTextures = new Texture[0]; });
		Wake(go);
		return go.GetComponent<AvatarCharacter>();
	}

	/// <summary>Names of the parts the avatar now wears.</summary>
	public static string[] Worn(AvatarCharacter a) =>
		Array.ConvertAll(a.GetComponentsInChildren<SkinnedMeshRenderer>(), r => r.name);

	/// <summary>
	/// The title scene (sound, music, avatar, title menu) with the level loads answered: "GameMenus"
	/// builds the planet screen (menus), "TheBar" builds the bar. Returns the title menu, woken.
	/// </summary>
	public static TitleScreenMenu Title(Menus menus = null)
	{
		menus ??= new Menus();
		Host.OnLoadLevel = name =>
		{
			if (name == "GameMenus") menus.Build();
			if (name == "TheBar") Bar();
		};
		Add<SoundManager>(Obj("SoundManager"));
		var audio = Obj("AudioManager", null, false);
		Add<AudioManager>(audio, a => { a.PlayOnStartup = false; a.MenuMusic = new AudioClip { name = "Menu" }; });
		Wake(audio);
		Label("MenuChar", null);
		var root = Obj("TitleScreenMenu", null, false);
		var objects = Obj("TitleScreenObjects", root);
		Add<GSTitleScreen>(root);
		Add<TitleScreenMenu>(root, t =>
		{
			t.MainAvatar = Avatar("SpaceMan", objects);
			t.TitleScreenObjects = objects;
			t.Menu = Animated("Menu", objects, "TitleMenuIntro");
			t.Titles = Animated("Titles", objects, "NewTitleMenuDisappear");
			t.Panel = Animated("Panel", objects, "PanelDisappear");
			t.ExitGamePopUp = Obj("ExitGamePopUp", root);
			t.UIBackDrop = Obj("UIBackDrop", root);
			t.BackdropCamera = Obj("BackdropCamera", root).AddComponent<Camera>();
			t.SettingsPanel = Obj("SettingsMenu", root, false);
		});
		Wake(root);
		return root.GetComponent<TitleScreenMenu>();
	}

	/// <summary>The bar: two characters, the selection markers, the skip button.</summary>
	public static TheBarScript Bar()
	{
		var skip = Obj("SkipButton", null, false);
		Add<SkipButton>(skip, s => s.Root = Obj("SkipRoot", skip));
		Wake(skip);
		var bar = Obj("TheBar", null, false);
		bar.AddComponent<AudioSource>();
		Add<TheBarScript>(bar, b =>
		{
			b.SchoolGirlCharacter = Avatar("MH_char_girl", bar);
			b.RobotDudeCharacter = Avatar("MH_char_spaceman", bar);
			b.RaySelected = Obj("RaySelected", bar);
			b.MariaSelected = Obj("MariaSelected", bar);
			b.BarCamera = Obj("BarCamera", bar).AddComponent<Camera>();
			// Each stands before the camera with the collider a tap's ray hits.
			foreach (var (c, x) in new[] { (b.SchoolGirlCharacter, -1.5f), (b.RobotDudeCharacter, 1.5f) })
			{
				c.transform.position = new Vector3(x, 0f, 5f);
				c.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
			}
		});
		Wake(bar);
		return bar.GetComponent<TheBarScript>();
	}

	/// <summary>
	/// The menus scene: the mission-selection root with its camera (Camera.main), the planet screen
	/// with one entry per world (a locked and an unlocked object each; the unlocked one holds the
	/// SelectPlanet, its close-up with the level grid), the score banner and the level loading screen.
	/// </summary>
	public class Menus
	{
		public WorldScreenMenu World;
		public ScoreBanner Banner;
		public LoadLevelScreen Loading;

		public SelectPlanet Planet(string world) => GameObject.Find("Unlocked" + world)?.GetComponent<SelectPlanet>();

		public void Build()
		{
			var selection = Obj("MissionSelection");
			var camera = Obj("MainMenuCamera", selection);
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			Obj("WorldCamPos", selection).transform.position = new Vector3(0, 0, -50);
			var info = Obj("InfoButton", selection, false);

			var banner = Obj("ScoreBanner", selection, false);
			Banner = Add<ScoreBanner>(banner, b =>
			{
				b.PlayerScore = Label("PlayerScore", banner); b.PlayerStars = Label("PlayerStars", banner);
				b.PlayerMoney = Label("PlayerMoney", banner); b.BannerTitle = Label("BannerTitle", banner);
			});
			Wake(banner);

			var screen = Obj("WorldScreen", selection, false);
			var entries = new PlanetEntry[WorldManager.WorldOrder.Length];
			for (int i = 0; i < entries.Length; i++)
			{
				string w = WorldManager.WorldOrder[i];
				entries[i] = new PlanetEntry { Name = w, LockedPlanet = Locked(w, screen), UnlockedPlanet = Unlocked(w, i, screen, camera.GetComponent<Camera>()) };
			}
			World = Add<WorldScreenMenu>(screen, m => { m.PlanetEntries = entries; m.PlanetInfoButton = info; });
			Wake(screen);

			var loading = Obj("LevelLoading", null, false);
			var cam = Obj("Camera", loading);
			for (int i = 1; i <= 3; i++)
			{
				var m = Obj("MissionChallenge" + i, cam);
				Label("MissionTitle", m); Label("MissionDescr", m);
				Obj("Star", m).AddComponent<UISprite>();
			}
			loading.AddComponent<UIPanel>();
			Loading = Add<LoadLevelScreen>(loading, l =>
			{
				l.LoadScreenPanel = loading.GetComponent<UIPanel>();
				l.LoadingCamera = cam; l.LevelTitle = Label("LevelTitle", cam); l.ReqNo = Label("ReqNo", cam);
				l.LoadingBackground = Obj("LoadingBackground", cam);
				l.PauseAvatar = Obj("PauseAvatar", cam); l.PausePanel = Obj("PausePanel", cam);
			});
			Wake(loading);
		}

		GameObject Locked(string world, GameObject screen)
		{
			var go = Obj("Locked" + world, screen, false);
			go.tag = "Planets";
			Add<LockedPlanet>(go, l => { l.LockedPlanetName = world; l.StarsRequired = WorldManager.Worlds.Find(d => d.WorldName == world).MinimumStarsForUnlock; l.StarsLeft = Label("StarsLeft", go); });
			go.SetActive(true);
			return go;
		}

		GameObject Unlocked(string world, int index, GameObject screen, Camera camera)
		{
			var go = Animated("Unlocked" + world, screen, "PlanetCloseUpLabels");
			go.SetActive(false);
			go.tag = "Planets";
			Obj("CameraPos", go).transform.position = new Vector3(10 * index, 0, -10);
			var closeUp = Animated("CloseUp", go, "PlanetCloseUp", "MissionInfoPanelIn");
			Obj("Back", closeUp).AddComponent<SelectPlanetGoBack>();
			var grid = Obj("Levels", closeUp, false);
			Add<SelectPlanet>(go, p =>
			{
				p.WorldName = world; p.MainMenuCamera = camera; p.CloseUpObjects = closeUp;
				p.Description = Label("Description", go); p.DescriptionKey = "MM_1_TITLE";
				p.DescriptionObject = Obj("DescriptionObject", closeUp, false);
			});
			Add<MissionSelectMenu>(grid, m =>
			{
				m.PlanetInfo = go.GetComponent<SelectPlanet>();
				m.MissionLabelPrefab = Label_("Prefabs/Menus/MissionLabel", false);
				m.MissionLabelLockedPrefab = Label_("Prefabs/Menus/MissionLabelLocked", true);
				m.LabelStartPos = new Vector3(-5, 3, 0);
			});
			grid.SetActive(true);
			return go;
		}

		static GameObject Label_(string path, bool locked)
		{
			var go = new GameObject(path);
			go.SetActive(false);
			var m = go.AddComponent<MissionLabelScript>();
			m.IsLocked = locked;
			m.LevelLabel = Label("Number", go);
			m.Star1 = Obj("Star1", go).AddComponent<UISprite>(); m.Star2 = Obj("Star2", go).AddComponent<UISprite>(); m.Star3 = Obj("Star3", go).AddComponent<UISprite>();
			return Host.AddPrefab(path, go);
		}
	}
}
