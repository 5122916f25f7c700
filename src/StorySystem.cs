using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads the story level additively on demand and routes scene requests to its StoryScreen.
/// </summary>
public class StorySystem : Singleton<StorySystem>
{
	protected AsyncOperation LoadingOperation;

	public string StoryScreenLevel = "StoryLevel_New";

	public bool Loaded = false;
	public bool Loading = false;
	public bool Running = false;
	public bool DoTest = true;
	public Camera SceneCamera; //camera for 3d scene, not UI
	public Camera SceneUICamera; //camera for UI, not for 3d scene (on cutscenes, we render over the 3d scene with this camera)
		
	// Turn off some cameras that will get in the way of our camera.
	[HideInInspector]
	public List<Camera> TurnedOffCameras;

	public string StartSceneParameter = string.Empty;

	public string[] SpeechStandardSceneLinesStandard;

	public void TurnOffMostCameras()
	{
		Camera speech_bubble_camera = null;
		GameObject go = GameObject.Find("SpeechBubble/Camera");
		GameObject back_cam = GameObject.Find ("BackgroundRoot/BackgroundCamera");
		GameObject skip_cam = GameObject.Find("SkipButton/Camera");
		
		if (go != null)
		{
			speech_bubble_camera = go.GetComponent<Camera>();
		}
		
		
		// Disables every enabled camera except the scene, UI, speech bubble, background and skip
		// button cameras, recording them so TurnOnMostCameras can restore exactly those.
		Object[] os = FindSceneObjectsOfType(typeof(Camera));
		TurnedOffCameras = new List<Camera>(10);
		for (int i = 0; i < os.Length; i++)
		{
			Camera cam = (Camera)os[i];
			if (cam != null && cam.enabled)
			{
				// Check if it's one of our cameras!
				if (SceneCamera == null || cam.GetInstanceID() != SceneCamera.GetInstanceID())
				{
					if (SceneUICamera == null || cam.GetInstanceID() != SceneUICamera.GetInstanceID())
					{
						if (speech_bubble_camera == null || cam.GetInstanceID() != speech_bubble_camera.GetInstanceID())
						{
							// Assumes the background object carries a Camera component whenever it
							// is found.
							if ((back_cam == null || cam.GetInstanceID() != back_cam.camera.GetInstanceID()) && cam.gameObject != skip_cam)
							{
								TurnedOffCameras.Add(cam);
								cam.enabled = false;
							}
						}
					}
				}
			}
		}
	}
	
	public void TurnOnMostCameras()
	{
		if (TurnedOffCameras == null)
			return;
		
		for (int i = 0; i < TurnedOffCameras.Count; i++)
		{
			TurnedOffCameras[i].enabled = true;
		}
		
		TurnedOffCameras.Clear();
	}

	public void SetCameras(Camera world_cam, Camera ui_cam)
	{
		SceneCamera = world_cam;
		SceneUICamera = ui_cam;
	}

	public void CallStandardScene(string speaker, string[] lines)
	{
		SpeechStandardSceneLinesStandard = lines;
		StartSceneParameter = speaker;
		StartScene("StandardScene");
	}

	public void BeginLoad()
	{
		DoTest = false; //this is only called from a different scene than StoryScreenLevel, implying that this isn't a test
		if (!Loaded && !Loading)
		{
			Loading = true;
			StartCoroutine(DoLoading(string.Empty));
		}
	}

	public void StartScene(string scene_name)
	{
		DoTest = false; //this is only called from a different scene than StoryScreenLevel, implying that this isn't a test
		// A request while a scene is already running is dropped, not queued.
		if (!Running)
		{
			Running = true;
			if (Loaded)
				DoStartScene(scene_name);
			else if (Loading)
				StartCoroutine(WaitAndStartScene(scene_name));
			else
			{
				Loading = true;
				StartCoroutine(DoLoading(scene_name));
			}
		}
	}

	private IEnumerator WaitAndStartScene(string scene_name)
	{
		while (!Loaded)
			yield return null;
		DoStartScene(scene_name);
	}

	public void OnSceneFinished()
	{
		Running = false;
		// Forces the next StartScene to load the story level again.
		Loaded = false; // Unload the scene to make sure everything's kosher.
	}

	protected IEnumerator DoLoading(string scene_name)
	{
		AsyncOperation op = Application.LoadLevelAdditiveAsync(StoryScreenLevel);
		yield return op;

		Loaded = true;
		Loading = false;
		// An empty name means load only, as BeginLoad does; the scene starts later through
		// StartScene.
		if (scene_name != string.Empty)
		{
			DoStartScene(scene_name);
		}
	}
	
	protected void DoStartScene(string scene_name)
	{
		// Requires the loaded level to contain a StoryScreen; otherwise this throws.
		StoryScreen s = FindObjectOfType(typeof(StoryScreen)) as StoryScreen;
		s.StartScene(scene_name);
	}

	public void Reset()
	{
		Loaded = false;
		Loading = false;
		Running = false;
	}
}
