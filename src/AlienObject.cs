/*
 * Controls one fleeing alien in the chase. Each frame during play or preroll, Update picks a
 * handler from AlienState. The active handler checks the floor, lets AITriggerManager think, and
 * turns its suggested speed and direction into CurrentSpeed and CurrentX. It then moves the root
 * transform forward, runs pending 90-degree turns and jumps, and now and then starts a look-back.
 * AlienTriggerHandler forwards collider callbacks to TriggerEnter, TriggerStay and TriggerExit,
 * which set jump, duck, turn, wall and catch-zone flags. Init must run before Update, because it
 * creates RotateHelper, the trigger manager and the animation controller.
 */
using UnityEngine;

[RequireComponent(typeof(AnimationController))]
public class AlienObject : MonoBehaviour
{
    private const float MAX_POSITION_DELTA =		1.0f;
    /// <summary>
    /// Subtracted from each speed on low-quality devices, for example 119.5 - 25 = 94.5.
    /// </summary>
    private const float LOW_QUALTIY_SPEED_ADJUSTMENT = 25.0f;

    /// <summary>
    /// Seconds between chances for a look-back or obstacle event in UpdateActive; Random.Range over
    /// floats picks a value from 2 to 4.
    /// </summary>
    private const float EVENT_DELAY_MAX =			4.0f;
    private const float EVENT_DELAY_MIN =			2.0f;

    private const float LOOK_BACK_DELAY_MAX =		4.0f;	// How long between look backs (MAX)
    private const float LOOK_BACK_DELAY_MIN =		2.0f;	// How long between look backs (MIN)
    private const float LOOK_BACK_TIME	=			1.0f;	// How long is the look back for

    /// <summary>
    /// Also used as the length of the downward floor raycast in UpdateActive.
    /// </summary>
    private const float OBSTACLE_DISTANCE = 100.0f;		// Farther than this distance from the player, aliens may drop obstacles
    /// <summary>
    /// Squared so it can be compared with sqrMagnitude without a square root: 100 becomes 10000.
    /// </summary>
    private const float OBSTACLE_DISTANCE_SQUARED = (OBSTACLE_DISTANCE * OBSTACLE_DISTANCE);

    private const float SAFE_DISTANCE =		30.0f;		// Aliens will look back more often if they get this close (if they are not lowering obstacles)
    private const float SAFE_DISTANCE_SQUARED = (SAFE_DISTANCE * SAFE_DISTANCE);

    /// <summary>
    /// Percent thresholds tested as Random.Range(0, 100) &lt;= chance. The integer range gives
    /// 0..99, so 30 passes 31 of 100 rolls and 90 passes 91.
    /// </summary>
    private const int LOOK_BACK_DEFAULT = 30;
    private const int LOOK_BACK_PANIC = 90;

    /// <summary>
    /// Friendly aliens never drop obstacles and play the friendly collection sound when caught.
    /// </summary>
    public bool IsFriendly = false;

    //MOVEMENT
    public float DEFAULT_SWERVE_TIMER =				2.0f;
    [HideInInspector]
    public bool  IsGrounded =						false;
    [HideInInspector]
    public bool  IsActive =							false;
    public float ScoreValue =						25;

    //PUBLIC SETTINGS
    public string SoundName =						string.Empty;
    // EXPERIMENTING WITH SPEEDS
    public float DefaultSpeed =						119.5f; // This is the normal speed
    public float EscapeSpeed =						150.0f; // This speed is just before they're caught
    public float SprintSpeed =						120.0f; // This speed is the sprint speed
    public float SlowSpeed =						113.0f; // This speed is when they slow down

    /// <summary>
    /// Forward speed in units per second, applied through the Lerp in UpdateActive.
    /// </summary>
    [HideInInspector]
    public float CurrentSpeed =						119.5f; // For experimenting

    // EXPERIMENTING WITH BOUNDRIES
    [HideInInspector]
    public float BoundryLeft =						-11.0f;
    [HideInInspector]
    public float BoundryRight =						11.0f;

    public bool  IsEscaping =						true;
    public float PreCatchDelay =					0.05f;

    /// <summary>
    /// Selects the handler Update runs each frame.
    /// </summary>
    public eAlienObjectState AlienState;

    public Transform LocalAlienTransform;		// local transform from the collider
    private Transform MasterAlienTransform;		// This is the alien's root transform

    private Transform ShadowTransform;
    /// <summary>
    /// Turns the root around the alien's position a little each frame until it reports the turn
    /// finished.
    /// </summary>
    private RotateUtility RotateHelper;

    public GameObject MeshObject;

    /// <summary>
    /// Local height the alien snaps back to on landing; Init sets it to 0.
    /// </summary>
    private float PreJumpY = 0.0f;
    /// <summary>
    /// Upward launch speed. FixedUpdate takes JumpGravity off it each physics step, so 130 / 15
    /// reaches the apex after about 8.7 steps.
    /// </summary>
    private float JumpSpeed = 130.0f;
    private float JumpGravity = 15.0f;
    /// <summary>
    /// Local velocity added to LocalAlienTransform every frame, scaled by deltaTime.
    /// </summary>
    private Vector3 JumpMoveDirection = Vector3.zero;

    [HideInInspector]
    public bool HasBeenCaught = false;
    /// <summary>
    /// False while a path turn is still rotating.
    /// </summary>
    private bool RotatingFinished = true;
    
    /// <summary>
    /// CurrentPos is the smoothed strafe amount; CurrentX is the raw target it moves toward.
    /// </summary>
    public float CurrentPos;
    public float CurrentX = 0;

    public float PreviousPos;
    private float LastXChange = 0;
    private float ChangeXTo = 0;

    /// <summary>
    /// Turn angle in degrees about world up: -90 for left, 90 for right.
    /// </summary>
    private float RotateAmount =			0;
    private float SpeedChangeTime =			0;

    private bool IsSlowingDownToEvadeOtherAlien = false;
    public bool KeepXPos = false;

    /// <summary>
    /// Mirrored into the trigger manager's boundary flags whenever a wall trigger is entered,
    /// stayed in or left.
    /// </summary>
    private bool IsHittingRightBoundry = false;
    private bool IsHittingLeftBoundry =	false;

    /// <summary>
    /// Seeded per instance in Init, so different aliens swerve differently.
    /// </summary>
    private System.Random MyRandom;

    private AnimationController TheAnimationController;

    /// <summary>
    /// Kept across Init calls: it is reset if it already exists, otherwise created on the local
    /// alien object.
    /// </summary>
    public AITriggerManager MyAITriggerManager;

    public bool DebugLabelOn = false;
    public UILabel DebugText;
    public BlockProperty CurrentBlockProperty = null;

    public Transform ForcedDestinationTransform = null;		// This is set to where the alien is pulled to once caught

    /// <summary>
    /// Time.time of the next floor raycast; 0 makes the check happen at once.
    /// </summary>
    public float FloorCheckTimer = 0.0f;
    /// <summary>
    /// Time.time after which the next look-back or obstacle roll may happen.
    /// </summary>
    private float EventTime = 0.0f;
    private float LookBackTime = 0.0f;

    /// <summary>
    /// Lowers all four speeds by 25 and switches to a stronger, floatier jump (170 up, 14 gravity,
    /// about 12 steps to the apex). Each call subtracts again.
    /// </summary>
    public void SetLowSpeedSetting()
    {
        DefaultSpeed -= LOW_QUALTIY_SPEED_ADJUSTMENT;
        EscapeSpeed -= LOW_QUALTIY_SPEED_ADJUSTMENT;
        SprintSpeed -= LOW_QUALTIY_SPEED_ADJUSTMENT;
        SlowSpeed -= LOW_QUALTIY_SPEED_ADJUSTMENT;

        JumpSpeed = 170.0f;
        JumpGravity = 14.0f;
    }

    /// <summary>
    /// On low quality, Awake lowers the speeds, then Start resets DefaultSpeed and SlowSpeed and
    /// lowers them once more. They end at 80 and 70, while Escape and Sprint keep 125 and 95.
    /// </summary>
    public void Awake()
    {
        if (DeviceQualityConfig.LowQuality)
        {
            Debug.Log("ADJUSTING ALIEN SPEED TO QUALITY SETTING");
            SetLowSpeedSetting();
            Debug.Log("Speed: " + DefaultSpeed);
        }
    }

    /// <summary>
    /// Puts the alien back into a fresh running state. It can be called again on the same object,
    /// because the trigger manager is reset rather than rebuilt and the animation controller is
    /// created only once.
    /// </summary>
    public void Init()
	{
		IsGrounded = IsActive = true;
		
		MasterAlienTransform = transform;
        ShadowTransform = transform.FindChild("Shadow");

        // The local offset is zeroed before it is read, so the landing height becomes 0.
        LocalAlienTransform.localPosition = new Vector3(0, 0, 0);
        PreJumpY = LocalAlienTransform.localPosition.y;

        // Seed from instance id plus the truncated position; for example id -1234 at (5.7, 2.2)
        // gives -1234 + 5 + 2 = -1227.
        MyRandom = new System.Random(GetInstanceID()+(int)transform.position.x+(int)transform.position.y);

        SpeedChangeTime =		0;
        IsEscaping =			false;

        IsSlowingDownToEvadeOtherAlien = false;

        CurrentSpeed =			DefaultSpeed;

        RotateHelper =			new RotateUtility(transform);
        JumpMoveDirection =		new Vector3(0, 0, 0);

        IsHittingRightBoundry = false;
        IsHittingLeftBoundry =	false;

        CurrentPos =			0;
        CurrentX =				0;
        LastXChange =			0;
        PreviousPos =			0;
        SpeedChangeTime =		0;

        CurrentSpeed =			DefaultSpeed;
        RotatingFinished =		true;
        RotateAmount =			0;

        ForcedDestinationTransform = null;

        if (MyAITriggerManager != null)
        {
            MyAITriggerManager.Reset();
        }
        else
        {
            MyAITriggerManager = new AITriggerManager(LocalAlienTransform.gameObject);
        }

        MeshObject.transform.localScale = Vector3.one;
        MeshObject.transform.localRotation = Quaternion.identity;

        AlienState = eAlienObjectState.ALIEN_ACTIVE;

        CurrentBlockProperty =	null;
        HasBeenCaught =			false;
        KeepXPos =				false;

        // Needs a scene object named "MonsterTaker"; without one, reading .transform throws. This
        // replaces the null set a few lines above.
        ForcedDestinationTransform = GameObject.Find("MonsterTaker").transform;

        // Schedules the first event 2 to 4 seconds after Init.
        LookBackTime = Time.time + Random.Range(LOOK_BACK_DELAY_MIN, LOOK_BACK_DELAY_MAX);
        EventTime = Time.time + Random.Range(EVENT_DELAY_MIN, EVENT_DELAY_MAX);

        if (TheAnimationController == null)
        {
            // The controller is added to the mesh object, and the clips are registered only when
            // it is first created.
            TheAnimationController = MeshObject.AddComponent<AnimationController>();
            if (TheAnimationController != null)
            {
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_RUN, "run", false, false, 0, 1);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_RUN_LOOK_BACK, "run_back", false, true, 0.4f, 1);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_RUN_TURN_LEFT, "run_l", false, false, 0, 1);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_RUN_TURN_RIGHT, "run_r", false, false, 0, 1);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_RUN_DUCK, "duck", true, true, 0.4f, 1);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_RUN_JUMP, "jump", true, true, 0.4f, 1);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_CAUGHT, "Caught", false, false, 0, 1);

                // The jump clip plays at 1.1 times speed.
                TheAnimationController.SetAnimationSpeed("jump", 1.1f);
            }
        }

        TheAnimationController.Run();
    }
    /// <summary>
    /// Sets the speeds before Init so that CurrentSpeed starts from the adjusted DefaultSpeed.
    /// </summary>
    void Start()
    {
        DefaultSpeed = 105;
        SlowSpeed = 95;

        if (DeviceQualityConfig.LowQuality)
        {
            DefaultSpeed -= LOW_QUALTIY_SPEED_ADJUSTMENT;
            SlowSpeed -= LOW_QUALTIY_SPEED_ADJUSTMENT;
        }

        Init();
    }
	
	/// <summary>
	/// Outside play and preroll nothing runs, so aliens hold still. A stunned alien runs
	/// UpdateStunned and then UpdateActive, so its AI and strafe state keep updating even though
	/// movement is skipped.
	/// </summary>
	void Update()
	{
		if (TheGame.GameState != TheGame.eGameState.STATE_PLAY && TheGame.GameState != TheGame.eGameState.STATE_PREROLL)
		{

		}
		else
		{
            switch (AlienState)
            {
                case eAlienObjectState.ALIEN_ACTIVE:
                    {
                        UpdateActive();
                    }
                    break;
                case eAlienObjectState.ALIEN_STUNNED:
                    {
                        UpdateStunned();
                        UpdateActive();
                    }
                    break;
                case eAlienObjectState.ALIEN_CAUGHT:
                    {
                        UpdateCaught();
                    }
                    break;
            }
        }
	}
	
	/// <summary>
	/// Gravity comes off once per physics step without a time factor, so how fast a jump slows
	/// depends on the fixed timestep.
	/// </summary>
	void FixedUpdate()
	{		
		if (!IsGrounded) {
			JumpMoveDirection -= Vector3.up * JumpGravity;
		}
	}
	
	/// <summary>
	/// Runs every frame while stunned, keeping animations and the running loop stopped.
	/// </summary>
	void UpdateStunned()
	{
        TheAnimationController.StopAnimations();
        
        if (IsAudioPlaying())
        {
            StopAudio();
        }
	}
	
	/// <summary>
	/// Carries the alien forward at the player's current speed, then pulls it toward the
	/// destination. Each frame closes 2 * deltaTime of the gap, for example 4% at 0.02 s, and the
	/// local offset eases back to zero the same way.
	/// </summary>
	void UpdateCaught()
	{
		MasterAlienTransform.position = MathS.Vector3Lerp(MasterAlienTransform.position+(MasterAlienTransform.forward*PlayerControl.I().GetCurrentSpeed()*Time.deltaTime), ForcedDestinationTransform.position, Time.deltaTime * 2f );
        LocalAlienTransform.localPosition = MathS.Vector3Lerp(LocalAlienTransform.localPosition, new Vector3(0, 0, 0), Time.deltaTime * 2f);

        if (IsAudioPlaying())
        {
            StopAudio();
        }
	}
	
    /// <summary>
    /// Asks ObstacleManager to place an obstacle for this alien from the current level's obstacle
    /// data, only when a LevelGenerator instance exists.
    /// </summary>
    bool MaybeDropObstacle()
    {
        bool dropped_obstacle = false;

        if (LevelGenerator.I() != null)
        {
            dropped_obstacle = ObstacleManager.I().CreateObstacle(this, LevelGenerator.I().GetObstacleLevelData());
        }

        return false;
    }

    /// <summary>
    /// Runs in order: floor check, AI think, speed mapping, strafe, sound, movement, then landing
    /// or a random look-back event.
    /// </summary>
    void UpdateActive()
    {
        // ***********************************
        // ***************
        // *FLOORCHECK*
        // ***************
        // ***********************************
        if (TheGame.GameState == TheGame.eGameState.STATE_PLAY || TheGame.GameState == TheGame.eGameState.STATE_PREROLL)
        {
            // During preroll the alien runs at half DefaultSpeed, for example 52.5 from 105,
            // unless a changed AI speed suggestion replaces it later in the same frame.
            if (TheGame.GameState == TheGame.eGameState.STATE_PREROLL)
            {
                CurrentSpeed = DefaultSpeed / 2;
            }

            // Every 2 seconds a ray is cast 100 units down. With no hit, the alien is stunned and
            // killed.
            if (FloorCheckTimer == 0f || Time.time >= FloorCheckTimer)
            {
                if (!Physics.Raycast(LocalAlienTransform.position, -LocalAlienTransform.up, OBSTACLE_DISTANCE))
                {
                    AlienState = eAlienObjectState.ALIEN_STUNNED;
                    Kill();
                }

                FloorCheckTimer = Time.time + 2f;
            }

            // ***********************************
            // ***************
            // *AI UPDATE*
            // ***************
            // ***********************************
            MyAITriggerManager.Think();

            // ***********************************
            // ***************
            // *SPEED CHANGE*
            // ***************
            // ***********************************
            if (MyAITriggerManager.SuggestedSpeed != MyAITriggerManager.CurrentSpeed)
            {
                // Applied only when the suggestion changes, then recorded as current so it is not
                // applied again next frame. AIS_PLAYER copies the player's speed once and does not
                // follow later changes.
                switch (MyAITriggerManager.SuggestedSpeed)
                {
                    case AIObjectSpeed.AIS_ESCAPE:
                        {
                            CurrentSpeed = EscapeSpeed;
                        }
                        break;
                    case AIObjectSpeed.AIS_SPRINT:
                        {
                            CurrentSpeed = SprintSpeed;
                        }
                        break;
                    case AIObjectSpeed.AIS_SLOW:
                        {
                            CurrentSpeed = SlowSpeed;
                        }
                        break;
                    case AIObjectSpeed.AIS_PLAYER:
                        {
                            CurrentSpeed = PlayerControl.I().GetCurrentSpeed();
                        }
                        break;
                    default:
                        {
                            CurrentSpeed = DefaultSpeed;
                        }
                        break;
                }

                MyAITriggerManager.CurrentSpeed = MyAITriggerManager.SuggestedSpeed;
            }
            // A change of direction restarts the strafe from zero instead of carrying over the old
            // offset.
            if (MyAITriggerManager.CurrentDirection != MyAITriggerManager.SuggestedDirection)
            {
                CurrentX = 0;
            }
            // Overwrites the AI suggestion too, so the direction stored below becomes AID_NONE.
            if (KeepXPos)
            {
                MyAITriggerManager.SuggestedDirection = AIObjectRecDirection.AID_NONE;
                CurrentX = 0;
            }
            else
            {
                // Process movement strafe
                switch (MyAITriggerManager.SuggestedDirection)
                {
                    // The strafe grows every frame, for example 10 frames at 0.5 give CurrentX =
                    // 5.
                    case AIObjectRecDirection.AID_LEFT:
                        {
                            CurrentX -= MyAITriggerManager.CurrentDirectionSpeed;
                        }
                        break;
                    case AIObjectRecDirection.AID_RIGHT:
                        {
                            CurrentX += MyAITriggerManager.CurrentDirectionSpeed;
                        }
                        break;
                    case AIObjectRecDirection.AID_NONE:
                        {
                            CurrentX = 0;
                        }
                        break;
                }
            }

            // Stored so the next frame can detect a direction change.
            MyAITriggerManager.CurrentDirection = MyAITriggerManager.SuggestedDirection;

            // ***********************************
            // ***************
            // *SOUND*
            // ***************
            // ***********************************
            if (!IsGrounded)
            {
                // The running loop stops while airborne and restarts after landing if the alien is
                // not stunned.
                if (IsAudioPlaying())
                {
                    StopAudio();
                }
            }
            else
            {

                if (!IsAudioPlaying() && AlienState != eAlienObjectState.ALIEN_STUNNED)
                {
                    ManualSingleton<SoundManager>.instance.PlayEvent(audio, SoundName + ";DEFAULTLOOP");
                }
            }

            // ***********************************
            // ***************
            // *MOVEMENT*
            // ***************
            // ***********************************
            PreviousPos = CurrentPos;
            // Moves halfway toward CurrentX each frame: 0 toward 4 gives 2, 3, 3.5 and so on. The
            // step size from PreviousPos drives the turn animation.
            CurrentPos = (CurrentPos + CurrentX) * 0.5f;

            // Stunned aliens move only while their AI speed is set to follow the player.
            if (AlienState != eAlienObjectState.ALIEN_STUNNED || MyAITriggerManager.CurrentSpeed == AIObjectSpeed.AIS_PLAYER)
            {
                // With deltaTime as the Lerp factor, the offset is scaled by deltaTime, so the
                // speeds act as units per second: 105 at 0.016 s moves about 1.68 units.
                MasterAlienTransform.position = Vector3.Lerp(MasterAlienTransform.position, MasterAlienTransform.position + (MasterAlienTransform.forward * CurrentSpeed) +
                                                           (MasterAlienTransform.right * CurrentX), Time.deltaTime);

                if (!RotatingFinished)
                {
                    // Rotates the root about the alien's current world position around world up
                    // until the helper returns true.
                    RotatingFinished = RotateHelper.RotateObjectAroundPoint(LocalAlienTransform.position, new Vector3(0, 1, 0), RotateAmount, 0.08f);
                }

                LocalAlienTransform.localPosition += JumpMoveDirection * Time.deltaTime;
                // The per-frame step of the smoothed strafe is clamped to [-1, 1] before it drives
                // the turn animation.
                TheAnimationController.Turn(Mathf.Clamp(CurrentPos - PreviousPos, -1.0f, 1.0f), 1.0f);
            }

            if (!IsGrounded)
            {
                // Landing: the alien snaps to PreJumpY, its velocity is cleared, and it goes back
                // to the run animation.
                if (LocalAlienTransform.localPosition.y <= PreJumpY)
                {
                    Vector3 new_pos = LocalAlienTransform.localPosition;
                    new_pos.y = PreJumpY;
                    LocalAlienTransform.localPosition = new_pos;

                    JumpMoveDirection = Vector3.zero;

                    IsGrounded = true;
                    TheAnimationController.Run();
                }
            }
            else if (CurrentX == 0 && (Time.time >= EventTime && TheAnimationController.IsRunning())) 
            {
                int look_back_chance = LOOK_BACK_DEFAULT;

                EventTime = Time.time + UnityEngine.Random.Range(EVENT_DELAY_MIN, EVENT_DELAY_MAX);

                // Offset from this alien to the player object, used only for its squared length.
                Vector3 player_dist = CharacterObject.M().transform.position - transform.position;

                // Obstacle branch: unfriendly, no duck camera, at least 100 units from the player,
                // on a straight block. It reads CurrentBlockProperty, which is null until a
                // FloorBlock trigger is entered after Init.
                if (!IsFriendly && 
                    !CharacterObject.I().UseDuckCam &&
                    CurrentBlockProperty.TheBlockType == BlockProperty.BlockType.STRAIGHT &&
                    player_dist.sqrMagnitude >= OBSTACLE_DISTANCE_SQUARED )
                {
                    if (MaybeDropObstacle())
                    {
                        look_back_chance = 99;
                    }
                }
                else if (player_dist.sqrMagnitude < SAFE_DISTANCE_SQUARED)
                {
                    look_back_chance = LOOK_BACK_PANIC;
                }

                if (Random.Range(0, 100) <= look_back_chance)
                {
                    ManualSingleton<SoundManager>.instance.PlayEventOneShot(audio, SoundName + ";LOOKBACK");
                    TheAnimationController.LookBack(LOOK_BACK_TIME);
                }
            }
        }
    }
	
	public void SetActive(bool is_active)
	{
		IsActive = is_active;
	}
	
	/// <summary>
	/// Resets the height to PreJumpY before launching, so every jump starts from the same height.
	/// </summary>
	public void InternalJump()
	{
		if (!IsJumping()) 
		{
			JumpMoveDirection = Vector3.up * JumpSpeed;
            
            Vector3 new_pos = LocalAlienTransform.localPosition;
            new_pos.y = PreJumpY;
            LocalAlienTransform.localPosition = new_pos;

			IsGrounded = false;
		}
	}
	
	/// <summary>
	/// Only while grounded and when the current animation allows an override.
	/// </summary>
	public void Duck()
	{
		if (IsGrounded && TheAnimationController.CanOverride()) 
		{
			TheAnimationController.Duck(true);
		}
	}
	
	public void Jump()
	{
		if (IsGrounded && TheAnimationController.CanOverride()) 
		{
			InternalJump();
			TheAnimationController.Jump(true);
		}
	}
	
	/// <summary>
	/// An active look-back is cut short by switching back to the run animation.
	/// </summary>
	public void SlowDown()
	{
		if (IsLookingBack()) {

			TheAnimationController.Run();
		}
		SpeedChange(SlowSpeed, 2.5f);
	}
	
	public void NormalSpeed()
	{
		SpeedChange(DefaultSpeed, 2.5f);
	}
	
	public void Sprint()
	{
		SpeedChange(SprintSpeed, 2.5f);
	}
	
	public void Escape()
	{
		SpeedChange(EscapeSpeed, 2.5f);
	}
	
	/// <summary>
	/// Switches Update to UpdateCaught and plays the clip directly on the mesh's animation
	/// component, not through the controller.
	/// </summary>
	public void PlayCaughtAnimation()
	{
		CurrentX = 0;
        AlienState = eAlienObjectState.ALIEN_CAUGHT;

        MeshObject.animation.Play("Caught");
	}

    /// <summary>
    /// Pauses the AI and marks the alien inactive, so TriggerEnter and TriggerStay ignore it from
    /// then on.
    /// </summary>
    public void Suspend()
    {
        MyAITriggerManager.IsPaused = true;

        IsActive = false;
        SpeedChange(DefaultSpeed, 5.0f);
        CurrentX = 0;
        LastXChange = 0.05f;
    }

    /// <summary>
    /// Suspends, then asks AlienManager to destroy the object with no delay.
    /// </summary>
    public void Kill()
    {
        Suspend();
        AlienManager.I().DestroyAlien(gameObject, 0.0f);
    }
	
	/// <summary>
	/// Unlike GetCollected, this marks the alien caught and inactive, reports AlienCaughtNow, and
	/// destroys after 0.15 s instead of 0.4 s. The delay lets the remaining calls run on a live
	/// object.
	/// </summary>
	public void GetCollectedNow()
	{
        AudioManager.I().PlayGeneralSoundEvent(SoundName + ";ALIENCAUGHT");

        if (IsFriendly)
        {
            AudioManager.I().PlayGeneralSoundEventOneShot("FRIENDLY_COLLECTION_SUCCESS");
        }
        else
        {
            AudioManager.I().PlayGeneralSoundEventOneShot("COLLECTION_SUCCESS");
        }
        
		HasBeenCaught = true;
		IsActive = false;
		MyAITriggerManager.IsPaused = true;
		PlayerControl.I().CurrentAlienTarget = this;
		MiniMissionManager.EventEnemyCaught(this, Time.time);
		TheGameBehaviour.I().AlienCaughtNow(this);
        AlienManager.I().DestroyAlien(gameObject, 0.15f);
		SpeedChange(DefaultSpeed, 5.0f);
		CurrentX = 0;
		LastXChange = 0.05f;
        PowerUpManager.I().AlienCollected(this);
	}
	
	public void GetCollected()
	{
        AudioManager.I().PlayGeneralSoundEvent(SoundName + ";ALIENCAUGHT");

        if (IsFriendly)
        {
            AudioManager.I().PlayGeneralSoundEventOneShot("FRIENDLY_COLLECTION_SUCCESS");
        }
        else
        {
            AudioManager.I().PlayGeneralSoundEventOneShot("COLLECTION_SUCCESS");
        }

		MyAITriggerManager.IsPaused = true;
		PlayerControl.I().CurrentAlienTarget = this;
        TheGameBehaviour.I().AlienCaught(this);
        AlienManager.I().DestroyAlien(gameObject, 0.4f);
		SpeedChange(DefaultSpeed, 5.0f);
		CurrentX = 0;
		LastXChange = 0.05f;
		MiniMissionManager.EventEnemyCaught(this, Time.time);
        PowerUpManager.I().AlienCollected(this);
	}
	
	/// <summary>
	/// CurrentSpeed changes at once; the duration is only stored as an end time.
	/// </summary>
	public void SpeedChange(float new_speed, float length_of_time)
	{
		CurrentSpeed = new_speed;
		SpeedChangeTime = Time.time + length_of_time;
	}
	
	/// <summary>
	/// System.Random.Next excludes its upper bound, so a negative direction gives -10..-1, a
	/// positive one 0..9, and zero -10..9.
	/// </summary>
	public void Swerve(int direction)
	{
		int min_roll = -10;
        int max_roll = 10;
		
		if (direction < 0) 
		{
			min_roll = -10;
			max_roll = 0;
		}
		else if (direction > 0)
		{
			min_roll = 0;
			max_roll = 10;
		}
		CurrentX = MyRandom.Next(min_roll, max_roll);
		LastXChange = Time.time;
	}
	
	/// <summary>
	/// Measures the bearing of another collider from the alien's forward direction, from 0 to 360
	/// degrees, with AngleVec.
	/// </summary>
	void AlienTriggerBrain(Collider other)
	{
		Transform t = other.gameObject.transform;
		Vector3 dir = t.position - MasterAlienTransform.position;
		float ang = AngleVec(MasterAlienTransform.forward, dir, MasterAlienTransform.up);
	}
	
	/// <summary>
	/// Calls are removed from builds where UNITY_EDITOR is not defined.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void DebugSetLabel(string text)
	{
		if (DebugLabelOn)
		{
			DebugText.text = text;
		}
	}

	/// <summary>
	/// The first matching branch wins, so an object on layer 17, 18, 21 or 22 is never tested for
	/// the tags below. All triggers are ignored once caught or inactive.
	/// </summary>
	public void TriggerEnter(Collider other)
	{
        if (HasBeenCaught || !IsActive) { return; }

        if (other.gameObject.layer == 17) // player block jump trigger layer
		{
            Jump();
		}
        else if (other.gameObject.layer == 18) // player block duck trigger layer
		{
            Duck();
		}
        else if (other.gameObject.layer == 21 && other.gameObject.CompareTag("KillMonster")) // trashmonster
		{
            // Pauses the AI, reports the alien as behind the player, and destroys it after 0.5 s.
            MyAITriggerManager.IsPaused = true;
            MiniMissionManager.EventAlienBehindPlayer(this, Time.time);
            AlienManager.I().DestroyAlien(gameObject, 0.5f);
		}
        else if (other.gameObject.layer == 22) // alien path turn block
        {
            BlockActionByTag(other.gameObject.tag, other);
        }
        else if (other.gameObject.CompareTag("FloorBlock"))
        {
            // The BlockProperty is expected three parents above the floor collider.
            CurrentBlockProperty = other.gameObject.transform.parent.parent.parent.GetComponent<BlockProperty>();
        }
        else if (other.gameObject.CompareTag("WallRight"))
        {
            // Entering a wall clears KeepXPos, so the AI can steer away from it.
            IsHittingRightBoundry = true;
            KeepXPos = false;
            MyAITriggerManager.IsTouchingRightBoundries = true;
        }
        else if (other.gameObject.CompareTag("WallLeft"))
        {
            IsHittingLeftBoundry = true;
            KeepXPos = false;
            MyAITriggerManager.IsTouchingLeftBoundries = true;
        }
        else if (other.gameObject.CompareTag("KeepXPos"))
        {
            KeepXPos = true; 
        }
        else if (other.gameObject.layer == 19 && AlienState != eAlienObjectState.ALIEN_STUNNED) // player catchment area trigger (register player target zone)
		{
            // If the player refuses the registration, the catch-zone flag is cleared instead.
            if (PlayerControl.I().RegisterAlienInTargetZone(this))
            {
                MyAITriggerManager.IsWithinPlayerCatchmentArea = true;
                MyAITriggerManager.PlayerCatchmentAreaStartTime = Time.time;
            }
            else
            {
                MyAITriggerManager.IsWithinPlayerCatchmentArea = false;
            }
        }
        else if (other.gameObject.layer == 13) // alien bump against other aliens trigger layer (aliens)
        {
        }
	}
	
	/// <summary>
	/// Runs for each physics step the trigger stays overlapped, keeping wall, KeepXPos and
	/// catch-zone flags current.
	/// </summary>
	public void TriggerStay(Collider other)
	{
        if (HasBeenCaught || !IsActive) { return; }

        if (other.gameObject.CompareTag("WallRight"))
        {
            IsHittingRightBoundry = true;
            MyAITriggerManager.IsTouchingRightBoundries = true;
        }
        else if (other.gameObject.CompareTag("WallLeft"))
        {
            IsHittingLeftBoundry = true;
            MyAITriggerManager.IsTouchingLeftBoundries = true;
        }
        else if (other.gameObject.CompareTag("KeepXPos"))
        {
            KeepXPos = true;
        }
        else if (other.gameObject.layer == 21) // trashmonster
		{
		}
        else if (other.gameObject.layer == 19) // player catchment area trigger (register player target zone)
        {
            // Cleared first and then set again only if registration succeeds now or the alien is
            // already the player's target; the start time updates only on a successful
            // registration.
            MyAITriggerManager.IsWithinPlayerCatchmentArea = false;

            if (AlienState != eAlienObjectState.ALIEN_STUNNED && AlienState != eAlienObjectState.ALIEN_CAUGHT)
            {
                if (PlayerControl.I().RegisterAlienInTargetZone(this))
                {
                    MyAITriggerManager.IsWithinPlayerCatchmentArea = true;
                    MyAITriggerManager.PlayerCatchmentAreaStartTime = Time.time;
                }
                else if (PlayerControl.I().IsAlienRegisteredTarget(this))
                {
                    MyAITriggerManager.IsWithinPlayerCatchmentArea = true;
                }
            }
        }
	}
	
	public void TriggerExit(Collider other)
	{
        // Handled before the caught or inactive guard, so the alien always leaves the catch zone
        // and cancels the player's catch preparation.
        if (other.gameObject.layer == 19) // player catchment area trigger (register player target zone)
        {
            MyAITriggerManager.IsWithinPlayerCatchmentArea = false;
            PlayerControl.I().IsPreparingToCatch = false;
            PlayerControl.I().DeregisterAlienInTargetZone(this);
        }

        if (HasBeenCaught || !IsActive) { return; }

        if (other.gameObject.CompareTag("WallRight"))
        {
            MyAITriggerManager.IsTouchingRightBoundries = false;
            IsHittingRightBoundry = false;
        }
        else if (other.gameObject.CompareTag("WallLeft"))
        {
            MyAITriggerManager.IsTouchingLeftBoundries = false;
            IsHittingLeftBoundry = false;
        }
        else if (other.gameObject.CompareTag("KeepXPos"))
        {
            KeepXPos = false;
        }
        else if (other.gameObject.layer == 21) // trashmonster
        {
        }
	}
	

	
	/// <summary>
	/// Only LEFT and RIGHT start a turn; other block types leave the rotation alone.
	/// </summary>
	public void BlockActionByBlockType(BlockProperty.BlockType block_type)
	{
        switch (block_type)
        {
            case BlockProperty.BlockType.LEFT:
                {
                    RotateAmount = -90;
                    RotatingFinished = false;
                }
                break;
            case BlockProperty.BlockType.RIGHT:
                {
                    RotateAmount = 90;
                    RotatingFinished = false;
                }
                break;
        }
	}
    /// <summary>
    /// Unknown tags are ignored.
    /// </summary>
    public void BlockActionByTag(string tagname, Collider other)
	{
        switch(tagname)
		{
		case "TurnLeft":
			{
                bool initiate_turn = true;

                if (CurrentBlockProperty != null)
                {
                    if (CurrentBlockProperty.TheBlockType == BlockProperty.BlockType.JUNCTION)
                    {
                        // Random.Range(0, 100) > 50 is true for 51..99, so at a junction the turn
                        // happens 51% of the time.
                        if (Random.Range(0, 100) > 50)
                        {
                            initiate_turn = false;
                        }
                    }
                }

                if (initiate_turn)
                {
                    RotateAmount = -90;
                    RotatingFinished = false;
                }
			}
			break;
		case "TurnRight":
			{
                bool initiate_turn = true;

                if (CurrentBlockProperty != null)
                {
                    if (CurrentBlockProperty.TheBlockType == BlockProperty.BlockType.JUNCTION)
                    {
                        if (Random.Range(0, 100) > 50)
                        {
                            initiate_turn = false;
                        }
                    }
                }

                if (initiate_turn)
                {
                    RotateAmount = 90;
                    RotatingFinished = false;
                }
			}
			break;
        case "TurnEither":
            {
                // Right 49% of the time, left 51%.
                if (Random.Range(0, 100) > 50)
                {
                    RotateAmount = 90;

                }
                else
                {
                    RotateAmount = -90;
                }

                RotatingFinished = false;
            }
            break;
        case "KeepLeft":
            {
                // Forces a strafe direction at the fast strafe speed until a "Normal" or
                // "ActionNormal" trigger restores the defaults.
                MyAITriggerManager.ForcedDirection = AIObjectRecDirection.AID_LEFT;
                MyAITriggerManager.CurrentDirectionSpeed = MyAITriggerManager.FastDirectionSpeed;
            }
            break;
        case "KeepRight":
			{
                MyAITriggerManager.ForcedDirection = AIObjectRecDirection.AID_RIGHT;
                MyAITriggerManager.CurrentDirectionSpeed = MyAITriggerManager.FastDirectionSpeed;
            }
            break;
        case "Normal":
        case "ActionNormal":
            {
                MyAITriggerManager.ForcedDirection = AIObjectRecDirection.AID_NONE;
                MyAITriggerManager.CurrentDirectionSpeed = MyAITriggerManager.DefaultDirectionSpeed;
            }
            break;
       
		}
	}
	
	public void SetPreJumpY(float pjy)
	{
		PreJumpY = pjy;
	}
	
	/// <summary>
	/// Sign of (fwd × targetDir) · up. With forward (0,0,1), up (0,1,0) and a target to the right
	/// (1,0,0), the cross product is (0,1,0), so the result is +1; left gives -1, and a parallel
	/// target gives 0.
	/// </summary>
	public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up) {
		Vector3 perp = Vector3.Cross(fwd, targetDir);
		float dir = Vector3.Dot(perp, up);
	
		if (dir > 0f) {
      		return 1.0f;
		} else if (dir < 0f) {
     		return -1.0f;
    	} else {
      		return 0.0f;
    	}
	}

	/// <summary>
	/// Vector3.Angle returns 0..180, and targets on the left map to 360 - angle, so 90 degrees
	/// right gives 90 and 90 degrees left gives 270.
	/// </summary>
	public static float AngleVec(Vector3 fwd, Vector3 targetDir, Vector3 up) {
		float angle = Vector3.Angle(fwd, targetDir);
	  	if (AngleDir(fwd, targetDir, up) == -1.0f) {
	       	return 360.0f - angle;
	   	} else {
	       	return angle;
	   	}
	}
	
	/// <summary>
	/// Catchable exactly when the AI is not escaping and it has not been caught already.
	/// </summary>
	public bool CanBeCaught()
	{
		if (!MyAITriggerManager.IsEscaping && !HasBeenCaught)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Parents the effect to the local alien transform 3 units below its origin and plays it if it
	/// has a ParticleSystem.
	/// </summary>
	public void PlayParticle(GameObject obj)
	{
        obj.transform.parent = LocalAlienTransform;
		obj.transform.localPosition = new Vector3(0, -3, 0);
        ParticleSystem ps = obj.GetComponent<ParticleSystem>();
        if (ps != null)
        {
            ps.Play();
        }
	}
	
	public void PlayParticleSpecial(GameObject obj, Vector3 pos)
	{
        obj.transform.parent = LocalAlienTransform;
		obj.transform.localPosition = pos;
		ParticleSystem ps = obj.GetComponent<ParticleSystem>();
		if (ps != null)
		{
			ps.Play();
		}
	}
	
	/// <summary>
	/// Stops and removes the ParticleSystem components on the local alien object and its children;
	/// the GameObjects remain.
	/// </summary>
	public void KillParticles()
	{
		ParticleSystem ps = LocalAlienTransform.GetComponent<ParticleSystem>();
		if (ps != null)
		{
			ps.Stop();
            Destroy(ps);
        }

        var systems = LocalAlienTransform.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < systems.Length; i++)
        {
            systems[i].Stop();
            Destroy(systems[i]);
        }
	}

    /// <summary>
    /// Deregisters by instance id whenever the object is disabled, not only when destroyed, and
    /// leaves the player's catch zone.
    /// </summary>
    public void OnDisable()
    {
        AlienManager.I().RemoveAlienFromList(gameObject.GetInstanceID());
        PlayerControl.I().DeregisterAlienInTargetZone(this);
    }

    public bool IsAudioPlaying()
    {
        // The audio shortcut is null when the object has no AudioSource, so this reports false.
        return audio != null && audio.isPlaying;
    }

    public void StopAudio()
    {
        if (audio != null)
        {
            ManualSingleton<SoundManager>.instance.Stop(audio);
        }
    }

    public void PlayAudio(AudioClip audio_clip, bool loop)
    {
        if (audio != null)
        {
            // Loop is set before the SoundManager starts the clip.
            audio.loop = loop;
            ManualSingleton<SoundManager>.instance.Play(audio, audio_clip);
        }
    }
    #region animationcalls
    /// <summary>
    /// These forward to the animation controller, so they need Init to have run.
    /// </summary>
    public bool IsDucking()
    {
        return TheAnimationController.IsDucking();
    }

    public bool IsJumping()
    {
        return TheAnimationController.IsJumping();
    }

    public bool IsLookingBack()
    {
        return TheAnimationController.IsLookingBack();
    }

    public bool IsStunned()
    {
        return TheAnimationController.IsStunned();
    }
    #endregion
}

/// <summary>
/// Sits on a collider object and passes the deferred trigger callbacks from TriggerDefer to
/// MyAlienObject, which must be assigned.
/// </summary>
public class AlienTriggerHandler : TriggerDefer
{
    public AlienObject MyAlienObject;

    override public void OnDeferredTriggerEnter(Collider other)
    {
        MyAlienObject.TriggerEnter(other);
    }

    override public void OnDeferredTriggerStay(Collider other)
    {
        MyAlienObject.TriggerStay(other);
    }
    override public void OnDeferredTriggerExit(Collider other)
    {
        MyAlienObject.TriggerExit(other);
    }
}
