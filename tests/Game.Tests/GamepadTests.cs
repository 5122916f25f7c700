using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

/// <summary>Gamepad navigation and controller connection (IXTADOR*, GSTitleScreen, GSRebirthScreen, GSWorldMenu).</summary>
public class GamepadTests : GameTest
{
	[Fact]
	public void TitleMenuMovesWithStickAndDpadAndPressesWithA()
	{
		// The menu is disabled so its own update stays out of the way. TitleScreenObjects is
		// supplied because the pad code ignores input while that object is inactive.
		TitleScreenMenu menu = Pad.Make<TitleScreenMenu>("TitleScreenMenu", m => { m.enabled = false; m.TitleScreenObjects = new GameObject("TitleScreenObjects"); });
		GameObject title = menu.gameObject;
		GSTitleScreen pad = title.AddComponent<GSTitleScreen>();
		GamepadProbe target = Pad.Probe("Target");
		UILabel info = new GameObject("Info").AddComponent<UILabel>();
		// Three buttons, each sending OnPressed to the probe and each carrying its own name as
		// info text. The shared info label therefore shows which item is highlighted.
		pad.MenuButtons = new[] { "Play", "Settings", "Exit" }.Select(n =>
		{
			UIButtonMessage b = new GameObject(n).AddComponent<UIButtonMessage>();
			b.target = target.gameObject;
			b.functionName = "OnPressed";
			IXTADORTitleMenuItemInfo i = b.gameObject.AddComponent<IXTADORTitleMenuItemInfo>();
			i.InfoLabel = info;
			i.InfoText = n;
			return b;
		}).ToArray();

		// The first frame highlights the first button.
		Host.Step();
		Assert.Equal("Play", info.text);
		// Held down: one move within 4 frames, a second after 5 more.
		Host.SetAxis("Vertical", -1f);
		Host.Step(4);
		Assert.Equal("Settings", info.text);    // held: repeats only after 0.25 s
		Host.Step(5);
		Assert.Equal("Exit", info.text);
		Host.SetAxis("Vertical", 0f);
		Host.Step();
		// Down from Exit wraps to Play; up from Play wraps back to Exit.
		Pad.Push("DPadVertical", -1f);
		Assert.Equal("Play", info.text);        // wraps
		Pad.Push("Vertical", 1f);
		Assert.Equal("Exit", info.text);
		Pad.Push("Horizontal", 1f);             // no sideways movement on the title menu
		Assert.Equal("Exit", info.text);
		// A presses the highlighted item, and the probe records the button object's name. Return
		// does the same.
		Pad.Press("ButtonA");
		Assert.Equal("press Exit", target.Take());
		Host.SetKey(KeyCode.Return, true);
		Host.Step();
		Host.SetKey(KeyCode.Return, false);
		Assert.Equal("press Exit", target.Take());

		// Nothing moves or presses while something covers the title menu, or without a controller.
		TitleScreenMenu.ExitPopUpShown = true;
		Pad.Push("Vertical", -1f);
		TitleScreenMenu.ExitPopUpShown = false;
		// An active settings panel counts as covering the menu while X is pressed.
		menu.SettingsPanel = new GameObject("Settings");
		Pad.Press("ButtonX");
		menu.SettingsPanel.SetActive(false);
		WorldScreenMenu.WorldScreenMenuActive = true;
		Pad.Push("Vertical", -1f);
		WorldScreenMenu.WorldScreenMenuActive = false;
		menu.TitleScreenObjects.SetActive(false);
		Pad.Press("ButtonA");
		menu.TitleScreenObjects.SetActive(true);
		IXTADORControllerConnection.IsControllerConnected = false;
		Pad.Push("Vertical", -1f);
		Pad.Press("ButtonA");
		// After every blocked attempt the highlight is still Exit and the probe received nothing.
		Assert.Equal("Exit", info.text);
		Assert.Empty(target.Got);
		IXTADORControllerConnection.IsControllerConnected = true;
		// With the controller back, X also presses the highlighted item.
		Pad.Press("ButtonX");
		Assert.Equal("press Exit", target.Take());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ButtonMessageFiresOnlyForTheCurrentGroupAndScreen()
	{
		GamepadProbe receiver = Pad.Probe("Receiver");
		// Every button maps B to OnPressed on the receiver, differing by group, screen and whether
		// it fires on release.
		IXTADORButtonMessage Button(string name, string group, eIXTADORButtonActiveScreen screen, bool up = false)
		{
			return Pad.Make<IXTADORButtonMessage>(name, m =>
			{
			m.ReceiverObject = receiver.gameObject;
			m.GameStickButton = eIXTADORButtonEnum.IXTADOR_BUTTON_B;
			m.ActionFunction = "OnPressed";
			m.GroupName = group;
			m.ActiveScreen = screen;
			m.UseButtonUp = up;
			});
		}
		// Three Main buttons for different screens plus a release-firing Popup button limited to
		// non-shop screens.
		Button("Back", "Main", eIXTADORButtonActiveScreen.IXTADOR_SCREEN_NONE);
		Button("ShopBack", "Main", eIXTADORButtonActiveScreen.IXTADOR_SCREEN_SHOP);
		Button("TitleBack", "Main", eIXTADORButtonActiveScreen.IXTADOR_SCREEN_TITLESCREEN);
		Button("PopupClose", "Popup", eIXTADORButtonActiveScreen.IXTADOR_SCREEN_NOT_SHOP, true);
		Host.Step();
		// Made after a step so the buttons already exist when Main becomes the current group.
		Pad.Make<IXTADORButtonGroup>("MainGroup", g => g.GroupName = "Main");

		Host.SetButton("ButtonB", true);
		Host.Step(3);
		// Only the NONE-screen button fires; the shop and title buttons stay silent.
		Assert.Equal(new[] { "press Back" }, receiver.Got);  // once per press, not while held
		Host.SetButton("ButtonB", false);
		Host.Step();
		receiver.Got.Clear();

		// A pop-up's group takes over; its button fires on release.
		IXTADORButtonGroup popup = Pad.Make<IXTADORButtonGroup>("PopupGroup", g => g.GroupName = "POPUP");
		Host.SetButton("ButtonB", true);
		Host.Step();
		// PopupClose uses button-up, so the press alone fires nothing.
		Assert.Empty(receiver.Got);
		Host.SetButton("ButtonB", false);
		Host.Step();
		Assert.Equal("press PopupClose", receiver.Take());
		// Destroying the pop-up's group hands B back to the Main group.
		GameObject.Destroy(popup.gameObject);
		Host.Step();
		Pad.Press("ButtonB");
		Assert.Equal(new[] { "press Back" }, receiver.Got);
		receiver.Got.Clear();

		// Just after a screen change, and while a speech bubble is up, presses are ignored.
		IXTADORButtonMessage.NewScreen();
		Pad.Press("ButtonB");
		Assert.Empty(receiver.Got);
		Host.Step(8);
		// A speech-bubble button takes precedence over Back until its object is deactivated.
		IXTADORButtonMessage bubble = Button("BubbleNext", "Main", eIXTADORButtonActiveScreen.IXTADOR_SCREEN_SPEECHBUBLE);
		Host.Step();
		Pad.Press("ButtonB");
		Assert.Equal(new[] { "press BubbleNext" }, receiver.Got);
		receiver.Got.Clear();
		bubble.gameObject.SetActive(false);
		Pad.Press("ButtonB");
		Assert.Equal(new[] { "press Back" }, receiver.Got);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void UnpluggingThePadPausesTheLevelAndShowsTheMessageUntilItIsBack()
	{
		// Starts Forest level 1 and records each connection event.
		LevelKit.StartLevel("Forest", 1);
		List<bool> events = new List<bool>();
		IXTADORControllerConnection.eJoystickConnection += c => events.Add(c);
		// No joystick names means the pad is unplugged.
		Host.SetJoystickNames();
		// Within 31 frames exactly one disconnect event fires, the game pauses and the controller
		// message is spawned.
		LevelKit.Step(31);
		Assert.Equal(new[] { false }, events);
		Assert.Equal(TheGame.eGameState.STATE_PAUSED, TheGame.GameState);
		Assert.NotNull(GameObject.Find("ControllerMessage(Clone)"));
		// While the message is up, A is not reported as down.
		Host.SetButton("ButtonA", true);
		Host.Step();
		Assert.False(IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_A));
		Host.SetButton("ButtonA", false);
		// Forty more frames add no repeat event.
		Host.Step(40);
		Assert.Equal(new[] { false }, events);

		// Replugging fires one connected event within 31 frames and removes the message.
		Host.SetJoystickNames("GameStick");
		Host.Step(31);
		Assert.Equal(new[] { false, true }, events);
		Assert.True(IXTADORControllerConnection.IsControllerConnected);
		Assert.Null(GameObject.Find("ControllerMessage(Clone)"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SticksFireOncePerPushAndXOrAOncePerPress()
	{
		// A half push reports down once; a second query in the same frame is false. The stick must
		// return to centre before the next push counts.
		Host.SetAxis("Vertical", -0.5f);
		Host.Step();
		Assert.True(IXTADORInputControl.IsLeftStickVerticalDown());
		Assert.False(IXTADORInputControl.IsLeftStickVerticalDown());
		Host.SetAxis("Vertical", 0f);
		Host.Step();
		Assert.False(IXTADORInputControl.IsLeftStickVerticalDown());
		Host.SetAxis("Vertical", -0.5f);
		Host.Step();
		Assert.True(IXTADORInputControl.IsLeftStickVerticalDown());

		// At 0.5 only the held-state query is true; at 0.9 the edge fires once while the held
		// state stays true.
		Host.SetAxis("HorizontalRight", 0.5f);   // the right stick needs a full push
		Host.Step();
		Assert.False(IXTADORInputControl.IsRightStickRight());
		Assert.True(IXTADORInputControl.IsRightStickRightStill());
		Host.SetAxis("HorizontalRight", 0.9f);
		Host.Step();
		Assert.True(IXTADORInputControl.IsRightStickRight());
		Assert.False(IXTADORInputControl.IsRightStickRight());
		Assert.True(IXTADORInputControl.IsRightStickRightStill());

		// X_A reports down once per press; X alone and START do not report down while X is held.
		Host.SetButton("ButtonX", true);
		Host.Step();
		Assert.True(IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_X_A));
		Host.Step(2);
		Assert.False(IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_X_A));   // held: not down again
		Assert.False(IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_X));
		Assert.False(IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_START));
		Host.SetButton("ButtonX", false);
		Host.Step();
		// Releasing X reports button-up on X_A.
		Assert.True(IXTADORInputControl.GetButtonUp(eIXTADORButtonEnum.IXTADOR_BUTTON_X_A));
	}

	[Fact]
	public void PlanetAndLevelMenusMoveSidewaysAndPress()
	{
		// Planet screen: the shown planet of each entry (Forest unlocked, Ice and Lava locked).
		PlayerProfile.I().UnlockWorld("Forest");
		// Each entry pairs an unlocked and a locked planet object, both probes, so hover and click
		// messages can be read.
		PlanetEntry Entry(string n) => new PlanetEntry { Name = n, UnlockedPlanet = Pad.Probe(n).gameObject, LockedPlanet = Pad.Probe(n + "Locked").gameObject };
		PlanetEntry[] entries = { Entry("Forest"), Entry("Ice"), Entry("Lava") };
		entries[1].UnlockedPlanet.SetActive(false);
		entries[2].UnlockedPlanet.SetActive(false);
		GameObject screen = new GameObject("WorldScreen");
		// Kept inactive until both components are added, so their start-up sees the entries.
		screen.SetActive(false);
		screen.AddComponent<WorldScreenMenu>().PlanetEntries = entries;
		screen.AddComponent<GSWorldMenu>();
		screen.SetActive(true);
		WorldScreenMenu.WorldScreenMenuActive = true;
		Host.Step();
		Assert.False(entries[0].LockedPlanet.activeSelf);
		GamepadProbe Probe(int i, bool locked) => (locked ? entries[i].LockedPlanet : entries[i].UnlockedPlanet).GetComponent<GamepadProbe>();
		// The first step hovers Forest's unlocked planet.
		Assert.Equal("hover Forest", Probe(0, false).Take());
		// Moving right onto locked Ice hovers its locked object, and A clicks that same object.
		Pad.Push("DPadHorizontal", 1f);
		Assert.Equal("hover IceLocked", Probe(1, true).Take());
		Pad.Press("ButtonA");
		Assert.Equal("click IceLocked", Probe(1, true).Take());
		// While zoomed, both moving and pressing are ignored.
		SelectPlanet.IsZoomedPlanet = true;
		Pad.Push("Horizontal", 1f);
		Pad.Press("ButtonA");
		Assert.Empty(Probe(2, true).Got);
		Assert.Empty(Probe(1, true).Got);
		WorldScreenMenu.WorldScreenMenuActive = false;
		SelectPlanet.IsZoomedPlanet = false;

		// Level grid: unlocked labels only; B, L and Y go up to the planet menu.
		GamepadProbe planet = Pad.Probe("Planet");
		GameObject grid = new GameObject("Grid");
		grid.SetActive(false);
		grid.transform.parent = planet.transform;
		// Levels 1 and 3 are unlocked, level 2 is locked.
		MissionLabelScript[] labels = new[] { false, true, false }.Select((locked, i) =>
		{
			MissionLabelScript l = new GameObject("Level" + (i + 1)).AddComponent<MissionLabelScript>();
			l.transform.parent = grid.transform;
			l.IsLocked = locked;
			l.IXTADORHover = new GameObject("Hover");
			new GameObject("Sprite (GUI_border_shadow)").transform.parent = l.transform;
			return l;
		}).ToArray();
		grid.AddComponent<IXTADORLevelSelect>();
		grid.SetActive(true);
		Host.Step();
		// The first unlocked label is highlighted. Moving right skips locked level 2 and lands on
		// level 3.
		Assert.True(labels[0].IXTADORHover.activeSelf);
		Pad.Push("Horizontal", 1f);
		Assert.False(labels[0].IXTADORHover.activeSelf);
		Assert.True(labels[2].IXTADORHover.activeSelf);
		Pad.Press("ButtonB");
		Pad.Press("ButtonL");
		Pad.Press("ButtonY");
		Assert.Equal(new[] { "PlanetGoBack", "MoveInfoPanelIn", "OnLoadShop" }, planet.Got);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void APressOnPlayOpensThePlanetScreenWithoutPickingAPlanet()
	{
		PlayerPrefs.SetInt("INTRO", 1);
		Boot();
		// Probes Forest's unlocked planet so a click on it can be seen.
		GamepadProbe forest = WorldScreenMenu.I().PlanetEntries[0].UnlockedPlanet.AddComponent<GamepadProbe>();
		// The first A presses the title's highlighted item and only opens the planet screen. The
		// second A clicks Forest.
		Pad.Press("ButtonA");
		Assert.True(WorldScreenMenu.WorldScreenMenuActive);
		Assert.DoesNotContain("click " + forest.name, forest.Got);
		Pad.Press("ButtonA");
		Assert.Equal("click " + forest.name, forest.Take());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SettingsAndShopControlMenus()
	{
		// Settings: a row per slider, then subtitles and play intro; the hovered slider follows the left stick, A presses.
		PlayerPrefs.SetInt("INTRO", 1);
		// Boot returns the title menu, whose SettingsPanel holds the settings component.
		SettingsMenu settings = Boot().SettingsPanel.GetComponent<SettingsMenu>();
		GameObject.Find("Settings").SendMessage("OnClick");
		Host.Step();
		UISlider[] sliders = { settings.Music, settings.SFX, settings.VO, settings.Tilt };
		// For each slider row: hold left for 4 frames, then step down a row.
		for (int i = 0; i < sliders.Length; i++)
		{
			Pad.Push("Horizontal", -1f, 4);
			Pad.Push("Vertical", -1f);
		}
		Assert.Equal(new[] { 0.9, 0.9, 0.9, 0.125 }, sliders.Select(s => System.Math.Round(s.sliderValue, 3)));
		// After four rows the highlight is on subtitles; A turns them OFF. The next row's A starts
		// the intro story.
		Pad.Press("ButtonA");
		Assert.Equal("OFF", settings.SubtitleSetting.text);
		Pad.Push("Vertical", -1f);
		Pad.Press("ButtonA");
		Assert.True(Singleton<StorySystem>.instance.Running);

		// Shop controls: the selected child is scaled up.
		GameObject shopBar = new GameObject("ShopControls");
		// Three child tabs; one push up is expected to leave only the last at scale 1.25.
		Transform[] tabs = Enumerable.Range(0, 3).Select(i => { Transform t = new GameObject("Tab" + i).transform; t.parent = shopBar.transform; return t; }).ToArray();
		shopBar.AddComponent<IXTADORShopControl>();
		Host.Step();
		Pad.Push("Vertical", 1f);
		Assert.Equal(new[] { 1f, 1f, 1.25f }, tabs.Select(t => t.localScale.x));
	}

	[Fact]
	public void BarMenuPicksTheCharacterUnderTheHighlight()
	{
		Boot();
		GameObject.Find("Bar").SendMessage("OnClick");
		Host.Step(5);
		TheBarScript bar = (TheBarScript)Object.FindObjectOfType(typeof(TheBarScript));
		// The highlight is the pick: the menu's first plate (the girl) is picked as it starts.
		Assert.Equal(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL, PlayerProfile.I().GetPlayerCharacterType());
		Assert.True(bar.MariaSelected.activeSelf);
		// Right moves the pick to the rockabilly plate and plays its selection clip.
		Pad.Push("Horizontal", 1f);
		Assert.Equal(AvatarCharacter.AvatarTypes.AT_ROCKABILLY, PlayerProfile.I().GetPlayerCharacterType());
		Assert.True(bar.RaySelected.activeSelf && !bar.MariaSelected.activeSelf);
		Assert.Equal("dude_barselected", bar.audio.clip.name);
		// Down wraps back to the girl, and left from the girl wraps to the rockabilly.
		Pad.Push("DPadVertical", -1f);          // wraps back to the girl
		Assert.True(bar.MariaSelected.activeSelf);
		Pad.Push("Horizontal", -1f);
		Assert.Equal(AvatarCharacter.AvatarTypes.AT_ROCKABILLY, PlayerProfile.I().GetPlayerCharacterType());
		Pad.Press("ButtonA");                   // A adds nothing to the pick
		Assert.True(bar.RaySelected.activeSelf);
		// A leaves the rockabilly pick as it was, and a character counts as selected.
		Assert.True(TheBarScript.HasCharacterSelected);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ShopStickHighlightsTheItemsAPressesTheHighlightedOneAndBLeaves()
	{
		PlayerProfile.I().SetFirstTimeShopFalse();   // no welcome bubble holding the buttons
		TitleScreenMenu title = Boot();
		GameObject.Find("Shop").SendMessage("OnClick");
		Host.Step(10);

		// Items leaves out category headers. Lit uses Single, so it fails unless exactly one item
		// is highlighted.
		List<ShopItemPanelGUIControl> Items() => ShopScene.Panels().Where(p => !p.IsCategoryHeader).ToList();
		ShopItemPanelGUIControl Lit() => Items().Single(p => p.SelectedPanel.activeSelf);
		List<ShopItemPanelGUIControl> gadgets = Items();
		Assert.Same(gadgets[0], Lit());
		// Up from the first item wraps to the last.
		Pad.Push("Vertical", 1f);
		Assert.Same(gadgets[^1], Lit());        // wraps
		// Down returns to the first item; DPad down then moves to the second.
		Pad.Push("Vertical", -1f);
		Pad.Push("DPadVertical", -1f);
		Assert.Same(gadgets[1], Lit());
		int money = PlayerProfile.I().GetTotalMoneyRemaining();
		// A buys the highlighted item: one owned, money reduced by its cost, no other optional
		// item owned.
		Pad.Press("ButtonA");
		Assert.Equal(1, gadgets[1].ItemData.GetItemCount());
		Assert.Equal(money - gadgets[1].ItemData.GetItemCost(), PlayerProfile.I().GetTotalMoneyRemaining());
		Assert.Equal(1, gadgets.Count(p => p.ItemData.GetItemCount() > 0 && !p.ItemData.AlwaysEquipped));
		Host.Step(60);

		// From the end of the longer wearables tab back to the gadgets: the highlight starts over.
		Pad.Press("ButtonR");
		Assert.True(Items().Count > gadgets.Count);
		Pad.Push("Vertical", 1f);
		Assert.Same(Items()[^1], Lit());
		// L returns to the gadgets with the highlight back on the first item.
		Pad.Press("ButtonL");
		Assert.Same(Items()[0], Lit());
		Assert.Equal(gadgets.Count, Items().Count);

		// B leaves the shop; 30 frames later the store front is gone and the title objects are
		// active.
		Pad.Press("ButtonB");
		Host.Step(30);
		Assert.Null(GameObject.Find("StoreFront"));
		Assert.True(title.TitleScreenObjects.active);
		Assert.Empty(Host.Errors);
	}
}
