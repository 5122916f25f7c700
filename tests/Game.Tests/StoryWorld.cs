using UnityEngine;

namespace GameTests;

/// <summary>
/// The story level of an older version, for its scene classes (SpeechSceneIntro, SpeechSceneShipIntro,
/// SpeechSceneTemplate): the start's story screen (example/Scenes.Story.cs) holding those scenes.
/// </summary>
static class StoryWorld
{
	/// <summary>The start's scenes, with the older story level built when the story level is asked for.</summary>
	public static void Older()
	{
		Host.OnLoadLevel = name =>
		{
			if (name != "StoryLevel_New") Scenes.Build(name);
			else
			{
				StoryScreen screen = Scenes.StoryScreen();
				screen.SceneCam.tag = "MainCamera";   // the scene's view, which the template scene moves
				GameObject scripts = screen.StoryScriptRoot;
				Intro(Scenes.Obj("GameIntro", scripts, false));
				ShipIntro(Scenes.Obj("ShipIntro", scripts, false));
				Template(Scenes.Obj("TemplateScene", scripts, false));
				Scenes.Wake();
			}
		};
	}

	static void Intro(GameObject go)
	{
		var s = go.AddComponent<SpeechSceneIntro>();
		s.OpenAnimation = "open";
		s.ActivationRoot = Scenes.Animated("Activation", go, "open");
		s.Speaker = Scenes.Speaker("ZubZub", s.ActivationRoot);
		s.IntroFab = Scenes.IntroPrefab;
		s.ScriptCamera = Scenes.Cam("ScriptCamera", go);
	}

	static void ShipIntro(GameObject go)
	{
		var s = go.AddComponent<SpeechSceneShipIntro>();
		s.OpenAnimation = "open";
		s.ActivationRoot = Scenes.Obj("Activation", go);
		s.Speaker = Scenes.Speaker("Ship", s.ActivationRoot);
	}

	static void Template(GameObject go)
	{
		var s = go.AddComponent<SpeechSceneTemplate>();
		s.OpenAnimation = "open";
		s.ActivationRoot = Scenes.Animated("Activation", go, "open");
		s.Speaker = Scenes.Speaker("ZubZub", s.ActivationRoot);
		s.FirstLine.Add(new SpeechLine { Key = "GAME_INTRO_10", Text = "First" });
		s.Lines.Add(new SpeechLine { Key = "GAME_INTRO_20", Text = "Second" });
		s.Lines.Add(new SpeechLine { Key = "GAME_INTRO_30", Text = "Third" });
	}
}
