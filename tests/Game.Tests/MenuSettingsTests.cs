using System;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

/// <summary>Job 4: the settings panel of the title screen.</summary>
public class MenuSettingsTests : GameTest
{
	/// <summary>The settings panel's content, on the title's (inactive) SettingsPanel.</summary>
	static SettingsMenu Settings(GameObject panel)
	{
		UISlider Slider(string name, string handler) =>
			MenuScene.Add<UISlider>(MenuScene.Obj(name, panel), s => { s.eventReceiver = panel; s.functionName = handler; });
		var button = MenuScene.Obj("SubtitlesButton", panel);
		button.AddComponent<UIButtonMessage>();
		MenuScene.Add<IXTADORSettingsMenu>(panel, m => { m.MenuButtons = new() { button }; m.SettingsMenu = panel; });
		return MenuScene.Add<SettingsMenu>(panel, s =>
		{
			s.SubtitleSetting = MenuScene.Label("SubtitleSetting", button);
			s.Music = Slider("Music", "OnSliderMusicChange"); s.SFX = Slider("SFX", "OnSliderSFXChange");
			s.VO = Slider("VO", "OnSliderVOChange"); s.Tilt = Slider("Tilt", "OnSliderTiltChange");
		});
	}

	/// <summary>The story level: a story screen whose script root holds the intro scene.</summary>
	static void StoryLevel()
	{
		if (ManualSingleton<SkipButton>.instance == null)
		{
			var skip = MenuScene.Obj("SkipButton", null, false);
			MenuScene.Add<SkipButton>(skip, s => s.Root = MenuScene.Obj("SkipRoot", skip));
			MenuScene.Wake(skip);
		}
		var screen = MenuScene.Obj("StoryScreen");
		var scripts = MenuScene.Obj("StoryScripts", screen);
		MenuScene.Obj("GameIntro", scripts, false).AddComponent("CutsceneBase");
		screen.AddComponent<StoryScreen>().StoryScriptRoot = scripts;
	}

	[Fact]
	public void SlidersStoreVolumesAndTiltToggleSubtitlesBackClosesAndPlayIntroAsksForTheIntro()
	{
		PlayerPrefs.SetInt("INTRO", 1);
		TitleScreenMenu title = MenuScene.Title();
		Action<string> menus = Host.OnLoadLevel;
		Host.OnLoadLevel = name => { menus(name); if (name == "StoryLevel_New") StoryLevel(); };
		SettingsMenu settings = Settings(title.SettingsPanel);
		Host.Step(3);
		title.SendMessage("OnClickSettings");
		Host.Step();
		Assert.True(title.SettingsPanel.activeSelf);
		// the sliders show the stored values (unset: full volume, tilt 0.225) without writing them back
		Assert.Equal(new[] { 1f, 1f, 1f, 0.225f }, new[] { settings.Music.sliderValue, settings.SFX.sliderValue, settings.VO.sliderValue, settings.Tilt.sliderValue });
		Assert.False(PlayerPrefs.HasKey("MusicVolume"));
		Assert.False(CloudPrefs.HasKey("TILT"));
		Assert.Equal("ON", settings.SubtitleSetting.text);

		AudioSource[] sources = AudioManager.I().gameObject.GetComponents<AudioSource>(); // music, ambience, effects, UI
		AudioManager.I().PlayAmbienceEvent("BAR;AMBIENCE");
		AudioManager.I().PlayGeneralSoundEvent("DUDE;BARSELECTED");
		float ambience = sources[1].volume, effects = sources[2].volume;
		Assert.True(sources[0].isPlaying && ambience > 0 && effects > 0);
		settings.Music.sliderValue = 0.4f;
		settings.SFX.sliderValue = 0.3f;
		settings.VO.sliderValue = 0.5f;
		Assert.Equal(new[] { 0.4f, 0.3f, 0.5f }, new[] { PlayerProfile.I().MusicVolume, PlayerProfile.I().SFXVolume, PlayerProfile.I().SpeechVolume });
		Assert.Equal(0.4f, sources[0].volume, 4);
		Assert.Equal(ambience * 0.3f, sources[1].volume, 4);
		Assert.Equal(effects * 0.3f, sources[2].volume, 4);
		var voice = MenuScene.Obj("Voice").AddComponent<AudioSource>();
		ManualSingleton<SoundManager>.instance.Play(voice, new AudioClip(), SoundManager.Channel.CHANNEL_SPEECH);
		Assert.Equal(0.5f, voice.volume, 4);

		// tilt: stored as TILT, read by the runner's steering when a level builds it
		settings.Tilt.sliderValue = 0.5f;
		Assert.Equal(0.5f, CloudPrefs.getFloat("TILT"));
		for (int i = 0; i < 2; i++)   // two level starts: the second steers as fast as the first
			MenuScene.Obj("Runner", MenuScene.Obj("Player", MenuScene.Obj("Level"))).AddComponent<AccelerationControl>();
		Assert.Equal(1.5f, AccelerationControl.TiltAdjustmentFactor, 4);
		Assert.Equal(4f * 1.5f * 2f, AccelerationControl.TiltFactor, 4);

		settings.SendMessage("OnSubtitlesToggle");
		Assert.False(PlayerProfile.I().ShowSubtitles);
		Assert.Equal("OFF", settings.SubtitleSetting.text);

		// Escape within 0.25 s of opening is ignored; later back slides the title in and closes the panel
		Host.SetKey(KeyCode.Escape, true); Host.Step(); Host.SetKey(KeyCode.Escape, false); Host.Step();
		Host.Step(40);
		Assert.True(title.SettingsPanel.activeSelf);
		Assert.False(title.TitleScreenObjects.activeSelf);
		settings.SendMessage("OnClickSettingsBack");
		Assert.True(title.TitleScreenObjects.activeSelf);
		Host.Step(40);
		Assert.False(title.SettingsPanel.activeSelf);
		Assert.True(title.UIBackDrop.activeSelf);
		Assert.True(title.BackdropCamera.enabled);

		// play intro: the panel and the mission screen go away and the story system runs GameIntro
		title.SendMessage("OnClickSettings");
		Host.Step();
		GameObject missions = GameObject.Find("MissionSelection");
		settings.SendMessage("OnPlayIntro");
		Host.Step(3);
		Assert.False(title.SettingsPanel.activeSelf);
		Assert.False(missions.activeSelf);
		Assert.True(TitleScreenMenu.IntroFix);
		Assert.True(Singleton<StorySystem>.instance.Running);
		Assert.True(GameObject.Find("StoryScripts/GameIntro") != null);
		Assert.Empty(Host.Errors);
	}
}
