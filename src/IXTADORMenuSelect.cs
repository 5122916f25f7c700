using UnityEngine;

/// <summary>
/// Menu Select class
/// </summary>
public class IXTADORMenuSelect : MonoBehaviour {
	/// <summary>
	/// Min amount of time until player can hit another button
	/// </summary>
	private const float WaitTime = 0.25f;
	
	/// <summary>
	/// Which button is currently selected?
	/// </summary>
	protected int CurrentButtonPosition = 0;
	
	/// <summary>
	/// How long since the down button was selected?
	/// </summary>
	protected float CurrentDownTime = 0;
	
	/// <summary>
	/// How long since the up button was selected?
	/// </summary>
	protected float CurrentUpTime = 0;
	
	/// <summary>
	/// Length of menu
	/// </summary>
	protected int MenuLength = 0;
	
	/// <summary>
	/// Allow sideways movement
	/// </summary>
	protected bool AllowSideways = false;
	
	/// <summary>
	/// Allow the X button to be used for selecting menu items
	/// </summary>
	protected bool AllowXAndA = true;
	
	/// <summary>
	/// Created for static calls on the delegate from NGUI
	/// </summary>
	private IXTADORMenuSelect RegisteredClass;
	
	
	/// <summary>
	/// Initialize the menu to this number of buttons.
	/// </summary>
	/// <param name='length'>
	/// Number of buttons.
	/// </param>
	public void InitMenu( int length )
	{
		// InitMenu with length 0 still calls SetButtonHover(0). Subclasses must bounds-check, and
		// Next/Previous then wrap to 0 or -1.
		MenuLength = length;
		SetButtonHover( 0 );
	}
	
	/// <summary>
	/// Determine if we have pressed upwards on the input system
	/// </summary>
	/// <returns>
	/// True if pressed upwards; else false
	/// </returns>
	private bool PressedUp()
	{
		// Uses the larger of stick and d-pad on the -100..100 scale; past 80 counts as a push.
		if( GetAxisV() > 80.0f )
		{
			CurrentDownTime = 0;
			// Auto-repeat: holding past a push fires again every 0.25 s of real time. The
			// timestamp goes back to 0 when the stick returns to neutral.
			if( CurrentUpTime != 0 && Time.realtimeSinceStartup-CurrentUpTime < WaitTime )
				return false;
			
			CurrentUpTime = Time.realtimeSinceStartup;
			CurrentDownTime = 0;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Determine if we have pressed to the right from the input system
	/// </summary>
	/// <returns>
	/// True if pressed right; else false
	/// </returns>
	private bool PressedRight()
	{
		if( GetAxisH() > 80.0f )
		{
			CurrentDownTime = 0;
			// Right shares CurrentUpTime with Up, and Left shares CurrentDownTime with Down, so
			// diagonal holds repeat on one common timer.
			if( CurrentUpTime != 0 && Time.realtimeSinceStartup-CurrentUpTime < WaitTime )
				return false;
			
			CurrentUpTime = Time.realtimeSinceStartup;
			CurrentDownTime = 0;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Check to see if our joystick is back in neutral
	/// </summary>
	/// <returns>
	/// True if stick is back in neutral; else false.
	/// </returns>
	private bool IsJoystickNeutral()
	{
		// With sideways movement allowed, both axes must be inside ±25 to count as neutral;
		// otherwise only the vertical axis is checked.
		if( AllowSideways == true )
		{
			float y = GetAxisV();
			float x = GetAxisH();
			
			int iNeutral = 0;
			if( y < 25.0f && y > -25.0f ) iNeutral++;
			if( x < 25.0f && x > -25.0f ) iNeutral++;
			
			if( iNeutral >= 2 )
				return true;
			
			return false;
		}
		else
		{
			float y = GetAxisV();
			
			if( y < 25.0f && y > -25.0f )
				return true;
			
			return false;
		}
	}
	
	/// <summary>
	/// Combine standard and d-pad input into one function
	/// </summary>
	/// <returns>
	/// The axis v.
	/// </returns>
	private float GetAxisV()
	{
		float normal = Input.GetAxisRaw( "Vertical" ) * 100.0f;
		float dpad   = Input.GetAxisRaw( "DPadVertical" ) * 100.0f;
		
		// Whichever source is pushed further wins; on a tie the stick value is used.
		if( Mathf.Abs( dpad ) > Mathf.Abs( normal ) )
			return dpad;
		
		return normal;
	}
	
	/// <summary>
	/// Combine normal + d-pad input for horizontal stick movements
	/// </summary>
	/// <returns>
	/// The axis h.
	/// </returns>
	private float GetAxisH()
	{
		float normal = Input.GetAxisRaw( "Horizontal" ) * 100.0f;
		float dpad   = Input.GetAxisRaw( "DPadHorizontal" ) * 100.0f;
		
		if( Mathf.Abs( dpad ) > Mathf.Abs( normal ) )
			return dpad;
		
		return normal;
	}
	
	/// <summary>
	/// Determine if we have pushed left
	/// </summary>
	/// <returns>
	/// True if pressed left; else false.
	/// </returns>
	private bool PressedLeft()
	{
		if( GetAxisH() < -80.0f )
		{
			CurrentUpTime = 0;
			if( CurrentDownTime != 0 && Time.realtimeSinceStartup-CurrentDownTime < WaitTime )
				return false;
			
			CurrentUpTime = 0;
			CurrentDownTime = Time.realtimeSinceStartup;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Determine if we have pushed downwards
	/// </summary>
	/// <returns>
	/// True if pressed down; else false.
	/// </returns>
	private bool PressedDown()
	{
		if( GetAxisV() < -80.0f )
		{
			CurrentUpTime = 0;
			if( CurrentDownTime != 0 && Time.realtimeSinceStartup-CurrentDownTime < WaitTime )
				return false;
			
			CurrentUpTime = 0;
			CurrentDownTime = Time.realtimeSinceStartup;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Determine if we have hit the enter or selected the button really.
	/// </summary>
	/// <returns>
	/// True if pressed downwards; else false
	/// </returns>
	private bool PressedEnter()
	{
		if( Input.GetKeyDown( KeyCode.Return ) )
			return true;
		
		if( IXTADORInputControl.GetButtonDown( eIXTADORButtonEnum.IXTADOR_BUTTON_A ) )
			return true;
		
		if( AllowXAndA && IXTADORInputControl.GetButtonDown( eIXTADORButtonEnum.IXTADOR_BUTTON_X ) )
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Update the menu
	/// </summary>
	public void UpdateMenu()
	{
		// While disconnected, the menu keeps its timers and hover untouched, so navigation resumes
		// where it was.
		if( IXTADORControllerConnection.IsControllerConnected == false ) 
		{
			return;
		}
		
		// Neutral clears both repeat timers first, so the next push in any direction fires at
		// once.
		if( IsJoystickNeutral() == true )
		{
			CurrentDownTime = CurrentUpTime = 0;
		}
		
		// Down or right wins over up or left, and Enter is checked only when no direction fired
		// this frame.
		if( PressedDown() )
		{
			HoverNextButton();
		}
		else if( AllowSideways == true && PressedRight() )
		{
			HoverNextButton();
		}
		else if( PressedUp() )
		{
			HoverPreviousButton();
		}
		else if( AllowSideways == true && PressedLeft() )
		{
			HoverPreviousButton();
		}
		else if( PressedEnter() )
		{
			EnterButton();
		}
	}
	
	/// <summary>
	/// Overwrite - called when we press the Enter key (don't call base method if you don't want the default behaviour)
	/// </summary>
	public virtual void EnterButton()
	{
	}
	
	/// <summary>
	/// Go to the next button
	/// </summary>
	public void HoverNextButton()
	{
		int newButton = CurrentButtonPosition;
		newButton++;
		// Wraps at both ends; with MenuLength 3, going next from 2 gives 0 and going previous from
		// 0 gives 2.
		if( newButton >= MenuLength )
			newButton = 0;
		
		SetButtonHover( newButton );
	}
	
	/// <summary>
	/// Hover the previous button
	/// </summary>
	public void HoverPreviousButton()
	{
		int newButton = CurrentButtonPosition;
		newButton--;
		if( newButton < 0 )
			newButton = MenuLength-1;
		
		SetButtonHover( newButton );
	}
	
	/// <summary>
	/// Overridable method called by the menu system - implement these instead of Update() in your derivative class
	/// </summary>
	/// <param name='no'>
	/// Button number.
	/// </param>
	public virtual void SetButtonHover( int no )
	{
	}
}
