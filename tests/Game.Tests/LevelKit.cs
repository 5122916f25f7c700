using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

namespace GameTests;

/// <summary>
/// The host's part of the level scene (GameLevel) and its prefabs, which are not written as engine
/// scenes: the level objects with the fields the game's code reads, the player rig, the tile, start
/// and alien prefabs of the shipped tile sets, and the loading screen the menus leave behind.
/// </summary>
public static class LevelKit
{
	public const float TileLength = 40f;
	public const float TileLimit = 8f;

	// The level scene's objects, set when GameLevel is built.
	public static GameObject GameManager, PlayerRig, Character, GameCamera, GUIRoot, LoadingScreen;

	/// Runs after the kit built the GameLevel objects (before they are activated): a test may add to them.
	public static Action<GameObject> OnSceneBuilt;

	// ---------------------------------------------------------------- prefabs

	/// Registers every prefab the shipped tile sets and worlds name: tiles by their data BlockType,
	/// start blocks, aliens (friendly from the data) and blank obstacles. Must run before the worlds load.
	public static void RegisterPrefabs()
	{
		registered.Clear();
		foreach (string fx in new[] { "particle_boost_recharge_smoke", "particle_boost_recharge_full" })
		{
			GameObject go = new GameObject(fx);
			go.SetActive(false);
			go.AddComponent<ParticleSystem>();
			Host.AddPrefab("Prefabs/PowerUps/" + fx, go);
		}
		string data = Path.Combine(Host.ResourcesRoot, "Data");
		foreach (string file in Directory.GetFiles(Path.Combine(data, "Blocks"), "*.json"))
		{
			JsonElement root = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
			foreach (JsonElement b in Each(root, "blockdata_list")) RegisterTile(b);
			foreach (JsonElement s in Each(root, "sectiondata_list"))
			{
				foreach (JsonElement b in Each(s, "AllowedTiles")) RegisterTile(b);
				foreach (JsonElement a in Each(s, "AliensForSection")) RegisterAlien(a);
			}
			foreach (JsonElement a in Each(root, "default_alien_list")) RegisterAlien(a);
		}
		foreach (string file in Directory.GetFiles(Path.Combine(data, "Worlds"), "*.json"))
			foreach (JsonElement l in Each(JsonDocument.Parse(File.ReadAllText(file)).RootElement, "Levels"))
			{
				string start = l.GetProperty("LevelStartPrefab").GetString();
				if (!registered.Contains(start)) { registered.Add(start); Host.AddPrefab(start, MakeTile(LastPart(start), BlockProperty.BlockType.STRAIGHT)); }
			}
	}

	static readonly HashSet<string> registered = new HashSet<string>();

	static IEnumerable<JsonElement> Each(JsonElement e, string name)
	{
		if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out JsonElement a) && a.ValueKind == JsonValueKind.Array)
			foreach (JsonElement x in a.EnumerateArray()) yield return x;
	}

	static string LastPart(string path) { return path.Substring(path.LastIndexOf('/') + 1); }

	static void RegisterTile(JsonElement b)
	{
		string path = b.GetProperty("PrefabObject").GetString();
		if (registered.Contains(path)) return;
		registered.Add(path);
		Host.AddPrefab(path, MakeTile(LastPart(path), Enum.Parse<BlockProperty.BlockType>(b.GetProperty("BlockType").GetString())));
	}

	static void RegisterAlien(JsonElement a)
	{
		string path = a.GetProperty("AlienPrefab").GetString();
		if (registered.Contains(path)) return;
		registered.Add(path);
		bool friendly = a.TryGetProperty("IsFriendly", out JsonElement f) && f.GetBoolean();
		Host.AddPrefab(path, MakeAlien(LastPart(path), friendly));
	}

	/// A tile as the game reads it: BlockProperty on the root; Mesh/Model holds start_node, end_node
	/// (end_node1 on a junction: its side lane, to the left) and the colliders, so a floor collider's
	/// parent.parent.parent is the root; ItemSpawnPoints/1,4,7 under the root.
	/// Straights run TileLength along +z; a LEFT/RIGHT tile ends 10 to that side facing that way.
	/// Colliders (Model children): "Floor" (tag FloorBlock, box 20 x 1 x length, its top at 0); on LEFT/RIGHT/JUNCTION a
	/// trigger "TurnTrigger" (layer 22, tag TurnLeft/TurnRight; a junction's is TurnLeft and it is
	/// JunctionLeft), a junction's "KeepAddPath" / "ClearAddPath" (layer 22, tags of those names);
	/// on straights the side walls "SlowLeft"/"SlowRight" (tags WallLeft/WallRight); obstacle tiles
	/// whose name holds "Gap" have "FloorDeath" (layer 15), others "DuckDeath" and "RockCollider".
	/// Lane limits: LimitLeft -TileLimit, LimitRight TileLimit.
	public static GameObject MakeTile(string name, BlockProperty.BlockType type)
	{
		GameObject root = new GameObject(name);
		root.SetActive(false);
		BlockProperty bp = root.AddComponent<BlockProperty>();
		bp.TheBlockType = type;
		bp.LimitLeft = -TileLimit;
		bp.LimitRight = TileLimit;
		Transform model = Child(Child(root.transform, "Mesh"), "Model");
		bool turn = type == BlockProperty.BlockType.LEFT || type == BlockProperty.BlockType.RIGHT;
		float len = turn ? 20f : TileLength;
		Child(model, "start_node");
		Transform end = Child(model, "end_node");
		if (turn)
		{
			float side = type == BlockProperty.BlockType.LEFT ? -1f : 1f;
			end.localPosition = new Vector3(10f * side, 0f, 10f);
			end.localRotation = Quaternion.Euler(new Vector3(0f, 90f * side, 0f));
		}
		else end.localPosition = new Vector3(0f, 0f, len);
		Box(model, "Floor", new Vector3(0f, -0.5f, len / 2f), new Vector3(20f, 1f, len), false, 0, "FloorBlock");
		if (turn || type == BlockProperty.BlockType.JUNCTION)
		{
			Box(model, "TurnTrigger", new Vector3(0f, 1f, 10f), new Vector3(20f, 4f, 4f), true, BlockProperty.LAYER_BLOCK_ACTION,
				type == BlockProperty.BlockType.RIGHT ? "TurnRight" : "TurnLeft");
		}
		if (type == BlockProperty.BlockType.JUNCTION)
		{
			bp.JunctionLeft = true;
			Transform end1 = Child(model, "end_node1");
			end1.localPosition = new Vector3(-10f, 0f, 10f);
			end1.localRotation = Quaternion.Euler(new Vector3(0f, -90f, 0f));
			Box(model, "KeepAddPath", new Vector3(-10f, 1f, 10f), new Vector3(2f, 4f, 20f), true, BlockProperty.LAYER_BLOCK_ACTION, "KeepAddPath");
			Box(model, "ClearAddPath", new Vector3(0f, 1f, 30f), new Vector3(20f, 4f, 2f), true, BlockProperty.LAYER_BLOCK_ACTION, "ClearAddPath");
		}
		if (!turn && type != BlockProperty.BlockType.JUNCTION)
		{
			Box(model, "SlowLeft", new Vector3(-10f, 1f, len / 2f), new Vector3(1f, 4f, len), true, 0, "WallLeft");
			Box(model, "SlowRight", new Vector3(10f, 1f, len / 2f), new Vector3(1f, 4f, len), true, 0, "WallRight");
		}
		if (type == BlockProperty.BlockType.STRAIGHT_OBSTACLE)
		{
			if (name.Contains("Gap")) Box(model, "FloorDeath", new Vector3(0f, 0f, 20f), new Vector3(20f, 1f, 6f), true, BlockProperty.LAYER_DEATH_FALL, "Untagged");
			else
			{
				Box(model, "DuckDeath", new Vector3(0f, 3f, 20f), new Vector3(20f, 2f, 2f), true, 0, "Untagged");
				Box(model, "RockCollider", new Vector3(0f, 1f, 20f), new Vector3(6f, 2f, 2f), true, 0, "Untagged");
			}
		}
		Transform spawns = Child(root.transform, "ItemSpawnPoints");
		foreach (int id in new[] { 1, 4, 7 }) Child(spawns, id.ToString()).localPosition = new Vector3(id - 4, 0f, len / 2f);
		return root;
	}

	/// A minimal alien: AlienObject with LocalAlienTransform ("Collider", a trigger box, with "Body", the
	/// box on layer 20 above the ground that nets and taps find) and MeshObject ("Mesh", an Animation
	/// with the clips AlienObject sets up), and a "Shadow" child.
	public static GameObject MakeAlien(string name, bool friendly)
	{
		GameObject root = new GameObject(name);
		root.SetActive(false);
		Transform col = Child(root.transform, "Collider");
		col.gameObject.AddComponent<BoxCollider>();
		Transform body = Child(col, "Body");
		body.localPosition = Vector3.up;
		body.gameObject.layer = BlockProperty.LAYER_MONSTER;
		body.gameObject.AddComponent<BoxCollider>();
		Transform mesh = Child(root.transform, "Mesh");
		Clips(mesh.gameObject.AddComponent<Animation>(), "run", "run_back", "run_l", "run_r", "duck", "jump", "Caught");
		Child(root.transform, "Shadow");
		root.AddComponent<AudioSource>();
		AlienObject ao = root.AddComponent<AlienObject>();
		ao.IsFriendly = friendly;
		ao.LocalAlienTransform = col;
		ao.MeshObject = mesh.gameObject;
		col.gameObject.AddComponent<AlienTriggerHandler>().MyAlienObject = ao;
		return root;
	}

	// ---------------------------------------------------------------- level start

	/// What the loader and the title screen do before a level: item database, profile (first-time
	/// player), worlds, challenges; then the world and level are made current.
	public static void LoadGameData(string world, int level)
	{
		RegisterPrefabs();
		new GameObject("TheGameLoader").AddComponent<TheGameLoader>();
		HSPlayerPrefs.Load();
		DeviceQualityConfig.Init();
		PlayerProfile.I().Init();
		WorldManager.LoadWorlds("Data/Worlds");
		MiniMissionManager.Init();
		PlayerProfile.I().FirstTimePlayer();
		WorldManager.SetCurrentWorld(world);
		WorldManager.LoadLevel(level);
	}

	/// Loads the game data, builds the loading screen the menus leave, opens it as the level button
	/// does (LoadLevelScreen.ShowLoadLevelScreen, which loads GameLevel additively; the kit builds
	/// that scene in Host.OnLoadLevel) and steps until LevelManager waits for "press to start".
	/// setup runs after the game data is loaded, before the scene: the place to change the save
	/// (equip items, own gels, money) that the level set-up reads.
	public static void LoadLevel(string world, int level, Action setup = null)
	{
		OnSceneBuilt = null;
		LoadGameData(world, level);
		setup?.Invoke();
		BuildLoadingScreen();
		Host.OnLoadLevel = name => { if (name == "GameLevel") BuildLevelScene(); };
		Host.Step();
		LoadLevelScreen.I().ShowLoadLevelScreen();
		for (int i = 0; i < 200 && (LevelManager.I() == null || !LevelManager.I().IsLevelReady); i++) Host.Step();
		StandOn(GameObject.Find("StartBlock"));
	}

	/// LoadLevel, then the start press (LoadLevelScreen.StartLevel) and the intro until STATE_PLAY.
	public static void StartLevel(string world, int level, Action setup = null)
	{
		LoadLevel(world, level, setup);
		LoadLevelScreen.I().StartLevel();
		for (int i = 0; i < 300 && TheGame.GameState != TheGame.eGameState.STATE_PLAY; i++) Step(1);
	}

	// ---------------------------------------------------------------- during play (trigger callbacks)

	/// Steps frames sending first each frame the floor trigger callbacks the physics would send: the
	/// floor of the tile under the character enters its trigger when it changed (BlockIdentifier,
	/// CharacterObject), and each alien's collider gets the floor under it (AlienObject.CurrentBlockProperty).
	public static void Step(int frames, float dt = 1f / 30f)
	{
		for (int i = 0; i < frames; i++)
		{
			if (Character != null)
			{
				BlockProperty under = TileUnder(Character.transform.position);
				if (under != null && under.gameObject != BlockIdentifier.CurrentBlock) StandOn(under.gameObject);
				foreach (AlienObject ao in UnityEngine.Object.FindObjectsOfType(typeof(AlienObject)))
				{
					BlockProperty at = TileUnder(ao.transform.position);
					if (at != null && at != ao.CurrentBlockProperty && ao.LocalAlienTransform != null)
						ao.LocalAlienTransform.gameObject.SendMessage("OnTriggerEnter", Part(at.gameObject, "Floor"), SendMessageOptions.DontRequireReceiver);
				}
			}
			Host.Step(1, dt);
		}
	}

	/// The live tile whose floor covers that point (seen from above), or null.
	public static BlockProperty TileUnder(Vector3 p)
	{
		foreach (BlockProperty bp in UnityEngine.Object.FindObjectsOfType(typeof(BlockProperty)))
		{
			Transform f = bp.transform.Find("Mesh/Model/Floor");
			if (f == null) continue;
			Bounds b = f.GetComponent<BoxCollider>().bounds;
			if (Mathf.Abs(p.x - b.center.x) <= b.extents.x && Mathf.Abs(p.z - b.center.z) <= b.extents.z) return bp;
		}
		return null;
	}

	/// The tile (a BlockProperty root) the player stands on: its floor enters the player's trigger.
	public static void StandOn(GameObject tile)
	{
		Touch("OnTriggerEnter", tile.transform.Find("Mesh/Model/Floor").GetComponent<Collider>());
	}

	/// Sends a trigger callback ("OnTriggerEnter"/"OnTriggerStay"/"OnTriggerExit") with that collider
	/// to the character (CharacterObject, AccelerationControl, BlockIdentifier are on it).
	public static void Touch(string message, Collider collider)
	{
		Character.SendMessage(message, collider, SendMessageOptions.DontRequireReceiver);
	}

	/// A collider of a tile by its Model child name ("Floor", "TurnTrigger", "SlowLeft", "FloorDeath" ...).
	public static Collider Part(GameObject tile, string name)
	{
		return tile.transform.Find("Mesh/Model/" + name).GetComponent<Collider>();
	}

	/// The tiles placed on the lanes (parent "Lane"), by BlockID.
	public static List<BlockProperty> Tiles()
	{
		List<BlockProperty> tiles = new List<BlockProperty>();
		foreach (BlockProperty bp in UnityEngine.Object.FindObjectsOfType(typeof(BlockProperty)))
			if (bp.name.StartsWith("Block") && bp.BlockID >= 0 && bp.transform.parent != null && bp.transform.parent.name == "Lane") tiles.Add(bp);
		tiles.Sort((a, b) => a.BlockID.CompareTo(b.BlockID));
		return tiles;
	}

	// ---------------------------------------------------------------- scenes

	/// The menus' leftovers the level uses: a menu camera (MainCamera) and "LevelLoading/Camera/Panel"
	/// with LoadLevelScreen (Avatar, PauseAvatar, LoadingBackground, PausePanel, ButtonX ... wired),
	/// "LoadingButton" (UILabel) under the panel; "LoadingBackgroundPanel" and "LoadingMan".
	public static void BuildLoadingScreen()
	{
		new GameObject("SoundManager").AddComponent<SoundManager>();
		GameObject vo = new GameObject("VOUI");
		vo.AddComponent<AudioSource>();
		vo.AddComponent<VOUI>();
		GameObject menuCam = new GameObject("MenuCamera");
		menuCam.AddComponent<Camera>();
		menuCam.tag = "MainCamera";
		GameObject root = new GameObject("LevelLoading");
		root.SetActive(false);
		LoadingScreen = root;
		Transform cam = Child(root.transform, "Camera");
		cam.gameObject.AddComponent<Camera>().cullingMask = 0;
		Transform panel = Child(cam, "Panel");
		Child(panel, "LoadingButton").gameObject.AddComponent<UILabel>();
		LoadLevelScreen lls = panel.gameObject.AddComponent<LoadLevelScreen>();
		lls.LoadScreenPanel = panel.gameObject.AddComponent<UIPanel>();
		lls.LoadingCamera = cam.gameObject;
		Wire(lls);
		Child(lls.LoadingBackground.transform, "LButtonXSprite");
		new GameObject("LoadingBackgroundPanel");
		new GameObject("LoadingMan");
		root.SetActive(true);
	}

	/// The GameLevel scene. Objects by name: "GameManager" (TheGameBehaviour, LevelGenerator,
	/// ObjectRecycler, WorldScripts, PowerUpManager, LevelPickupSpaceshipManager, ObstacleManager,
	/// ItemInGamePickupManager; child "AlienManager"), "PathGenerator", "FloorPlane" (UVScroller),
	/// "LevelManager", "IntroCamera", "PlayerRig" (PlayerControl, its "FloorSensor" 1 above the rig
	/// casting onto the Default layer; children "LevelCamera" = the game
	/// camera, tag MainCamera, with the "CameraLevelStart" clip whose event starts the countdown;
	/// "Holder/Character" (CharacterObject, AccelerationControl, BlockIdentifier) with "Avatar",
	/// "MonsterTaker", "CharacterCollider", "DeadAvatar"; "SpawnPoint" (SpawnControl)), "AudioManager",
	/// "SFX" (SFXGlobalPlayer), "GUIRoot" (layer 10, its cameras seeing that layer only) with "GUIScript" (its panels:
	/// CloneGelPanel named "ResurrectPanel", TheDeathRepeatedPanel named "DieEnoughPanel", both off),
	/// "MainGUIManager", "TutorialPanel", "TutorialManager", "LevelEndScreen" (EndScreenPanel off),
	/// "FloatingMessages" (UIFloatingMessageManager).
	public static void BuildLevelScene()
	{
		// Objects are made in the order their Start must run (the stand-in starts them in creation
		// order): managers and GUI first, the character before the rig, the LevelManager last.
		List<GameObject> roots = new List<GameObject>();
		GameObject Root(string name) { GameObject go = new GameObject(name); go.SetActive(false); roots.Add(go); return go; }

		GameObject gm = GameManager = Root("GameManager");
		Root("PathGenerator");
		GameObject floor = Root("FloorPlane");
		floor.AddComponent<Renderer>();
		floor.AddComponent<UVScroller>();
		GameObject intro = Root("IntroCamera");
		gm.AddComponent<TheGameBehaviour>();
		LevelGenerator lg = gm.AddComponent<LevelGenerator>();
		lg.FloorPlane = floor;
		Wire(lg);
		gm.AddComponent<ObjectRecycler>().InitialList = new ObjectRecyclePrefabDef[0];
		WorldScripts ws = gm.AddComponent<WorldScripts>();
		ws.FloorPlane = floor;
		Wire(gm.AddComponent<LevelPickupSpaceshipManager>());
		gm.GetComponent<LevelPickupSpaceshipManager>().ShipObject.SetActive(false);
		gm.AddComponent<ObstacleManager>();
		gm.AddComponent<ItemInGamePickupManager>();
		Child(gm.transform, "AlienManager").gameObject.AddComponent<AlienManager>();

		AudioManager am = Root("AudioManager").AddComponent<AudioManager>();
		am.PlayOnStartup = false;
		am.RockaDudeMusic = am.RobotGirlMusic = new[] { new AudioClip() };
		am.WorldAmbientMusic = new AudioClip[0];
		Wire(Root("SFX").AddComponent<SFXGlobalPlayer>());

		// GUI
		GameObject gui = GUIRoot = Root("GUIRoot");
		Child(gui.transform, "GUICamera").gameObject.AddComponent<Camera>().cullingMask = 1 << BlockProperty.LAYER_UI;
		GUIScript gs = Child(gui.transform, "GUIScript").gameObject.AddComponent<GUIScript>();
		gs.CloneGelPanel = Child(gs.transform, "ResurrectPanel").gameObject;
		gs.TheDeathRepeatedPanel = Child(gs.transform, "DieEnoughPanel").gameObject;
		Wire(gs);
		gs.CloneGelPanel.SetActive(false);
		gs.TheDeathRepeatedPanel.SetActive(false);
		gs.PausePanel.SetActive(false);
		Wire(Child(gui.transform, "MainGUIManager").gameObject.AddComponent<MainGUIManager>());
		Transform tp = Child(gui.transform, "TutorialPanel");
		foreach (string n in new[] { "tutorial_arrow_D", "tutorial_arrow_L", "tutorial_arrow_R", "tutorial_arrow_U", "tutorial_particle_touch1",
			"tutorial_particle_touch2", "tutorial_particle_arrow_D", "tutorial_particle_arrow_L", "tutorial_particle_arrow_R",
			"tutorial_particle_arrow_U", "tutorial_HUD_ipad", "tutorial_left_stick", "tutorial_right_stick", "tutorial_shoulder_left",
			"tutorial_shoulder_right", "tutorial_alternative_right_stick", "tutorial_button_x", "tutorial_button_b" })
			Child(tp, n);
		Wire(tp.gameObject.AddComponent<TutorialPanel>());
		Child(gui.transform, "TutorialManager").gameObject.AddComponent<TutorialManager>();
		LevelEndScreen les = Child(gui.transform, "LevelEndScreen").gameObject.AddComponent<LevelEndScreen>();
		Wire(les);
		les.EndScreenPanel.gameObject.SetActive(false);
		Wire(Child(gui.transform, "FloatingMessages").gameObject.AddComponent<UIFloatingMessageManager>());
		foreach (Transform t in gui.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = BlockProperty.LAYER_UI;
		foreach (Camera c in gui.GetComponentsInChildren<Camera>(true)) c.cullingMask = 1 << BlockProperty.LAYER_UI;
		Wire(gm.AddComponent<PowerUpManager>());

		// Player rig: the character first
		GameObject ch = Character = new GameObject("Character");
		ch.SetActive(false);
		GameObject avatar = Child(ch.transform, "Avatar").gameObject;
		Clips(avatar.AddComponent<Animation>(), "run", "run_celebrate", "run_tired", "slide_l", "slide_r", "run_l", "run_r", "duck_02",
			"jump", "swipe", "swipeBig", "run_boost", "slide_boost_l", "slide_boost_r", "run_boost_l", "run_boost_r", "duck_boost",
			"jump_boost", "swipe_boost", "ko_wall", "ko_dead", "ko_down", "get_ready");
		AvatarCharacter ac = avatar.AddComponent<AvatarCharacter>();
		ac.AvatarMeshes = new[] { null, AvatarMesh("mh_char_male"), AvatarMesh("mh_char_girl"), AvatarMesh("mh_char_gentleman") };
		ac.AvatarTextures = new Texture[0];
		Child(ch.transform, "MonsterTaker");
		GameObject chCol = Child(ch.transform, "CharacterCollider").gameObject;
		chCol.tag = "CharacterCollider";
		chCol.layer = (int)LAYERS.CHARACTER;
		chCol.AddComponent<BoxCollider>();
		CharacterObject co = ch.AddComponent<CharacterObject>();
		co.DeadAvatar = Child(ch.transform, "DeadAvatar").gameObject;
		ch.AddComponent<AccelerationControl>();
		ch.AddComponent<BlockIdentifier>();
		GameObject rig = PlayerRig = Root("PlayerRig");
		ch.transform.parent = Child(rig.transform, "Holder");
		ch.SetActive(true);
		GameObject cam = GameCamera = Child(rig.transform, "LevelCamera").gameObject;
		cam.transform.localPosition = new Vector3(0f, 8f, -20f);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().cullingMask = ~(1 << BlockProperty.LAYER_UI);
		Animation camAnim = cam.AddComponent<Animation>();
		Clips(camAnim, "CameraLevelStart");
		camAnim["CameraLevelStart"].clip.AddEvent(new AnimationEvent { functionName = "StartCountDown", time = 0.1f });
		cam.AddComponent<CameraAnimationEvents>();
		cam.AddComponent<GrayscaleEffect>().enabled = false;
		ws.GameCamera = cam.GetComponent<Camera>();
		Wire(ws);
		Child(rig.transform, "SpawnPoint").gameObject.AddComponent<SpawnControl>();
		PlayerControl pc = rig.AddComponent<PlayerControl>();
		pc.DefaultSpeedOnStartup = 100f;
		pc.JumpSpeed = 60f;
		pc.JumpGravity = 150f;
		pc.DuckTime = 1f;
		Wire(pc);
		pc.FloorSensor.transform.localPosition = Vector3.up;   // casts down onto the floors (Default layer)
		pc.FloorLayerMask = 1 << 0;

		LevelManager lm = Root("LevelManager").AddComponent<LevelManager>();
		lm.IntroCamera = intro;
		lm.GameManager = gm;
		lm.GameCamera = cam.GetComponent<Camera>();
		Wire(lm);

		OnSceneBuilt?.Invoke(gm);
		foreach (GameObject go in roots) go.SetActive(true);
	}

	// ---------------------------------------------------------------- helpers

	static Transform Child(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		return go.transform;
	}

	static void Box(Transform parent, string name, Vector3 pos, Vector3 size, bool trigger, int layer, string tag)
	{
		Transform t = Child(parent, name);
		t.localPosition = pos;
		t.gameObject.layer = layer;
		t.gameObject.tag = tag;
		BoxCollider bc = t.gameObject.AddComponent<BoxCollider>();
		bc.size = size;
	}

	static void Clips(Animation anim, params string[] names)
	{
		foreach (string n in names) anim.AddClip(new AnimationClip(), n);
	}

	/// A blank avatar model with the body/extras/jetpack/net parts AvatarComponents looks for.
	static GameObject AvatarMesh(string prefix)
	{
		GameObject go = new GameObject(prefix);
		go.SetActive(false);
		foreach (string part in new[] { "_body", "_extras", "_jetpack", "_net" })
			Child(go.transform, prefix + part).gameObject.AddComponent<SkinnedMeshRenderer>();
		return Host.AddPrefab("Kit/Avatars/" + prefix, go);
	}

	/// Fills each public field of a scene component left empty, as the scene would: a GameObject
	/// or an engine/NGUI component gets a child named after the field (holding that component), an
	/// asset (material, clip, texture) a blank one. Game-class fields and [HideInInspector] ones stay.
	public static void Wire(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type t = f.FieldType;
			if (f.GetValue(c) as UnityEngine.Object != null || t.IsAbstract || t.Assembly == typeof(TheGame).Assembly
				|| f.IsDefined(typeof(HideInInspector), true) || f.IsDefined(typeof(NonSerializedAttribute), true)) continue;
			if (t == typeof(GameObject)) f.SetValue(c, Child(c.transform, f.Name).gameObject);
			else if (t == typeof(Transform)) f.SetValue(c, Child(c.transform, f.Name));
			else if (typeof(Component).IsAssignableFrom(t)) f.SetValue(c, Child(c.transform, f.Name).gameObject.AddComponent(t));
			else if (typeof(UnityEngine.Object).IsAssignableFrom(t)) f.SetValue(c, Activator.CreateInstance(t));
		}
	}
}
