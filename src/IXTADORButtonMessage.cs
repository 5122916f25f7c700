using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One input binding: when its gamepad button fires and its group and screen are active, sends
/// ActionFunction to the receiver, with this button's GameObject as the argument.
/// </summary>
public class IXTADORButtonMessage : MonoBehaviour
{
	#region Basic Variables
	public GameObject ReceiverObject;
	
	/// <summary>
	/// Choose which button on the gamestick controller corresponds to the current button
	/// </summary>
	public eIXTADORButtonEnum GameStickButton;
	
	/// <summary>
	/// Whatever object is attached to this code should broadcast this message (with optional parameter)
	/// </summary>
	public string ActionFunction;
	
	/// <summary>
	/// Organize your script into distinct groups (MainMenu, Settings, ExtraFunctions, etc.)  All in the same group will have priority over the buttons outside of the group.
	/// </summary>
	public string GroupName;
	
	/// <summary>
	/// Determines when and where this button will be active
	/// </summary>
	public eIXTADORButtonActiveScreen ActiveScreen;
	
	/// <summary>
	/// If true, this button will use "DownUp" to activate the action function
	/// </summary>
	public bool UseButtonUp = false;
	#endregion
	
	#region Internal variables
	private GameObject SendObject;
	#endregion
	
	#region Static variables
	
	/// <summary>
	/// Currently active buttons
	/// </summary>
	public static List<string> ActiveStack = new List<string>( 10 );
	
	/// <summary>
	/// Currently active button group
	/// </summary>
	public static string CurrentStack = null;
	
	/// <summary>
	/// Is this a speech bubble menu?
	/// </summary>
	public static bool IsSpeechBubble = false;
	
	/// <summary>
	/// Used to ignore button presses between screens
	/// </summary>
	public static float IgnoreTimer = 0;
	#endregion
	
	/// <summary>
	/// Setup the object for this class 
	/// </summary>
	private void Start()
	{
		// Group names are compared case-insensitively by lowering them everywhere, so this must
		// match the ToLower in SetActiveButtonGroup and RemoveButtonGroup.
		this.GroupName = this.GroupName.ToLower();
		
		this.useGUILayout = false;
		SendObject = this.gameObject;
		if( ReceiverObject != null )
			SendObject = ReceiverObject;
	}
	
	/// <summary>
	/// Return true if this button can function on this screen
	/// </summary>
	/// <returns>
	/// The screen active.
	/// </returns>
	private bool IsScreenActive()
	{
		// While a speech bubble is open, only speech-bubble buttons may fire; every other screen
		// type is blocked.
		if( ActiveScreen != eIXTADORButtonActiveScreen.IXTADOR_SCREEN_SPEECHBUBLE && IsSpeechBubble )
			return false;
		
		switch( ActiveScreen )
		{
		case eIXTADORButtonActiveScreen.IXTADOR_SCREEN_NONE:
			return true;
		case eIXTADORButtonActiveScreen.IXTADOR_SCREEN_PLANET_OVERVIEW:
			// Overview and zoom differ only in SelectPlanet.IsZoomedPlanet, so one press never
			// triggers both screens' buttons.
			if( GameObject.Find( "StoreFront" ) == null && WorldScreenMenu.WorldScreenMenuActive == true && SelectPlanet.IsZoomedPlanet == false )
				return true;
			break;
		case eIXTADORButtonActiveScreen.IXTADOR_SCREEN_PLANET_ZOOM:
			if( GameObject.Find( "StoreFront" ) == null && WorldScreenMenu.WorldScreenMenuActive == true && SelectPlanet.IsZoomedPlanet == true )
				return true;
			break;
		case eIXTADORButtonActiveScreen.IXTADOR_SCREEN_SHOP:
			if( ShopItemPanelManager.I() != null )
				return true;
			break;
		case eIXTADORButtonActiveScreen.IXTADOR_SCREEN_TITLESCREEN:
			if( GameObject.Find( "StoreFront" ) == null && WorldScreenMenu.WorldScreenMenuActive == false && TitleScreenMenu.I() != null )
				return true;
			break;
		case eIXTADORButtonActiveScreen.IXTADOR_SCREEN_NOT_SHOP:
			if( GameObject.Find( "StoreFront" ) == null )
				return true;
			break;
		case eIXTADORButtonActiveScreen.IXTADOR_SCREEN_SPEECHBUBLE:
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Call this when you have moved to a new screen in a way that we usually detect (such as via raycast) to ignore button presses until the new screen is loaded / ready
	/// </summary>
	public static void NewScreen()
	{
		// Real time is used so the 0.25 s ignore window still runs out when Time.timeScale is 0.
		IgnoreTimer = Time.realtimeSinceStartup+0.25f;
	}
	
	private void Update()
	{
		// A nonzero timer blocks all buttons. It is cleared below only after the deadline, so the
		// first input can come one frame after expiry.
		if( IgnoreTimer == 0 )
		{
			// Once the stack has been emptied, ApplyNewStack sets CurrentStack to string.Empty,
			// not null, so buttons with a non-empty group stay blocked from then on.
			if( CurrentStack == null || CurrentStack == GroupName ) // if no stack is present in the game
			{
				// UseButtonUp picks exactly one trigger: release or press, never both, so one
				// physical press sends at most one message.
				if( UseButtonUp && IsScreenActive() && IXTADORInputControl.GetButtonUp( GameStickButton ) ) // only execute on DownUp if specified
				{
					SendObject.SendMessage( ActionFunction, this.gameObject, SendMessageOptions.DontRequireReceiver );
				}
				else if( IsScreenActive() && IXTADORInputControl.GetButtonDown( GameStickButton ) && UseButtonUp == false ) // or just execute on Down
				{
					SendObject.SendMessage( ActionFunction, this.gameObject, SendMessageOptions.DontRequireReceiver );
				}
			}
		}
		if( IgnoreTimer != 0 && Time.realtimeSinceStartup > IgnoreTimer )
		{
			IgnoreTimer = 0;
		}
	}
	
	#region Sets
	/// <summary>
	/// Add any button group name to the button activation stack
	/// </summary>
	public static void SetActiveButtonGroup( string groupname )
	{
		ActiveStack.Add( groupname.ToLower() );
		CurrentStack = groupname.ToLower();
	}
	
	/// <summary>
	/// Remove the last button group from the stack.
	/// </summary>
	public static void RemoveActiveButtonGroup()
	{
		// CurrentStack may be null before any group is set; List.Remove(null) just finds nothing.
		if( CurrentStack != string.Empty )
		{
			ActiveStack.Remove( CurrentStack );
			ApplyNewStack();
		}
	}
	
	/// <summary>
	/// Remove the specified group name from the stack.  Useful for closing things that were disabled for some reason.
	/// </summary>
	/// <param name='mygroup'>
	/// My group.
	/// </param>
	public static void RemoveButtonGroup( string mygroup )
	{
		if( mygroup != null )
			mygroup = mygroup.ToLower();
		// List.Remove drops only the first match. A group pushed twice needs two removals.
		ActiveStack.Remove( mygroup );
		if( CurrentStack == mygroup )
		{
			ApplyNewStack();
		}
	}
	
	/// <summary>
	/// Set the current button stack to the last stack item.
	/// </summary>
	public static void ApplyNewStack()
	{
		// The stack works as last-pushed-wins. When it is empty, CurrentStack becomes
		// string.Empty.
		if( ActiveStack.Count > 0 )
			CurrentStack = ActiveStack[ActiveStack.Count-1];
		else
			CurrentStack = string.Empty;
	}
	#endregion
	
	private void OnEnable()
	{
		// A single static flag serves all bubbles, so disabling any bubble button clears it even
		// if another bubble button is still enabled.
		if( this.ActiveScreen == eIXTADORButtonActiveScreen.IXTADOR_SCREEN_SPEECHBUBLE )
			IsSpeechBubble = true;
	}
	
	private void OnDisable()
	{
		if( this.ActiveScreen == eIXTADORButtonActiveScreen.IXTADOR_SCREEN_SPEECHBUBLE )
			IsSpeechBubble = false;
	}
}
