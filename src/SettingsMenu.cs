/*
 * Runs the settings screen. Start and OnEnable both load the saved volumes and tilt into the
 * sliders and refresh the subtitle label, so reopening the screen shows current values. Slider
 * handlers write changes back to the player profile, the sound channels or CloudPrefs. Back, from
 * the button or Escape, syncs CloudPrefs, asks the title menu to slide in, and disables this
 * screen once the delay that menu reports has passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class  SettingsMenu : MonoBehaviour
{
	public UILabel SubtitleSetting;
	public UILabel CloudSetting;
	
	public UISlider Music;
	public UISlider SFX;
	public UISlider VO;
	public UISlider Tilt;
	
	public GameObject MessageBoxPrefab;
	public Transform MessageBoxParent;
	
	private bool InitialisedSliders = false;
	public float BackTimer;
	private bool IsProcessing = false;
	
	private void Awake()
	{
		// we don' need a toggle for iCloud on android!!
		GameObject iCloudButton = GameObject.Find("iCloudButton");
		Destroy(iCloudButton);
	}
	
	// Use this for initialization
	void Start()
	{	
		DisplayiCloudStatus();
		DisplaySubtitleStatus();
		InitSliders();
		// BroadcastMessage calls HighlightCurrent on this object and every child.
		this.BroadcastMessage("HighlightCurrent");		
	}
	
	void OnEnable()
	{
		DisplayiCloudStatus();
		DisplaySubtitleStatus();
		InitSliders();
		this.BroadcastMessage("HighlightCurrent");
	}
	
	/// <summary>
	/// The slider change handlers do nothing until InitialisedSliders is set at the end of this
	/// method, so on the first pass the values assigned here are not written back.
	/// </summary>
	void InitSliders()
	{
		Music.sliderValue = PlayerProfile.I().MusicVolume;
		SFX.sliderValue = PlayerProfile.I().SFXVolume;
		VO.sliderValue = PlayerProfile.I().SpeechVolume;
		
		float tempTilt = CloudPrefs.getFloat("TILT");
		
		// A stored tilt at or below 0.05 is replaced by 0.225; for example 0.03 becomes 0.225,
		// while 0.3 is kept.
		if(tempTilt <= 0.05f) tempTilt = 0.225f;
		
		Tilt.sliderValue = tempTilt; 
		
		// Back is blocked for 0.25 s of real time after each initialisation; realtimeSinceStartup
		// ignores timeScale, so the wait holds even when the game is paused.
		BackTimer = Time.realtimeSinceStartup + 0.25f;
		InitialisedSliders = true;
	}
	
	// Update is called once per frame
	void Update()
	{
		DisplayiCloudStatus();
		
		
		// Unity reports the Android back key as Escape, so it takes the same path as the back
		// button.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			OnClickSettingsBack();	
		}
	}
	
	void DisplayiCloudStatus()
	{
		// no iCloud on android
	}
	
	void DisplaySubtitleStatus()
	{				
		if(PlayerProfile.I().ShowSubtitles)
		{
			SubtitleSetting.text = "ON";
			// ON is shown in a fixed colour and OFF in white.
			SubtitleSetting.color = new Color(0.48235294f, 0.76862746f, 0.078431375f);		
		}
		else
		{
			SubtitleSetting.text = "OFF";
			SubtitleSetting.color = new Color(1.0f, 1.0f, 1.0f);	
		}
	}
	
	void OniCloudToggle()
	{
		// kept for compatibility, no iCloud on android
	}
	
	public IEnumerator DisplayiCloudSyncMessageBox()
	{
		yield return null;
	}
	
	void OnSubtitlesToggle()
	{
		if(IsProcessing == true)
			return;
		
		bool currentState = PlayerProfile.I().ShowSubtitles;
		
		PlayerProfile.I().ShowSubtitles = !currentState;
	
		DisplaySubtitleStatus();
	}
	
	void OnSliderSFXChange()
	{
		if(InitialisedSliders)
		{
			PlayerProfile.I().SFXVolume = SFX.sliderValue;
			// The SFX volume drives both the effects and ambience channels.
			ManualSingleton<SoundManager>.instance.SetChannelVolume(SoundManager.Channel.CHANNEL_FX,	PlayerProfile.I().SFXVolume);
			ManualSingleton<SoundManager>.instance.SetChannelVolume(SoundManager.Channel.CHANNEL_AMBIENCE,	PlayerProfile.I().SFXVolume);
		}
	}
	
	void OnSliderMusicChange()
	{
		if(InitialisedSliders)
		{
			PlayerProfile.I().MusicVolume = Music.sliderValue;
			// The music volume drives both music channels.
			ManualSingleton<SoundManager>.instance.SetChannelVolume(SoundManager.Channel.CHANNEL_MUSIC,	PlayerProfile.I().MusicVolume);
			ManualSingleton<SoundManager>.instance.SetChannelVolume(SoundManager.Channel.CHANNEL_MUSIC2,	PlayerProfile.I().MusicVolume);
		}
	}

	void OnSliderVOChange()
	{
		if(InitialisedSliders)
		{
			PlayerProfile.I().SpeechVolume = VO.sliderValue;
			ManualSingleton<SoundManager>.instance.SetChannelVolume(SoundManager.Channel.CHANNEL_SPEECH,	PlayerProfile.I().SpeechVolume);
		}
	}
	
	void OnSliderTiltChange()
	{
		if(InitialisedSliders)
		{
			CloudPrefs.setFloat("TILT", Tilt.sliderValue);
			
			
			
		}
	}
	
	public void OnClickSettingsBack()
	{	
		// Presses before BackTimer are dropped; for example, after initialising at 12.0 s, back
		// works only after 12.25 s.
		if(Time.realtimeSinceStartup > BackTimer)
		{
			CloudPrefs.synchronize();
			
			if(TitleScreenMenu.I() != null)
			{
				// SlideInMenu returns the delay used to schedule DisableSettings, so the screen
				// stays up until the slide is done; with no title menu, nothing is scheduled.
				float delayTimer = TitleScreenMenu.I().SlideInMenu();
				Invoke("DisableSettings", delayTimer);
			}
		}
	}
	
	public void DisableSettings()
	{
		if(TitleScreenMenu.I() != null)
		{
			TitleScreenMenu.I().DisableSettingsScreen();
		}
	}
	
	public void OnPlayIntro()
	{
		GameObject settingsMenu = GameObject.Find("SettingsMenu");
		// The settings hierarchy is hidden before the intro scene starts.
		if(settingsMenu != null) settingsMenu.SetActiveRecursively(false);
		
		if(TitleScreenMenu.I() != null)
		{
			TitleScreenMenu.I().EnableMissionSelection(false);
		}
		
		// to stop the emblems flying arround
		
		TitleScreenMenu.IntroFix = true;
		
		Singleton<StorySystem>.instance.StartScene("GameIntro");
		
	}
}
