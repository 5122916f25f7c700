using System;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

/// <summary>The settings panel of the title screen.</summary>
public class MenuSettingsTests : GameTest
{
	[Fact]
	public void SlidersStoreVolumesAndTiltToggleSubtitlesBackClosesAndPlayIntroAsksForTheIntro()
	{
		PlayerPrefs.SetInt("INTRO", 1);
		TitleScreenMenu title = Boot();
		SettingsMenu settings = title.SettingsPanel.GetComponent<SettingsMenu>();
		GameObject.Find("Settings").SendMessage("OnClick");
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
		var voice = Scenes.Add<AudioSource>("Voice", null);
		ManualSingleton<SoundManager>.instance.Play(voice, new AudioClip(), SoundManager.Channel.CHANNEL_SPEECH);
		Assert.Equal(0.5f, voice.volume, 4);

		// tilt: stored as TILT, read by the runner's steering when a level builds it
		settings.Tilt.sliderValue = 0.5f;
		Assert.Equal(0.5f, CloudPrefs.getFloat("TILT"));
		for (int i = 0; i < 2; i++)   // two level starts: the second steers as fast as the first
			Scenes.Add<AccelerationControl>("Runner", Scenes.Obj("Player", Scenes.Obj("Level")));
		Assert.Equal(1.5f, AccelerationControl.TiltAdjustmentFactor, 4);
		Assert.Equal(4f * 1.5f * 2f, AccelerationControl.TiltFactor, 4);

		GameObject.Find("SubtitlesButton").SendMessage("OnClick");
		Assert.False(PlayerProfile.I().ShowSubtitles);
		Assert.Equal("OFF", settings.SubtitleSetting.text);

		// Escape within 0.25 s of opening is ignored; later back slides the title in and closes the panel
		Host.SetKey(KeyCode.Escape, true); Host.Step(); Host.SetKey(KeyCode.Escape, false); Host.Step();
		Host.Step(40);
		Assert.True(title.SettingsPanel.activeSelf);
		Assert.False(title.TitleScreenObjects.activeSelf);
		GameObject.Find("SettingsMenu/Back").SendMessage("OnClick");
		Assert.True(title.TitleScreenObjects.activeSelf);
		Host.Step(40);
		Assert.False(title.SettingsPanel.activeSelf);
		Assert.True(title.UIBackDrop.activeSelf);
		Assert.True(title.BackdropCamera.enabled);

		// play intro: the panel and the mission screen go away and the story system runs GameIntro
		GameObject.Find("Settings").SendMessage("OnClick");
		Host.Step();
		GameObject missions = GameObject.Find("MissionSelection");
		GameObject.Find("PlayIntroButton").SendMessage("OnClick");
		Host.Step(3);
		Assert.False(title.SettingsPanel.activeSelf);
		Assert.False(missions.activeSelf);
		Assert.True(TitleScreenMenu.IntroFix);
		Assert.True(Singleton<StorySystem>.instance.Running);
		Assert.True(GameObject.Find("StoryScreen/StoryScriptRoot/GameIntro") != null);
		Assert.Empty(Host.Errors);
	}
}
