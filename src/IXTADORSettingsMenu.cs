using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Settings menu selection
/// </summary>
public class IXTADORSettingsMenu : IXTADORMenuSelect
{
	public List<GameObject> MenuButtons;
	public GameObject SettingsMenu;
	
	/// <summary>
	/// Init menu
	/// </summary>
	public void Start()
	{
		Setup();
	}
	
	/// <summary>
	/// Initialize the settings menu
	/// </summary>
	public void Setup()
	{
		RefreshMenuList();
		// InitMenu already hovers item 0; the second call and HighlightCurrent resend the hover so
		// the highlight lands after the buttons' own OnEnable.
		InitMenu( MenuButtons.Count );
		SetButtonHover( 0 );
		HighlightCurrent();
	}
	
	/// <summary>
	/// Re-init the menu
	/// </summary>
	private void OnEnable()
	{
		Setup();
	}
	
	/// <summary>
	/// Refresh the list of menu buttons (the list is set in the inspector)
	/// </summary>
	public void RefreshMenuList()
	{
	}
	
	/// <summary>
	/// Focus on the button
	/// </summary>
	/// <param name="no"></param>
	public override void SetButtonHover( int no )
	{
		// Bounds-checked above only; an empty MenuButtons list would make the index at
		// CurrentButtonPosition throw.
		if( no < MenuButtons.Count )
		{
			MenuButtons[CurrentButtonPosition].BroadcastMessage( "OnHover", false );
			CurrentButtonPosition = no;
			MenuButtons[CurrentButtonPosition].BroadcastMessage( "OnHover", true );
			
			Vector3 absolute = MenuButtons[CurrentButtonPosition].transform.localPosition;
		}
	}
	
	/// <summary>
	/// Enter the button
	/// </summary>
	public override void EnterButton()
	{
		// Actions are chosen by substring of the object name, so renaming a button in the scene
		// turns off its action without an error.
		if( MenuButtons[CurrentButtonPosition].gameObject.name.Contains( "Subtitles" ) )
		{
			SettingsMenu.SendMessage( "OnSubtitlesToggle" );
		} 
		else if( MenuButtons[CurrentButtonPosition].gameObject.name.Contains( "Intro" ) )
		{
			SettingsMenu.SendMessage( "OnPlayIntro" );
		}
	}
	
	/// <summary>
	/// Update only the menu
	/// </summary>
	public void Update()
	{
		UpdateMenu();
	}
	
	/// <summary>
	/// Race condition fix - call this when hovering...
	/// </summary>
	public void HighlightCurrent()
	{
		// Sends off then on, then on again, so hover visuals that were reset elsewhere come back
		// on.
		MenuButtons[CurrentButtonPosition].BroadcastMessage( "OnHover", false );
		MenuButtons[CurrentButtonPosition].BroadcastMessage( "OnHover", true );
		MenuButtons[CurrentButtonPosition].BroadcastMessage( "OnHover", true );
	}
}
