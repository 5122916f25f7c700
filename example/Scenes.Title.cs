// GameTitle: the game loader, sound, music, voice, the speech bubble, the skip button and the title
// screen with its menu, exit pop-up, settings panel and avatar.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// GameLoader (TheGameLoader: the title is loaded again after a level, and only the first loader
	/// stays), SoundManager, AudioManager, VOUI, SpeechBubble (its camera and Next button),
	/// SkipButton (Camera/Anchor/Panel/BottomRightAnchor/Button), "TitleScreen" (a level destroys it
	/// as it starts), the gamepad's ControllerConnection with its message prefab, and "Title":
	/// TitleScreenMenu and GSTitleScreen with the title objects "TitleScreenMenu" (the title's camera,
	/// hidden with them; titles, panel and menu: Play, Settings, Bar, Shop, Exit, MenuChar, MenuVersion,
	/// Achievements, LeaderBoards, Information; exit pop-up, its Yes and No also on the pad's A and B;
	/// the web view's close button (off); the links FBLike, TwitterLike, CatchaLink, WebInfo; avatar),
	/// the backdrop and its camera, and the settings panel "SettingsMenu" (off).
	/// </summary>
	static void BuildTitle()
	{
		Root("GameLoader").AddComponent<TheGameLoader>();
		Root("SoundManager").AddComponent<SoundManager>();
		AudioManager music = Root("AudioManager").AddComponent<AudioManager>();
		music.PlayOnStartup = false;
		music.MenuMusic = new AudioClip { name = "Menu" };
		music.RockaDudeMusic = new[] { new AudioClip { name = "DudeA" }, new AudioClip { name = "DudeB" } };
		music.RobotGirlMusic = new[] { new AudioClip { name = "GirlA" }, new AudioClip { name = "GirlB" } };
		music.WorldAmbientMusic = new[] { new AudioClip { name = "Forest" }, new AudioClip { name = "Ice" }, new AudioClip { name = "Lava" }, new AudioClip { name = "Ghost" } };
		GameObject vo = Root("VOUI");
		vo.AddComponent<AudioSource>();
		vo.AddComponent<VOUI>();
		BuildSpeechBubble();
		BuildSkipButton();

		Root("TitleScreen");
		Root("ControllerConnection").AddComponent<IXTADORControllerConnection>().ControllerMessagePrefab =
			Host.AddPrefab("GUI/ControllerMessage", Obj("ControllerMessage", null, false));
		GameObject root = Root("Title");
		TitleScreenMenu title = root.AddComponent<TitleScreenMenu>();
		GSTitleScreen gs = root.AddComponent<GSTitleScreen>();
		GameObject objects = title.TitleScreenObjects = Obj("TitleScreenMenu", root);
		title.TitleScreenCamera = Cam("TitleScreenCamera", objects).gameObject;
		title.Titles = Animated("Titles", objects, "NewTitleMenuDisappear");
		title.Panel = Animated("Panel", objects, "PanelDisappear");
		title.Menu = Animated("Menu", title.Panel, "TitleMenuIntro");
		title.MenuPlay = Button("Play", title.Menu, root, "PlanetSelectionScreen");
		title.MenuSettings = Button("Settings", title.Menu, root, "OnClickSettings");
		GameObject bar = Button("Bar", title.Menu, root, "OnClickBar");
		GameObject shop = Button("Shop", title.Menu, root, "OnClickShop");
		GameObject exit = Button("Exit", title.Menu, root, "OnClickExit");
		UILabel character = Button("MenuChar", title.Menu, root, "OnClickChangeChar").AddComponent<UILabel>();
		Label("MenuVersion", title.Menu);
		Button("Achievements", title.Menu, root, "OnGameCenterAchievements");
		Button("LeaderBoards", title.Menu, root, "OnGameCenterLeaderboard");
		Button("Information", title.Menu, root, "OnClickInfo");
		gs.MenuButtons = new UIButtonMessage[] {
			title.MenuPlay.GetComponent<UIButtonMessage>(), title.MenuSettings.GetComponent<UIButtonMessage>(),
			bar.GetComponent<UIButtonMessage>(), shop.GetComponent<UIButtonMessage>(), exit.GetComponent<UIButtonMessage>(),
			character.GetComponent<UIButtonMessage>() };
		title.ExitGamePopUp = Obj("ExitGamePopUp", objects);
		Button("Yes", title.ExitGamePopUp, root, "OnConfirmExitYes", eIXTADORButtonEnum.IXTADOR_BUTTON_A);
		Button("No", title.ExitGamePopUp, root, "OnConfirmExitNo", eIXTADORButtonEnum.IXTADOR_BUTTON_B);
		title.WebViewClose = Button("WebViewClose", objects, root, "OnWebViewClose");
		title.WebViewClose.SetActive(false);
		Button("FBLike", objects, root, "OnClickFBLike");
		Button("TwitterLike", objects, root, "OnClickTwitterLike");
		Button("CatchaLink", objects, root, "OnClickCatchaLink");
		Button("WebInfo", objects, root, "OnClickWebInfo");
		title.MainAvatar = Avatar("Avatar", objects, "run");
		title.MainAvatar.animation["run"].wrapMode = WrapMode.Loop;
		title.RimMaterial = new Material { name = "RimMaterial" };
		title.UIBackDrop = Obj("UIBackDrop", root);
		title.BackdropCamera = Cam("BackdropCamera", root);
		title.SettingsPanel = BuildSettings(root);
		UI(root);
	}

	/// <summary>
	/// The settings panel: SettingsMenu and its gamepad menu (the sliders, subtitles, play intro), the
	/// four volume and tilt sliders (each moved by the stick), the subtitles, play-intro and back buttons.
	/// </summary>
	static GameObject BuildSettings(GameObject parent)
	{
		GameObject panel = Obj("SettingsMenu", parent, false);
		SettingsMenu settings = panel.AddComponent<SettingsMenu>();
		List<GameObject> rows = new List<GameObject>();
		UISlider Slider(string name, string handler)
		{
			UISlider s = Add<UISlider>(name, panel);
			s.eventReceiver = panel;
			s.functionName = handler;
			s.gameObject.AddComponent<IXTADORSliderControl>();
			rows.Add(s.gameObject);
			return s;
		}
		settings.Music = Slider("Music", "OnSliderMusicChange");
		settings.SFX = Slider("SFX", "OnSliderSFXChange");
		settings.VO = Slider("VO", "OnSliderVOChange");
		settings.Tilt = Slider("Tilt", "OnSliderTiltChange");
		GameObject subtitles = Button("SubtitlesButton", panel, panel, "OnSubtitlesToggle");
		settings.SubtitleSetting = Label("SubtitleSetting", subtitles);
		GameObject intro = Button("PlayIntroButton", panel, panel, "OnPlayIntro");
		Button("Back", panel, panel, "OnClickSettingsBack");
		IXTADORSettingsMenu pad = panel.AddComponent<IXTADORSettingsMenu>();
		pad.MenuButtons = new List<GameObject>(rows) { subtitles, intro };
		pad.SettingsMenu = panel;
		return panel;
	}

	/// <summary>The speech bubble: its camera, UI (with its Next button, also on the pad's A while it shows), transition and subtitles.</summary>
	static void BuildSpeechBubble()
	{
		GameObject go = Root("SpeechBubble");
		Cam("Camera", go);
		SpeechBubble b = go.AddComponent<SpeechBubble>();
		b.RootOfUI = Obj("UI", go);
		Button("Next", b.RootOfUI, go, "OnSpeechBubbleClicked", eIXTADORButtonEnum.IXTADOR_BUTTON_A, "SystemSpeechBubble").ActiveScreen = eIXTADORButtonActiveScreen.IXTADOR_SCREEN_SPEECHBUBLE;
		b.TransitionRoot = Obj("Transition", b.RootOfUI);
		b.TransitionStartPos = Obj("Out", go).transform;
		b.TransitionEndPos = Obj("In", go).transform;
		b.BottomRightAnchor = Obj("BottomRightAnchor", b.RootOfUI).transform;
		b.BubbleSprite = Add<UISlicedSprite>("Bubble", b.TransitionRoot);
		b.BubbleAnchor = b.TransitionRoot.AddComponent<UIAnchor>();
		b.Icon = Add<UITexture>("Icon", b.TransitionRoot);
		b.RootOfSubtitles = Obj("Subtitles", b.TransitionRoot);
		b.LabelClippingPanel = Add<UIPanel>("Clip", b.RootOfSubtitles);
		b.Label = Label("Label", b.LabelClippingPanel.gameObject);
		UI(go);
	}

	/// <summary>The story skip button: SkipButton/Camera/Anchor/Panel/BottomRightAnchor/Button.</summary>
	static void BuildSkipButton()
	{
		GameObject skip = Root("SkipButton");
		Camera cam = Cam("Camera", skip);
		GameObject button = Button("Button", Obj("BottomRightAnchor", Obj("Panel", Obj("Anchor", cam.gameObject))), skip, "OnSkipButtonClick");
		Obj("Background", button);
		skip.AddComponent<SkipButton>().Root = cam.gameObject;
		UI(skip);
	}
}
