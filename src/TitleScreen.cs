/*
 * Starts loading the next level asynchronously as soon as the title screen begins, and animates
 * the screen while it waits. A label blinks and a hint text rotates, and once the load reports
 * done, the prompt and lower image switch to the ready state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TitleScreen : MonoBehaviour
{
	public UILabel BlinkLoading;
	
	public UILabel LoadingTextLabel;
	public UILabel MainLoadTextLabel;
	public UISprite LowerHalf;

	private string[] LoadingTexts = {
										"Stuffing memory with important stuff...",
										"Trying to remember where I left the levels...",
										"Making things look pretty...",
										"Waking up the band...",
									};
	int current_text;
	AsyncOperation loadlevel_operation;

	// Use this for initialization
	void Start()
	{
		current_text = 0;
		StartCoroutine("Loading");
	}
	
	// Update is called once per frame
	void Update()
	{
		if (Time.frameCount % 30 == 0)
		{
			// Toggled every 30th frame, so the label is shown for 30 frames and hidden for the
			// next 30.
			BlinkLoading.enabled = BlinkLoading.enabled ? false : true;
			
		}
		
		if (Time.frameCount % 120 == 0)
		{
			// Steps through the four hints and returns to index 0 after the last one, giving the
			// order 0, 1, 2, 3, 0 at one change per 120 frames.
			if (current_text < LoadingTexts.Length-1)
				current_text++;
			else
			{
				current_text++;
				current_text = 0;
			}
			
			LoadingTextLabel.text = LoadingTexts[current_text].ToUpper();
		}
			
		if(loadlevel_operation != null && loadlevel_operation.isDone)
		{
			LoadingTextLabel.text = string.Empty;
			MainLoadTextLabel.text = "TOUCH TO START";
			LowerHalf.spriteName = "titlescreen_lower.jpg";
		}
	}
	
	IEnumerator Loading()
	{
		loadlevel_operation = Application.LoadLevelAsync("PlayLevel_TheHunt_PlayMaker");
		yield return loadlevel_operation;
	}
}
