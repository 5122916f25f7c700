// GameMenus (loaded additively over the title): the planet screen with its planets, close-ups and
// level grids, the score banner, and the level loading screen.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// "MissionSelection": MainMenuCamera (the main camera), WorldCamPos, ScoreBanner ("TOTAL SCORE"),
	/// and WorldScreen (WorldScreenMenu, GSWorldMenu) with the flying ship, the planet info button and per world a
	/// locked planet "PlanetNLocked" (LockedPlanet) and an unlocked one "PlanetN" (SelectPlanet, with
	/// CameraPos, Labels/PlanetName, PlanetSelected and its CloseUp: Back, DescriptionObject and the
	/// level grid "Levels"). "LevelLoading" (LoadLevelScreen): its Camera (off until a level is picked) with the start
	/// button, the three challenge labels, the pause panel (resume, finish) and the loading pictures.
	/// </summary>
	static void BuildMenus()
	{
		GameObject selection = Root("MissionSelection");
		// The menu camera is tagged MainCamera, so Camera.main finds it while the menus are up; it
		// starts at the same point, z -50, as the WorldCamPos marker.
		Camera camera = Cam("MainMenuCamera", selection);
		camera.tag = "MainCamera";
		Obj("WorldCamPos", selection).transform.position = new Vector3(0, 0, -50);
		camera.transform.position = new Vector3(0, 0, -50);

		GameObject banner = Obj("ScoreBanner", selection);
		ScoreBanner b = banner.AddComponent<ScoreBanner>();
		b.PlayerScore = Label("PlayerScore", banner);
		b.PlayerStars = Label("PlayerStars", banner);
		b.PlayerMoney = Label("PlayerMoney", banner);
		b.BannerTitle = Label("BannerTitle", banner);
		b.BannerTitle.text = "TOTAL SCORE";

		GameObject screen = Obj("WorldScreen", selection);
		WorldScreenMenu worlds = screen.AddComponent<WorldScreenMenu>();
		screen.AddComponent<GSWorldMenu>();
		// The flying ship's clip loops, and the ship starts switched off, as does the planet info
		// button below it.
		worlds.SpaceShip = Animated("spaceship_fly", screen, "Fly");
		worlds.SpaceShip.animation["Fly"].wrapMode = WrapMode.Loop;
		worlds.SpaceShip.SetActive(false);
		worlds.PlanetInfoButton = Button("PlanetInfoButton", screen, screen, "MoveInfoPanelIn");
		// includeChildren is set so the button's message also reaches the objects under it.
		worlds.PlanetInfoButton.GetComponent<UIButtonMessage>().includeChildren = true;
		worlds.PlanetInfoButton.SetActive(false);
		worlds.BackMenuBottom = Button("BackMenuBottom", screen, screen, "OnMainMenuReturn");
		// One entry per name in WorldManager.WorldOrder, numbered from 1. For example, the world
		// at index 0 gets "Planet1Locked" and "Planet1".
		worlds.PlanetEntries = new PlanetEntry[WorldManager.WorldOrder.Length];
		for (int i = 0; i < worlds.PlanetEntries.Length; i++)
		{
			string world = WorldManager.WorldOrder[i];
			worlds.PlanetEntries[i] = new PlanetEntry { Name = world,
				LockedPlanet = LockedPlanet(world, i + 1, screen), UnlockedPlanet = Planet(world, i + 1, screen, camera) };
		}

		GameObject loading = Root("LevelLoading");
		LoadLevelScreen load = loading.AddComponent<LoadLevelScreen>();
		load.LoadScreenPanel = loading.AddComponent<UIPanel>();
		// Everything from here to the end is made under this camera, so switching it off at the
		// end hides the whole loading screen with it.
		GameObject cam = load.LoadingCamera = Cam("Camera", loading).gameObject;
		Button("LoadingButton", cam, loading, "StartLevel").AddComponent<UILabel>();
		// The three challenge slots, "MissionChallenge1" to "MissionChallenge3", each get a title,
		// a description and a star.
		for (int i = 1; i <= 3; i++)
		{
			GameObject m = Obj("MissionChallenge" + i, cam);
			Label("MissionTitle", m);
			Label("MissionDescr", m);
			Sprite("Star", m);
		}
		load.LevelTitle = Label("LevelTitle", cam);
		load.ReqNo = Label("ReqNo", cam);
		load.StarInfo1 = Label("StarInfo1", cam);
		load.StarInfo2 = Label("StarInfo2", cam);
		load.StarInfo3 = Label("StarInfo3", cam);
		load.Descr = Label("Descr", cam);
		load.Avatar = Obj("Avatar", cam);
		load.PauseAvatar = Obj("PauseAvatar", cam);
		load.LoadingBackground = Obj("LoadingBackground", cam);
		Obj("LButtonXSprite", load.LoadingBackground);
		load.PausePanel = Obj("PausePanel", cam);
		Button("Resume", load.PausePanel, loading, "OnResume");
		Button("Finish", load.PausePanel, loading, "OnFinish");
		load.ButtonX = Obj("ButtonX", cam);
		// Pad X sends the same StartLevel as the LoadingButton tap.
		Pad(load.ButtonX, loading, "StartLevel", eIXTADORButtonEnum.IXTADOR_BUTTON_X);
		Obj("LoadingBackgroundPanel", cam);
		Obj("LoadingMan", cam);
		UI(loading);
		cam.SetActive(false);
	}

	static GameObject LockedPlanet(string world, int number, GameObject screen)
	{
		GameObject go = Button("Planet" + number + "Locked", screen, null, "PlanetLocked");
		go.tag = "Planets";
		Obj("MH_GUI_planet_locked", go);
		LockedPlanet locked = go.AddComponent<LockedPlanet>();
		locked.LockedPlanetName = world;
		// The star count comes from the loaded world whose WorldName equals the WorldOrder name,
		// so the two lists must use the same names.
		locked.StarsRequired = WorldManager.Worlds.Find(d => d.WorldName == world).MinimumStarsForUnlock;
		locked.StarsLeft = Label("StarsLeft", go);
		return go;
	}

	static GameObject Planet(string world, int number, GameObject screen, Camera camera)
	{
		GameObject go = Animated("Planet" + number, screen, "PlanetCloseUpLabels");
		// The unlocked planet starts off, and the whole close-up and level grid under it stay off
		// with it.
		go.SetActive(false);
		go.tag = "Planets";
		go.AddComponent<BoxCollider>();
		// Each planet's close-up camera point steps 10 along x by its number. For example, Planet2
		// gets (20, 0, -10).
		Obj("CameraPos", go).transform.position = new Vector3(10 * number, 0, -10);
		Label("PlanetName", Obj("Labels", go)).text = world.ToUpper();
		Obj("PlanetSelected", go, false);
		GameObject closeUp = Animated("CloseUp", go, "PlanetCloseUp", "MissionInfoPanelIn");
		Obj("Back", closeUp).AddComponent<SelectPlanetGoBack>();
		SelectPlanet planet = go.AddComponent<SelectPlanet>();
		planet.WorldName = world;
		planet.MainMenuCamera = camera;
		planet.CloseUpObjects = closeUp;
		planet.Description = Label("Description", closeUp);
		// The key is built from the upper-cased world name. For example, "Forest" gives
		// "PC_NORMAL_FOREST_10".
		planet.DescriptionKey = "PC_NORMAL_" + world.ToUpper() + "_10";
		planet.DescriptionObject = Obj("DescriptionObject", closeUp, false);
		// The grid is made off and only switched on once PlanetInfo and both label prefabs are
		// set, while the planet above it is still off.
		GameObject grid = Obj("Levels", closeUp, false);
		MissionSelectMenu levels = grid.AddComponent<MissionSelectMenu>();
		levels.PlanetInfo = planet;
		// These paths are the ones MenuPrefabs registers. The "as GameObject" cast leaves a field
		// null if the load returns nothing or something else.
		levels.MissionLabelPrefab = Resources.Load("Prefabs/Menus/MissionLabel", typeof(GameObject)) as GameObject;
		levels.MissionLabelLockedPrefab = Resources.Load("Prefabs/Menus/MissionLabelLocked", typeof(GameObject)) as GameObject;
		levels.LabelStartPos = new Vector3(-5, 3, 0);
		grid.AddComponent<IXTADORLevelSelect>();
		grid.SetActive(true);
		return go;
	}

	/// <summary>The level grid's labels: a number, three stars, the hover marker and the border.</summary>
	static void MenuPrefabs()
	{
		// The unlocked and the locked label share one layout. They differ only in their name and
		// IsLocked.
		foreach (bool locked in new[] { false, true })
		{
			GameObject go = Obj(locked ? "MissionLabelLocked" : "MissionLabel", null, false);
			go.AddComponent<BoxCollider>();
			MissionLabelScript m = go.AddComponent<MissionLabelScript>();
			m.IsLocked = locked;
			m.LevelLabel = Label("Number", go);
			m.Star1 = Sprite("Star1", go);
			m.Star2 = Sprite("Star2", go);
			m.Star3 = Sprite("Star3", go);
			m.IXTADORHover = Obj("Hover", go, false);
			// The border is scaled 7 by 7 in x and y. Its depth scale stays at 1.
			Obj("Sprite (GUI_border_shadow)", go).transform.localScale = new Vector3(7, 7, 1);
			// This registers "Prefabs/Menus/MissionLabel" and "Prefabs/Menus/MissionLabelLocked",
			// the two paths each planet's level grid loads.
			Host.AddPrefab("Prefabs/Menus/" + go.name, go);
		}
	}
}
