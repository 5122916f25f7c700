using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;
using Types = AvatarCharacter.AvatarTypes;

/// <summary>Switch the playable character, from the title button and in the bar.</summary>
public class MenuCharacterTests : GameTest
{
	[Fact]
	public void TitleButtonFlipsTheCharacterDressesTheAvatarFromTheSavedLooksAndRenamesTheButton()
	{
		TitleScreenMenu title = Boot();
		UILabel label = GameObject.Find("MenuChar").GetComponent<UILabel>();
		Assert.Equal("SWITCH TO M4R14", label.text);
		Assert.Contains("mh_char_male_body_redbilly", MenuScene.Worn(title.MainAvatar));

		title.SendMessage("OnClickChangeChar");
		Host.Step();
		Assert.Equal(Types.AT_SCHOOLGIRL, PlayerProfile.I().GetPlayerCharacterType());
		Assert.Equal(Types.AT_SCHOOLGIRL, title.MainAvatar.GetCurrentAvatarType());
		// the first-time looks ("school"), not the first part of each kind; the old parts are gone
		Assert.Equal(new[] { "mh_char_girl_body_school", "mh_char_girl_extras_school", "mh_char_girl_jetpack_school", "mh_char_girl_net_school" },
			MenuScene.Worn(title.MainAvatar));
		Assert.All(title.MainAvatar.GetComponentsInChildren<Transform>(), t => Assert.Equal(10, t.gameObject.layer));
		Assert.Equal("SWITCH TO RAY", label.text);

		title.SendMessage("OnClickChangeChar");
		Host.Step();
		Assert.Equal(Types.AT_ROCKABILLY, PlayerProfile.I().GetPlayerCharacterType());
		Assert.Contains("mh_char_male_net_redbilly", MenuScene.Worn(title.MainAvatar));
		Assert.DoesNotContain("mh_char_girl_net_school", MenuScene.Worn(title.MainAvatar));
		Assert.Equal("SWITCH TO M4R14", label.text);

		Pad.Push("Vertical", 1f);               // the pad: up from Play to the character button, A
		Pad.Press("ButtonA");
		Assert.Equal(Types.AT_SCHOOLGIRL, PlayerProfile.I().GetPlayerCharacterType());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BarPickIsSavedAndLeavingTheBarBringsBackTheTitleMissionScreen()
	{
		TitleScreenMenu title = Boot();
		GameObject missions = GameObject.Find("MissionSelection");
		title.SendMessage("OnClickBar");
		Host.Step(5);
		TheBarScript bar = (TheBarScript)Object.FindObjectOfType(typeof(TheBarScript));
		Assert.Contains("TheBar", Host.LevelsRequested);
		Assert.False(title.TitleScreenObjects.activeSelf);
		Assert.False(missions.activeSelf);
		Assert.True(bar.MariaSelected.activeSelf);   // the pad menu's first plate, picked as it starts
		SkipButton skip = ManualSingleton<SkipButton>.instance;
		Assert.True(skip.Root.activeSelf);

		Vector3 ray = bar.BarCamera.WorldToScreenPoint(bar.RobotDudeCharacter.transform.position);
		Host.SetMouse(ray, true);   // a tap on Ray
		Host.Step();
		Host.SetMouse(ray, false);
		Host.Step();
		Assert.Equal(Types.AT_ROCKABILLY, PlayerProfile.I().GetPlayerCharacterType());
		Assert.True(bar.RaySelected.activeSelf);
		Assert.False(bar.MariaSelected.activeSelf);
		Assert.True(TheBarScript.HasCharacterSelected);
		Assert.True(bar.audio.isPlaying);

		// in intro mode Escape is ignored and the skip button only ends the intro mode
		bar.SetIntroMode();
		PressEscape();
		Assert.True(bar != null);
		Assert.False(title.ExitGamePopUp.activeSelf);   // the bar's Escape is not the title's
		skip.OnSkipButtonClick();
		Host.Step();
		Assert.True(bar != null);
		Assert.False(TheBarScript.IsIntroMode);
		Assert.False(title.TitleScreenObjects.activeSelf);

		bar.SendMessage("PickCharPlateGirl");
		PressEscape();
		Assert.True(bar == null);
		Assert.True(title.TitleScreenObjects.activeSelf);
		Assert.False(title.ExitGamePopUp.activeSelf);
		Assert.True(missions.activeSelf);
		// the title shows the character picked in the bar
		Assert.Equal(Types.AT_SCHOOLGIRL, title.MainAvatar.GetCurrentAvatarType());
		Assert.Equal("SWITCH TO RAY", GameObject.Find("MenuChar").GetComponent<UILabel>().text);
		Assert.Empty(Host.Errors);
	}

	static void PressEscape()
	{
		Host.SetKey(KeyCode.Escape, true);
		Host.Step();
		Host.SetKey(KeyCode.Escape, false);
		Host.Step();
	}
}
