using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Handle planet selections on the planet screen: the shown planet of each WorldScreenMenu entry,
/// unlocked or locked, in entry order
/// </summary>
public class GSWorldMenu : IXTADORMenuSelect {
	private static GSWorldMenu Instance = null;
	
	private List<GameObject> Planets = new List<GameObject>();
	
	private bool WasShown = false;
	
	void Awake()
	{
		Instance = this;
	}
	
	/// <summary>
	/// Init menu
	/// </summary>
	public void Start()
	{
		Refresh();
	}
	
	/// <summary>
	/// Rebuild the planet list after planets were shown, hidden or unlocked, keeping the current
	/// selection where it still exists, and highlight it
	/// </summary>
	public static void Refresh()
	{
		if( Instance != null && WorldScreenMenu.I() != null )
			Instance.BuildMenu();
	}
	
	void BuildMenu()
	{
		Planets.Clear();
		foreach( PlanetEntry entry in WorldScreenMenu.I().PlanetEntries )
		{
			if( entry.UnlockedPlanet != null && entry.UnlockedPlanet.active )
				Planets.Add( entry.UnlockedPlanet );
			else if( entry.LockedPlanet != null && entry.LockedPlanet.active )
				Planets.Add( entry.LockedPlanet );
		}
		AllowSideways = true;
		MenuLength = Planets.Count;
		if( CurrentButtonPosition >= MenuLength )
			CurrentButtonPosition = 0;
		SetButtonHover( CurrentButtonPosition );
	}
	
	/// <summary>
	/// Call entry updates
	/// </summary>
	/// <param name="no"></param>
	public override void SetButtonHover( int no )
	{
		if( no < Planets.Count )
		{
			Planets[CurrentButtonPosition].SendMessage( "OnIXTADORHover", false, SendMessageOptions.DontRequireReceiver );
			CurrentButtonPosition = no;
			Planets[CurrentButtonPosition].SendMessage( "OnIXTADORHover", true, SendMessageOptions.DontRequireReceiver );
		}
	}
	
	/// <summary>
	/// Called from parent when the matching button is pushed: click the planet as a touch would
	/// </summary>
	public override void EnterButton()
	{
		if( CurrentButtonPosition < Planets.Count )
			Planets[ CurrentButtonPosition ].SendMessage( "OnClick", SendMessageOptions.DontRequireReceiver );
	}
	
	/// <summary>
	/// Process the menu while the planet overview is up (no zoomed planet, shop or ship intro),
	/// from the frame after it came up, so the press that opened it is not read again; B goes back
	/// to the title menu
	/// </summary>
	public void Update()
	{
		bool shown = WorldScreenMenu.WorldScreenMenuActive && !SelectPlanet.IsZoomedPlanet &&
			ShopItemPanelManager.I() == null && !SpeechSceneShipIntro_New.IsIntroPlaying;
		if( shown && WasShown )
		{
			if( IXTADORInputControl.GetButtonDown( eIXTADORButtonEnum.IXTADOR_BUTTON_B ) )
				WorldScreenMenu.I().OnMainMenuReturn();
			else
				UpdateMenu();
		}
		WasShown = shown;
	}
}
