using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level select menu
/// </summary>
public class IXTADORLevelSelect : IXTADORMenuSelect {
	/// <summary>
	/// Only unlocked missions are added, so menu indices cover navigable missions only.
	/// </summary>
	protected List<MissionLabelScript> Missions;
	
	/// <summary>
	/// Adds buttons from MissionLabelScript only
	/// </summary>
	public void Start() {
		// Rebuilt on every enable, so missions unlocked while the menu was hidden appear. The
		// hover index is reset to 0 through InitMenu.
		Missions = new List<MissionLabelScript>( 15 );
		foreach( Transform child in transform ) {
			MissionLabelScript mScript = child.GetComponent<MissionLabelScript>();
			if( mScript != null && mScript.IsLocked == false )
				Missions.Add( mScript );
		}
		AllowSideways = true;
		InitMenu( Missions.Count );
	}
	
	/// <summary>
	/// Re-initialize on Enable
	/// </summary>
	public void OnEnable() {
		Start();
	}
	
	/// <summary>
	/// Re-init on Enable from script
	/// </summary>
	public void OnEnableIXTADOR() {
		Start();
	}
	
	/// <summary>
	/// Called by parent class
	/// </summary>
	/// <param name="no"></param>
	public override void SetButtonHover( int no ) {
		// Indices beyond the list are ignored. The old entry is un-hovered before
		// CurrentButtonPosition changes, so exactly one stays highlighted.
		if( no < Missions.Count ) {
			Missions[CurrentButtonPosition].OnIXTADORHover( false );
			CurrentButtonPosition = no;
			Missions[CurrentButtonPosition].OnIXTADORHover( true );
		}
	}
	
	/// <summary>
	/// Called by parent class
	/// </summary>
	public override void EnterButton() {
		Missions[ CurrentButtonPosition ].OnClick();
	}

#region Also process global commands
	
	/// <summary>
	/// Process menu inputs
	/// </summary>
	public void Update() {
		// The level menu takes no input at all while the shop panel exists, so shop and level
		// buttons never act together.
		if( ShopItemPanelManager.I() == null ) {
			// B, L and Y take precedence over navigation; in a frame where one of them is pressed,
			// the menu does not move.
			if( IXTADORInputControl.GetButtonDown( eIXTADORButtonEnum.IXTADOR_BUTTON_B ) ) {
				SendMessageUpwards( "PlanetGoBack" );
			}
			else if( IXTADORInputControl.GetButtonDown( eIXTADORButtonEnum.IXTADOR_BUTTON_L ) ) {
				SendMessageUpwards( "MoveInfoPanelIn" );
			}
			else if( IXTADORInputControl.GetButtonDown( eIXTADORButtonEnum.IXTADOR_BUTTON_Y ) ) {
				SendMessageUpwards( "OnLoadShop" );
			}
			else {
				UpdateMenu();
			}
		}
	}
#endregion
}
