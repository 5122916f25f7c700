using UnityEngine;


/// <summary>
/// Maps button enums to Input Manager axis names and turns analogue sticks into one-shot presses.
/// The static flags latch until the stick comes back to centre.
/// </summary>
public class IXTADORInputControl
{
	public static bool LeftStickIsDown = false;
	public static bool LeftStickIsUp = false;
	public static bool RightStickIsDown = false;
	public static bool RightStickIsUp = false;
	public static bool RightStickIsRight = false;
	public static bool RightStickIsLeft = false;
	public static bool PauseProcessing = false;
	
	public static string GetControlName( eIXTADORButtonEnum ebutton )
	{
		// An unmapped button (the default branch) gives string.Empty, and callers then report
		// false instead of calling Input with an empty name.
		string str_gamepad = string.Empty;
		string str_keyboard = string.Empty;
		
		switch( ebutton )
		{
		case eIXTADORButtonEnum.IXTADOR_BUTTON_A:
			str_gamepad = "ButtonA";
			break;
		case eIXTADORButtonEnum.IXTADOR_BUTTON_B:
			str_gamepad = "ButtonB";
			break;
		case eIXTADORButtonEnum.IXTADOR_BUTTON_X:
			str_gamepad = "ButtonX";
			break;
		case eIXTADORButtonEnum.IXTADOR_BUTTON_Y:
			str_gamepad = "ButtonY";
			break;
		case eIXTADORButtonEnum.IXTADOR_BUTTON_R:
			str_gamepad = "ButtonR";
			break;
		case eIXTADORButtonEnum.IXTADOR_BUTTON_L:
			str_gamepad = "ButtonL";
			break;
		case eIXTADORButtonEnum.IXTADOR_BUTTON_RS:
			str_gamepad = "ButtonRS";
			break;
		default:
			break;
		}
		
		return str_gamepad;
	}
	
	public static bool GetButtonDown( eIXTADORButtonEnum ebutton )
	{
		if( IXTADORControllerConnection.IsControllerConnected == false )
		{
			return false;
		}
		
		string str = GetControlName( ebutton );
		// The combined X_A value checks X and A with Input.GetButtonDown, so it is true only
		// on the frame either button is pressed.
		if( ebutton == eIXTADORButtonEnum.IXTADOR_BUTTON_X_A )
		{
			string strX = GetControlName( eIXTADORButtonEnum.IXTADOR_BUTTON_X );
			bool zPushedX = false;
			bool zPushedA = false;;
			
			if( strX != string.Empty )
				zPushedX = Input.GetButtonDown( strX );
			if( zPushedX == true ) return true;
			
			string strA = GetControlName( eIXTADORButtonEnum.IXTADOR_BUTTON_A );
			if( strA != string.Empty )
				zPushedA = Input.GetButtonDown( strA );
			if( zPushedA == true ) return true;
			
			return false;
		}
		else
		{
			if( str != string.Empty )
			{
				return Input.GetButtonDown( str );
			}
		}
		return false;
	}

	public static bool GetButtonUp( eIXTADORButtonEnum ebutton )
	{
		if( IXTADORControllerConnection.IsControllerConnected == false )
		{
			return false;
		}
		
		string str = GetControlName( ebutton );
		if( ebutton == eIXTADORButtonEnum.IXTADOR_BUTTON_X_A )
		{
			string strX = GetControlName( eIXTADORButtonEnum.IXTADOR_BUTTON_X );
			bool zPushedX = false;
			bool zPushedA = false;;
			
			if( strX != string.Empty )
				zPushedX = Input.GetButtonUp( strX );
			if( zPushedX == true ) return true;
			
			string strA = GetControlName( eIXTADORButtonEnum.IXTADOR_BUTTON_A );
			if( strA != string.Empty )
				zPushedA = Input.GetButtonUp( strA );
			if( zPushedA == true ) return true;
			
			return false;
		}
		else
		{
			if( str != string.Empty )
			{
				return Input.GetButtonUp( str );
			}
		}
		return false;
	}
	
	/// <summary>
	/// Left down.
	/// </summary>
	/// <returns>
	/// The down.
	/// </returns>
	public static bool IsLeftStickVerticalDown()
	{
		// The raw axis is scaled to -100..100. The left-stick thresholds of ±0.8 are therefore
		// less than 1% deflection, while the right stick uses ±80.
		float ithor = Input.GetAxisRaw( "Vertical" ) * 100.0f;
		
		// Returns true once per push. The latch clears only inside the ±0.25 dead zone, so the
		// stick must come back near the centre before it can fire again.
		if( ithor < -0.8f )
		{
			if( LeftStickIsDown == false )
			{
				LeftStickIsDown = true;
				return true;
			}
			return false;
		}
		if( ithor < 0.25f && ithor > -0.25f )
		{
			LeftStickIsDown = false;
			LeftStickIsUp = false;
		}
		
		return false;
	}
	
	/// <summary>
	/// Left up.
	/// </summary>
	/// <returns>
	/// The up.
	/// </returns>
	public static bool IsLeftStickVerticalUp()
	{
		float ithor = Input.GetAxisRaw( "Vertical" ) * 100.0f;
		
		if( ithor > 0.8f )
		{
			if( LeftStickIsUp == false )
			{
				LeftStickIsUp = true;
				return true;
			}
			return false;
		}
		
		if( ithor < 0.25f && ithor > -0.25f )
		{
			LeftStickIsDown = false;
			LeftStickIsUp = false;
		}
		
		return false;
	}
	
	/// <summary>
	/// Right up.
	/// </summary>
	/// <returns>
	/// The up.
	/// </returns>
	public static bool IsRightStickVerticalUp()
	{
		float ithor = Input.GetAxisRaw( "VerticalRight" ) * 100.0f;
		
		// Below -80 sets RightStickIsDown even though this method reports "up"; it and
		// IsRightStickVerticalDown share the same two flags.
		if( ithor < -80.0f )
		{
			if( RightStickIsDown == false )
			{
				RightStickIsDown = true;
				return true;
			}
			return false;
		}
		
		if( ithor < 25.0f && ithor > -25.0f )
		{
			RightStickIsDown = false;
			RightStickIsUp = false;
		}
		
		return false;
	}
	
	/// <summary>
	/// Right down.
	/// </summary>
	/// <returns>
	/// The down.
	/// </returns>
	public static bool IsRightStickVerticalDown()
	{
		float ithor = Input.GetAxisRaw( "VerticalRight" ) * 100.0f;
		
		if( ithor > 80.0f )
		{
			if( RightStickIsUp == false )
			{
				RightStickIsUp = true;
				return true;
			}
			return false;
		}
		
		if( ithor < 25.0f && ithor > -25.0f )
		{
			RightStickIsDown = false;
			RightStickIsUp = false;
		}
		
		return false;
	}
	
	/// <summary>
	/// Determines whether this instance is right stick left.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is right stick left; otherwise, <c>false</c>.
	/// </returns>
	public static bool IsRightStickLeft()
	{
		float ithor = Input.GetAxisRaw( "HorizontalRight" ) * 100.0f;
		
		if( ithor < -80.0f )
		{
			if( RightStickIsLeft == false )
			{
				RightStickIsLeft = true;
				return true;
			}
			return false;
		}
		
		if( ithor < 25.0f && ithor > -25.0f )
		{
			RightStickIsLeft = false;
			RightStickIsRight = false;
		}
		
		return false;
	}
	
	/// <summary>
	/// Determines whether this instance is right stick right.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is right stick right; otherwise, <c>false</c>.
	/// </returns>
	public static bool IsRightStickRight()
	{
		float ithor = Input.GetAxisRaw( "HorizontalRight" ) * 100.0f;
		
		if( ithor > 80.0f )
		{
			if( RightStickIsRight == false )
			{
				RightStickIsRight = true;
				return true;
			}
			return false;
		}
		
		if( ithor < 25.0f && ithor > -25.0f )
		{
			RightStickIsLeft = false;
			RightStickIsRight = false;
		}
		
		return false;
	}
	
	/// <summary>
	/// Determines whether this instance is left stick left still.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is left stick left still; otherwise, <c>false</c>.
	/// </returns>
	public static bool IsLeftStickLeftStill()
	{
		float ithor = Input.GetAxisRaw( "Horizontal" ) * 100.0f;
		
		// The "Still" variants have no latch, so they stay true every frame the stick is held;
		// callers such as the slider get continuous movement.
		if( ithor < -0.8f  )
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Determines whether this instance is left stick right still.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is left stick right still; otherwise, <c>false</c>.
	/// </returns>
	public static bool IsLeftStickRightStill()
	{
		float ithor = Input.GetAxisRaw( "Horizontal" ) * 100.0f;
		
		if( ithor > 0.8f  )
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Determines whether this instance is right stick left still.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is right stick left still; otherwise, <c>false</c>.
	/// </returns>
	public static bool IsRightStickLeftStill()
	{
		float ithor = Input.GetAxisRaw( "HorizontalRight" ) * 100.0f;
		
		if( ithor < -0.8f  )
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Determines whether this instance is right stick right still.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is right stick right still; otherwise, <c>false</c>.
	/// </returns>
	public static bool IsRightStickRightStill()
	{
		float ithor = Input.GetAxisRaw( "HorizontalRight" ) * 100.0f;
		
		if( ithor > 0.8f  )
		{
			return true;
		}
		
		return false;
	}
}
