/*
 * Runs the character-select bar scene: Start registers the skip handler, marks the currently
 * chosen character, starts the bar ambience and dresses both avatars from the saved profile before
 * setting their idle animations. Picking a character, by a UI plate method or by clicking its
 * model, saves the choice, updates the markers, plays a voice event and plays a select animation
 * that falls back into idle. Skipping either leaves intro mode or destroys this scene object and
 * returns to the title screen; the flags are static, so they outlast this object.
 */
using UnityEngine;
using System.Collections;



public class TheBarScript : MonoBehaviour {
	
	/// <summary>
	/// Set by any character pick and never cleared in this class.
	/// </summary>
	public static bool HasCharacterSelected = false;
	
	public AvatarCharacter	 SchoolGirlCharacter;
	public AvatarCharacter	 RobotDudeCharacter; 
	public Camera 			 BarCamera;
		
	public GameObject 		FirstTimePanel;
	public GameObject 		NormalPanel;
		
	public static bool 		IsIntroMode 				= false;
	
	/// <summary>
	/// When false, clicks on the models are ignored; SetIntroMode clears it and nothing in this
	/// class sets it back.
	/// </summary>
	public static bool IntroModeReadyForTouch = true;
	
	public GameObject RaySelected;
	public GameObject MariaSelected;
	
	// Use this for initialization
	System.Collections.IEnumerator Start() {

        ManualSingleton<SkipButton>.instance.Register(OnSkipButtonClicked);
		
		ShowSelectedCharacter();

        if (AudioManager.I() != null)
        {
            AudioManager.I().PlayAmbienceEvent("BAR;AMBIENCE");
        }
		
		SchoolGirlCharacter.Set (   AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL,
					PlayerProfile.I().GetCharacterCustomisable(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL, ItemBase.eCustomisable.eC_EXTRAS),
                    PlayerProfile.I().GetCharacterCustomisable(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL, ItemBase.eCustomisable.eC_EXTRAS),
                    PlayerProfile.I().GetCharacterCustomisable(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL, ItemBase.eCustomisable.eC_JETPACK),
                    PlayerProfile.I().GetCharacterCustomisable(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL, ItemBase.eCustomisable.eC_NET)
           );
		
		RobotDudeCharacter.Set (AvatarCharacter.AvatarTypes.AT_ROCKABILLY,
					PlayerProfile.I().GetCharacterCustomisable(AvatarCharacter.AvatarTypes.AT_ROCKABILLY, ItemBase.eCustomisable.eC_EXTRAS),
                    PlayerProfile.I().GetCharacterCustomisable(AvatarCharacter.AvatarTypes.AT_ROCKABILLY, ItemBase.eCustomisable.eC_EXTRAS),
                    PlayerProfile.I().GetCharacterCustomisable(AvatarCharacter.AvatarTypes.AT_ROCKABILLY, ItemBase.eCustomisable.eC_JETPACK),
                    PlayerProfile.I().GetCharacterCustomisable(AvatarCharacter.AvatarTypes.AT_ROCKABILLY, ItemBase.eCustomisable.eC_NET)
            );
		
		
		// hacky	
		RobotDudeCharacter.gameObject.animation.Stop();
		RobotDudeCharacter.gameObject.animation.Play("bar_idle");
		
		// The girl's idle starts 0.6 seconds after the other avatar's, and CleanUp on both only
		// runs after that wait.
		yield return new WaitForSeconds(0.6f);	
		SchoolGirlCharacter.gameObject.animation.Stop();
		SchoolGirlCharacter.gameObject.animation.Play("bar_idle");	
		
		SchoolGirlCharacter.CleanUp();
		RobotDudeCharacter.CleanUp();
	}
	
	void ShowSelectedCharacter() {
		AvatarCharacter.AvatarTypes curChar = PlayerProfile.I().GetPlayerCharacterType();
		// Types other than these two leave both markers as they were.
		switch(curChar)	{
			case AvatarCharacter.AvatarTypes.AT_ROCKABILLY:
				RaySelected.SetActiveRecursively(true);
				MariaSelected.SetActiveRecursively(false);
			break;
			case AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL:
				RaySelected.SetActiveRecursively(false);
				MariaSelected.SetActiveRecursively(true);
			break;
		}
	}
	
	public void PickCharPlateGirl() {		
		PlayerProfile.I().SetPlayerCharacterType(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL);
		ShowSelectedCharacter();
		// Through SoundManager's alias lookup this tries GIRL;BARSELECTED and then BARSELECTED.
		ManualSingleton<SoundManager>.instance.PlayEvent(audio, "GIRL;BARSELECTED");	
		// show her happy and shit
		HasCharacterSelected = true;
		SchoolGirlCharacter.animation.CrossFade("bar_select_girl");
		// The queued idle plays once the select clip ends, so the avatar settles back without
		// another call.
		SchoolGirlCharacter.animation.CrossFadeQueued("bar_idle");
	}
	
	public void PickCharPlateRay() {		
		PlayerProfile.I().SetPlayerCharacterType(AvatarCharacter.AvatarTypes.AT_ROCKABILLY);
		ShowSelectedCharacter();
		ManualSingleton<SoundManager>.instance.PlayEvent(audio, "DUDE;BARSELECTED");
		HasCharacterSelected = true;
		RobotDudeCharacter.animation.CrossFade("bar_select_male");
		RobotDudeCharacter.animation.CrossFadeQueued("bar_idle");

	}
	
	// Update is called once per frame
	void Update () {
		if ( Input.GetMouseButtonUp( 0 ) && IntroModeReadyForTouch )
		{
				// pop a ray
				Ray ray = BarCamera.ScreenPointToRay( Input.mousePosition );
				RaycastHit hit = new RaycastHit();
				// Only colliders within 1000 units count; names are compared in lower case, so
				// case differences in the object names don't matter.
				if ( Physics.Raycast(ray, out hit, 1000 ))
				{
					if ( hit.collider.gameObject.name.ToLower() == "MH_char_girl".ToLower())
					{
						PlayerProfile.I().SetPlayerCharacterType(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL);
						ShowSelectedCharacter();
						ManualSingleton<SoundManager>.instance.PlayEvent(audio, "GIRL;BARSELECTED");
					
						// show her happy and shit
						HasCharacterSelected = true;
						SchoolGirlCharacter.animation.CrossFade("bar_select_girl");
						SchoolGirlCharacter.animation.CrossFadeQueued("bar_idle");
					}
					else
					if ( hit.collider.gameObject.name.ToLower() == "MH_char_spaceman".ToLower())
					{
						PlayerProfile.I().SetPlayerCharacterType(AvatarCharacter.AvatarTypes.AT_ROCKABILLY);
						ShowSelectedCharacter();
						ManualSingleton<SoundManager>.instance.PlayEvent(audio, "DUDE;BARSELECTED");
						HasCharacterSelected = true;
						RobotDudeCharacter.animation.CrossFade("bar_select_male");
						RobotDudeCharacter.animation.CrossFadeQueued("bar_idle");
					}
					
				}
		}
		
		// Escape acts as the skip button only outside intro mode.
		if ( Input.GetKeyUp( KeyCode.Escape ) && !IsIntroMode )
		{
			OnSkipButtonClicked();	
				
		}
	}
	
	public void OnDestroy()
	{
	}



    public void OnSkipButtonClicked()
    {
        if (AudioManager.I() != null)
        {
            AudioManager.I().StopAmbienceMusic();
        }


		// In intro mode skipping only ends intro mode and stops the ambience; the bar stays.
		// Otherwise the scene object is destroyed and the title screen is shown if it exists.
		if (IsIntroMode)
		{
            ManualSingleton<SkipButton>.instance.Unregister(OnSkipButtonClicked);
			IsIntroMode = false;
		}
		else
		{
            ManualSingleton<SkipButton>.instance.Unregister(OnSkipButtonClicked);
			Destroy (gameObject);

			if ( TitleScreenMenu.I() != null )
			{
				TitleScreenMenu.I().ShowTitleMissionScreen(true);
				TitleScreenMenu.I().UpdateAvatar();
			}
		}
	}
	
	public void SetIntroMode() {
		IsIntroMode = true;
		// Clicks on the models stay blocked once intro mode is entered, and Escape no longer
		// skips.
		IntroModeReadyForTouch = false;
	}
	
	public void ShowFirstTimePanel() {
	}
}
