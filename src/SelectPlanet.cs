/*
 * Runs one planet on the world-select screen: a click eases the shared main camera toward this
 * planet's close-up point and, 0.25 s later, shows the close-up objects, hides the other planets
 * and puts this world's score on the banner. ReturnToStars plays those animations backward, and
 * Update then restores the overview in two timed steps. Update eases the camera toward DestVector
 * every frame, so each transition only has to change that target. The static IsZoomedPlanet and
 * the per-instance PlanetState together decide how clicks and the Back key are handled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Utils;


public class SelectPlanet : MonoBehaviour {

	/// <summary>
	/// Shared by every planet instance; true from the moment the close-up appears until the
	/// overview step hides it again.
	/// </summary>
	public static bool IsZoomedPlanet = false;

	private enum eSelectPlanetState
	{
		PL_NONE,
		PL_ZOOM_TO_PLANET,
		PL_ZOOM_TO_OVERVIEW,
		PL_ZOOM_TO_INFOPANEL
	}

	/// <summary>
	/// Keeps the last transition's value after it finishes; TouchTimeStamp returning to 0 is what
	/// stops the timed steps from repeating.
	/// </summary>
	private eSelectPlanetState PlanetState;

	private Transform CloseUpCameraPos;
	private Transform OverviewCameraPos;

	public string WorldName;

	public GameObject CameraBackground;
	public GameObject CloseUpObjects;

	public UILabel LoadingButton;
	public GameObject FlyingShip;
	private Vector3 DestVector;

	public UILabel Description;
	public string DescriptionKey;

	public Material[] ReplacementMaterials;

	public GameObject DescriptionObject;
	private float BringUpUIAfterSeconds = 0.25f;
	/// <summary>
	/// Time.time of the click or back action that started a transition, or 0 when none is pending.
	/// </summary>
	private float TouchTimeStamp = 0.0f;
	private Utils.DelayTimer InputDelay = new Utils.DelayTimer();
	/// <summary>
	/// Planets tagged "Planets", this one included; the helper loops skip this object by comparing
	/// instance IDs.
	/// </summary>
	private GameObject[] the_planets;
	public Camera MainMenuCamera;

	private bool IsShowingInfoPanel;

	void Awake()
	{

	}

	// Use this for initialization
	void Start ()
	{		
		// On low-quality devices the first child under "Mesh" gets the replacement materials.
		if (DeviceQualityConfig.LowQuality && ReplacementMaterials != null && ReplacementMaterials.Length > 0)
		{
			Transform mtform = transform.Find("Mesh");			
			if (mtform != null)
			{
				Transform mtform2 = mtform.GetChild(0);
				if (mtform2 != null)
				{
					Debug.Log("Adjusting Mesh");
					mtform2.gameObject.renderer.materials = ReplacementMaterials;
				}
			}
		}

		FlyingShip = GameObject.Find("spaceship_fly");
		CloseUpCameraPos = transform.FindChild("CameraPos");
		// The scene must contain WorldCamPos, and WorldCamPos169 in the 16:9 case; if one is
		// missing, the .transform access fails.
		OverviewCameraPos = GameObject.Find("WorldCamPos").transform;
		
		// check to see if we are in iOS 16 x 9 mode and if so adjust accordingly - kinda ugly.
		if (iOSUIRootAdjustment.iOSScreenDevice == ScreenDevice.SCREEN_IOS_16_9)
		{
			OverviewCameraPos = GameObject.Find("WorldCamPos169").transform;
			MainMenuCamera.fov = 55.0f;
			CloseUpCameraPos = transform.FindChild("CameraPos169");
		}
		
		DestVector = OverviewCameraPos.position;
		PlanetState = eSelectPlanetState.PL_NONE;
		the_planets = GameObject.FindGameObjectsWithTag("Planets");
		IsShowingInfoPanel = false;

		// update descriptions
		Description.text = TextManager.GetText(DescriptionKey);
	}

	public void PlanetGoBack()
	{
		if (IsZoomedPlanet)
		{
			if (IsShowingInfoPanel)
			{
				MoveInfoPanelOut();
			}
			else
			{
				ReturnToStars();
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// The other planets' scripts are disabled while this one is zoomed, so only the zoomed
		// planet's Update handles Back; nothing happens while a shop item panel exists.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (ShopItemPanelManager.I() == null)
			{
				PlanetGoBack();
			}
		}

		if (MainMenuCamera != null)
		{
			// The factor 6 × deltaTime is 0.1 at 60 fps.
			MainMenuCamera.transform.position = MathS.Vector3Lerp( MainMenuCamera.transform.position, DestVector, 6.0f * Time.deltaTime);
						
		}

		switch (PlanetState) {
		case eSelectPlanetState.PL_ZOOM_TO_PLANET:
			// Fires once, 0.25 s after the click; resetting TouchTimeStamp to 0 keeps it from
			// firing again while the state stays PL_ZOOM_TO_PLANET.
			if (Time.time - TouchTimeStamp > BringUpUIAfterSeconds && TouchTimeStamp != 0.0f)
			{
				IsZoomedPlanet = true;

				CloseUpObjects.SetActive(true);
				ScoreBanner.Refresh();
				AnimationState planet_close_up_anim = CloseUpObjects.animation["PlanetCloseUp"];
				// The close-up clip plays from its start at double speed, and the labels clip on
				// this object's own Animation at triple speed; ReturnToStars reverses both at the
				// same rates.
				CloseUpObjects.animation["PlanetCloseUp"].speed = 2.0f;
				CloseUpObjects.animation["PlanetCloseUp"].time = 0.0f;
				CloseUpObjects.animation.Rewind();
				CloseUpObjects.animation.Play();

				animation["PlanetCloseUpLabels"].speed = 3.0f;
				animation["PlanetCloseUpLabels"].time = 0.0f;
				animation.Rewind();
				animation.Play();

				TouchTimeStamp = 0.0f;
				TurnPlanetsOn(false);
				if (FlyingShip != null)
				{
					FlyingShip.SetActiveRecursively(false);
				}
				ScoreBanner.I().SetScore("PLANET SCORE", PlayerProfile.I().LoadTotalScoreForWorld(WorldName) );
				WorldScreenMenu.I().PlanetInfoButton.SetActive(true);

				// move the ship into frame
				Transform holding_pos = transform.FindChild("PlanetSelected/HoldingPosition");
				Transform ship = transform.FindChild("PlanetSelected/Ship");
				if (holding_pos != null && ship != null)
				{
					ship.GetComponent<ItemRotate>().enabled = false;
					ship.parent = holding_pos;
					ship.localPosition = Vector3.zero;
					ship.localRotation = Quaternion.identity;
					ship.localScale *= 1.3f;
				}
			}
		break;

		case eSelectPlanetState.PL_ZOOM_TO_OVERVIEW:
				// Two steps: the later threshold, 0.45 s after the back action, is tested first
				// and finishes the exit; frames between 0.375 s and 0.45 s run the earlier step,
				// which brings the other planets back and retargets the camera.
				if (Time.time - TouchTimeStamp > BringUpUIAfterSeconds + 0.2f && TouchTimeStamp != 0.0f)
				{
						CloseUpObjects.SetActive(false);
						TouchTimeStamp = 0.0f;
						IsZoomedPlanet = false;
						WorldScreenMenu.I().PlanetInfoButton.SetActive(false);
						GSWorldMenu.Refresh();
						ScoreBanner.Refresh();
						// Assets and memory are released once the close-up objects are inactive.
						Resources.UnloadUnusedAssets();
						System.GC.Collect();
						// move the ship out of frame
						Transform holding_pos = transform.FindChild("PlanetSelected/HoldingPosition");
						if (holding_pos != null)
						{
							Transform ship = holding_pos.transform.FindChild("Ship");
							if (ship != null)
							{
								ship.parent = holding_pos.parent;
								// The ship goes back under PlanetSelected at a fixed local offset.
								ship.localPosition = new Vector3(0.0f,0.0f,-1.348907f);
								ship.localRotation = Quaternion.identity;
								ship.localScale /= 1.3f;
								ship.GetComponent<ItemRotate>().enabled = true;
							}
						}
				}	else if (Time.time - TouchTimeStamp > BringUpUIAfterSeconds + 0.125f && TouchTimeStamp != 0.0f)
				{
						DestVector = OverviewCameraPos.position;
						TurnPlanetsOn(true);
						EnablePlanetScripts(true);
						WorldScreenMenu.I().SetPlanetUnlockStatus();
						if (FlyingShip != null)
						{
							FlyingShip.SetActiveRecursively(true);
						}
						WorldScreenMenu.I().SpaceShipTurnOn();
						ScoreBanner.I().SetScore("TOTAL SCORE", TheGame.I().TotalGameScore);
						// FindGameObjectsWithTag returns only active objects, so the cache is
						// rebuilt after the other planets are active again.
						the_planets = GameObject.FindGameObjectsWithTag("Planets");
				}
			
		break;

		default:

		break;
		}
	}

	public void OnLoadLevel()
	{
		if (FlyingShip != null)
		{
			FlyingShip.SetActiveRecursively(false);
		}
		TurnPlanetsOn(false);
	}

	private void EnablePlanetScripts(bool enable)
	{
		// Toggles the SelectPlanet component on every other tagged planet, so their Update and
		// state stop while this one is zoomed.
		for (int i=0; i<the_planets.Length; ++i)
		{
			if (the_planets[i].gameObject.GetInstanceID() != gameObject.GetInstanceID())
			{
				SelectPlanet sp = the_planets[i].GetComponent<SelectPlanet>();
				if (sp)
				{
					sp.enabled = enable;
				}
			}
		}
	}

	private void TurnPlanetsOn(bool turn_on)
	{
		for (int i=0; i<the_planets.Length; ++i)
		{
			if (the_planets[i].gameObject.GetInstanceID() != gameObject.GetInstanceID())
			{
				the_planets[i].SetActive(turn_on);
				// Reactivated planets also get their CloseUp child turned off, so they appear in
				// overview form.
				if (turn_on)
				{
					Transform cu = the_planets[i].transform.FindChild("CloseUp");
					if (cu != null)
					{
						cu.gameObject.SetActive(false);
					}
				}
			}
		}

		GameObject world_screen = GameObject.Find("WorldScreen");
	}

	/// <summary>
	/// Jumps straight to the finished close-up: snaps the camera, samples both animations at their
	/// last frame (normalizedTime 1) and disables the states so they do not keep playing.
	/// TouchTimeStamp is not set here, so unless it is already non-zero, Update's timed zoom step
	/// does not run and CloseUpObjects and PlanetInfoButton are not activated by it.
	/// </summary>
	public void SetPlanetViewImmediatley()
	{
		PlanetState = eSelectPlanetState.PL_ZOOM_TO_PLANET;
		EnablePlanetScripts(false);
		MainMenuCamera.transform.position = CloseUpCameraPos.position;
		DestVector = CloseUpCameraPos.position;
		AnimationState anim_state = CloseUpObjects.animation["PlanetCloseUp"];
		anim_state.enabled = true;
		anim_state.weight = 1.0f;
		anim_state.normalizedTime = 1.0f;
		CloseUpObjects.animation.Sample();
		anim_state.enabled = false;
		anim_state = animation["PlanetCloseUpLabels"];
		anim_state.enabled = true;
		anim_state.weight = 1.0f;
		anim_state.normalizedTime = 1.0f;
		animation.Sample();
		anim_state.enabled = false;
		TurnPlanetsOn(false);
		if (FlyingShip != null)
		{
			FlyingShip.SetActiveRecursively(false);
		}
		ScoreBanner.I().SetScore("PLANET SCORE", PlayerProfile.I().LoadTotalScoreForWorld(WorldName) );
		BroadcastMessage("OnEnableIXTADOR");
		IsZoomedPlanet = true;
	}

	void OnEnable()
	{
	}

	private void OnClick()
	{
		// Ignores clicks on the zoomed planet (the input delay covers zooming in); a planet left
		// in this state when the menus showed another planet's close-up directly takes them.
		if (PlanetState == eSelectPlanetState.PL_ZOOM_TO_PLANET && IsZoomedPlanet)
		{
			return;
		}
		if (InputDelay.IsItTime())
		{
			// Every accepted click restarts the delay with 1.0, even when the world screen menu is
			// inactive and no zoom starts.
			InputDelay.Start(1.0f);

			if (WorldScreenMenu.WorldScreenMenuActive)
			{
				DestVector = CloseUpCameraPos.position;
				TouchTimeStamp = Time.time;
				PlanetState = eSelectPlanetState.PL_ZOOM_TO_PLANET;
				EnablePlanetScripts(false);
			}
		}
	}

	public void ReturnToStars()
	{
		if (InputDelay.IsItTime())
		{
			DescriptionObject.SetActive(false);
			InputDelay.Start(1.0f);
			CloseUpObjects.animation["PlanetCloseUp"].speed = -2.0f;
			// A negative speed with time set to the clip length plays each animation backward from
			// its end.
			CloseUpObjects.animation["PlanetCloseUp"].time = CloseUpObjects.animation["PlanetCloseUp"].length;
			CloseUpObjects.animation.Play();
			animation["PlanetCloseUpLabels"].speed = -3.0f;
			animation["PlanetCloseUpLabels"].time = animation["PlanetCloseUpLabels"].length;
			animation.Play();
			TouchTimeStamp = Time.time;
			// Update's PL_ZOOM_TO_OVERVIEW branch takes over from here.
			PlanetState = eSelectPlanetState.PL_ZOOM_TO_OVERVIEW;

		}
	}

	public IEnumerator LoadLevelAsync()
	{
		AsyncOperation async = Application.LoadLevelAsync("GameLevel");
		LoadingButton.text = "LOADING... ";
		// Waits for the "GameLevel" load to finish.
		yield return async;
	}

	public void LoadLevel()
	{
		// The coroutine is started by name and runs on this component.
		StartCoroutine("LoadLevelAsync");
	}

	// ================================================
	public void MoveInfoPanelIn()
	{
		DescriptionObject.SetActive(true);

		CloseUpObjects.animation["MissionInfoPanelIn"].speed = 1.0f;
		CloseUpObjects.animation.Play("MissionInfoPanelIn");
		// Makes PlanetGoBack close this panel before leaving the close-up.
		IsShowingInfoPanel = true;

		SpeechLine the_speech = TextManager.GetSpeechLine(DescriptionKey);
		SpeechLineManager.PlaySpeechLine(VOUI.instance.audio, the_speech);
	}
	
	public void MoveInfoPanelOut()
	{
		// Stops the voice line started by MoveInfoPanelIn, then plays the panel animation backward
		// from its end; DescriptionObject is deactivated only in ReturnToStars.
		VOUI.instance.CancelVO();
		CloseUpObjects.animation["MissionInfoPanelIn"].speed = -1.0f;
		CloseUpObjects.animation["MissionInfoPanelIn"].time = CloseUpObjects.animation["MissionInfoPanelIn"].length;
		CloseUpObjects.animation.Play("MissionInfoPanelIn");
		IsShowingInfoPanel = false;
	}

	// ========================
	public void OnIXTADORHover(bool hover_on)
	{
		// Hovering tints the planet name gold and shows the PlanetSelected child, which also holds
		// the ship that the zoom steps move.
		if (hover_on)
		{
			// make this brighter
			transform.FindChild("Labels/PlanetName").GetComponent<UILabel>().color = new Color(1.0f, 0.82352941f, 0.039215688f);
			transform.FindChild("PlanetSelected").gameObject.SetActive(true);
		}	
		else
		{
			transform.FindChild("Labels/PlanetName").GetComponent<UILabel>().color = Color.white;
			transform.FindChild("PlanetSelected").gameObject.SetActive(false);
		}

	}
}
