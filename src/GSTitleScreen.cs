using UnityEngine;

/// <summary>
/// Handle button selections on the title screen menu; sits beside TitleScreenMenu
/// </summary>
public class GSTitleScreen : IXTADORMenuSelect {
	public UIButtonMessage[] MenuButtons = new UIButtonMessage[0];
	
	/// <summary>
	/// Init menu
	/// </summary>
	public void Start()
	{
		AllowXAndA = true;
		InitMenu( MenuButtons.Length );
	}
	
	/// <summary>
	/// Call entry updates
	/// </summary>
	/// <param name="no"></param>
	public override void SetButtonHover( int no )
	{
		if( no < MenuButtons.Length )
		{
			MenuButtons[CurrentButtonPosition].SendMessage( "OnHover", false );
			CurrentButtonPosition = no;
			MenuButtons[CurrentButtonPosition].SendMessage( "OnHover", true );
		}
	}
	
	/// <summary>
	/// Called from parent when the matching button is pushed
	/// </summary>
	public override void EnterButton()
	{
		MenuButtons[ CurrentButtonPosition ].gameObject.SendMessage( "OnClick" );
	}
	
	/// <summary>
	/// Process the menu only while the title menu itself is showing: its objects not hidden (as for
	/// the bar), no planet screen, settings, exit pop-up or shop over it
	/// </summary>
	public void Update()
	{
		TitleScreenMenu menu = GetComponent<TitleScreenMenu>();
		GameObject settings = menu.SettingsPanel;
		if( menu.TitleScreenObjects.active && !WorldScreenMenu.WorldScreenMenuActive && !TitleScreenMenu.ExitPopUpShown &&
			( settings == null || !settings.active ) && ShopItemPanelManager.I() == null )
		{
			UpdateMenu();
		}
	}
	
	/// <summary>
	/// Race condition fix - call this when the title screen comes back
	/// </summary>
	public void HighlightCurrent()
	{
		if( CurrentButtonPosition < MenuButtons.Length )
			MenuButtons[CurrentButtonPosition].SendMessage( "OnHover", true );
	}
}
