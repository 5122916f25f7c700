using UnityEngine;

/// <summary>
/// Handle button selections on the rebirth screen(s)
/// </summary>
public class GSRebirthScreen : IXTADORMenuSelect {
	public UIButtonMessage[] MenuButtons;
	
	/// <summary>
	/// Init menu
	/// </summary>
	public void Start()
	{
		AllowSideways = true;
		AllowXAndA = true;
		InitMenu( MenuButtons.Length );
		SetButtonHover( 0 );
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
		// Clicks are sent as messages to the button object, which mimics NGUI's OnClick. Nothing
		// happens while the store front exists.
		if( GameObject.Find( "StoreFront" ) == null )
			MenuButtons[ CurrentButtonPosition ].gameObject.SendMessage( "OnClick" );
	}
	
	/// <summary>
	/// Process the menu while the store is not open
	/// </summary>
	public void Update()
	{
		if( GameObject.Find( "StoreFront" ) == null )
		{
			UpdateMenu();
		}
	}
	
	/// <summary>
	/// Race condition fix - call this when hovering...
	/// </summary>
	public void HighlightCurrent()
	{
		MenuButtons[CurrentButtonPosition].SendMessage( "OnHover", true );
	}
}
