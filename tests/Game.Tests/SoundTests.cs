/*
 * Plays sounds through AudioManager, SoundManager, TextManager.PlayVO and the sound components,
 * then checks the AudioSources on the AudioManager's object, read by index from Sources. Volumes
 * are put on PlayerProfile before Boot. Clip names, volumes and playing state are read straight
 * after a call, or after Host.Step has run frames for ducking, playlists and clips that end. Every
 * test ends by requiring that Host logged no errors.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

public class SoundTests : GameTest
{
	/// The AudioManager's sources: music, ambience, general effects, UI effects.
	static AudioSource[] Sources() => AudioManager.I().gameObject.GetComponents<AudioSource>();

	[Fact]
	public void EventsFromTheDatabasePlayOnTheirChannelsAtTheSavedVolumes()
	{
		// These are set before Boot, so startup picks them up; the checks below expect 0.5 on
		// music, 0.8 on ambience and effects, and 0.6 on speech.
		PlayerProfile.I().MusicVolume = 0.5f;
		PlayerProfile.I().SFXVolume = 0.8f;
		PlayerProfile.I().SpeechVolume = 0.6f;
		Boot();
		AudioManager am = AudioManager.I();
		AudioSource[] s = Sources();

		am.PlayMenuMusic();
		Assert.Equal("Menu", s[0].clip.name);
		Assert.True(s[0].loop && s[0].isPlaying);
		Assert.Equal(0.5f, s[0].volume, 4);
		am.PlayAmbienceEvent("BAR;AMBIENCE");
		Assert.Equal("bar_ambience", s[1].clip.name);
		Assert.Equal(0.8f, s[1].volume, 4);

		// A;B;C falls back to B;C, then to C; a name with no entry plays nothing.
		am.PlayGeneralSoundEvent("GREEN;STAR_1;CHALLENGE_STARS");
		// No entry matches the full name, so the first part is dropped and STAR_1;CHALLENGE_STARS
		// supplies the clip.
		Assert.Equal("star_1_challenge_stars", s[2].clip.name);
		am.PlayGeneralSoundEvent("GREEN;FAST;TURNSLIDE");
		// Neither GREEN;FAST;TURNSLIDE nor FAST;TURNSLIDE has an entry, so TURNSLIDE alone plays,
		// and that entry loops.
		Assert.Equal("turnslide", s[2].clip.name);
		Assert.True(s[2].loop);
		// An unmatched name makes PlayEvent return null, and turnslide stays on the source.
		Assert.Null(SoundManager.instance.PlayEvent(s[2], "GREEN;NOTHING"));
		Assert.Equal("turnslide", s[2].clip.name);
		Assert.Equal(0.8f, s[2].volume, 4);

		// A voice line plays on the speech channel.
		TextManager.PlayVO("LC_SHIP_LEVEL_FAIL_10");
		Assert.Equal(0.6f, VOUI.instance.audio.volume, 4);

		// Buttons play their UI event on the trigger they are set for, and only while enabled.
		var click = Scenes.Obj("Click").AddComponent<UIButtonSoundEvent>();
		click.Event = "PICKUP";
		var press = Scenes.Obj("Press").AddComponent<UIButtonSoundEvent>();
		press.Event = "PICKUP";
		press.trigger = UIButtonSoundEvent.Trigger.OnPress;
		// Press is set for OnPress, so a click and a release (OnPress false) play nothing, and the
		// disabled click plays nothing either, which leaves the UI source silent at the next
		// check.
		press.gameObject.SendMessage("OnClick");
		press.gameObject.SendMessage("OnPress", false);
		click.enabled = false;
		click.gameObject.SendMessage("OnClick");
		Assert.False(s[3].isPlaying);
		press.gameObject.SendMessage("OnPress", true);
		Assert.True(s[3].isPlaying);
		Host.Step(40);
		Assert.False(s[3].isPlaying);
		click.enabled = true;
		click.gameObject.SendMessage("OnClick");
		Assert.True(s[3].isPlaying);

		// An animated object plays its start event, and events its animation sends.
		var anim = Scenes.Obj("Animated");
		// The object is inactive while the component is added and wired, so it wakes only once
		// SourceToUse, StartEvent and Channel are set.
		anim.SetActive(false);
		var ae = anim.AddComponent<AnimationAudioEvent>();
		ae.SourceToUse = anim.AddComponent<AudioSource>();
		ae.StartEvent = "INTRO;AMBIENCE";
		ae.Channel = SoundManager.Channel.CHANNEL_FX2;
		anim.SetActive(true);
		Host.Step();
		Assert.Equal("intro_ambience", ae.SourceToUse.clip.name);
		// FX2 gives full volume here, although SFXVolume is 0.8.
		Assert.Equal(1f, ae.SourceToUse.volume, 4);
		ae.SourceToUse.Stop();
		anim.SendMessage("PlayEvent", "INTRO;OPENANIM");
		Assert.True(ae.SourceToUse.isPlaying);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SpeechDucksTheOtherChannelsAndSameNamedEventsArePickedByWeight()
	{
		PlayerProfile.I().SFXVolume = 0.5f;
		Boot();
		AudioManager am = AudioManager.I();
		AudioSource[] s = Sources();
		am.PlayMenuMusic();
		am.PlayAmbienceEvent("BAR;AMBIENCE");
		am.PlayGeneralSoundEvent("INTRO;AMBIENCE", SoundManager.Channel.CHANNEL_FX2);
		TextManager.PlayVO("LC_SHIP_LEVEL_FAIL_10");
		Host.Step();
		// While the voice line plays, music drops from 1 to 0.2 and ambience from its 0.5 to 0.1,
		// a fifth of each; the FX2 source keeps 1.
		Assert.Equal(0.2f, s[0].volume, 4);
		Assert.Equal(0.1f, s[1].volume, 4);
		Assert.Equal(1f, s[2].volume, 4);
		Host.Step(40);
		Assert.False(VOUI.instance.audio.isPlaying);
		// Volumes come back one frame after the voice source stops.
		Host.Step();
		Assert.Equal(1f, s[0].volume, 4);
		Assert.Equal(0.5f, s[1].volume, 4);

		// A sting on the second music channel silences the first while it plays.
		var sting = Scenes.Obj("Sting").AddComponent<AudioSource>();
		SoundManager.instance.PlayEvent(sting, "DUDE;WINSTING", SoundManager.Channel.CHANNEL_MUSIC2);
		Host.Step();
		Assert.Equal(0f, s[0].volume, 4);
		Host.Step(40);
		Assert.Equal(1f, s[0].volume, 4);

		// ALIENCAUGHT has two entries, weights 3 and 1; the second is at half volume.
		var picks = new Dictionary<string, int> { ["aliencaught"] = 0, ["aliencaught_2"] = 0 };
		// Weights 3 and 1 give the first entry 3 draws in 4, about 300 of 400, and the range
		// allows 30 either way. The first entry plays at SFXVolume 0.5 and the second at half
		// that.
		for (int i = 0; i < 400; i++)
		{
			am.PlayGeneralSoundEvent("ALIENCAUGHT");
			picks[s[2].clip.name]++;
			Assert.Equal(s[2].clip.name == "aliencaught" ? 0.5f : 0.25f, s[2].volume, 4);
		}
		Assert.InRange(picks["aliencaught"], 270, 330);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CharacterMusicPlaysItsPlaylistTrackAfterTrackAndAmbienceLoops()
	{
		Boot();
		AudioManager am = AudioManager.I();
		AudioSource music = Sources()[0];
		am.PlayMenuMusic();
		// The character type is set before PlayCharacterMusic, which picks the girl tracks for it.
		PlayerProfile.I().SetPlayerCharacterType(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL);
		am.PlayCharacterMusic();
		var heard = new HashSet<string>();
		// Over 300 frames the music never loops and never stops, yet both tracks and only those
		// are heard, so one track follows the other.
		for (int i = 0; i < 300; i++)
		{
			Host.Step();
			Assert.True(music.isPlaying);
			Assert.False(music.loop);
			heard.Add(music.clip.name);
		}
		Assert.Equal(new HashSet<string> { "GirlA", "GirlB" }, heard);

		PlayerProfile.I().SetPlayerCharacterType(AvatarCharacter.AvatarTypes.AT_ROCKABILLY);
		am.PlayCharacterMusic();
		Host.Step();
		Assert.StartsWith("Dude", music.clip.name);

		am.PlayAmbienceMusic("ice");
		Assert.Equal("Ice", Sources()[1].clip.name);
		Assert.True(Sources()[1].loop && Sources()[1].isPlaying);
		am.StopAmbienceMusic();
		Assert.False(Sources()[1].isPlaying);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RunnerEffectsPlayWithTheCharactersPrefix()
	{
		// NoAliens and the schoolgirl type go into StartLevel's setup, so the runner starts with
		// the girl_ prefix; spawning is then switched off.
		LevelKit.StartLevel("Forest", 4, () => { LevelSetupTests.NoAliens(); PlayerProfile.I().SetPlayerCharacterType(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL); });
		SpawnControl.I().enabled = false;
		SFXGlobalPlayer sfx = SFXGlobalPlayer.I();
		AudioSource voice = sfx.audio;   // the first source Start added: the effort track
		// Holds the button for one frame and releases it for one, so each call is a fresh press.
		void Pad(string button) { Host.SetButton(button, true); LevelKit.Step(1); Host.SetButton(button, false); LevelKit.Step(1); }

		Pad("ButtonY");                  // jump
		Assert.Equal("girl_effort", voice.clip.name);
		LevelKit.Step(40);
		Pad("ButtonA");                  // duck: effort, then the duck sound on the same source
		Assert.Equal("girl_duck", voice.clip.name);
		LevelKit.Step(60);

		// Update follows the runner's avatar; a type with no prefix keeps the last one.
		AvatarCharacter avatar = LevelKit.Character.GetComponentInChildren<AvatarCharacter>();
		avatar.Set(AvatarCharacter.AvatarTypes.AT_ROCKABILLY);
		LevelKit.Step(1);
		PlayerControl.I().HitWall();
		Assert.Equal("dude_hitwall", voice.clip.name);
		avatar.Set(AvatarCharacter.AvatarTypes.AT_NONE);
		LevelKit.Step(1);
		CharacterObject.I().CharacterDies();
		LevelKit.Step(2);
		Assert.Equal("dude_death", voice.clip.name);
		Assert.Equal("dude_deathsting", sfx.StingTrack.clip.name);
		Assert.True(sfx.StingTrack.isPlaying);
		Assert.Equal(0f, Sources()[0].volume, 4);   // the sting silences the music
		Assert.Empty(Host.Errors);
	}
}
