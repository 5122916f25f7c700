using UnityEngine;

namespace GameTests;

/// <summary>
/// The host's part for the story and sound tests: what the title scene, the story level
/// StoryLevel_New, the bar scene TheBar and the intro prefab would hold.
/// </summary>
static class StoryWorld
{
	public static GameObject Obj(string name, GameObject parent = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	public static T Add<T>(string name, GameObject parent) where T : Component => Obj(name, parent).AddComponent<T>();

	public static Animation Anim(GameObject go, params string[] clips)
	{
		var a = go.AddComponent<Animation>();
		foreach (string c in clips) a.AddClip(new AnimationClip(), c);
		return a;
	}

	/// <summary>Sound, music, the voice UI, the speech bubble, the skip button, the title and world menus.</summary>
	public static void Title()
	{
		Obj("SoundManager").AddComponent<SoundManager>();
		var music = Obj("AudioManager").AddComponent<AudioManager>();
		music.MenuMusic = Clip("Menu");
		music.RobotGirlMusic = new[] { Clip("GirlA"), Clip("GirlB") };
		music.RockaDudeMusic = new[] { Clip("DudeA"), Clip("DudeB") };
		music.WorldAmbientMusic = new[] { Clip("Forest"), Clip("Ice") };
		var vo = Obj("VOUI");
		vo.AddComponent<AudioSource>();
		vo.AddComponent<VOUI>();

		var bubbleGo = Obj("SpeechBubble");
		Add<Camera>("Camera", bubbleGo);
		var b = bubbleGo.AddComponent<SpeechBubble>();
		var click = bubbleGo.AddComponent<IXTADORButtonMessage>();
		click.GroupName = "SystemSpeechBubble";
		click.ActionFunction = "OnSpeechBubbleClicked";
		click.GameStickButton = eIXTADORButtonEnum.IXTADOR_BUTTON_A;
		click.ActiveScreen = eIXTADORButtonActiveScreen.IXTADOR_SCREEN_SPEECHBUBLE;
		b.RootOfUI = Obj("UI", bubbleGo);
		b.TransitionRoot = Obj("Transition", b.RootOfUI);
		b.TransitionStartPos = Obj("Out", bubbleGo).transform;
		b.TransitionEndPos = Obj("In", bubbleGo).transform;
		b.BottomRightAnchor = Obj("BottomRightAnchor", b.RootOfUI).transform;
		b.BubbleSprite = Add<UISlicedSprite>("Bubble", b.TransitionRoot);
		b.BubbleAnchor = b.TransitionRoot.AddComponent<UIAnchor>();
		b.Icon = Add<UITexture>("Icon", b.TransitionRoot);
		b.RootOfSubtitles = Obj("Subtitles", b.TransitionRoot);
		b.LabelClippingPanel = Add<UIPanel>("Clip", b.RootOfSubtitles);
		b.Label = Add<UILabel>("Label", b.LabelClippingPanel.gameObject);

		var skip = Obj("SkipButton");
		skip.SetActive(false);
		var cam = Add<Camera>("Camera", skip).gameObject;
		var button = Obj("Button", Obj("BottomRightAnchor", Obj("Panel", Obj("Anchor", cam))));
		Obj("Background", button);
		var msg = button.AddComponent<UIButtonMessage>();
		msg.target = skip;
		msg.functionName = "OnSkipButtonClick";
		skip.AddComponent<SkipButton>().Root = cam;
		skip.SetActive(true);

		var title = Obj("TitleScreen");
		title.SetActive(false);
		var titleCam = Add<Camera>("TitleCamera", title);
		titleCam.tag = "MainCamera";
		Add<Camera>("MainMenuCamera", Obj("MissionSelection"));
		var menu = title.AddComponent<TitleScreenMenu>();
		menu.ExitGamePopUp = Obj("ExitGamePopUp", title);
		title.SetActive(true);
		menu.enabled = false; // the title screen's own start-up is not part of these jobs
		menu.RefreshMenues();
		var world = Obj("WorldScreen");
		world.SetActive(false);
		world.AddComponent<WorldScreenMenu>().enabled = false;
		world.SetActive(true);
	}

	public static AudioClip Clip(string name) => new AudioClip { name = name };

	/// <summary>The story level and the bar are created when the game asks for them.</summary>
	public static void Hook(bool older = false)
	{
		Host.OnLoadLevel = name =>
		{
			if (name == "StoryLevel_New") StoryLevel(older);
			else if (name == "TheBar") Bar();
		};
	}

	static Speaker Spk(string name, GameObject parent)
	{
		var go = Obj(name, parent);
		Anim(go, "idle1", "talk1");
		var s = go.AddComponent<Speaker>();
		s.IdleAnims = new[] { "idle1" };
		s.SpeakingAnims = new[] { "talk1" };
		return s;
	}

	static Camera Cam(string name, GameObject parent, bool motion = false)
	{
		var c = Add<Camera>(name, parent);
		if (motion) c.gameObject.AddComponent<CameraMotion>();
		return c;
	}

	/// <summary>StoryLevel_New: the StoryScreen and its StoryScriptRoot with one scene object per scene name.</summary>
	static void StoryLevel(bool older)
	{
		var go = Obj("StoryScreen");
		go.SetActive(false);
		go.AddComponent<AudioSource>();
		var screen = go.AddComponent<StoryScreen>();
		var scripts = screen.StoryScriptRoot = Obj("StoryScriptRoot", go);
		screen.SceneCam = Cam("SceneCam", go);
		screen.SceneUICam = Cam("SceneUICam", go);
		if (older)
		{
			OldIntro(Obj("GameIntro", scripts));
			OldShipIntro(Obj("ShipIntro", scripts));
			Template(Obj("TemplateScene", scripts));
		}
		else
		{
			Intro(Obj("GameIntro", scripts));
			ShipIntro(Obj("ShipIntro", scripts));
		}
		Standard(Obj("StandardScene", scripts));
		go.SetActive(true);
	}

	static void Intro(GameObject go)
	{
		var s = go.AddComponent<SpeechSceneIntro_New>();
		s.OpenAnimation = "open";
		s.ActivationRoot = Obj("Activation", go);
		Anim(s.ActivationRoot, "open");
		s.Speaker = Spk("ZubZub", s.ActivationRoot);
		s.IntroFab = IntroPrefab();
		s.ActorObject = Obj("Actor", go);
		s.SetObject = Obj("Set", go);
		s.ShieldObject = Obj("Shield", go);
		s.SectionCamPos = Obj("SectionCamPos", go);
		s.ScriptCamera = Cam("ScriptCamera", go, true);
		s.CloseUpCamera = Cam("CloseUpCamera", go);
		s.AvatarMaskEffect = Add<ParticleSystem>("AvatarMask", go);
	}

	static void OldIntro(GameObject go)
	{
		var s = go.AddComponent<SpeechSceneIntro>();
		s.OpenAnimation = "open";
		s.ActivationRoot = Obj("Activation", go);
		Anim(s.ActivationRoot, "open");
		s.Speaker = Spk("ZubZub", s.ActivationRoot);
		s.IntroFab = IntroPrefab();
		s.ScriptCamera = Cam("ScriptCamera", go);
	}

	/// <summary>The intro prefab: one object per section and the section camera.</summary>
	static GameObject IntroPrefab()
	{
		var go = Obj("INTRO");
		go.SetActive(false);
		var c = go.AddComponent<IntroPrefabControl>();
		c.SectionCamera = Cam("SectionCamera", go);
		c.SectionCamera.enabled = false;
		c.Net = Obj("Net", go);
		c.Indiginous = Obj("Indiginous", go);
		c.Planets = Obj("Planets", go);
		c.Money = Obj("Money", go);
		c.Shop = Obj("Shop", go);
		c.Logo = Obj("Logo", go);
		foreach (var section in new[] { c.Net, c.Indiginous, c.Planets, c.Money, c.Shop, c.Logo }) section.SetActive(false);
		return Host.AddPrefab("Prefabs/Story/INTRO", go);
	}

	static AvatarCharacter NoAvatar(string name, GameObject parent)
	{
		var a = Add<AvatarCharacter>(name, parent);
		a.AvatarMeshes = new GameObject[0];
		return a;
	}

	static void ShipIntro(GameObject go)
	{
		var s = go.AddComponent<SpeechSceneShipIntro_New>();
		s.OpenAnimation = "open";
		s.ActivationRoot = Obj("Activation", go);
		s.Speaker = Spk("Ship", s.ActivationRoot);
		s.DudeCharacter = NoAvatar("Dude", go);
		s.DudetteCharacter = NoAvatar("Dudette", go);
		s.SetObject = Obj("Set", go);
		s.ShipObject = Obj("Ship", go);
		s.ScriptCamera = Cam("ScriptCamera", go, true);
		s.SelectionCamera = Cam("SelectionCamera", go);
	}

	static void OldShipIntro(GameObject go)
	{
		var s = go.AddComponent<SpeechSceneShipIntro>();
		s.OpenAnimation = "open";
		s.ActivationRoot = Obj("Activation", go);
		s.Speaker = Spk("Ship", s.ActivationRoot);
	}

	static void Template(GameObject go)
	{
		var s = go.AddComponent<SpeechSceneTemplate>();
		s.OpenAnimation = "open";
		s.ActivationRoot = Obj("Activation", go);
		Anim(s.ActivationRoot, "open");
		s.Speaker = Spk("ZubZub", s.ActivationRoot);
		s.FirstLine.Add(new SpeechLine { Key = "GAME_INTRO_10", Text = "First" });
		s.Lines.Add(new SpeechLine { Key = "GAME_INTRO_20", Text = "Second" });
		s.Lines.Add(new SpeechLine { Key = "GAME_INTRO_30", Text = "Third" });
	}

	static void Standard(GameObject go)
	{
		var s = go.AddComponent<SpeechSceneStandard>();
		s.ActivationRootShip = Obj("ShipRoot", go);
		s.SHIP_Speaker = Spk("Ship", s.ActivationRootShip);
		s.ActivationRootZubZub = Obj("ZubZubRoot", go);
		Anim(s.ActivationRootZubZub, "open");
		s.ZUBZUB_Speaker = Spk("ZubZub", s.ActivationRootZubZub);
		s.ZubZubParticle = Add<ParticleSystem>("ZubZubParticle", s.ActivationRootZubZub);
		s.CameraToUse = Cam("StandardCamera", go);
		s.CameraMotionScript = s.CameraToUse.gameObject.AddComponent<CameraMotion>();
		s.ActivationRootShip.SetActive(false);
		s.ActivationRootZubZub.SetActive(false);
		s.CameraToUse.gameObject.SetActive(false);
	}

	/// <summary>TheBar: the two characters to pick, the ship AI, the bar camera and panels.</summary>
	static void Bar()
	{
		var bar = Obj("TheBar");
		bar.SetActive(false);
		bar.AddComponent<AudioSource>();
		var b = bar.AddComponent<TheBarScript>();
		var meshes = new[] { null, Meshes("mh_char_male"), Meshes("mh_char_girl") };
		b.SchoolGirlCharacter = Avatar("MH_char_girl", bar, meshes);
		b.RobotDudeCharacter = Avatar("MH_char_spaceman", bar, meshes);
		b.BarCamera = Cam("BarCamera", bar);
		b.FirstTimePanel = Obj("FirstTimePanel", bar);
		b.NormalPanel = Obj("NormalPanel", bar);
		b.RaySelected = Obj("RaySelected", bar);
		b.MariaSelected = Obj("MariaSelected", bar);
		Anim(Obj("MH_char_SHIP", Obj("TheSHIPAI", bar)), "idle1", "talk1", "talk2");
		bar.SetActive(true);
	}

	static AvatarCharacter Avatar(string name, GameObject parent, GameObject[] meshes)
	{
		var go = Obj(name, parent);
		Anim(go, "bar_idle", "bar_select_girl", "bar_select_male");
		var a = go.AddComponent<AvatarCharacter>();
		a.AvatarMeshes = meshes;
		a.AvatarTextures = new Texture[0];
		return a;
	}

	static GameObject Meshes(string prefix)
	{
		var go = Obj(prefix);
		go.SetActive(false);
		foreach (string part in new[] { "_body", "_extras", "_jetpack", "_net" }) Add<SkinnedMeshRenderer>(prefix + part, go);
		return Host.AddPrefab("Prefabs/Avatars/" + prefix, go);
	}
}
