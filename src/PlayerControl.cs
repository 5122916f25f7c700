/*
 * Runs the player in a lane-based runner level. Each frame while playing, it eases the forward
 * speed, moves the rig forward and applies jump motion. It then raycasts the floor to ground the
 * character and place the shadow, and switches the current block when a new floor piece is under
 * the player. Next it turns touch and controller input into swipe and power-up flags, filters them
 * through the Allow masks, and hands them to the current and next blocks. It also runs the alien
 * catch state machine and eases the camera toward its target. Init must run first because it
 * caches the transforms, the animation controller and the scraper, and sets the static instance
 * that other code reaches through I().
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerControl : MonoBehaviour
{
    #region data

    /// <summary>
    /// Fraction of the gap between RequiredSpeed and CurrentSpeed closed per easing step. With
    /// RequiredSpeed 50 from rest, the first step adds 2.5 and the second adds 2.375.
    /// </summary>
    private const float DEFAULT_SPEED_RATE_OF_CHANGE = 0.05f;

    /// <summary>
    /// Cruising speed the player returns to after any timed speed change. Awake may lower it by
    /// LOW_QUALTIY_SPEED_ADJUSTMENT before Start copies it into RequiredSpeed.
    /// </summary>
    public float DefaultSpeedOnStartup = 0.0f;

    /// <summary>
    /// Actual forward speed in units per second, used every frame to move the rig along its forward
    /// axis.
    /// </summary>
    private float CurrentSpeed             = 0.0f;
    private float PreviousSpeedSetting    = 0.0f;
    /// <summary>
    /// Target that CurrentSpeed eases toward and is also capped at, so a lower target takes effect
    /// at once while a higher one is reached gradually.
    /// </summary>
    private float RequiredSpeed           = 0.0f;
    /// <summary>
    /// Time.time at which RequiredSpeed falls back to DefaultSpeedOnStartup. Zero means no timed
    /// change is pending.
    /// </summary>
    private float SpeedChangeTimer        = 0.0f;
    private float SpeedRateOfChange       = 0.0f;

    /// <summary>
    /// Vertical velocity of the character during a jump. FixedUpdate reduces it by gravity while
    /// airborne, each play frame adds it to the character position, and ResetJumpState zeroes it on
    /// landing.
    /// </summary>
    public Vector3 JumpMoveDirection = Vector3.zero;
    public float   JumpSpeed                = 0.0f;
    public float   JumpGravity             = 0.0f;

    /// <summary>
    /// Ground scraper effects for each world. Init picks one into CurrentScraper by world name, and
    /// CornerScraper is the separate effect used while sliding through a turn.
    /// </summary>
    public ParticleSystem DefaultScraper    = null;
    public ParticleSystem ForestScraper    = null;
    public ParticleSystem IceScraper       = null;
    public ParticleSystem LavaScraper       = null;
    public ParticleSystem CornerScraper     = null;
    /// <summary>
    /// Whether the ground scraper should be emitting. It is set by ReduceCurrentSpeed and
    /// SetDefaultSpeed, and Update_PlayLevel starts or stops CurrentScraper to match it every
    /// frame.
    /// </summary>
    private bool          ScrapeState        = false;

    private ParticleSystem CurrentScraper          = null;

    public float         DuckTime              = 0.0f;
    public bool          IsTurning             = false;
    public bool          IsPreparingToCatch    = false;

    public bool          IsGodMode             = false;

    /// <summary>
    /// A character at most this far above the floor top is snapped onto it and counted as grounded.
    /// Below the floor top counts too, since the difference is then negative.
    /// </summary>
    private const  float FLOOR_THRESHOLD       = 0.2f;
    private const  float FLOOR_SENSOR_HEIGHT   = 15.0f;

    /// <summary>
    /// The Allow methods set these masks, and Update_PlayLevel ANDs each input flag with its mask
    /// before acting on it.
    /// </summary>
    public bool TiltMask        = false;

    public enum ePLAYERSTEER
    {
        NONE       = 0,
        PRE_LEFT   = 1,
        LEFT       = 2,
        PRE_RIGHT  = 3,
        RIGHT      = 4,
        STRAIGHT   = 5,
    }

    /// <summary>
    /// Init sets all masks to true. A tutorial or other caller can clear one to suppress that
    /// gesture or button.
    /// </summary>
    public bool BoostMask       = true;
    public bool PowerupMask     = true;
    public bool SwipeDownMask   = true;
    public bool SwipeLeftMask   = true;
    public bool SwipeUpMask     = true;
    public bool SwipeRightMask  = true;

    /// <summary>
    /// Lowest floor top seen since Init, starting at float.MaxValue. ValidatePosition only uses it
    /// once MinYSetup is true, after the first floor hit.
    /// </summary>
    private bool           MinYSetup             = false;
    private float          MinY                  = 0.0f;

    public  ePLAYERSTEER   PlayerSteer           = ePLAYERSTEER.NONE;
    private ePLAYERSTEER   CurrentPlayerSteer    = ePLAYERSTEER.NONE;

    /// <summary>
    /// StartPosition, DownPos and TabTouchTimeStamp hold where the current touch began and when.
    /// Both touch readers write them, and they are moved forward after each recognised swipe.
    /// </summary>
    private Vector3        StartPosition;
    private Vector2        DownPos;

    public   Vector3       CharacterPreJumpPosition   = Vector3.zero;

    private float          TabTouchTimeStamp          = 0.0f;
    /// <summary>
    /// Latches once a long press has fired power-up 1, so holding the finger down fires it only
    /// once per press. It clears when the touch ends.
    /// </summary>
    private bool           TabPowerActive             = false;
    public  bool           TutorialUsedPowerUp        = false;

    /// <summary>
    /// Seconds a single touch must be held without lifting before power-up 1 fires.
    /// </summary>
    public float PowerUp1TouchDelay = 0.5f;

    public LayerMask         FloorLayerMask     = 0;
    public GameObject        FloorSensor        = null;
    public float             FloorDeltaPrevious = 0.0f;
    public GameObject        ObjectShadow       = null;
    /// <summary>
    /// Result of the latest floor raycast. It is shared with FixedUpdate_PlayLevel, which reads its
    /// collider to detect a block change, and with SetShadow, which reads its normal.
    /// </summary>
    public RaycastHit        FloorRayHitInfo;

    private float DefaultSpeedChangeTime = 0.0f;

    private float ShadowDistance = 0.0f;

    /// <summary>
    /// Sum of BlockDistance over every block that has become current. Each block is added once
    /// through its BlockDistanceCounted flag.
    /// </summary>
    public float DistanceTravelled = 0.0f;
    private Vector3 LastPosition   = Vector3.zero;

    private int TimeLastSpeedChange = 0;

    private float AnimLookBackLastTime = 0.0f;

    public GameObject DuckCam          = null;
    public GameObject JumpCam          = null;
    public Vector3    CurrentCameraPos = Vector3.zero;
    public Quaternion CurrentCameraRotation;
    [HideInInspector]
    public Quaternion OriginalCameraRot;
    [HideInInspector]
    public Vector3 OriginalCameraPos;
    /// <summary>
    /// Time.time at which SetCameraSeconds's temporary camera target reverts to the saved original.
    /// Zero means none is pending.
    /// </summary>
    [HideInInspector]
    public float CameraSwitchToNormalCamInTime = 0.0f;

    /// <summary>
    /// When true, Update only slides the rig forward at CurrentSpeed. There is no input, easing,
    /// floor sensing, turning or catching.
    /// </summary>
    [HideInInspector]
    public bool AvatarSuspended = false;


    public Vector3 CurrentRigPos = Vector3.zero;
    /// <summary>
    /// Target orientation of the rig. TurnRig adds ±90 degrees of yaw to it, and
    /// FixedUpdate_PlayLevel rotates the rig toward it while IsTurning is set.
    /// </summary>
    private Quaternion RigDirectionTo;

    /// <summary>
    /// Multiplier on Time.deltaTime for easing the camera toward its target. At 5 and 60 frames per
    /// second each step covers about a twelfth of the remaining gap.
    /// </summary>
    public float CameraSpeed = 5.0f;

    /// <summary>
    /// Requests an ease toward the centre line of the current block even when the block itself does
    /// not ask for it. It clears when the player's x lands exactly on the target.
    /// </summary>
    private bool StateAdjustCenter = false;

    /// <summary>
    /// Accelerometer value captured when catch preparation starts. A later drift of more than
    /// 0.0225 from it restarts the lock-on.
    /// </summary>
    private float  LockOnPreviousX           = 0.0f;
    private float  CatchUnloadTimeStamp      = 0.0f;
    /// <summary>
    /// Time.time when a timed god mode ends. Zero means god mode is either off or untimed.
    /// </summary>
    private float  GodModeTimeOut            = 0.0f;
    
    private Animation AvatarAnimation = null;
    private AnimationController TheAnimationController = null;

    /// <summary>
    /// Minimum cosine between a normalised swipe and an axis, about 36.9 degrees either side. A
    /// 45-degree diagonal scores about 0.707 and matches nothing, and no swipe can match two axes.
    /// </summary>
    const float SWIPE_DIRECTION_TOLERANCE = 0.8f;
    /// <summary>
    /// Minimum swipe length in screen pixels. A drag of 50 pixels is ignored, while one of (70,
    /// 20), about 72.8 pixels long, counts as a right swipe.
    /// </summary>
    const float SWIPE_MIN_DISTANCE        = 60.0f;

    const float RIG_TURN_SPEED            = 5.0f;

    public Transform CameraTransform    = null;
    private Transform FloorSensorTransform    = null;
    private Transform ObjectShadowTransform   = null;
    private Transform CharacterTransform      = null;

    /// <summary>
    /// Shadow position captured at Init. Only its y is reused, so the shadow keeps that height
    /// while following the character's x and z.
    /// </summary>
    private Vector3 ShadowPosition;
    #endregion

    #region target_data
    public AlienObject       CurrentAlienTarget                = null;
    /// <summary>
    /// The single alien currently eligible for catching. It is claimed first-come by
    /// RegisterAlienInTargetZone and released by Deregister or by the CATCH_CLEANUP state.
    /// </summary>
    public AlienObject       CurrentAlienInCatchmentArea       = null;
    #endregion

    /// <summary>
    /// GROGGINESS_SPEED serves twice: as the crawl speed after HitWall and as the per-second factor
    /// for rotating the rig during a turn.
    /// </summary>
    private float GROGGINESS_SPEED_RATE_OF_CHANGE = 0.005f;
    private float GROGGINESS_DELAY = 2.0f;
    private float GROGGINESS_SPEED = 10.0f;

    /// <summary>
    /// Time.time when catch preparation began, and when the catch swipe fired. They measure
    /// PreCatchDelay and the 0.25 second catch window.
    /// </summary>
    private float CatchPrepareTimeStamp      = 0.0f;
    private float CatchTimeStamp             = 0.0f;

    #region state
    public enum eCatchingState
    {
        CATCH_STATE_NONE           = 0,
        CATCH_PREPARE_AND_CATCH    = 1,
        CATCH_MADE                 = 2,
        CATCH_CLEANUP              = 3,
        CATCH_UNLOAD               = 4,
    }
    /// <summary>
    /// State of the catch sequence advanced by ProcessAliens. Ducking, jumping or turning forces it
    /// back to CATCH_STATE_NONE each frame.
    /// </summary>
    private eCatchingState   CurrentCatchingState = eCatchingState.CATCH_STATE_NONE;
    #endregion

    private AvatarCharacter TheAvatarCharacter = null;

    /// <summary>
    /// Set by Init rather than Awake, so I() returns null until the first Start has run.
    /// </summary>
    public static PlayerControl InstPlayerControl;

    /// <summary>
    /// Subtracted from DefaultSpeedOnStartup in Awake on low-quality devices. For example, 80
    /// becomes 55.
    /// </summary>
    private float LOW_QUALTIY_SPEED_ADJUSTMENT = 25.0f;

    /// <summary>
    /// Static accessor used by other scripts, and by this class's camera methods, to reach the
    /// active player.
    /// </summary>
    public static PlayerControl I()
    {
        return InstPlayerControl;
    }

	/// <summary>
	/// Runs before Start, so the low-quality speed reduction is already in DefaultSpeedOnStartup
	/// when Start copies it into RequiredSpeed.
	/// </summary>
	void Awake()
	{
        useGUILayout = false;

        TheAvatarCharacter = transform.GetComponentInChildren<AvatarCharacter>();

        // The reduction is applied each time Awake runs on a low-quality device.
        if (DeviceQualityConfig.LowQuality)
        {
            Debug.Log("ADJUSTING DIFFERENT QUALITY SETTINGS");
            DefaultSpeedOnStartup -= LOW_QUALTIY_SPEED_ADJUSTMENT;  // low
            Debug.Log("Adjusted speed setting: " + DefaultSpeedOnStartup);
        }
    }

    /// <summary>
    /// Starts from rest and eases up to the startup speed at the default rate. Init then resets the
    /// rest of the level state.
    /// </summary>
    void Start ()
    {
        CurrentSpeed = 0.0f;
        RequiredSpeed = DefaultSpeedOnStartup;
        SpeedRateOfChange = DEFAULT_SPEED_RATE_OF_CHANGE;

        Init();
    }

    public void SetupSpeed(float new_speed)
    {
        CurrentSpeed = 0.0f;
        RequiredSpeed = DefaultSpeedOnStartup;
        SpeedRateOfChange = DEFAULT_SPEED_RATE_OF_CHANGE;
    }

    #region public_interface
    /// <summary>
    /// Starts the corner scraper and the turn-slide sound only when asked to turn on while the
    /// effect is idle. In every other case where it is playing, it stops and clears both, which is
    /// why the callers check isPlaying before asking to turn on.
    /// </summary>
    private void SetTurnSlideEffect(bool turn_on)
    {
        if (turn_on && !CornerScraper.isPlaying)
        {
            CornerScraper.Play();
            SFXGlobalPlayer.I().PlaySFXTurnSlide(true);
        }
        else if (CornerScraper.isPlaying)
        {
            CornerScraper.Stop();
            CornerScraper.Clear();
            SFXGlobalPlayer.I().PlaySFXTurnSlide(false);
        }
    }
    /// <summary>
    /// Restarting a level just re-runs Init. Speed is left as it is.
    /// </summary>
    private void ResetLevel()
    {
        Init();
    }

    /// <summary>
    /// Resets per-level state and caches the objects the update methods depend on. It can run again
    /// through ResetLevel, and the animation controller is only created the first time.
    /// </summary>
    private void Init()
    {
		// Frame timing matters here because easing, rig turning and camera blending all step with
		// Time.deltaTime from Update.
		Application.targetFrameRate = 60;
        DistanceTravelled = 0.0f;
        LastPosition      = transform.position;
        StartPosition     = transform.position;
        RigDirectionTo    = transform.rotation;

        // Publishes this instance for I(). Anything that calls I() before the first Init gets
        // null.
        InstPlayerControl = this;

        CharacterObject.SetGrounded(true);
        ResetJumpState();

        // Relies on a scene object named LevelCamera that has a camera. Its current local pose
        // becomes the default camera target.
        CameraTransform    = GameObject.Find("LevelCamera").camera.transform;
        CurrentCameraPos   = CameraTransform.localPosition;
        CurrentCameraRotation = CameraTransform.localRotation;
        AnimLookBackLastTime = Time.time;

        AvatarAnimation = CharacterObject.A().animation;
        // Guarded so that a second Init does not add a second AnimationController to the
        // character. The clip setup below runs only with the first one.
        if (TheAnimationController == null)
        {
            TheAnimationController = CharacterObject.A().AddComponent<AnimationController>();

            if (TheAnimationController != null)
            {
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_RUN,         "run",       false, false, 0.00f, 1.0f);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_RUN_CELEBRATE,"run_celebrate",       false, false, 0.00f, 1.0f);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_RUN_STUNNED,   "run_tired",         true, false, 0.00f, 1.0f);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_RUN_SLIDE_LEFT,"slide_l",       false, false, 0.00f, 1.0f);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_RUN_SLIDE_RIGHT,"slide_r",      false, false, 0.00f, 1.0f);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_RUN_TURN_LEFT,   "run_l",        false, false, 0.00f, 1.0f);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_RUN_TURN_RIGHT,  "run_r",        false, false, 0.00f, 1.0f);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_RUN_DUCK,    "duck_02",        true,  true, 0.50f, DuckTime);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_RUN_JUMP,      "jump",        true,  true, 0.50f, 1.0f);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_RUN_SWIPE,     "swipe",        true,  true, 0.30f, 1.0f);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_RUN_SWIPE_BIG,     "swipeBig",        true,  true, 0.30f, 1.0f);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_BOOST,        "run_boost",   false, false, 0.00f, 1.0f);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_BOOST_SLIDE_LEFT,  "slide_boost_l",   false, false, 0.00f, 1.0f);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_BOOST_SLIDE_RIGHT, "slide_boost_r",   false, false, 0.00f, 1.0f);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_BOOST_TURN_LEFT,  "run_boost_l",     false, false, 0.00f, 1.0f);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_BOOST_TURN_RIGHT, "run_boost_r",     false, false, 0.00f, 1.0f);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_BOOST_DUCK,      "duck_boost", true,  true, 0.50f, DuckTime);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_BOOST_JUMP,      "jump_boost", true,  true, 0.50f, 1.0f);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_BOOST_SWIPE,     "swipe_boost", true,  true, 0.60f, 1.0f);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_COLLIDE_STUNNED, "ko_wall",     false, false, 0.00f, 1.0f);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_COLLIDE_DIE,     "ko_dead",     false, false, 0.00f, 1.0f);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_COLLIDE_DIE2,    "ko_down",     false, false, 0.00f, 1.0f);
                TheAnimationController.SetupAnimation(AnimationController.AnimationIDs.ANIM_GET_READY,       "get_ready",     false, false, 0.00f, 1.0f);
            }
        }
        // Plays the ready pose on every Init, including level restarts.
        TheAnimationController.GetReady();

        FloorSensorTransform    = FloorSensor.transform;
        ObjectShadowTransform   = ObjectShadow.transform;

        // Only the y of this position is used afterwards, as the fixed height of the shadow.
        ShadowPosition = ObjectShadowTransform.position;

        IsPreparingToCatch          = false;
        CurrentAlienInCatchmentArea = null;
        CatchPrepareTimeStamp       = 0.0f;
        CatchTimeStamp              = 0.0f;
        CurrentCatchingState        = eCatchingState.CATCH_STATE_NONE;

        CharacterTransform = CharacterObject.A().transform;

        // Forget the old floor floor so ValidatePosition does nothing until the floor sensor hits
        // a block again.
        MinYSetup = false;
        MinY = float.MaxValue;

        LockOnPreviousX = 0.0f;
        CatchUnloadTimeStamp = 0.0f;
        TabTouchTimeStamp = 0.0f;
        TabPowerActive = false;
        PowerUpManager.I().DisableAllPowerUps();
        CameraSwitchToNormalCamInTime = 0.0f;
        GodModeTimeOut = 0.0f;
        AvatarSuspended = false;
        AllowBoost(true);
        AllowPowerup(true);
        AllowSwipeLeft(true);
        AllowSwipeDown(true);
        AllowSwipeRight(true);
        AllowSwipeUp(true);
        AllowTilt(true);

        SetShadow(CharacterObject.I().transform.position, 1.0f);


        // Matches the world name case-insensitively. Any world other than forest, ice or lava
        // keeps the default scraper.
        CurrentScraper = DefaultScraper;
        switch (WorldManager.CurrentWorld.WorldName.ToLower())
        {
            case "forest":  CurrentScraper = ForestScraper; break;
            case "ice":     CurrentScraper = IceScraper;   break;
            case "lava":    CurrentScraper = LavaScraper;  break;
        }
        // Both scrapers start silent. The ground scraper only plays once ReduceCurrentSpeed turns
        // ScrapeState on.
        CurrentScraper.Stop();
        CurrentScraper.Clear();
        SetScrapeState(false);

        CornerScraper.Stop();
        CornerScraper.Clear();

        // Dresses the avatar from the saved profile: character type plus the customisable items
        // read from it.
        TheAvatarCharacter.Set(
            PlayerProfile.I().GetPlayerCharacterType(),
            PlayerProfile.I().GetCharacterCustomisable(ItemBase.eCustomisable.eC_EXTRAS),
            PlayerProfile.I().GetCharacterCustomisable(ItemBase.eCustomisable.eC_EXTRAS),
            PlayerProfile.I().GetCharacterCustomisable(ItemBase.eCustomisable.eC_JETPACK),
            PlayerProfile.I().GetCharacterCustomisable(ItemBase.eCustomisable.eC_NET)
            );
    }

    /// <summary>
    /// Play logic only runs in STATE_PLAY. The play update comes before the input update so that
    /// floor sensing and block changes from this frame are visible when input is handled.
    /// </summary>
    void Update ()
    {
        switch (TheGame.GameState)
        {
            case TheGame.eGameState.STATE_PLAY:
                // FixedUpdate_PlayLevel is called from Update despite its name, so its speed
                // easing and turning are per rendered frame.
                if (!AvatarSuspended)
                {
                    FixedUpdate_PlayLevel();
                    Update_PlayLevel();
                }
                else
                {
                    // A suspended avatar keeps sliding forward at its last speed, with no easing
                    // or floor snapping.
                    transform.position += (transform.forward * CurrentSpeed) * Time.deltaTime;
                }
                break;
        }
    }

    /// <summary>
    /// Runs in every game state. Gravity is integrated here at the fixed timestep, while the
    /// resulting velocity is applied to the position per frame in FixedUpdate_PlayLevel.
    /// </summary>
    void FixedUpdate()
    {
        ValidatePosition();

        // Gravity only acts while airborne, so JumpMoveDirection stays at whatever ResetJumpState
        // left it once grounded.
        if (!CharacterObject.IsGrounded())
        {
            JumpMoveDirection -= Vector3.up * JumpGravity * Time.fixedDeltaTime;
        }
    }
    void IgnoreFixedUpdate()
    {
        switch (TheGame.GameState)
        {
            case TheGame.eGameState.STATE_PLAY:
                break;
        }
    }
    #endregion

    /// <summary>
    /// Reads touch and controller input into gesture flags, masks them, fires power-ups, and passes
    /// swipes to the current and next blocks. It then runs catching, run-animation speed and camera
    /// easing.
    /// </summary>
    void Update_PlayLevel()
    {
        bool powerup1_touch = false;
        bool powerup2_touch = false;
        bool swipe_down_touch = false;
        bool swipe_left_touch = false;
        bool swipe_up_touch = false;
        bool swipe_right_touch = false;
        bool touch_up = false;
        float touch_time = 0.0f;
        int tap_count = 0;
        // Only single-finger touches are read. With two or more fingers down, no touch gesture is
        // detected this frame.
        if (Input.touchCount == 1)
        {
            foreach (Touch touch in Input.touches)
            {
                switch (touch.phase)
                {
                    // A new touch records its start point and start time. Later phases measure
                    // swipe length and hold time from these.
                    case TouchPhase.Began:
                        DownPos = touch.position;
                        TabTouchTimeStamp = Time.realtimeSinceStartup;
                        break;
                    case TouchPhase.Moved:
                    case TouchPhase.Ended:
                        // Swipe vector in pixels from the start point or from the last recognised
                        // swipe. touch_time is the hold time in real seconds.
                        Vector2 swipe = touch.position - DownPos;
                        touch_time = Time.realtimeSinceStartup - TabTouchTimeStamp;
                        // The length is checked before normalising, so short drags never produce a
                        // direction.
                        if (swipe.magnitude >= SWIPE_MIN_DISTANCE)
                        {
                            swipe.Normalize();

                            // Each axis is tested independently, but the 0.8 tolerance lets at
                            // most one of them match.
                            if (Vector2.Dot(swipe, -Vector2.right) >= SWIPE_DIRECTION_TOLERANCE)
                                swipe_left_touch = true;

                            if (Vector2.Dot(swipe, Vector2.right) >= SWIPE_DIRECTION_TOLERANCE)
                                swipe_right_touch = true;

                            if (Vector2.Dot(swipe, Vector2.up) >= SWIPE_DIRECTION_TOLERANCE)
                                swipe_up_touch = true;

                            if (Vector2.Dot(swipe, -Vector2.up) >= SWIPE_DIRECTION_TOLERANCE)
                                swipe_down_touch = true;
                        }
                        // On release, the tap count is kept for double-tap detection. Otherwise,
                        // after a recognised swipe, the origin and timer restart so that one
                        // continuous drag can produce several swipes.
                        if (touch.phase == TouchPhase.Ended)
                        {
                            touch_up = true;
                            tap_count = touch.tapCount;
                        }
                        else if (swipe_left_touch || swipe_right_touch || swipe_up_touch || swipe_down_touch)
                        {
                            // Resetting the timer here also stops a drag from being counted as a
                            // long press.
                            DownPos = touch.position;
                            TabTouchTimeStamp = Time.realtimeSinceStartup;
                            touch_time = 0.0f;
                        }
                        break;
                    // A cancelled touch counts as lifted, which releases the long-press latch.
                    case TouchPhase.Canceled:
                        touch_time = Time.realtimeSinceStartup - TabTouchTimeStamp;
                        touch_up = true;
                        tap_count = touch.tapCount;
                        break;
                    case TouchPhase.Stationary:
                        touch_time = Time.realtimeSinceStartup - TabTouchTimeStamp;
                        break;
                }
            }
        }
        // A long press fires power-up 1 once. TabPowerActive blocks repeats until the finger
        // lifts, and releasing in the same frame the threshold is crossed fires nothing.
        if (touch_time >= PowerUp1TouchDelay && !TabPowerActive && !touch_up)
        {
            powerup1_touch = true;
            TabPowerActive = true;
        }
        if (touch_up && TabPowerActive)
        {
            TabPowerActive = false;
        }
        // A release with tapCount 2, meaning a double tap, fires power-up 2.
        if (tap_count == 2)
        {
            powerup2_touch = true;
        }


        // Controller input is an else-if chain, so at most one action comes from it per frame. It
        // adds to any touch flags rather than replacing them.
        if (IXTADORInputControl.IsRightStickLeft() || IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_X))
        {
            swipe_left_touch = true;
        }
        else if (IXTADORInputControl.IsRightStickRight() || IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_B))
        {
            swipe_right_touch = true;
        }
        else if (IXTADORInputControl.IsRightStickVerticalDown() || IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_A))
        {
            swipe_down_touch = true;
        }
        else if (IXTADORInputControl.IsRightStickVerticalUp() || IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_Y))
        {
            swipe_up_touch = true;
        }
        else if (IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_L))
        {
            powerup1_touch = true;
        }
        else if (IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_R))
        {
            powerup2_touch = true;
        }

        // Masks are applied after both input sources are merged, so a disabled gesture is blocked
        // whether it came from touch or controller.
        powerup1_touch &= BoostMask;
        powerup2_touch &= PowerupMask;
        swipe_down_touch &= SwipeDownMask;
        swipe_left_touch &= SwipeLeftMask;
        swipe_up_touch  &= SwipeUpMask;
        swipe_right_touch &= SwipeRightMask;

        if (powerup1_touch)
        {
            PowerUpManager.I().ActivatePowerUp(1);
        }
        // Power-up 2 either marks the tutorial flag read by IsPowerUpping, or plays the fail sound
        // and shows the no-gadget message when activation fails.
        if (powerup2_touch)
        {
            if (PowerUpManager.I().ActivatePowerUp(2))
            {
                TutorialUsedPowerUp = true;
            }
            else
            {
                SFXGlobalPlayer.I().PlaySFXPowerUpFail();
                TutorialPanel.I().ShowTutorialMessage("NO GADGET EQUIPPED!\nVISIT SHOP TO EQUIP\n\n", 1.5f, true, 90.0f, false);
            }
        }
        // Ends a timed god mode from SetGodMode(bool, float). An untimed one, with timeout zero,
        // is never ended here.
        if (GodModeTimeOut != 0.0f && Time.time > GodModeTimeOut)
        {
            IsGodMode = false;
            GodModeTimeOut = 0.0f;
        }


        // Everything below except the scraper update needs a current block.
        if (BlockIdentifier.CurrentBlock)
        {
            BlockProperty TheBlock = BlockIdentifier.CurrentBlockProperty;
            TheBlock.TheControls.HandleControls(swipe_left_touch, swipe_right_touch, swipe_up_touch, swipe_down_touch);
            TheBlock.BlockInput(swipe_left_touch, swipe_right_touch, swipe_up_touch, swipe_down_touch);
            // Adds each block's length to DistanceTravelled the first time it is current.
            if (!TheBlock.BlockDistanceCounted)
            {
                DistanceTravelled += TheBlock.BlockDistance;
                TheBlock.BlockDistanceCounted = true;
            }

            // Turns are taken on the upcoming block, so the centring and turn handling below need
            // one to exist.
            BlockProperty NextBlock = BlockIdentifier.GetNextBlock();
            if (NextBlock)
            {
                // Check to see if we need to do a slide towards the middle of the current section.
                if (TheBlock.NeedsToAdjustCenter() || StateAdjustCenter)
                {
                    // Projects the player's flat offset from the block centre onto the block's
                    // right axis and subtracts it, leaving the centre line at the player's depth.
                    // With right = (1,0,0), the block at x 0 and the player at x 2, the target x
                    // is 0. The result is then eased in at 1.5 times deltaTime.
                    Collider collider = TheBlock.GetCollider();
                    Vector3 block_pos = collider.transform.position;
                    Vector3 player_pos = transform.position;
                    block_pos.y = 0.0f;
                    player_pos.y = 0.0f;
                    Vector3 block_diff = player_pos - block_pos;
                    Vector3 min_block_pos = collider.transform.right * (Vector3.Dot(collider.transform.right, block_diff));
                    Vector3 new_player_pos = transform.position;

                    new_player_pos = transform.position - min_block_pos;
                    transform.position = MathS.Vector3Lerp(transform.position, new_player_pos, 1.5f * Time.deltaTime);
                    if (transform.position.x == new_player_pos.x)
                        StateAdjustCenter = false;
                }
                // At a one-sided junction the swipe toward the missing branch is dropped. Only
                // left and right are passed on, so a jump or duck never triggers a turn.
                if (NextBlock.TheBlockType == BlockProperty.BlockType.LEFT || NextBlock.TheBlockType == BlockProperty.BlockType.RIGHT || NextBlock.TheBlockType == BlockProperty.BlockType.JUNCTION)
                {
                    if (NextBlock.JunctionLeft) swipe_right_touch = false;
                    if (NextBlock.JunctionRight) swipe_left_touch = false;

                    NextBlock.TheControls.HandleControls(swipe_left_touch, swipe_right_touch, false, false);
                    NextBlock.BlockInput(swipe_left_touch, swipe_right_touch, false, false);

                    // The corner scraper starts as soon as the next block reports a turn action.
                    // TurnLeft and TurnRight stop it again.
                    if (NextBlock.TheControls.DidTurnActionHappen && !CornerScraper.isPlaying)
                    {
                        SetTurnSlideEffect(true);
                    }
                }
            }
            // Catching pauses during a duck, a jump or a rig turn, and any catch in progress is
            // abandoned.
            if (!IsDucking() && !IsJumping() && !IsTurning)
            {
                ProcessAliens();
            }
            else
            {
                CurrentCatchingState = eCatchingState.CATCH_STATE_NONE;
            }

            // Whenever CurrentSpeed differs from last frame, every clip whose name starts with
            // "run" is set back to normal playback speed.
            if (PreviousSpeedSetting != CurrentSpeed)
            {
                AnimationState state;
                foreach (AnimationState state2 in AvatarAnimation)
                {
                    state = state2;
                    if (state.name.StartsWith("run"))
                        state.speed = 1.0f;
                }
                PreviousSpeedSetting = CurrentSpeed;
            }

            // Restores the camera target saved by SetCameraSeconds once its time is up. The ease
            // below then carries the camera back.
            if (CameraSwitchToNormalCamInTime != 0.0f && Time.time >= CameraSwitchToNormalCamInTime)
            {
                CurrentCameraPos = OriginalCameraPos;
                CurrentCameraRotation = OriginalCameraRot;
                CameraSwitchToNormalCamInTime = 0.0f;
            }
            // The camera is not snapped. Each frame it moves a CameraSpeed times deltaTime share
            // of the way toward the target pose.
            CameraTransform.localPosition = MathS.Vector3Lerp(CameraTransform.localPosition, CurrentCameraPos, Time.deltaTime * CameraSpeed);

            CameraTransform.localRotation = Quaternion.Slerp(CameraTransform.localRotation, CurrentCameraRotation, Time.deltaTime * CameraSpeed);
        }

        // Control scraper visuals.
        if (ScrapeState)
        {
            // The ground scraper follows ScrapeState even when there is no current block.
            if (!CurrentScraper.isPlaying)
            {
                CurrentScraper.Play();
            }
        }
        else if (CurrentScraper.isPlaying)
            CurrentScraper.Stop();
    }

    /// <summary>
    /// Keeps the character from sinking more than 0.25 below the lowest floor seen. With MinY 0, a
    /// y of −0.3 is snapped to 0 and the jump ends, while −0.2 is left alone.
    /// </summary>
    void ValidatePosition()
    {
        if (MinYSetup)
        {
            Vector3 char_pos = CharacterObject.I().transform.position;
            // The 0.25 margin is above FLOOR_THRESHOLD, so ordinary landings are handled by the
            // floor sensor before this applies.
            if (char_pos.y - MinY < -0.25f)
            {
                char_pos.y = MinY;
                CharacterObject.I().transform.position = char_pos;
                ResetJumpState();
                CharacterObject.SetGrounded(true);
            }
        }
    }
    /// <summary>
    /// Casts straight down from the floor sensor with FloorLayerMask and accepts only colliders
    /// tagged FloorBlock. It grounds the character within the threshold, marks it airborne
    /// otherwise, and sizes the shadow by the height above the floor.
    /// </summary>
    void Update_FloorSensor()
    {
        FloorRayHitInfo.point = Vector3.zero;
        FloorRayHitInfo.distance = 0.0f;

        bool rayhit = false;
        // The ray is unlimited in length, so any FloorBlock below the sensor is found however far
        // the character has risen.
        if (Physics.Raycast(FloorSensorTransform.position, -FloorSensorTransform.up, out FloorRayHitInfo, Mathf.Infinity, FloorLayerMask))
        {
            if (FloorRayHitInfo.collider.tag == "FloorBlock")
            {
                rayhit = true;
                // The floor top is the collider's centre y plus half its y scale. A block at y 1
                // with scale y 2 has its top at 2.
                float floor_ground_height = FloorRayHitInfo.collider.transform.position.y + FloorRayHitInfo.collider.transform.localScale.y * 0.5f;
                float height_above_ground = CharacterObject.I().transform.position.y - floor_ground_height;
                // Only the lowest floor top is kept, which makes MinY a lower bound for the whole
                // level until the next Init.
                MinY = Mathf.Min(floor_ground_height, MinY);
                MinYSetup = true;
                // Snapping also covers a character slightly below the top, because a negative
                // height passes this test. Landing resets the jump velocity.
                if (height_above_ground <= FLOOR_THRESHOLD)
                {
                    Vector3 pos = CharacterObject.I().transform.position;
                    pos.y = floor_ground_height;
                    CharacterObject.I().transform.position = pos;
                    CharacterObject.SetGrounded(true);
                    ResetJumpState();
                }
                else
                {
                    CharacterObject.SetGrounded(false);
                }

                ValidatePosition();

                // The shadow shrinks by 3 percent per unit of height. At 10 units it is 0.7, and
                // from about 33.3 units up it is 0.
                float scale = (1.0f - Mathf.Clamp01(Mathf.Abs(height_above_ground) * 0.03f));

                // POSITION
                Vector3 pos2 = CharacterObject.I().transform.position;
                // The shadow follows the character in x and z but stays at its Init height.
                pos2.y = ShadowPosition.y;
                SetShadow(pos2, scale);
            }
        }

        if (!rayhit)
        {
            ValidatePosition();
        }
    }

    /// <summary>
    /// Variant of the floor sensor that overwrites MinY with each floor hit instead of keeping the
    /// lowest, uses a literal layer mask, and draws the sensor ray for the editor.
    /// </summary>
    void Update_FloorSensor2()
    {
        FloorRayHitInfo.point = Vector3.zero;
        FloorRayHitInfo.distance = 0.0f;

        bool rayhit = false;
        Debug.DrawRay(FloorSensorTransform.position, -FloorSensorTransform.up * 50.0f, Color.blue);
        if (Physics.Raycast(FloorSensorTransform.position, -FloorSensorTransform.up, out FloorRayHitInfo, Mathf.Infinity, 11))
        {
            if (FloorRayHitInfo.collider.tag == "FloorBlock")
            {
                rayhit = true;
                float floor_ground_height = FloorRayHitInfo.collider.transform.position.y + FloorRayHitInfo.collider.transform.localScale.y * 0.5f;
                float height_above_ground = CharacterObject.I().transform.position.y - floor_ground_height;
                MinY = floor_ground_height;
                if (height_above_ground <= FLOOR_THRESHOLD)
                {
                    Vector3 pos = CharacterObject.I().transform.position;
                    pos.y = floor_ground_height;
                    CharacterObject.I().transform.position = pos;
                    CharacterObject.SetGrounded(true);
                    ResetJumpState();
                }
                else
                {
                    CharacterObject.SetGrounded(false);
                }

                ValidatePosition();

                float scale = (1.0f - Mathf.Clamp01(Mathf.Abs(height_above_ground) * 0.03f));

                // POSITION
                Vector3 pos2 = new Vector3(CharacterObject.I().transform.position.x, ShadowPosition.y, CharacterObject.I().transform.position.z);
                SetShadow(pos2, scale);
            }
        }

        if (!rayhit)
        {
            ValidatePosition();
        }
    }

    /// <summary>
    /// Tilts the shadow so that its up axis matches the normal of the last floor hit, then places
    /// and scales it. The normal comes from FloorRayHitInfo, not from a parameter.
    /// </summary>
    private void SetShadow(Vector3 pos, float scale)
    {
        ObjectShadowTransform.rotation = Quaternion.FromToRotation(ObjectShadowTransform.up, FloorRayHitInfo.normal) * ObjectShadowTransform.rotation;
        ObjectShadowTransform.position = pos;
        ObjectShadowTransform.localScale = new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// Per-frame movement: finish any rig turn, ease speed, move forward, apply jump velocity,
    /// sense the floor, then switch the current block if the floor under the player belongs to
    /// another block.
    /// </summary>
    void FixedUpdate_PlayLevel()
    {
        // Each frame the rig rotates about a tenth of deltaTime's share toward the target, roughly
        // a sixth of the remaining angle at 60 frames per second. Within 0.25 degrees it snaps and
        // ends the turn, which re-enables catching.
        if (IsTurning)
        {
            if (Quaternion.Angle(transform.rotation, RigDirectionTo) > 0.25)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, RigDirectionTo, (Time.deltaTime * GROGGINESS_SPEED));
            }
            else
            {
                transform.rotation = RigDirectionTo;
                IsTurning = false;
            }
        }

        // When a timed speed from SetSpeed expires, the target returns to cruising speed while
        // CurrentSpeed is left to the easing below.
        if (SpeedChangeTimer != 0.0f && Time.time >= SpeedChangeTimer)
        {
            SpeedChangeTimer = 0.0f;
            RequiredSpeed = DefaultSpeedOnStartup;
        }
        // Exponential easing of a fixed fraction of the gap. From 10 toward 60 at 0.05, the first
        // step gives 12.5.
        CurrentSpeed += ((RequiredSpeed - CurrentSpeed) * SpeedRateOfChange);
        // Capping at RequiredSpeed means a lower target applies at once. For example, after a 0.1
        // second SetSpeed boost of 50 expires, speed falls straight back to the default.
        CurrentSpeed = Mathf.Clamp(CurrentSpeed, 0.0f, RequiredSpeed);

        // Forward motion is along the rig's own forward axis, so a finished turn redirects the
        // run.
        transform.position += (transform.forward * CurrentSpeed) * Time.deltaTime;

        // Update Character Y position
        CharacterObject.I().transform.position += (JumpMoveDirection * Time.deltaTime);

        // The floor sensor runs after the vertical move so it can snap a landing in the same
        // frame.
        Update_FloorSensor();

        // The block is found from the hit collider's parents. Changing CurrentBlockID is what
        // makes BlockIdentifier report a new current block, and nothing changes while there is no
        // current block yet.
        if (FloorRayHitInfo.collider && FloorRayHitInfo.collider.tag == "FloorBlock")
        {
            BlockProperty next_block_property = Utils.FindComponentInParents<BlockProperty>(FloorRayHitInfo.collider.gameObject);
            if (next_block_property != null && BlockIdentifier.CurrentBlock != null && next_block_property.gameObject.GetInstanceID() != BlockIdentifier.CurrentBlock.GetInstanceID())
            {
                BlockIdentifier.CurrentBlockID = next_block_property.BlockID;
            }
        }
    }

    #region pines
    /// <summary>
    /// Commits a left turn: stops the corner effect, turns the character, resumes running unless
    /// stunned, and queues a 90 degree rig rotation that FixedUpdate_PlayLevel performs.
    /// </summary>
    public void TurnLeft()
    {
        SetTurnSlideEffect(false);

        CharacterObject.I().TurnLeft();
        if (!TheAnimationController.IsStunned())
        {
            TheAnimationController.Run();
        }
        // Angles accumulate on RigDirectionTo, so two quick left turns aim 180 degrees away even
        // if the first has not finished.
        TurnRig(new Vector3(0.0f, -90.0f, 0.0f));
        IsTurning = true;
    }

    public void TurnRight()
    {
        SetTurnSlideEffect(false);

        CharacterObject.I().TurnRight();
        if (!TheAnimationController.IsStunned())
        {
            TheAnimationController.Run();
        }
        TurnRig(new Vector3(0.0f, 90.0f, 0.0f));
        IsTurning = true;
    }

    /// <summary>
    /// Slide-in before a turn. Only the animation and the character respond, and the rig does not
    /// rotate until TurnLeft or TurnRight.
    /// </summary>
    public void PreTurnLeft()
    {
        if (!TheAnimationController.IsStunned())
        {
            TheAnimationController.Slide(AnimationController.SlideDirections.SD_LEFT);
        }
        CharacterObject.I().PreTurnLeft();
    }

    public void PreTurnRight()
    {
        if (!TheAnimationController.IsStunned())
        {
            TheAnimationController.Slide(AnimationController.SlideDirections.SD_RIGHT);
        }
        CharacterObject.I().PreTurnRight();
    }


    /// <summary>
    /// Boost and god mode move together. Ending a boost does not cancel a timed god mode (see
    /// SetGodMode(bool)).
    /// </summary>
    public void Boost(bool boost_state)
    {
        TheAnimationController.Boost(boost_state);
        SetGodMode(boost_state);
    }

    public void Die()
    {
        TheAnimationController.Die();
    }

    /// <summary>
    /// A duck starts only when grounded and the animation controller accepts an override. It also
    /// fires the duck sound and mission event and stops the corner effect.
    /// </summary>
    public void Duck()
    {
        if (CharacterObject.IsGrounded() && TheAnimationController.CanOverride())
        {
            TheAnimationController.Duck(false);
            SFXGlobalPlayer.I().PlaySFXEffort();
            SFXGlobalPlayer.I().PlaySFXDuck();
            MiniMissionManager.EventPlayerDuck();
            SetTurnSlideEffect(false);
        }
    }
    public void DuckEaseOut()
    {
    }
    public void GetReady()
    {
        TheAnimationController.GetReady();
    }
    /// <summary>
    /// A jump needs the character grounded, the duck camera off and an overridable animation. It
    /// sets an upward velocity of JumpSpeed that gravity in FixedUpdate wears down.
    /// </summary>
    public void Jump()
    {
        if (CharacterObject.IsGrounded() && (!CharacterObject.I().UseDuckCam) && TheAnimationController.CanOverride())
        {
            // The velocity is replaced rather than added, so jump height does not build up.
            JumpMoveDirection = Vector3.up * JumpSpeed;
            TheAnimationController.Jump(false);
            CharacterObject.Jump(true);
            SFXGlobalPlayer.I().PlaySFXEffort();
            MiniMissionManager.EventPlayerJump();
            SetTurnSlideEffect(false);
        }
    }

    /// <summary>
    /// Zeroes the vertical velocity and clears the character's jump flag. This runs on every floor
    /// snap and on Init.
    /// </summary>
    public void ResetJumpState()
    {
        JumpMoveDirection = Vector3.zero;
        CharacterObject.Jump(false);
    }

    public void StopJump()
    {
        ResetJumpState();
    }

    public void Run()
    {
        TheAnimationController.Run();
    }

    public void Swipe()
    {
        TheAnimationController.Swipe();
    }

    public void SwipeBig()
    {
        TheAnimationController.SwipeBig();
    }

    /// <summary>
    /// Only changes the target. The rotation itself happens over the following frames in
    /// FixedUpdate_PlayLevel while IsTurning is set.
    /// </summary>
    private void TurnRig(Vector3 angle)
    {
        RigDirectionTo.eulerAngles += angle;
    }

    /// <summary>
    /// Coroutine form of the rig turn that slerps toward the target with a factor growing from 0 to
    /// 1 over one second of frames. It changes the same RigDirectionTo as TurnRig.
    /// </summary>
    IEnumerator TurnRigFa(Vector3 angle)
    {
        RigDirectionTo.eulerAngles += angle;

        float TimeElapsed = 0.0f;
        while (TimeElapsed < 1.0f)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, RigDirectionTo, TimeElapsed);
            TimeElapsed += Time.deltaTime;
            yield return null;
        }
        TimeElapsed = 0.0f;
        
    }



    /// <summary>
    /// Duck clips play at twice DuckTime. For example, a DuckTime of 0.5 gives normal speed.
    /// </summary>
    public void SetupDuckAnimations()
    {
        TheAnimationController.SetAnimationSpeed("duck", 2.0f * DuckTime);
    }

    /// <summary>
    /// Sets speed immediately, with no easing, and holds it as the target for how_long_for seconds.
    /// After that, FixedUpdate_PlayLevel eases back toward cruising speed.
    /// </summary>
    public void SetSpeed(float new_speed, float how_long_for)
    {
        CurrentSpeed = new_speed;
        DefaultSpeedChangeTime = Time.time + how_long_for;
        RequiredSpeed = new_speed;
        SpeedChangeTimer = Time.time + how_long_for;
    }

    /// <summary>
    /// Power-up boost: 50 over cruising speed for 0.1 second. Deactivating snaps speed to cruising.
    /// </summary>
    public void SetPowerUpActive(int powerup_no, bool isActive)
    {
        if (isActive)
            SetSpeed(DefaultSpeedOnStartup + 50, 0.1f);
        else
            SetSpeed(DefaultSpeedOnStartup, 0.1f);
    }

    /// <summary>
    /// Any alien counts as a catch target unless the swipe animation is playing.
    /// </summary>
    public bool IsCatchTarget(AlienObject alien)
    {
        if (!TheAnimationController.IsSwiping())
        {
            return true;
        }
        return false;
    }

    public bool IsAlienRegisteredTarget(AlienObject alien)
    {
        if (CurrentAlienInCatchmentArea == alien)
            return true;
        return false;
    }

    /// <summary>
    /// Only one alien can hold the catch slot. A second caller gets false until the first is
    /// deregistered or cleaned up, and registering restarts the catch state machine.
    /// </summary>
    public bool RegisterAlienInTargetZone(AlienObject alien)
    {
        if (CurrentAlienInCatchmentArea == null)
        {
            CurrentAlienInCatchmentArea = alien;
            CurrentCatchingState = eCatchingState.CATCH_STATE_NONE;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only the alien that holds the slot can release it. Any other call returns false and changes
    /// nothing.
    /// </summary>
    public bool DeregisterAlienInTargetZone(AlienObject alien)
    {
        if (CurrentAlienInCatchmentArea != null && CurrentAlienInCatchmentArea == alien)
        {
            CurrentAlienInCatchmentArea = null;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Advances the catch sequence once per frame: prepare by holding steady for the alien's
    /// PreCatchDelay, then swipe and hold 0.25 seconds, then clean up and free the slot. With no
    /// alien, it stays in CATCH_STATE_NONE.
    /// </summary>
    public void ProcessAliens()
    {
        if (CurrentAlienInCatchmentArea != null)
        {
            switch(CurrentCatchingState)
            {
                // Starting preparation records the time and the accelerometer baseline. The next
                // frame begins checking them.
                case eCatchingState.CATCH_STATE_NONE:
                    IsPreparingToCatch = true;
                    CatchTimeStamp = 0.0f;
                    CatchPrepareTimeStamp = Time.time;
                    CurrentCatchingState = eCatchingState.CATCH_PREPARE_AND_CATCH;
                    LockOnPreviousX = AccelerationControl.AccelValue;
                    break;
                // Any blocking action during preparation drops back to NONE. The next frame then
                // restarts preparation with a fresh timestamp, so the delay is measured from when
                // the player became free.
                case eCatchingState.CATCH_PREPARE_AND_CATCH:
                    if (!IsDucking() && !IsJumping() && !IsStunned() && !IsTurning && TheAnimationController.CanOverride())
                    {
                        if (CurrentAlienInCatchmentArea == null)
                        {
                            CurrentCatchingState = eCatchingState.CATCH_STATE_NONE;
                        }
                        else
                        {
                            // While preparing to lock onto an alien the player moved.
                            if (Mathf.Abs(AccelerationControl.AccelValue - LockOnPreviousX) > 0.0225f)
                            {
                                CatchPrepareTimeStamp = Time.time;
                                LockOnPreviousX = AccelerationControl.AccelValue;
                                CurrentCatchingState = eCatchingState.CATCH_STATE_NONE;
                                CatchUnloadTimeStamp = Time.time;
                                Debug.Log("RESET LOCK ON!");
                            }
                            // Once the delay passes, the catch fires only if the alien allows it.
                            // Otherwise the attempt goes straight to cleanup.
                            if (Time.time - CatchPrepareTimeStamp > CurrentAlienInCatchmentArea.PreCatchDelay)
                            {
                                IsPreparingToCatch = false;
                                if (CurrentAlienInCatchmentArea != null && CurrentAlienInCatchmentArea.CanBeCaught())
                                {
                                    CurrentCatchingState = eCatchingState.CATCH_MADE;
                                    CatchPrepareTimeStamp = 0.0f;
                                    CatchTimeStamp = Time.time;
                                    Swipe();
                                }
                                else
                                {
                                    CurrentCatchingState = eCatchingState.CATCH_CLEANUP;
                                    CatchPrepareTimeStamp = 0.0f;
                                }
                            }
                        }
                    }
                    else
                    {
                        CurrentCatchingState = eCatchingState.CATCH_STATE_NONE;
                    }
                    break;
                // The catch swipe is given 0.25 seconds before cleanup.
                case eCatchingState.CATCH_MADE:
                    if (Time.time - CatchTimeStamp > 0.25f)
                    {
                        CurrentCatchingState = eCatchingState.CATCH_CLEANUP;
                        CatchTimeStamp = 0.0f;
                    }
                    break;
                // Cleanup frees the slot, so a different alien can register on the next trigger.
                case eCatchingState.CATCH_CLEANUP:
                    CurrentCatchingState = eCatchingState.CATCH_STATE_NONE;
                    CurrentAlienInCatchmentArea = null;
                    break;
                case eCatchingState.CATCH_UNLOAD:
                    if (Time.time - CatchUnloadTimeStamp > DEFAULT_SPEED_RATE_OF_CHANGE)
                    {
                        CurrentCatchingState = eCatchingState.CATCH_STATE_NONE;
                    }
                    break;
            }
        }
        else
        {
            CurrentCatchingState = eCatchingState.CATCH_STATE_NONE;
        }
    }

    /// <summary>
    /// Collects the registered alien and plays its caught animation, unless the player is jumping
    /// or ducking. The slot itself is only freed by the state machine or by deregistration.
    /// </summary>
    public bool CatchCurrentTargetAlien()
    {
        if (CurrentAlienInCatchmentArea != null && !IsJumping() && !IsDucking())
        {
            CurrentAlienInCatchmentArea.GetCollectedNow();
            CurrentAlienInCatchmentArea.PlayCaughtAnimation();
            return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Switches the camera target to source_obj's local pose for camera_secs seconds. The saved
    /// pose is restored by Update_PlayLevel, and the move both ways goes through the per-frame
    /// camera ease.
    /// </summary>
    public void SetCameraSeconds(GameObject source_obj, float camera_secs)
    {
        OriginalCameraPos = I().CurrentCameraPos;
        OriginalCameraRot = I().CurrentCameraRotation;
        CameraSwitchToNormalCamInTime = Time.time + camera_secs;
        I().CurrentCameraPos = source_obj.transform.localPosition;
        I().CurrentCameraRotation = source_obj.transform.localRotation;
    }

    /// <summary>
    /// Switches the camera target to source_obj's local pose until called again. A null source
    /// restores the pose saved by the last switch, and speed_time becomes the new CameraSpeed for
    /// all later easing.
    /// </summary>
    public void SetCamera(GameObject source_obj, float speed_time)
    {
        if (source_obj != null)
        {
            OriginalCameraPos = I().CurrentCameraPos;
            OriginalCameraRot = I().CurrentCameraRotation;
            I().CurrentCameraPos = source_obj.transform.localPosition;
            I().CurrentCameraRotation = source_obj.transform.localRotation;
        }
        else
        {
            I().CurrentCameraPos = OriginalCameraPos;
            I().CurrentCameraRotation = OriginalCameraRot;
        }
        I().CameraSpeed = speed_time;
    }

    private Transform cachedTransform;

    /// <summary>
    /// Hides Component.transform with a lookup cached on first use. Every transform access in this
    /// class goes through it.
    /// </summary>
    public new Transform transform
    {
        get
        {
            if (cachedTransform == null)
            {
                cachedTransform = base.GetComponent<Transform>();
            }
            return cachedTransform;
        }
    }

    /// <summary>
    /// Timed god mode. Update_PlayLevel clears it after god_mode_seconds, and SetGodMode(false)
    /// cannot end it early.
    /// </summary>
    public void SetGodMode(bool is_active, float god_mode_seconds)
    {
        IsGodMode = is_active;
        GodModeTimeOut = Time.time + god_mode_seconds;
    }

    /// <summary>
    /// Untimed god mode. Turning it on clears any timeout, and turning it off is ignored while a
    /// timed god mode is still pending.
    /// </summary>
    public void SetGodMode(bool is_active)
    {
        if (!is_active)
        {
            if (GodModeTimeOut > 0)
            {
                return;
            }
        }
        IsGodMode = is_active;
        GodModeTimeOut = 0;
    }
    /// <summary>
    /// Same centre-line projection as the centring in Update_PlayLevel, for any block. It returns
    /// the point on the block's centre line at the player's depth, keeping the player's y.
    /// </summary>
    public Vector3 GetBlockMiddle(BlockProperty the_block)
    {
        Collider collider = the_block.GetCollider();
        Vector3 player_pos = transform.position;
        player_pos.y = 0.0f;
        Vector3 block_pos = collider.transform.position;
        block_pos.y = 0.0f;
        Vector3 block_diff = player_pos - block_pos;
        Vector3 min_block_pos = collider.transform.right * (Vector3.Dot(collider.transform.right, block_diff));
        Vector3 new_player_pos = transform.position - min_block_pos;
        return new_player_pos;
    }

    /// <summary>
    /// Walks forward from the current block, past the LEFT and RIGHT turn blocks, to the first
    /// other block. It places the player at that block's start_node, under Mesh's first child,
    /// keeping the player's height.
    /// </summary>
    public void SetPlayerToNextSafeBlock()
    {
        BlockProperty NextBlock = BlockIdentifier.CurrentBlockProperty.GetNextBlock();
        while (NextBlock != null)
        {
            // The search stops at the first non-turn block whether or not a start node is found
            // there.
            if (NextBlock.TheBlockType != BlockProperty.BlockType.LEFT
                && NextBlock.TheBlockType != BlockProperty.BlockType.RIGHT)
            {
                Transform another_transform = NextBlock.transform.Find("Mesh");
                if (another_transform != null)
                {
                    Transform child = another_transform.GetChild(0);
                    if (child != null)
                    {
                        Transform start_node = child.Find("start_node");
                        if (start_node != null)
                        {
                            transform.position = new Vector3(start_node.position.x, transform.position.y, start_node.position.z);
                            transform.rotation = start_node.rotation;
                        }
                    }
                }
                NextBlock = null;
            }
            else
            {
                NextBlock = NextBlock.GetNextBlock();
            }
        }
    }

    /// <summary>
    /// Standalone touch reader that returns gestures through out parameters and also accepts the
    /// arrow keys. Unlike Update_PlayLevel, it measures with Time.time and detects swipes only
    /// while moving.
    /// </summary>
    public void GetTouch(out bool down, out bool up, out bool left, out bool right, out int tap_count, out float touch_time)
    {
        left = up = down = right = false;
        tap_count = 0;
        touch_time = 0.0f;
        bool touch_up = false;
        if (Input.touchCount == 1)
        {
            foreach (Touch touch in Input.touches)
            {
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        DownPos = touch.position;
                        TabTouchTimeStamp = Time.time;
                        break;
                    case TouchPhase.Moved:
                        // Shares DownPos and TabTouchTimeStamp with Update_PlayLevel, so each
                        // reader's swipe origin resets affect the other.
                        Vector2 swipe = touch.position - DownPos;
                        touch_time = Time.time - TabTouchTimeStamp;
                        if (swipe.magnitude >= SWIPE_MIN_DISTANCE)
                        {
                            swipe.Normalize();

                            if (Vector2.Dot(swipe, -Vector2.right) >= SWIPE_DIRECTION_TOLERANCE)
                            {
                                left = true;
                                DownPos = touch.position;
                            }

                            if (Vector2.Dot(swipe, Vector2.right) >= SWIPE_DIRECTION_TOLERANCE)
                            {
                                right = true;
                                DownPos = touch.position;
                            }

                            if (Vector2.Dot(swipe, Vector2.up) >= SWIPE_DIRECTION_TOLERANCE)
                            {
                                up = true;
                                DownPos = touch.position;
                            }

                            if (Vector2.Dot(swipe, -Vector2.up) >= SWIPE_DIRECTION_TOLERANCE)
                            {
                                down = true;
                                DownPos = touch.position;
                            }
                        }
                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        touch_time = Time.time - TabTouchTimeStamp;
                        touch_up = true;
                        tap_count = touch.tapCount;
                        break;
                    case TouchPhase.Stationary:
                        touch_time = Time.time - TabTouchTimeStamp;
                        break;
                }
            }
        }
        // Arrow keys are held-state reads with GetKey, so they report true on every frame the key
        // is down, not just on the first.
        if (Input.GetKey("left"))
        {
            left = true;
        }
        if (Input.GetKey("right"))
        {
            right = true;
        }
        if (Input.GetKey("up"))
        {
            up = true;
        }
        if (Input.GetKey("down"))
        {
            down = true;
        }
    }

    /// <summary>
    /// A wall hit drops the player to the crawl speed for 2 seconds at the default easing rate.
    /// From 10 toward a cruising speed of 80, the first step after recovery adds 3.5.
    /// </summary>
    public void HitWall()
    {
        SetSpeed(GROGGINESS_SPEED, 2.0f);
        SpeedRateOfChange = DEFAULT_SPEED_RATE_OF_CHANGE;

        SFXGlobalPlayer.I().PlaySFXHitWall();

        TheAnimationController.Stunned();
    }

    public void BlendTurn(float turn_amt, float max_amt)
    {
        TheAnimationController.Turn(turn_amt, max_amt);
    }

    public void Celebrate()
    {
        TheAnimationController.Celebrate();
    }

    /// <summary>
    /// Returns AT_NONE when no AvatarCharacter child was found in Awake.
    /// </summary>
    public AvatarCharacter.AvatarTypes GetCurrentCharacterType()
    {
        AvatarCharacter.AvatarTypes ret_type = AvatarCharacter.AvatarTypes.AT_NONE;
        if (TheAvatarCharacter != null)
        {
            ret_type = TheAvatarCharacter.GetCurrentAvatarType();
        }
        return ret_type;
    }

    public void AllowBoost(bool m)
    {
        BoostMask = m;
    }
    public void AllowPowerup(bool m)
    {
        PowerupMask = m;
    }
    public void AllowSwipeDown(bool m)
    {
        SwipeDownMask = m;
    }
    public void AllowSwipeLeft(bool m)
    {
        SwipeLeftMask = m;
    }
    public void AllowSwipeRight(bool m)
    {
        SwipeRightMask = m;
    }
    public void AllowSwipeUp(bool m)
    {
        SwipeUpMask = m;
    }
    public void AllowTilt(bool m)
    {
        TiltMask = m;
    }
    public bool IsTiltActive()
    {
        return TiltMask;
    }
    public bool IsBoosting()
    {
        return TheAnimationController.IsBoosting();
    }
    public bool IsDucking()
    {
        return TheAnimationController.IsDucking();
    }
    public bool IsJumping()
    {
        return TheAnimationController.IsJumping();
    }
    /// <summary>
    /// One-shot check: it reports a successful gadget activation once, then clears the flag.
    /// </summary>
    public bool IsPowerUpping()
    {
        if (TutorialUsedPowerUp)
        {
            TutorialUsedPowerUp = false;
            return true;
        }
        return false;
    }

    public bool IsStunned()
    {
        return TheAnimationController.IsStunned();
    }

    public bool IsSwiping()
    {
        return TheAnimationController.IsSwiping();
    }

    #region modifiers
    public string GetAnimationState()
    {
        return TheAnimationController.GetStateString();
    }

    public void SetScrapeState(bool s)
    {
        ScrapeState = s;
    }

    public float GetCurrentSpeed()
    {
        return CurrentSpeed;
    }

    public void SetCurrentSpeed(float s)
    {
        CurrentSpeed = s;
    }

    /// <summary>
    /// Returns the target to cruising speed and stops the ground scraper. Because speed is capped
    /// at the target, a speed above cruising drops at once.
    /// </summary>
    public void SetDefaultSpeed()
    {
        RequiredSpeed = DefaultSpeedOnStartup;
        SetScrapeState(false);

    }

    /// <summary>
    /// Slows the player by s, but not below min. For example, 60 reduced by 15 with min 50 gives
    /// 50. It also turns the ground scraper on until SetDefaultSpeed.
    /// </summary>
    public void ReduceCurrentSpeed(float s, float min)
    {
        CurrentSpeed -= s;
        if (CurrentSpeed < min)
        {
            CurrentSpeed = min;
        }
        SetScrapeState(true);
    }
    #endregion
}
