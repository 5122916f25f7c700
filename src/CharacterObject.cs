/*
 * Drives the runner's player character. A static instance exposes the avatar and its child
 * objects, and Update and LateUpdate branch on the global game state. During play the avatar is
 * steered toward a target heading; after death the game camera drifts over the body. Pre-turn
 * calls rotate that heading by 90 degrees and stamp a time, and the matching turn call reports the
 * elapsed slide time and clears the stamp. Trigger and collision callbacks feed two handlers that
 * filter by layer, switch duck or jump cameras, resolve the hit block through a one-entry cache
 * and let the block react before falling back to death or wall flags.
 */
using System;
using System.Collections;
using System.Runtime;
using System.Runtime.CompilerServices;
using UnityEngine;


public class CharacterObject : MonoBehaviour
{
	/// <summary>
	/// Set by Init, so the most recently initialised instance wins; the static accessors below read
	/// it.
	/// </summary>
	public static CharacterObject CharInstance = null;

	/// <summary>
	/// Set by IsCollisionDeadly for falling-type hits; while true, the death update sinks the
	/// avatar along its own up axis every frame.
	/// </summary>
	public bool DeathByFalling = false;
	
	public GameObject DeadAvatar;
	private GameObject TheAvatar;
	private GameObject TheShadow;
	private GameObject TheMonsterTaker;

	private Shadow TheShadowScript;
	
	/// <summary>
	/// Target heading the avatar eases toward during play; each pre-turn adds 90 degrees of yaw to
	/// it, negative for left.
	/// </summary>
	private Quaternion DirectionTo;
	private bool LockTransform;
	private Quaternion AvatarRotationLock; //used to lock the roation of the avatar.
	private bool LockRotation = true;
	private Vector3 AvatarTransformLock; //used to lock the transform of the avatar.
	private Vector3 AvatarShadowTransformLock; //used to lock the transform of the shadow since the avatar will live in a different position than the shadow.
	/// <summary>
	/// Static, so it is shared by every instance and is not cleared by Init or ResetLevel.
	/// </summary>
	private static bool Grounded = true;
	
	/// <summary>
	/// Makes CharacterDies and the revive offer act once per life; cleared by Init.
	/// </summary>
	private bool DeathTriggered = false;
	private Vector3 DeathAvatarPosition = new Vector3(0f, 0f, 0f);
	/// <summary>
	/// Filled by CharacterDies as the avatar position plus 50 units up; LateUpdate_Death moves the
	/// camera toward it.
	/// </summary>
	public Vector3 DeathCameraPos = new Vector3(0f, 0f, 0f);
	public Quaternion DeathCameraRotation = new Quaternion();

	private Vector3 AvatarStartPos = new Vector3();
	private Quaternion AvatarStartRot = new Quaternion();

	public static bool IsHittingLeftWall = false;
	public static bool IsHittingRightWall = false;

	private const float AVATAR_PRETURN_SPEED = 2f;
	private const float AVATAR_TURN_SPEED = 6f;

	/// <summary>
	/// Armed by Jump; the next hit on layer 17 consumes it to switch to the jump camera.
	/// </summary>
	private static bool MaybeJumpCam = false;

	/// <summary>
	/// Time.time of the last pre-turn on each side, with 0 meaning none pending; the turn call
	/// reports Time.time minus this, or 0 when unset.
	/// </summary>
	private float SlideStartRightTimeStamp = 0f;
	private float SlideStartLeftTimeStamp = 0f;

	#region CACHEDS
	private Transform TheAvatarTransform = null;

	/// <summary>
	/// One-entry cache of the last object whose BlockProperty was looked up, shared by the enter,
	/// stay and exit handling.
	/// </summary>
	private GameObject CachedCollisionObject = null;
	private BlockProperty CachedCollisionObjBlockProperty = null;

	private float CharacterStartScaleX;
	public bool UseDuckCam = false;
	public bool UseJumpCam = false;

#endregion	

	
	public static CharacterObject I( )
	{
		return CharInstance;
	}

	/// <summary>
	/// Unlike A and M there is no null check, so CharInstance must already be set by Init.
	/// </summary>
	public static GameObject G( )
	{
		return CharInstance.gameObject;
	}

	public static GameObject A( )
	{
		if( CharInstance == null ) { return null; }
		return CharInstance.TheAvatar ;
	}
	public static GameObject M( )
	{
		if( CharInstance == null ) { return null; }
		return CharInstance.TheMonsterTaker ;
	}

	public static bool IsGrounded()
	{
		return Grounded;
	}

	public static void SetGrounded( bool g )
	{
		Grounded = g;
	}

	public static void Jump( bool j = true )
	{
		MaybeJumpCam = j;
	}

	/// <summary>
	/// Requires children named "Avatar" and "MonsterTaker"; the avatar's start pose is recorded
	/// here so ResetLevel can restore it before Init runs.
	/// </summary>
	void Start () 
	{
		TheAvatar = transform.FindChild( "Avatar" ).gameObject;
		TheAvatarTransform = TheAvatar.transform;
		AvatarStartPos = TheAvatar.transform.localPosition;
		AvatarStartRot = TheAvatar.transform.localRotation;
		TheMonsterTaker = transform.FindChild( "MonsterTaker" ).gameObject;
		Init();
	}

	
	/// <summary>
	/// Returns the root to the local origin and the avatar to its recorded pose, clears the camera
	/// flags and scale, then re-runs Init.
	/// </summary>
	void ResetLevel()
	{
		transform.localPosition = new Vector3( 0f, 0f, 0f ); 
		TheAvatar.transform.localPosition = AvatarStartPos;
		TheAvatar.transform.localRotation = AvatarStartRot;
		UseDuckCam = false;
		UseJumpCam = false;
		MaybeJumpCam = false;
		TheAvatarTransform.localScale = new Vector3(  1f,  1f,  1f );
		Init();
	}
	
	/// <summary>
	/// Re-enables the live avatar and hides DeadAvatar, so DeadAvatar must be assigned; after
	/// ResetLevel the scale read here is the restored 1.
	/// </summary>
	public void Init()
	{ 
		CharInstance = this;
		DirectionTo = transform.rotation;
		IsHittingLeftWall = false;
		IsHittingRightWall = false;
		DeathByFalling = false;
		DeathTriggered = false;
		TheAvatar.SetActiveRecursively( true );
		DeadAvatar.SetActiveRecursively(false);
		CharacterStartScaleX = TheAvatarTransform.localScale.x;
		SlideStartRightTimeStamp = 0f;
		SlideStartLeftTimeStamp = 0f;
	}

	void Awake( )
	{
		useGUILayout = false;		
	}

	/// <summary>
	/// Only the play and death states do work; any other state falls through the switch.
	/// </summary>
	void Update () 
	{
		if( TheGame.GameState == TheGame.eGameState.STATE_NONE ) { return; }

		switch( TheGame.GameState )
		{
		case TheGame.eGameState.STATE_PLAY:
			Update_PlayLevel();
			break;

		case TheGame.eGameState.STATE_DEATH:
			Update_Death();
			break;
		}

	}
	
	void LateUpdate( ) 
	{
		if( TheGame.GameState == TheGame.eGameState.STATE_NONE ) { return; }

		switch( TheGame.GameState )
		{
		case TheGame.eGameState.STATE_PLAY:
			LateUpdate_PlayLevel();
			break;

		case TheGame.eGameState.STATE_DEATH:
			LateUpdate_Death();
			break;
		}

	}

	/// <summary>
	/// Runs after animation, so the stored rotation and position override whatever animation wrote
	/// this frame.
	/// </summary>
	void LateUpdate_PlayLevel()
	{
		if( LockRotation )
		{
			TheAvatar.transform.rotation = AvatarRotationLock;
		}
		
		if( LockTransform )
		{
			TheAvatar.transform.position = AvatarTransformLock;
		}
	}

	void Update_Death()
	{
		if( DeathByFalling )
		{
			// The step is a fixed 0.2 per frame, not scaled by deltaTime: at 60 frames per second
			// the avatar sinks 12 units per second.
			TheAvatarTransform.position += -TheAvatarTransform.up * 0.2f;
		}
	}

	void LateUpdate_Death()
	{
		// The camera position moves toward DeathCameraPos with factor deltaTime*2. Its rotation
		// turns toward looking at the avatar with factor deltaTime*10, so it keeps the body in
		// view while rising.
		LevelManager.I().GameCamera.transform.position = MathS.Vector3Lerp( LevelManager.I().GameCamera.transform.position, DeathCameraPos, Time.deltaTime * 2.0f ) ;
		Quaternion want = Quaternion.LookRotation( TheAvatarTransform.position - LevelManager.I().GameCamera.transform.position );
		LevelManager.I().GameCamera.transform.rotation =  Quaternion.Slerp( LevelManager.I().GameCamera.transform.rotation , want, Time.deltaTime * 10f );				
	}

	void Update_PlayLevel()
	{
		// Beyond 1 degree the avatar lerps with factor deltaTime*10, about 0.17 per frame at 60
		// fps; within 1 degree it snaps to DirectionTo. Both paths clear LockRotation so
		// LateUpdate stops overriding the rotation.
		float angle = Quaternion.Angle( TheAvatarTransform.rotation, DirectionTo );
		if( angle > 1.0f ) 
		{
			LockRotation = false;
			TheAvatarTransform.rotation = Quaternion.Lerp( TheAvatarTransform.rotation, DirectionTo, Time.deltaTime * 10);
		}
		else if( angle <= 1.0f )
		{
			LockRotation = false; 
			TheAvatarTransform.rotation = DirectionTo; 
		}
		else
		{
			LockRotation = true;
			AvatarRotationLock = TheAvatarTransform.rotation;
		}
		
	}
	
	/// <summary>
	/// Captures the current world position; LateUpdate_PlayLevel then pins the avatar there every
	/// frame until this is called with false.
	/// </summary>
	public void SetLockTransform( bool lockit )
	{
		if( lockit )
		{
			AvatarTransformLock = TheAvatarTransform.position;
			LockTransform = true;
		}
		else
		{
			LockTransform = false;
		}
	}

	/// <summary>
	/// Shares AvatarTransformLock with SetLockTransform, so saving here also moves an active lock
	/// position.
	/// </summary>
	public void SaveTransform()
	{
		AvatarTransformLock = TheAvatarTransform.position;
	}

	public void RestoreTransform()
	{
		TheAvatarTransform.position = AvatarTransformLock;
	}
	
	public void ResetTurn()
	{
	}


	/// <summary>
	/// Aligns the avatar with the main camera's forward. It reports the time since PreTurnLeft, or
	/// 0 with none pending; true marks the left side.
	/// </summary>
	public void TurnLeft()
	{
		  TheAvatarTransform.forward = Camera.main.transform.forward;
		  MiniMissionManager.EventTurnSlide( SlideStartLeftTimeStamp == 0f ? 0f : Time.time - SlideStartLeftTimeStamp,  true );
		  SlideStartLeftTimeStamp = 0f;

	}

	public void TurnRight( )
	{
		 TheAvatarTransform.forward = Camera.main.transform.forward;
		 MiniMissionManager.EventTurnSlide( SlideStartRightTimeStamp == 0f ? 0f : Time.time - SlideStartRightTimeStamp,  false  );
		 SlideStartRightTimeStamp = 0f;

	}

	public void PreTurnLeft()
	{
		// Adds yaw to the current Euler angles; for example, a heading of 0 becomes -90, which
		// Unity stores as 270.
		DirectionTo.eulerAngles = new Vector3(0f, -90f, 0f) + DirectionTo.eulerAngles;
		SlideStartLeftTimeStamp = Time.time;
	}

	public void PreTurnRight( )
	{
		DirectionTo.eulerAngles = new Vector3(0f, 90f, 0f) + DirectionTo.eulerAngles;
		SlideStartRightTimeStamp = Time.time;

	}	

	/// <summary>
	/// The Lerp factor is the elapsed seconds, so it reaches 1 after one second; the loop keeps
	/// applying the target until 2 seconds, then locks that rotation.
	/// </summary>
	IEnumerator TurnAvatar( Quaternion direction_to )
	{
		
		LockRotation = false;
		
		float TimeElapsed = 0f;
		while( TimeElapsed < AVATAR_PRETURN_SPEED )
		{
			TheAvatarTransform.rotation = Quaternion.Lerp( TheAvatarTransform.rotation, direction_to, TimeElapsed );
			TimeElapsed += Time.deltaTime;
			yield return null;
		}
		
		AvatarRotationLock = TheAvatarTransform.rotation;
		LockRotation = true;

	}
	
	
	// Handles enter trigger and enter collision.
	void OnTriggerEnter( Collider other )
	{
		// Trigger callbacks pass the Collider and null for the Collision; enter passes JustEntered
		// true and stay passes false.
		HandleCollisionsAndTriggers( other, null , true);		
	}

	void OnTriggerStay( Collider other )
	{
		HandleCollisionsAndTriggers( other, null , false);		
	}

	void OnTriggerExit( Collider other )
	{
		HandleCollisionAndTriggersExits( other, null);		
	}

	// Handles collision and trigger enters.
	void OnCollisionEnter( Collision other )
	{
		HandleCollisionsAndTriggers( null, other,true );		
	}

	void OnCollisionExit( Collision other )
	{
		HandleCollisionAndTriggersExits( null, other );		
	}

	void OnCollisionStay( Collision other )
	{
		HandleCollisionsAndTriggers( null, other, false );		
	}

	/// <summary>
	/// Exactly one of collider_object and collision_object is non-null; the Collision is used when
	/// present.
	/// </summary>
	void HandleCollisionsAndTriggers( Collider collider_object, Collision collision_object, bool JustEntered )
	{
		GameObject impactObject = null;
		if( collision_object != null )
		{
			impactObject = collision_object.gameObject ;
		}
		else
		{
			impactObject = collider_object.gameObject;
		}

		// In god mode, entering layer 18 makes the player duck and entering layer 17 makes them
		// jump automatically.
		if( PlayerControl.I().IsGodMode && impactObject.layer == 18 && JustEntered == true )
		{
			PlayerControl.I().Duck();
		}
		else if( PlayerControl.I().IsGodMode && impactObject.layer == 17 && JustEntered == true )
		{
			PlayerControl.I().Jump();
		}

		// Quick check to cut down on processing.
		if( impactObject.layer == 10
		   || impactObject.layer == 11
		   || impactObject.layer == 13
		   || ( impactObject.layer != 22 && impactObject.layer != 24 && impactObject.layer >= 20 ) )
		{
			// Ignored: layers 10, 11 and 13, and layers 20 and above except 22 and 24.
			return;
		}

		// Run through a few checkers first
		if( impactObject.layer == 18 && PlayerControl.I().IsDucking()  &&  PlayerControl.I().CurrentCameraPos != PlayerControl.I().DuckCam.transform.localPosition )
		{
			// Entering layer 18 while ducking, when the camera is not already at DuckCam, slows
			// time to 0.8 and moves to the duck camera. Outside the "ghost" world it also enlarges
			// the avatar. Handling then stops.
			Time.timeScale = 0.8f;
			PlayerControl.I().SetCamera( PlayerControl.I().DuckCam, 6.0f   );
			if( WorldManager.CurrentWorld.WorldName.ToLower() != "ghost" ) { TheAvatarTransform.localScale = new Vector3(  1.5f,  1.5f,  1.5f ); }
			UseDuckCam = true;
			return;
		}

		// Check for jump.
		if( MaybeJumpCam && impactObject.layer == 17 && ! UseJumpCam )
		{
			MaybeJumpCam = false;
			Time.timeScale = 0.9f;
			PlayerControl.I().SetCamera( PlayerControl.I().JumpCam, 6.0f   );
			UseJumpCam = true;
			return;
		}
		
		// If we got here, sync the hit object's BlockProperty first.
		BlockProperty impactBlock = null;
		// A cache hit compares instance IDs. On a miss, an object without BlockColliderProperty is
		// ignored, and the cache updates only when the component is found.
		if( CachedCollisionObject != null  && impactObject.GetInstanceID() == CachedCollisionObject.GetInstanceID() )
		{
			impactBlock = CachedCollisionObjBlockProperty;
		}
		else
		{
			// Cache the last hit object checked, so we don't 'sync' again without needing to.
			BlockColliderProperty bCP = impactObject.GetComponent<BlockColliderProperty>();
			if( bCP == null ) { return;  }
			impactBlock = bCP.MasterBlockProperty;
			CachedCollisionObject = impactObject;
			CachedCollisionObjBlockProperty = impactBlock; 
		}
		
		// Layer 24 entry undoes an active duck or jump camera. The default camera returns at speed
		// 1.75, or 6 after a jump; scale and time scale go back to 1, and after a duck every
		// renderer under the block is hidden. With neither camera active, handling continues.
		if( impactObject.layer == 24  && JustEntered == true )
		{
			bool use_camera = false;
			float speed = 1.75f;
				
			if( UseDuckCam ) 
			{
				use_camera = true;
			}

			if( UseJumpCam ) 
			{
				use_camera = true;
				speed = 6.0f;
				UseJumpCam = false;
			}
			
			if( use_camera )
			{
				PlayerControl.I().SetCamera( null, speed );
				TheAvatarTransform.localScale = new Vector3(  1.0f,  1.0f,  1.0f );
				Time.timeScale = 1.0f;
				if( UseDuckCam ) 
				{
					Renderer[] cons = impactBlock.gameObject.GetComponentsInChildren<Renderer>();
					foreach( Renderer con in cons )
					{
						con.enabled = false;
					}
					UseDuckCam = false;
				}
				
				return;
			}
		}
		
		// Turn-tagged layer 22 objects fire the block's trigger and deferred actions on stay as
		// well as enter, since JustEntered is not checked.
		if( impactObject.layer == 22 && impactObject.tag.StartsWith("Turn") )
		  {
				impactBlock.TheControls.TriggerAction();
				impactBlock.TheControls.DeferredAction();
		  }

		// Finally, handle the trigger/collision.
		if( impactBlock.HandleCollisionAndTriggers( collider_object, collision_object, JustEntered)  )
		{
			// Nothing more to do in this case.
		}
		else
		{
			// Check to see if this was a deadly function.
		    if( IsCollisionDeadly ( impactObject ) )
			{
				// Check for Death.
				impactBlock.PlayHitSoundEvent();
				// Reached only when the block did not handle the hit: deadly objects kill, and
				// wall tags set the contact flags.
				CharacterNeedsToDie();
			}
			else if( impactObject.tag == "WallLeft" )
			{
				IsHittingLeftWall = true;
			}
			else if( impactObject.tag == "WallRight" )
			{
				IsHittingRightWall = true;
			}
		}
	}

	/// <summary>
	/// Mirrors the enter handler without the god-mode and camera steps; layer 24 is filtered out
	/// here.
	/// </summary>
	void HandleCollisionAndTriggersExits( Collider collider_object, Collision collision_object )
	{
		GameObject impactObject = null;
		if( collision_object != null )
		{
			impactObject = collision_object.gameObject ;
		}
		else
		{
			impactObject = collider_object.gameObject;
		}
		
		// Quick check to cut down on processing.
		if( impactObject.layer == 10
		   || impactObject.layer == 11
		   || impactObject.layer == 13
		   || ( impactObject.layer != 22 && impactObject.layer >= 20 ) )
		{
			return;
		}
		
		BlockProperty impactBlock = null;
		if( CachedCollisionObject != null  && impactObject.GetInstanceID() == CachedCollisionObject.GetInstanceID() )
		{
			impactBlock = CachedCollisionObjBlockProperty;
		}
		else
		{
			// Cache the last hit object checked, so we don't 'sync' again without needing to.
			BlockColliderProperty bCP = impactObject.GetComponent<BlockColliderProperty>();
			if( bCP == null ) { return;  }
			impactBlock = bCP.MasterBlockProperty;
			CachedCollisionObject = impactObject;
			CachedCollisionObjBlockProperty = impactBlock; 
		}
		
		if( impactObject.layer == 22 && impactObject.tag.StartsWith("Turn") )
		  {
				impactBlock.TheControls.TriggerAction();
				impactBlock.TheControls.DeferredAction();
		  }
		
		if( impactBlock.HandleCollisionAndTriggersExit( collider_object, collision_object)  )
		{
			// Nothing more to do in this case.
		}
		else
		{
			// Leaving a layer 22 object whose block has CanDie set kills; otherwise wall tags
			// clear their contact flags.
			if( impactObject.layer == 22 && impactBlock.CanDie )
			{
				// Check for Death.
				impactBlock.PlayHitSoundEvent();
				CharacterNeedsToDie();
				return;
			}
			else
			{
				// This is driven off tags.... care should be done when making walls/tags.
				// Check to see what this potential hit is.
				if( impactObject.tag == "WallLeft" )
				{
					IsHittingLeftWall = false;
				}
				else if( impactObject.tag == "WallRight" )
				{
					IsHittingRightWall = false;
				}
			}
		}
	}

	/// <summary>
	/// Layer 16, or the tag "Wall", is deadly. Falling death is flagged for layer 16 tagged
	/// "DeathByFalling" and for a "Wall" on layer 15; other walls kill without falling.
	/// </summary>
	bool IsCollisionDeadly( GameObject obj )
	{
		if( obj.layer == 16 )
		{
			if( obj.tag == "DeathByFalling" ) { DeathByFalling = true; }
			return true;
		}
		else if( obj.tag == "Wall" )
		{
			if( obj.layer == 15 ) { DeathByFalling = true; }
			return true;
		}

		return false;
	}

	public void CharacterDies()
	{
		// Skipped in god mode or once death is triggered. Otherwise it notifies the mini-mission
		// manager, puts the death camera 50 units above the avatar and switches the game state,
		// moving Update and LateUpdate to their death branches.
		if( ! DeathTriggered && ! PlayerControl.I().IsGodMode )
		{
			MiniMissionManager.EventPlayerDied();
			DeathCameraPos = TheAvatarTransform.position;
			DeathCameraPos.y += 50.0f;
			TheGame.GameState = TheGame.eGameState.STATE_DEATH;
			DeathTriggered = true;
		}
	}

	public void CharacterNeedsToDie()
	{
		if( ! PlayerControl.I().IsGodMode )
		{
			ItemBase ClonePotion = ItemBaseManager.GetItemFromHash("52F5FF0D466DBDD77A323B3ED09A6E0FA4854680");
			ItemBase Tonic = ItemBaseManager.GetItemFromHash("06503ABCAA019CE6309F57A679074F4682877C59");
			ItemBase HealElixir = ItemBaseManager.GetItemFromHash("AEC938027878612D34226C17C492399DA8293B06");
			// A missing item counts as 0.
			int ClonePotionCount = ( ClonePotion == null ? 0 : ClonePotion.GetItemCount() );
			int TonicCount =  ( Tonic == null ? 0 : Tonic.GetItemCount() );
			int ElixirCount =  ( HealElixir == null ? 0 : HealElixir.GetItemCount() );
			// Holding any of the three items, or having more than 3 consecutive attempts, shows a
			// panel instead of dying on the first deadly hit and resets the attempt count.
			// Example: 4 attempts with no items shows the repeated-death panel and sets the count
			// to 0.
			if( ClonePotionCount > 0 || TonicCount > 0 || ElixirCount > 0 || WorldManager.CurrentLevel.ConsecutiveAttempts > 3 )
			{
				if( ! DeathTriggered )
				{
					WorldManager.CurrentLevel.ConsecutiveAttempts = 0;
					if( ClonePotionCount > 0 || TonicCount > 0 || ElixirCount > 0 ) 
					{
						GUIScript.I().ShowCloneGelPanel( true, ClonePotionCount, TonicCount, ElixirCount );
					}
					else
					{
						GUIScript.I().ShowRepeatedDeathPanel( );
					}
					return;
				}
			}

			// Only a real death counts as an attempt; a death after a panel was offered still adds
			// one here because DeathTriggered is not yet set.
			if( ! DeathTriggered ) 
			{
				WorldManager.CurrentLevel.ConsecutiveAttempts ++;
			}
		}

		// In god mode this is reached directly, and CharacterDies also ignores god mode, so
		// nothing happens.
		CharacterDies();
	}
	
	/// <summary>
	/// Expects type 1, 2 or 3 and returns false when that item's count is 0. On success one item is
	/// used, the player moves to the next safe block and the use is reported.
	/// </summary>
	public bool UseCloneGel( int type )
	{
		ItemBase chosen = null;

		switch( type )
		{
		case 1: //ClonePotion
			chosen = ItemBaseManager.GetItemFromHash("52F5FF0D466DBDD77A323B3ED09A6E0FA4854680"); 
			if( chosen.GetItemCount() <= 0 ) { return false; }
			PlayerControl.I().SetGodMode( true, 1.0f);
			// Example: 1000 credits become 900, and a factor of 0.5 becomes 0.4; the factor never
			// drops below 0.3.
			TheGame.I().CreditLevelScore -= (int)( TheGame.I().CreditLevelScore * 0.1f );
			TheGame.I().ScoreFactor -= 0.1f;
			if( TheGame.I().ScoreFactor < 0.3f ) { TheGame.I().ScoreFactor = 0.3f; }
			TheGameBehaviour.I().ResetMultiplier();
			break;
		case 2: //Tonic
			chosen = ItemBaseManager.GetItemFromHash("06503ABCAA019CE6309F57A679074F4682877C59"); 
			if( chosen.GetItemCount() <= 0 ) { return false; }
			PlayerControl.I().SetGodMode( true, 1.0f);
			TheGameBehaviour.I().ResetMultiplier();
			break;
		case 3: //HealingPotion
			chosen = ItemBaseManager.GetItemFromHash("AEC938027878612D34226C17C492399DA8293B06"); 
			if( chosen.GetItemCount() <= 0 ) { return false; }
			PlayerControl.I().SetGodMode( true, 10.0f);
			PowerUpManager.I().LaunchInGameItem( ItemBaseManager.GetItemFromHash("B31153463C9610908AE4A7F9ABF5F5AE92CA223C") );
			break;

		}
		chosen.ModifyItemCount( -1 );
		PlayerControl.I().SetPlayerToNextSafeBlock();
		MiniMissionManager.EventPlayerUsedItem( chosen );

		return true;
	}
	
	/// <summary>
	/// Stops the avatar's legacy animation component when the avatar exists.
	/// </summary>
	public void  PlayDeathAnim()
	{
		if( TheAvatar != null )
		{
			Vector3 pos = TheAvatar.transform.position;
			TheAvatar.animation.Stop( );
		}
	}
}
