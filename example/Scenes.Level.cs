// GameLevel (loaded additively over the menus): the level under its root "TheLevel", which the level
// end destroys; and the prefabs the shipped tile sets and worlds name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static partial class Scenes
{
	public const float TileLength = 40f;
	public const float TileLimit = 8f;

	/// <summary>
	/// "TheLevel", its children made in the order their Start must run: "GameManager" (TheGameBehaviour,
	/// LevelGenerator, ObjectRecycler, WorldScripts, LevelPickupSpaceshipManager, ObstacleManager,
	/// ItemInGamePickupManager, PowerUpManager; child "AlienManager"), "PathGenerator", "FloorPlane"
	/// (UVScroller), "IntroCamera", "SFX" (SFXGlobalPlayer), "GUIRoot" (BuildLevelGUI); "PlayerRig"
	/// (PlayerControl; "LevelCamera", the game camera, with the "CameraLevelStart" clip whose event
	/// starts the countdown; "Holder/Character" (CharacterObject, AccelerationControl, BlockIdentifier)
	/// with "Avatar" (its clips, the swipes' "AlienCaught" event, the big swipe's "BigSwipeCatch" event,
	/// PowerSwipeNet, AvatarAnimEvents), "MonsterTaker", "CharacterCollider", the catch zone and
	/// "DeadAvatar"; "SpawnPoint" (SpawnControl)); "LevelManager" last.
	/// </summary>
	static void BuildLevel()
	{
		GameObject level = Root("TheLevel");
		GameObject gm = Obj("GameManager", level);
		Obj("PathGenerator", level);
		GameObject floor = Obj("FloorPlane", level);
		floor.AddComponent<Renderer>();
		floor.AddComponent<UVScroller>();
		GameObject intro = Obj("IntroCamera", level);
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
		Obj("AlienManager", gm).AddComponent<AlienManager>();
		Wire(Obj("SFX", level).AddComponent<SFXGlobalPlayer>());

		BuildLevelGUI(level);
		Wire(gm.AddComponent<PowerUpManager>());

		// Player rig: the character made first, so that it starts first
		GameObject ch = Obj("Character", null, false);
		string[] clips = { "run", "run_celebrate", "run_tired", "slide_l", "slide_r", "run_l", "run_r", "duck_02",
			"jump", "swipe", "swipeBig", "run_boost", "slide_boost_l", "slide_boost_r", "run_boost_l", "run_boost_r", "duck_boost",
			"jump_boost", "swipe_boost", "ko_wall", "ko_dead", "ko_down", "get_ready" };
		GameObject avatar = Avatar("Avatar", ch, clips).gameObject;
		foreach (string clip in new[] { "swipe", "swipe_boost" })
			avatar.animation[clip].clip.AddEvent(new AnimationEvent { functionName = "AlienCaught", time = 0.1f });
		avatar.animation["swipeBig"].clip.AddEvent(new AnimationEvent { functionName = "BigSwipeCatch", time = 0.1f });
		avatar.AddComponent<PowerSwipeNet>();
		avatar.AddComponent<AudioSource>();
		Wire(avatar.AddComponent<AvatarAnimEvents>());
		Obj("MonsterTaker", ch);
		GameObject chCol = Obj("CharacterCollider", ch);
		chCol.tag = "CharacterCollider";
		chCol.layer = (int)LAYERS.CHARACTER;
		chCol.AddComponent<BoxCollider>();
		GameObject zone = Obj("CatchZone", ch);
		zone.layer = BlockProperty.LAYER_MONSTER_TAKER;
		zone.AddComponent<BoxCollider>();
		CharacterObject co = ch.AddComponent<CharacterObject>();
		co.DeadAvatar = Obj("DeadAvatar", ch);
		ch.AddComponent<AccelerationControl>();
		ch.AddComponent<BlockIdentifier>();
		GameObject rig = Obj("PlayerRig", level);
		ch.transform.parent = Obj("Holder", rig).transform;
		ch.SetActive(true);
		GameObject cam = Obj("LevelCamera", rig);
		cam.transform.localPosition = new Vector3(0f, 8f, -20f);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().cullingMask = ~(1 << BlockProperty.LAYER_UI);
		Animation camAnim = cam.AddComponent<Animation>();
		camAnim.AddClip(new AnimationClip { name = "CameraLevelStart" }, "CameraLevelStart");
		camAnim["CameraLevelStart"].clip.AddEvent(new AnimationEvent { functionName = "StartCountDown", time = 0.1f });
		cam.AddComponent<CameraAnimationEvents>();
		cam.AddComponent<GrayscaleEffect>().enabled = false;
		ws.GameCamera = cam.GetComponent<Camera>();
		Wire(ws);
		Obj("SpawnPoint", rig).AddComponent<SpawnControl>();
		PlayerControl pc = rig.AddComponent<PlayerControl>();
		pc.DefaultSpeedOnStartup = 100f;
		pc.JumpSpeed = 60f;
		pc.JumpGravity = 150f;
		pc.DuckTime = 1f;
		Wire(pc);
		pc.FloorSensor.transform.localPosition = Vector3.up;   // casts down onto the floors (Default layer)
		pc.FloorLayerMask = 1 << 0;

		LevelManager lm = Add<LevelManager>("LevelManager", level);
		lm.IntroCamera = intro;
		lm.GameManager = gm;
		lm.GameCamera = cam.GetComponent<Camera>();
		Wire(lm);
	}

	/// <summary>
	/// The level's GUI under parent: "GUIRoot" (layer 10, its own camera) with "GUIScript" (its panels,
	/// both off, each with its gamepad menu over its buttons: CloneGelPanel "ResurrectPanel", the gels'
	/// and the no button sending to parent's "GameManager", with the gel counts; the DeathRepeatedPanel
	/// "DieEnoughPanel", its buy, give-up and in-app shop buttons and its "MessageBox", the "DieEnough"
	/// pad group, with YES/OK (tap and pad A) and NO sending to the panel), "MainGUIManager",
	/// "TutorialPanel" (its prompt icons animated), "TutorialManager" (the tutorial's track sets),
	/// "MiniMissionGUILabel", "LevelEndScreen" (EndScreenPanel off, with its success and failure screens
	/// and the next, replay, shop and menu buttons) and "FloatingMessages" (UIFloatingMessageManager).
	/// </summary>
	public static GUIScript BuildLevelGUI(GameObject parent)
	{
		GameObject gui = Obj("GUIRoot", parent);
		Cam("GUICamera", gui);
		GUIScript gs = Add<GUIScript>("GUIScript", gui);
		GameObject resurrect = gs.CloneGelPanel = Obj("ResurrectPanel", gs.gameObject);
		RebirthButtons(resurrect, parent.transform.Find("GameManager")?.gameObject, "OnRegenStandard", "OnRegenAdvanced", "OnRegenElite", "OnDontUseCloneGel");
		gs.CloneRegenStandard = Label("CloneRegenStandard", resurrect);
		gs.CloneRegenAdvanced = Label("CloneRegenAdvanced", resurrect);
		gs.CloneRegenElite = Label("CloneRegenElite", resurrect);
		GameObject dieEnough = gs.TheDeathRepeatedPanel = Obj("DieEnoughPanel", gs.gameObject);
		Wire(gs);
		DeathRepeatedPanel repeated = dieEnough.AddComponent<DeathRepeatedPanel>();
		RebirthButtons(dieEnough, dieEnough, "OnBuyStandard", "OnBuyAdvanced", "OnBuyElite", "GiveUp", "GoToInAppShop");
		repeated.MessageBox = Obj("MessageBox", dieEnough);
		repeated.MessageBox.AddComponent<IXTADORButtonGroup>().GroupName = "DieEnough";
		repeated.MessageString = Label("MessageString", repeated.MessageBox);
		repeated.YesButton = Button("YesButton", repeated.MessageBox, dieEnough, "HideMessageBox", eIXTADORButtonEnum.IXTADOR_BUTTON_A, "DieEnough").gameObject;
		repeated.YesButton.AddComponent<UILabel>();
		repeated.NoButton = Button("NoButton", repeated.MessageBox, dieEnough, "HideMessageBox");
		repeated.NoButtonImage = Obj("NoButtonImage", repeated.MessageBox);
		Wire(repeated);
		gs.CloneGelPanel.SetActive(false);
		gs.TheDeathRepeatedPanel.SetActive(false);
		gs.PausePanel.SetActive(false);
		Wire(Add<MainGUIManager>("MainGUIManager", gui));
		GameObject tp = Obj("TutorialPanel", gui);
		foreach (string n in new[] { "tutorial_arrow_D", "tutorial_arrow_L", "tutorial_arrow_R", "tutorial_arrow_U", "tutorial_particle_touch1",
			"tutorial_particle_touch2", "tutorial_particle_arrow_D", "tutorial_particle_arrow_L", "tutorial_particle_arrow_R",
			"tutorial_particle_arrow_U", "tutorial_HUD_ipad", "tutorial_left_stick", "tutorial_right_stick", "tutorial_shoulder_left",
			"tutorial_shoulder_right", "tutorial_alternative_right_stick", "tutorial_button_x", "tutorial_button_b" })
			Obj(n, tp);
		foreach (Transform icon in tp.transform) icon.gameObject.AddComponent<Animation>();
		// The touch hints (boost, power-up) are one-shot particle effects, hidden once their particles die.
		foreach (string n in new[] { "tutorial_particle_touch1", "tutorial_particle_touch2" })
			Add<ParticleSystem>("Particles", tp.transform.Find(n).gameObject).loop = false;
		Wire(tp.AddComponent<TutorialPanel>());
		TutorialManager tm = Add<TutorialManager>("TutorialManager", gui);
		// The lessons' set: its tutorial turns and junction are only queued by name (never drawn, ActiveAfterNoBlocks past any
		// run), so a junction's branch, made from it, lays none of them, and a branch kept as tutorial 3's third turn runs on.
		tm.TiltObstacle = tm.SlideObstacle = tm.JumpObstacle = tm.TurnObstacle = tm.SwipeObstacle =
			(BlockDataHolder)Resources.Load("Data/Blocks/ForestTutorialTiles", typeof(BlockDataHolder));
		// Tutorial 1 leaves jump, duck and turns off, tutorial 2 turns: the level's run after each holds no tile needing them.
		// So does tutorial 3's boost lesson after its turns (StraightObstacle), out of tutorial mode.
		tm.TutorialLevel1 = (BlockDataHolder)Resources.Load("Data/Blocks/ForestTutorial1Tiles", typeof(BlockDataHolder));
		tm.TutorialLevel2 = tm.StraightObstacle = (BlockDataHolder)Resources.Load("Data/Blocks/ForestTutorial2Tiles", typeof(BlockDataHolder));
		tm.TutorialLevel3 = (BlockDataHolder)Resources.Load("Data/Blocks/ForestTiles", typeof(BlockDataHolder));
		Label("MiniMissionGUILabel", gui);
		BuildLevelEnd(gui);
		UIFloatingMessageManager floating = Add<UIFloatingMessageManager>("FloatingMessages", gui);
		Wire(floating);
		foreach (EndScreenComponents c in gui.GetComponentsInChildren<EndScreenComponents>(true)) c.FloatMessageManager = floating;
		UI(gui);
		return gs;
	}

	/// <summary>A rebirth panel's buttons, named after the function each sends to target, and its gamepad menu over them.</summary>
	static void RebirthButtons(GameObject panel, GameObject target, params string[] functions)
	{
		UIButtonMessage[] buttons = new UIButtonMessage[functions.Length];
		for (int i = 0; i < functions.Length; i++) buttons[i] = Button(functions[i], panel, target, functions[i]).GetComponent<UIButtonMessage>();
		panel.AddComponent<GSRebirthScreen>().MenuButtons = buttons;
	}

	/// <summary>
	/// The level end screen: its panel (off) with the tip title, the next ("NextLevel"), share, rate,
	/// replay, shop and menu buttons (next, replay, shop and menu also on the pad's A, X, Y and B
	/// while no shop is open) and the sub-screens in EndScreenTypes order (none, success, failure:
	/// with its "Splat").
	/// </summary>
	static void BuildLevelEnd(GameObject gui)
	{
		LevelEndScreen les = Add<LevelEndScreen>("LevelEndScreen", gui);
		GameObject panel = (les.EndScreenPanel = Add<UIPanel>("EndScreenPanel", les.gameObject)).gameObject;
		GameObject EndButton(string name, string function, eIXTADORButtonEnum pad)
		{
			IXTADORButtonMessage button = Button(name, panel, les.gameObject, function, pad);
			button.ActiveScreen = eIXTADORButtonActiveScreen.IXTADOR_SCREEN_NOT_SHOP;
			return button.gameObject;
		}
		les.NextLevel = EndButton("NextLevel", "OnLoadNextLevel", eIXTADORButtonEnum.IXTADOR_BUTTON_A).AddComponent<UISprite>();
		les.TwitterButton = Button("TwitterButton", panel, les.gameObject, "SocialLinkTwitter");
		les.FacebookButton = Button("FacebookButton", panel, les.gameObject, "SocialLinkFacebook");
		les.RateMeButton = Button("RateMeButton", panel, les.gameObject, "SocialRateMeButton");
		Wire(les);
		Label("TipTitle", panel);
		EndButton("ReplayButton", "OnClickReplay", eIXTADORButtonEnum.IXTADOR_BUTTON_X);
		EndButton("ShopButton", "OnClickShopEndScreen", eIXTADORButtonEnum.IXTADOR_BUTTON_Y);
		EndButton("MenuButton", "LEGoToMainMenu", eIXTADORButtonEnum.IXTADOR_BUTTON_B);
		les.ScreenComponents = new EndScreenComponents[3];
		for (int i = 1; i < 3; i++) Wire(les.ScreenComponents[i] = Add<EndScreenComponents>(i == 1 ? "Success" : "Failure", panel));
		Add<UITexture>("Splat", les.ScreenComponents[2].gameObject);
		panel.SetActive(false);
	}

	// ---------------------------------------------------------------- during play

	/// <summary>
	/// Steps frames doing the physics' trigger part for the floors first each frame (there is no
	/// physics world): the floor of the tile under the character enters its trigger when it changed
	/// (BlockIdentifier, CharacterObject), and each alien's collider gets the floor under it. Without
	/// a character it is a plain step.
	/// </summary>
	public static void Step(int frames = 1, float dt = 1f / 30f)
	{
		for (int i = 0; i < frames; i++)
		{
			CharacterObject character = CharacterObject.I();
			if (character != null)
			{
				BlockProperty under = TileUnder(character.transform.position);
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

	/// <summary>The live tile whose floor covers that point (seen from above), or null.</summary>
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

	/// <summary>The tile (a BlockProperty root) the player stands on: its floor enters the character's trigger.</summary>
	public static void StandOn(GameObject tile)
	{
		CharacterObject.I().gameObject.SendMessage("OnTriggerEnter", Part(tile, "Floor"), SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>A collider of a tile by its Model child name ("Floor", "TurnTrigger", "SlowLeft", "FloorDeath" ...).</summary>
	public static Collider Part(GameObject tile, string name)
	{
		return tile.transform.Find("Mesh/Model/" + name).GetComponent<Collider>();
	}

	// ---------------------------------------------------------------- prefabs

	/// <summary>
	/// Every prefab the shipped tile sets and worlds name: tiles by their data BlockType, start
	/// blocks, aliens (friendly from the data), obstacles; and the power-ups' particle effects, the
	/// collect barrier (with its particles) and the collector cloud (with its catch ring; its trigger over
	/// the track's width).
	/// </summary>
	static void LevelPrefabs()
	{
		HashSet<string> registered = new HashSet<string>();
		foreach (string fx in new[] { "particle_boost_recharge_smoke", "particle_boost_recharge_full", "PowerUpBeamCloud/catch_ring" })
		{
			GameObject go = Obj(LastPart(fx), null, false);
			go.AddComponent<ParticleSystem>();
			Host.AddPrefab("Prefabs/PowerUps/" + fx, go);
		}
		// The barrier and the cloud are triggers on Ignore Raycast (2), out of the runner's floor cast.
		GameObject barrier = Obj("CollectBarrier", null, false), cloud = Obj("collector_cloud", null, false);
		foreach (GameObject go in new[] { barrier, cloud }) { go.layer = 2; go.AddComponent<BoxCollider>(); }
		// The cloud, ahead of the runner and 1.7 to its right, reaches over the track's whole width.
		cloud.GetComponent<BoxCollider>().size = new Vector3(24f, 10f, 20f);
		barrier.AddComponent<PowerUp_CollectBarrier_TriggerScript>().Barrier = Add<ParticleSystem>("BarrierParticles", barrier);
		cloud.AddComponent<PowerUp_CloudBeam_CloudSphereTrigger>().ParticleRing = (GameObject)Resources.Load("Prefabs/PowerUps/PowerUpBeamCloud/catch_ring", typeof(GameObject));
		Host.AddPrefab("Prefabs/PowerUps/CollectBarrier", barrier);
		Host.AddPrefab("Prefabs/PowerUps/PowerUpBeamCloud/collector_cloud", cloud);
		void Tile(JsonElement b)
		{
			string path = b.GetProperty("PrefabObject").GetString();
			if (registered.Add(path))
				Host.AddPrefab(path, MakeTile(LastPart(path), Enum.Parse<BlockProperty.BlockType>(b.GetProperty("BlockType").GetString())));
		}
		void Alien(JsonElement a)
		{
			string path = a.GetProperty("AlienPrefab").GetString();
			if (registered.Add(path))
				Host.AddPrefab(path, MakeAlien(LastPart(path), a.TryGetProperty("IsFriendly", out JsonElement f) && f.GetBoolean()));
		}
		string data = Path.Combine(Host.ResourcesRoot, "Data");
		foreach (string file in Directory.GetFiles(Path.Combine(data, "Blocks"), "*.json"))
		{
			JsonElement root = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
			// An obstacle prefab Prefabs/Obstacles/Obstacle_World has the world's obstacle class, ObstacleWorld.
			if (root.TryGetProperty("obstacle_data", out JsonElement obstacle) && obstacle.ValueKind == JsonValueKind.Object && registered.Add(obstacle.GetProperty("ObstaclePrefab").GetString()))
			{
				string path = obstacle.GetProperty("ObstaclePrefab").GetString();
				GameObject go = Obj(LastPart(path), null, false);
				go.AddComponent<Renderer>();
				go.AddComponent(typeof(ObstacleObject).Assembly.GetType(LastPart(path).Replace("_", "")));
				Host.AddPrefab(path, go);
			}
			foreach (JsonElement b in Each(root, "blockdata_list")) Tile(b);
			foreach (JsonElement s in Each(root, "sectiondata_list"))
			{
				foreach (JsonElement b in Each(s, "AllowedTiles")) Tile(b);
				foreach (JsonElement a in Each(s, "AliensForSection")) Alien(a);
			}
			foreach (JsonElement a in Each(root, "default_alien_list")) Alien(a);
		}
		foreach (string file in Directory.GetFiles(Path.Combine(data, "Worlds"), "*.json"))
			foreach (JsonElement l in Each(JsonDocument.Parse(File.ReadAllText(file)).RootElement, "Levels"))
			{
				string start = l.GetProperty("LevelStartPrefab").GetString();
				if (registered.Add(start)) Host.AddPrefab(start, MakeTile(LastPart(start), BlockProperty.BlockType.STRAIGHT));
			}
	}

	/// <summary>The number a collect-the-numbers challenge places on the track, with its label.</summary>
	static void ChallengePrefabs()
	{
		GameObject number = Obj("NumberItem", null, false);
		number.AddComponent<MiniMission_CollectNumbers_Object>().TheLabelX = Label("Label", number);
		Host.AddPrefab("Prefabs/MiniMissions/NumberItem", number);
	}

	static IEnumerable<JsonElement> Each(JsonElement e, string name)
	{
		if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out JsonElement a) && a.ValueKind == JsonValueKind.Array)
			foreach (JsonElement x in a.EnumerateArray()) yield return x;
	}

	static string LastPart(string path) { return path.Substring(path.LastIndexOf('/') + 1); }

	/// <summary>
	/// A tile as the game reads it: BlockProperty (BlockName the tile's name) on the root; Mesh/Model
	/// holds start_node, end_node (end_node1 on a junction: its side lane, to the left) and the
	/// colliders, so a floor collider's parent.parent.parent is the root; ItemSpawnPoints/1,4,7 under the root.
	/// Straights run TileLength along +z; a LEFT/RIGHT tile ends 10 to that side facing that way.
	/// Colliders (Model children): "Floor" (tag FloorBlock, box 20 x 1 x length, its top at 0); on LEFT/RIGHT/JUNCTION a
	/// trigger "TurnTrigger" (layer 22, tag TurnLeft/TurnRight; a junction's is TurnLeft and it is
	/// JunctionLeft) at z 3-7, ahead of the corner at 10: the rig eases round over a distance that grows
	/// with speed, and a turn begun there ends on the next tile's floor at run and at boost speed;
	/// a junction's "KeepAddPath" / "ClearAddPath" (layer 22, tags of those names);
	/// on straights the side walls "SlowLeft"/"SlowRight" at the lane limits (tags WallLeft/WallRight); obstacle tiles
	/// whose name holds "Gap" have "FloorDeath" (layer 15), others "DuckDeath" and "RockCollider".
	/// The tutorial's tiles (named ..._Tutorial), layer 22: a turn tile's "TutorialBlock" at its start
	/// (z 0-2, before the turn trigger; tag TutorialBlock: lets the turn through), an obstacle's "Counter"
	/// past it, from the floor to over a jump's top (tag TutorialCounter, with the duck counter on a "Duck"
	/// tile, else the jump counter).
	/// The touch items, under the root: "LightBeam" on a Forest straight, "orb" and "flame" on a Ghost one.
	/// Lane limits: LimitLeft -TileLimit, LimitRight TileLimit.
	/// </summary>
	public static GameObject MakeTile(string name, BlockProperty.BlockType type)
	{
		GameObject root = Obj(name, null, false);
		BlockProperty bp = root.AddComponent<BlockProperty>();
		bp.BlockName = name;
		bp.TheBlockType = type;
		bp.LimitLeft = -TileLimit;
		bp.LimitRight = TileLimit;
		GameObject model = Obj("Model", Obj("Mesh", root));
		bool turn = type == BlockProperty.BlockType.LEFT || type == BlockProperty.BlockType.RIGHT;
		float len = turn ? 20f : TileLength;
		Obj("start_node", model);
		Transform end = Obj("end_node", model).transform;
		if (turn)
		{
			float side = type == BlockProperty.BlockType.LEFT ? -1f : 1f;
			end.localPosition = new Vector3(10f * side, 0f, 10f);
			end.localRotation = Quaternion.Euler(new Vector3(0f, 90f * side, 0f));
		}
		else end.localPosition = new Vector3(0f, 0f, len);
		Box(model, "Floor", new Vector3(0f, -0.5f, len / 2f), new Vector3(20f, 1f, len), 0, "FloorBlock");
		if (turn || type == BlockProperty.BlockType.JUNCTION)
			Box(model, "TurnTrigger", new Vector3(0f, 1f, 5f), new Vector3(20f, 4f, 4f), BlockProperty.LAYER_BLOCK_ACTION,
				type == BlockProperty.BlockType.RIGHT ? "TurnRight" : "TurnLeft");
		if (type == BlockProperty.BlockType.JUNCTION)
		{
			bp.JunctionLeft = true;
			Transform end1 = Obj("end_node1", model).transform;
			end1.localPosition = new Vector3(-10f, 0f, 10f);
			end1.localRotation = Quaternion.Euler(new Vector3(0f, -90f, 0f));
			Box(model, "KeepAddPath", new Vector3(-10f, 1f, 10f), new Vector3(2f, 4f, 20f), BlockProperty.LAYER_BLOCK_ACTION, "KeepAddPath");
			Box(model, "ClearAddPath", new Vector3(0f, 1f, 30f), new Vector3(20f, 4f, 2f), BlockProperty.LAYER_BLOCK_ACTION, "ClearAddPath");
		}
		if (!turn && type != BlockProperty.BlockType.JUNCTION)
		{
			Box(model, "SlowLeft", new Vector3(-TileLimit, 1f, len / 2f), new Vector3(1f, 4f, len), 0, "WallLeft");
			Box(model, "SlowRight", new Vector3(TileLimit, 1f, len / 2f), new Vector3(1f, 4f, len), 0, "WallRight");
		}
		if (type == BlockProperty.BlockType.STRAIGHT_OBSTACLE)
		{
			if (name.Contains("Gap")) Box(model, "FloorDeath", new Vector3(0f, 0f, 20f), new Vector3(20f, 1f, 6f), BlockProperty.LAYER_DEATH_FALL, "Untagged");
			else
			{
				Box(model, "DuckDeath", new Vector3(0f, 3f, 20f), new Vector3(20f, 2f, 2f), 0, "Untagged");
				Box(model, "RockCollider", new Vector3(0f, 1f, 20f), new Vector3(6f, 2f, 2f), 0, "Untagged");
			}
		}
		if (name.EndsWith("_Tutorial"))
		{
			bool obstacle = type == BlockProperty.BlockType.STRAIGHT_OBSTACLE;
			// The counter reaches from the floor to over a jump's top (about 21 with the rig's jump), so a runner
			// running through or jumping over the obstacle passes it.
			GameObject t = Box(model, obstacle ? "Counter" : "TutorialBlock", new Vector3(0f, obstacle ? 11f : 1f, obstacle ? 30f : 1f),
				new Vector3(20f, obstacle ? 24f : 4f, 2f), BlockProperty.LAYER_BLOCK_ACTION, obstacle ? "TutorialCounter" : "TutorialBlock");
			if (obstacle) t.AddComponent(name.Contains("Duck") ? typeof(TutorialDuckCounter) : typeof(TutorialJumpCounter));
		}
		// The touch challenges' items on the straights (triggers on Ignore Raycast, 2): a light beam on the
		// Forest's (MM_42), an orb and a flame on the Ghost's (MM_233, MM_234).
		if (name.Contains("_Straight"))
			foreach (string item in name.StartsWith("Forest") ? new[] { "LightBeam" } : name.StartsWith("Ghost") ? new[] { "orb", "flame" } : new string[0])
			{
				GameObject go = Box(root, item, new Vector3(0f, 1f, len / 2f), new Vector3(2f, 2f, 2f), 2, "Untagged");
				if (item == "LightBeam") go.AddComponent<LightBeamTouchTrigger>();
				else go.AddComponent<MiniMIssion_ItemCollectOnTouch>();
			}
		GameObject spawns = Obj("ItemSpawnPoints", root);
		foreach (int id in new[] { 1, 4, 7 }) Obj(id.ToString(), spawns).transform.localPosition = new Vector3(id - 4, 0f, len / 2f);
		return root;
	}

	static GameObject Box(GameObject parent, string name, Vector3 pos, Vector3 size, int layer, string tag)
	{
		GameObject go = Obj(name, parent);
		go.transform.localPosition = pos;
		go.layer = layer;
		go.tag = tag;
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	/// <summary>
	/// An alien: AlienObject with LocalAlienTransform ("Collider", a trigger box, with "Body", the box on
	/// layer 20 above the ground that nets and taps find) and MeshObject ("Mesh", an Animation with the
	/// clips AlienObject sets up), and a "Shadow" child.
	/// </summary>
	public static GameObject MakeAlien(string name, bool friendly)
	{
		GameObject root = Obj(name, null, false);
		GameObject col = Obj("Collider", root);
		col.AddComponent<BoxCollider>();
		GameObject body = Obj("Body", col);
		body.transform.localPosition = Vector3.up;
		body.layer = BlockProperty.LAYER_MONSTER;
		body.AddComponent<BoxCollider>();
		GameObject mesh = Animated("Mesh", root, "run", "run_back", "run_l", "run_r", "duck", "jump", "Caught");
		Obj("Shadow", root);
		root.AddComponent<AudioSource>();
		AlienObject ao = root.AddComponent<AlienObject>();
		ao.IsFriendly = friendly;
		ao.LocalAlienTransform = col.transform;
		ao.MeshObject = mesh;
		col.AddComponent<AlienTriggerHandler>().MyAlienObject = ao;
		return root;
	}
}
