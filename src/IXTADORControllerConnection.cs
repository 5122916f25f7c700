using UnityEngine;

/// <summary>
/// Detect gamepad connection / disconnection and perform first-level action (fire event)
/// </summary>
public class IXTADORControllerConnection : ManualSingleton<IXTADORControllerConnection>
{
	/// <summary>
	/// Spawned on disconnect and destroyed on reconnect, so each disconnect shows exactly one
	/// notice.
	/// </summary>
	public GameObject ControllerMessagePrefab;
	
	public delegate void VoidUpdateEventHandler( bool is_connected );
	
	/// <summary>
	/// If the gamepad status changes, send the event
	/// </summary>
	public static event VoidUpdateEventHandler eJoystickConnection;
	
	/// <summary>
	/// Is the gamepad connected? (true/false)
	/// </summary>
	public static bool IsControllerConnected = true;
	
	/// <summary>
	/// Keep track of our originally spawned object
	/// </summary>
	private GameObject SpawendControllerMessageObject;
	
	/// <summary>
	/// State machine for joystick connection
	/// </summary>
	private int JoystickConnectionState = 0;
	
	/// <summary>
	/// Time for next check
	/// </summary>
	private float NextCheckTime = 0;
	
	/// <summary>
	/// Debug purposes
	/// </summary>
	private bool DebugConnectionEditor = true;
	
	void Start()
	{
		JoystickConnectionState = 0;
		NextCheckTime = 0;
	}
	
	/// <summary>
	/// Use Update for state machine
	/// </summary>
	void Update()
	{
		// Polls once per real-time second. GetJoystickNames is not queried every frame, and
		// changes are noticed up to 1 s late.
		if( Time.realtimeSinceStartup > NextCheckTime )
		{
			NextCheckTime = Time.realtimeSinceStartup + 1.0f;
			
			// State 0 means connected and state 1 means disconnected. The event fires only on a
			// transition, never repeatedly.
			switch( JoystickConnectionState )
			{
				// joystick is connected
			case 0:
				
				IsControllerConnected = IsJoystickConnected();
				if( IsControllerConnected == false )
				{
					SpawnControllerMessage();
					SendJoystickUpdateEvent( false );
					JoystickConnectionState = 1;
				}
				break;
				
				// joystick is not connected
			case 1:
				
				IsControllerConnected = IsJoystickConnected();
				if( IsControllerConnected )
				{
					RemoveControllerMessage();
					SendJoystickUpdateEvent( true );
					JoystickConnectionState = 0;
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Is the joystick connected?
	/// </summary>
	/// <returns>
	/// The joystick connected.
	/// </returns>
	private bool IsJoystickConnected()
	{
		// Any listed joystick with a non-empty name counts as connected.
		string[] names = Input.GetJoystickNames();
		for( int i = 0; i < names.Length; i++ )
			if( !string.IsNullOrEmpty( names[i] ) )
				return true;
		
		return false;
	}
	
	/// <summary>
	/// Show the controller is disconnected using a message
	/// </summary>
	public void SpawnControllerMessage()
	{
		// Load an object (instantiate)
		SpawendControllerMessageObject = (GameObject)Instantiate( ControllerMessagePrefab );
	}
	
	/// <summary>
	/// Hide the disconnected state
	/// </summary>
	public void RemoveControllerMessage()
	{
		// Get rid of our spawned object
		Destroy( SpawendControllerMessageObject );
	}
	
	/// <summary>
	/// Send the update event to all objects registered to receive
	/// </summary>
	/// <param name='is_connected'>
	/// Is the controller connected?
	/// </param>
	public static void SendJoystickUpdateEvent( bool is_connected )
	{
		// Listeners get the new state; copying the event to a local is not needed on Unity's
		// single main thread.
		UnityEngine.Debug.Log( "--- GAMEPAD CONNECTION: " + is_connected );
		if( eJoystickConnection != null )
			eJoystickConnection( is_connected );
	}
}
