/*
 * Drives the debug-panel components in a bare world, booting the game only for the reset test.
 * Each test creates objects, fills in the fields the panels need, and then acts on them. It sends
 * the messages a UI button would send, calls handlers directly or steps frames with Host.Step. It
 * then checks the profile, the game state, labels and transforms. Player registers a disabled
 * PlayerControl as the static instance, which is how the slider, speed and camera panels reach it.
 * Each test ends by asserting that the host recorded no errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

/// <summary>Debug panels: each handler or Update does what its code says.</summary>
public class DebugTests : GameTest
{
	/// <summary>The level's player controller as a scene holds it (its own Start not run): what the debug panels reach.</summary>
	static PlayerControl Player()
	{
		// Pad.Make runs the lambda while the object is still inactive, so the controller is
		// disabled before it ever activates.
		PlayerControl pc = Pad.Make<PlayerControl>("Player", p => p.enabled = false);
		// The panels find the controller through this static, so it has to be set before they are
		// created or stepped.
		PlayerControl.InstPlayerControl = pc;
		return pc;
	}

	/// <summary>
	/// Creates a bare label on a new active object; the tests only read its text.
	/// </summary>
	static UILabel Label(string name) { return new GameObject(name).AddComponent<UILabel>(); }

	[Fact]
	public void ResetMessageBoxButtons()
	{
		Boot();    // the title is up and has loaded the menus and the story scene beside it
		GameObject panel = new GameObject("ResetPanel");
		ResetMessageBox box = new GameObject("Debug").AddComponent<ResetMessageBox>();
		box.ResetPanel = panel;
		PlayerProfile p = PlayerProfile.I();
		// Taken after Boot, so the 5000 credit check is relative to whatever money the boot left.
		int money = p.GetTotalMoneyRemaining();

		// Starts hidden so that DisplayMessageBox showing it can be observed.
		panel.SetActive(false);
		box.SendMessage("DisplayMessageBox");
		Assert.True(panel.activeSelf);
		// A character switch is also expected to close the panel, as checked just below.
		box.SendMessage("OnSwitchToRoboGirl");
		Assert.Equal(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL, p.GetPlayerCharacterType());
		Assert.False(panel.activeSelf);
		box.SendMessage("OnSwitchToRockerDude");
		Assert.Equal(AvatarCharacter.AvatarTypes.AT_ROCKABILLY, p.GetPlayerCharacterType());
		box.SendMessage("On5000Credits");
		Assert.Equal(money + 5000, p.GetTotalMoneyRemaining());
		box.SendMessage("OnMusicOff");
		Assert.True(p.IsMusicOff());
		box.SendMessage("OnMusicOn");
		Assert.False(p.IsMusicOff());

		box.SendMessage("OnUnlock");
		// Every world in WorldOrder must be unlocked with level 15 open.
		Assert.True(WorldManager.WorldOrder.All(w => p.IsWorldUnlocked(w) && p.IsLevelUnlocked(w, 15)));
		// Boot made the first three requests; OnUnlock adds the fourth, a return to the title.
		Assert.Equal(new[] { "GameTitle", "GameMenus", "StoryLevel_New", "GameTitle" }, Host.LevelsRequested);

		// A fresh box with no ResetPanel assigned; OnResetYes is expected to run without one.
		box = new GameObject("Debug").AddComponent<ResetMessageBox>();
		box.SendMessage("OnResetYes");
		Assert.Equal(0, p.GetTotalMoneyRemaining());
		Assert.False(p.IsWorldUnlocked("Ice"));
		Assert.True(p.IsLevelUnlocked("Forest", 1));
		Assert.False(p.IsLevelUnlocked("Forest", 2));
		// Indexes 3 and 4 are the title request from OnUnlock and one more made by OnResetYes.
		Assert.Equal(new[] { "GameTitle", "GameTitle" }, Host.LevelsRequested.GetRange(3, 2));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PauseToggleTouchDelaySliderAndCameraSwitch()
	{
		PlayerControl pc = Player();
		GameObject debugPanel = new GameObject("DebugPanel");
		DebugFunctions pause = new GameObject("Pause").AddComponent<DebugFunctions>();
		pause.PauseLabel = Label("PauseLabel");
		pause.DebugPanel = debugPanel;
		// Play state plus one step before the first click, so the toggle starts from play.
		TheGame.GameState = TheGame.eGameState.STATE_PLAY;
		Host.Step();
		pause.SendMessage("OnClick");
		// The first click pauses, relabels the button RESUME and shows the debug panel; the second
		// click undoes all three.
		Assert.Equal(("RESUME", TheGame.eGameState.STATE_PAUSED, true), (pause.PauseLabel.text, TheGame.GameState, debugPanel.activeSelf));
		pause.SendMessage("OnClick");
		Assert.Equal(("PAUSE", TheGame.eGameState.STATE_PLAY, false), (pause.PauseLabel.text, TheGame.GameState, debugPanel.activeSelf));

		DebugPanel slider = new GameObject("Touch").AddComponent<DebugPanel>();
		slider.TouchPressValue = Label("Value");
		// The handler is called directly; 0.4 is expected to show 0.75 and to set the controller's
		// delay to that value.
		slider.OnSliderChange(0.4f);
		Assert.Equal(("0.75", 0.75f), (slider.TouchPressValue.text, pc.PowerUp1TouchDelay));
		slider.OnSliderChange(1f);
		Assert.Equal(1.5f, pc.PowerUp1TouchDelay);

		// Camera switch: the first pose when play starts, the next on click or the right-stick press.
		Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
		cam.tag = "MainCamera";
		// Made through Pad.Make so the pose list and labels exist before the component's
		// Awake/OnEnable.
		DebugSwitchCam sw = Pad.Make<DebugSwitchCam>("SwitchCam", s =>
		{
			// Two poses: Cam1 at (0,1,-1) and Cam2 at (0,2,-2). The main camera's localPosition is
			// compared against these.
			s.CameraPositions = new[] { 1, 2 }.Select(i => { GameObject g = new GameObject("Cam" + i); g.transform.localPosition = new Vector3(0, i, -i); return g; }).ToArray();
			s.CameraLabelRoot = new GameObject("CamLabel");
			s.CameraCurrentCamera = Label("CamName");
		});
		TheGame.GameState = TheGame.eGameState.STATE_PREROLL;
		Host.Step();
		// During preroll no pose has been applied yet, so the label stays empty.
		Assert.Equal("", sw.CameraCurrentCamera.text);
		TheGame.GameState = TheGame.eGameState.STATE_PLAY;
		Host.Step();
		// Entering play applies Cam1 to both the controller's CurrentCameraPos and the main
		// camera.
		Assert.Equal(("Cam1", new Vector3(0, 1, -1), new Vector3(0, 1, -1)), (sw.CameraCurrentCamera.text, pc.CurrentCameraPos, cam.transform.localPosition));
		// After 61 more frames the label root is expected to be hidden.
		Host.Step(61);
		Assert.False(sw.CameraLabelRoot.activeSelf);
		// The right-stick press moves to the next pose and shows the label again.
		Pad.Press("ButtonRS");
		Assert.Equal(("Cam2", new Vector3(0, 2, -2), true), (sw.CameraCurrentCamera.text, cam.transform.localPosition, sw.CameraLabelRoot.activeSelf));
		// From the last pose a click wraps back to Cam1.
		sw.SendMessage("OnClick");
		Assert.Equal("Cam1", sw.CameraCurrentCamera.text);
		TheGame.GameState = TheGame.eGameState.STATE_PREROLL;
		Host.Step();
		// A click made during preroll is expected to leave Cam2 showing once play resumes.
		sw.SendMessage("OnClick");
		TheGame.GameState = TheGame.eGameState.STATE_PLAY;
		Host.Step();
		Assert.Equal("Cam2", sw.CameraCurrentCamera.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FpsCloudSpeedAndStateUpdates()
	{
		// This FPS object has no GUIText; it is expected to disable itself.
		FPS noText = new GameObject("NoText").AddComponent<FPS>();
		FPS fps = new GameObject("Fps").AddComponent<FPS>();
		GUIText text = fps.gameObject.AddComponent<GUIText>();
		// The scale is halved while frames are stepped at 1/20 s; the expected reading is still
		// 20.00 FPS.
		Time.timeScale = 0.5f;
		// Fifteen frames leave the text empty; the reading appears within the next six.
		Host.Step(15, 1f / 20f);
		Assert.False(noText.enabled);
		Assert.Equal("", text.text);
		Host.Step(6, 1f / 20f);
		Assert.Equal("20.00 FPS", text.text);
		// Restored so the rest of this test runs at normal scale.
		Time.timeScale = 1f;

		CloudTest cloud = new GameObject("Cloud").AddComponent<CloudTest>();
		cloud.CloudStatus = Label("Status");
		cloud.TestValue = Label("Cloud");
		cloud.LocalTestValue = Label("Local");
		// Two presses are expected to show 20 in both values, with the status showing Cloud OFF.
		cloud.OnValueButton();
		cloud.OnValueButton();
		Host.Step();
		Assert.Equal(("Cloud 20", "Local 20", "Cloud OFF"), (cloud.TestValue.text, cloud.LocalTestValue.text, cloud.CloudStatus.text));

		// The speed panel keeps the first speed it saw; the AI start-up panel forces its state.
		PlayerControl pc = Player();
		// The speed is 42 when the panel first updates. The later 70 is expected to be overwritten
		// back to 42.
		pc.SetCurrentSpeed(42f);
		new GameObject("Speed").AddComponent<DebugGUISpeed>();
		Host.Step();
		pc.SetCurrentSpeed(70f);
		Host.Step();
		Assert.Equal(42f, pc.GetCurrentSpeed());
		DebugAIStartup ai = new GameObject("AI").AddComponent<DebugAIStartup>();
		// The AI panel is expected to force GameState to its CurrentState on each update.
		ai.CurrentState = TheGame.eGameState.STATE_PAUSED;
		TheGame.GameState = TheGame.eGameState.STATE_PLAY;
		Host.Step();
		Assert.Equal(TheGame.eGameState.STATE_PAUSED, TheGame.GameState);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RotateAroundSphereScanAndMaterials()
	{
		GameObject pivot = new GameObject("Pivot");
		GameObject child = new GameObject("Child");
		child.transform.parent = pivot.transform;
		child.transform.localPosition = new Vector3(8f, 0, 0);
		DebugRotateAround rot = pivot.AddComponent<DebugRotateAround>();
		rot.Childbject = child;
		// Thirty frames of 1/30 s (one second) leave the pivot at 90 degrees of yaw.
		Host.Step(30, 1f / 30f);
		Assert.Equal(90f, pivot.transform.rotation.eulerAngles.y, 1);
		Assert.Equal(9f, child.transform.localPosition.x, 2);   // rises toward 10, then hovers around it
		// Two more seconds: the yaw is still 90 and the child's x settles within 0.05 of 10.
		Host.Step(60, 1f / 30f);
		Assert.Equal(90f, pivot.transform.rotation.eulerAngles.y, 1);
		Assert.InRange(child.transform.localPosition.x, 9.95f, 10.05f);

		// The sphere scan is given a disabled character instance; the test checks only that 150
		// frames log no errors.
		CharacterObject.CharInstance = new GameObject("Character").AddComponent<CharacterObject>();
		CharacterObject.CharInstance.enabled = false;
		new GameObject("Scan").AddComponent<DebugObjectsInSphere>();
		Host.Step(150);

		Material[] one = { new Material { name = "A1" }, new Material { name = "B1" } };
		Material[] two = { new Material { name = "A2" }, new Material { name = "B2" } };
		Renderer mesh = new GameObject("Mesh").AddComponent<SkinnedMeshRenderer>();
		DebugMaterialSetup setup = Pad.Make<DebugMaterialSetup>("Setup", s => { s.MaterialListMeshOne = one; s.MaterialListMeshTwo = two; s.ObjectRenderer = mesh; });
		Host.Step();
		string[] names = mesh.sharedMaterials.Select(m => m.name).ToArray();
		// Both slots must come from the same index: A1 with A2, or B1 with B2.
		Assert.Contains(names[0] + names[1], new[] { "A1A2", "B1B2" });
		Assert.Empty(Host.Errors);
	}
}
