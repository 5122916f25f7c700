// StoryLevel_New (loaded additively when a story scene is asked for): the story screen and its scenes.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// "StoryScreen" (StoryScreen, its AudioSource; SceneCam, SceneUICam) whose StoryScriptRoot holds
	/// one scene object per scene name, off until the story screen runs it: GameIntro
	/// (SpeechSceneIntro_New), ShipIntro (SpeechSceneShipIntro_New) and StandardScene (SpeechSceneStandard).
	/// </summary>
	static void BuildStory()
	{
		StoryScreen screen = StoryScreen();
		Intro(Obj("GameIntro", screen.StoryScriptRoot, false));
		ShipIntro(Obj("ShipIntro", screen.StoryScriptRoot, false));
		Standard(Obj("StandardScene", screen.StoryScriptRoot, false));
	}

	/// <summary>The story screen with its cameras and an empty script root.</summary>
	public static StoryScreen StoryScreen()
	{
		GameObject go = Root("StoryScreen");
		go.AddComponent<AudioSource>();
		StoryScreen screen = go.AddComponent<StoryScreen>();
		screen.StoryScriptRoot = Obj("StoryScriptRoot", go);
		screen.SceneCam = Cam("SceneCam", go);
		screen.SceneUICam = Cam("SceneUICam", go);
		UI(screen.SceneUICam.gameObject);
		return screen;
	}

	/// <summary>A speaker with its idle and talking clips.</summary>
	public static Speaker Speaker(string name, GameObject parent)
	{
		Speaker s = Animated(name, parent, "idle1", "talk1").AddComponent<Speaker>();
		s.IdleAnims = new[] { "idle1" };
		s.SpeakingAnims = new[] { "talk1" };
		return s;
	}

	/// <summary>A scene camera, optionally moved by CameraMotion.</summary>
	public static Camera Cam(string name, GameObject parent, bool motion)
	{
		Camera c = Cam(name, parent);
		if (motion) c.gameObject.AddComponent<CameraMotion>();
		return c;
	}

	static void Intro(GameObject go)
	{
		SpeechSceneIntro_New s = go.AddComponent<SpeechSceneIntro_New>();
		s.OpenAnimation = "open";
		s.ActivationRoot = Animated("Activation", go, "open");
		s.Speaker = Speaker("ZubZub", s.ActivationRoot);
		s.IntroFab = IntroPrefab;
		s.ActorObject = Obj("Actor", go);
		s.SetObject = Obj("Set", go);
		s.ShieldObject = Obj("Shield", go);
		s.SectionCamPos = Obj("SectionCamPos", go);
		s.ScriptCamera = Cam("ScriptCamera", go, true);
		s.CloseUpCamera = Cam("CloseUpCamera", go);
		s.AvatarMaskEffect = Add<ParticleSystem>("AvatarMask", go);
	}

	static void ShipIntro(GameObject go)
	{
		SpeechSceneShipIntro_New s = go.AddComponent<SpeechSceneShipIntro_New>();
		s.OpenAnimation = "open";
		s.ActivationRoot = Obj("Activation", go);
		s.Speaker = Speaker("Ship", s.ActivationRoot);
		s.DudeCharacter = Avatar("Dude", go);
		s.DudetteCharacter = Avatar("Dudette", go);
		s.SetObject = Obj("Set", go);
		s.ShipObject = Obj("Ship", go);
		s.ScriptCamera = Cam("ScriptCamera", go, true);
		s.SelectionCamera = Cam("SelectionCamera", go);
	}

	static void Standard(GameObject go)
	{
		SpeechSceneStandard s = go.AddComponent<SpeechSceneStandard>();
		s.ActivationRootShip = Obj("ShipRoot", go, false);
		s.SHIP_Speaker = Speaker("Ship", s.ActivationRootShip);
		s.ActivationRootZubZub = Animated("ZubZubRoot", go, "open");
		s.ActivationRootZubZub.SetActive(false);
		s.ZUBZUB_Speaker = Speaker("ZubZub", s.ActivationRootZubZub);
		s.ZubZubParticle = Add<ParticleSystem>("ZubZubParticle", s.ActivationRootZubZub);
		s.CameraToUse = Cam("StandardCamera", go);
		s.CameraMotionScript = s.CameraToUse.gameObject.AddComponent<CameraMotion>();
		s.CameraToUse.gameObject.SetActive(false);
	}

	/// <summary>The intro's prefab (Prefabs/Story/INTRO): one object per section and the section camera.</summary>
	public static GameObject IntroPrefab { get { return Resources.Load("Prefabs/Story/INTRO", typeof(GameObject)) as GameObject; } }

	static void StoryPrefabs()
	{
		GameObject go = Obj("INTRO", null, false);
		IntroPrefabControl c = go.AddComponent<IntroPrefabControl>();
		c.SectionCamera = Cam("SectionCamera", go);
		c.SectionCamera.enabled = false;
		c.Net = Obj("Net", go, false);
		c.Indiginous = Obj("Indiginous", go, false);
		c.Planets = Obj("Planets", go, false);
		c.Money = Obj("Money", go, false);
		c.Shop = Obj("Shop", go, false);
		c.Logo = Obj("Logo", go, false);
		Host.AddPrefab("Prefabs/Story/INTRO", go);
	}
}
