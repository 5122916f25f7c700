/*
 * Holds the state of one runner track block and turns its physics contacts into game actions.
 * Start attaches collider helper components and picks a CharacterControls implementation from
 * TheBlockType. HandleCollisionAndTriggers and HandleCollisionAndTriggersExit receive each
 * contact's collider and decide on deaths, crashes, forced turns, tutorial steps, and whether an
 * extra generated path is kept or removed. Blocks are chained through NextBlock, which PeekBlock
 * walks. ObjectReset returns a reused block to its starting state, and OnDisable removes an extra
 * path that was never chosen.
 */
using UnityEngine;
using Prime31;
using static Utils;

public class BlockProperty : MonoBehaviour
{
    // basically controller tells the block its time to die
    public GameObject FillerObjectL;
    public GameObject FillerObjectR;
    public bool CanDie;
    public bool CanFallOff;
    /// <summary>
    /// Both this flag and CanJump are handed to StraightBlock in Start for the straight and
    /// transition block types.
    /// </summary>
    public bool CanDuck = true;
    public bool CanJump = true;
    /// <summary>
    /// Selects the controls built in Start and the branch each contact handler takes.
    /// </summary>
    public BlockType TheBlockType;
    /// <summary>
    /// Start replaces this for every type except NONE and SPECIAL, which keep whatever the
    /// inspector assigned.
    /// </summary>
    public CharacterControls TheControls;
    [HideInInspector]
    public string BlockName;
    /// <summary>
    /// These are physics layer indices compared with gameObject.layer, so they have to match the
    /// project's layer numbering.
    /// </summary>
    public const int LAYER_AVATAR = 8;
    public const int LAYER_UI = 10;
    public const int LAYER_TURN_COLLIDER = 11;
    public const int LAYER_PICKUPS = 13;
    public const int LAYER_DEATH_FALL = 15;
    public const int LAYER_DEATH = 16;
    public const int LAYER_MONSTER_JUMP = 17;
    public const int LAYER_MONSTER_DUCK = 18;
    public const int LAYER_MONSTER_TAKER = 19;
    public const int LAYER_MONSTER = 20;
    public const int LAYER_BLOCK_ACTION = 22;
    public const int LAYER_CAM_NORMAL = 24;
    /// <summary>
    /// Leaving this empty turns off the hit sound in PlayHitSoundEvent.
    /// </summary>
    public string HitSoundEventName = string.Empty;

    [HideInInspector]
    public long BlockID = -1;
    [HideInInspector]
    public PathBlockGenerator AdditionalPath;
    [HideInInspector]
    public bool PathPicked;
    [HideInInspector]
    public bool BlockDone;
    [HideInInspector]
    public float BlockDistance;
    [HideInInspector]
    public bool BlockDistanceCounted;
    [HideInInspector]
    public BoxCollider FloorCollider;

    public Vector3 MovementSpeed;
    public float camera_distance;
    public BlockData.eBlockSetting BlockSetting;
    public float LimitLeft;
    public float LimitRight;

    /// <summary>
    /// This timer is static and shared by every block, so the 1.5 second cooldown limits hit sounds
    /// across all blocks, not per block.
    /// </summary>
    private static DelayTimer HitAudioTimer = new DelayTimer();
    private ItemSpawnPoint[] _GeneratedItemSpawnPoints;
    private BlockProperty NextBlock;
    private bool BlockInputDone;
    private Object[] ObjectRenderers;
    private bool IsFadingIn;
    private float FadeStartTime;

    public bool JunctionLeft;
    public bool JunctionRight;
    public bool JunctionTea;

    public enum BlockType
    {
        NONE,
        LEFT,
        RIGHT,
        JUNCTION,
        STRAIGHT,
        STRAIGHT_OBSTACLE,
        STRAIGHT_TRANSITION_IN,
        STRAIGHT_TRANSITION_OUT,
        SPECIAL
    }

    private enum ExitDirections
    {
        ED_LEFT,
        ED_RIGHT
    };

    /// <summary>
    /// The spawn points are built on the first call and cached. If the block has no ItemSpawnPoints
    /// child, this returns null and searches again on each call.
    /// </summary>
    public ItemSpawnPoint[] GetItemSpawnPoints()
    {
        if (_GeneratedItemSpawnPoints == null)
            CalcItemSpawnPoints();

        return _GeneratedItemSpawnPoints;
    }

    protected void CalcItemSpawnPoints()
    {
        Transform spawnRoot = transform.Find("ItemSpawnPoints");
        if (spawnRoot != null)
        {
            _GeneratedItemSpawnPoints = new ItemSpawnPoint[spawnRoot.childCount];
            int index = 0;
            // Iterating a Transform visits its direct children only, in hierarchy order.
            foreach (Transform child in spawnRoot)
            {
                ItemSpawnPoint itemSpawnPoint = new ItemSpawnPoint();
                itemSpawnPoint.SpawnGroup = -1;
                // Each child's name has to be an integer. For example, a child named 3 gets
                // SpawnID 3. Convert.ToInt32 throws FormatException for names that are not
                // numbers.
                itemSpawnPoint.SpawnID = System.Convert.ToInt32(child.gameObject.name);
                itemSpawnPoint.SpawnPoint = child.gameObject;

                _GeneratedItemSpawnPoints[index] = itemSpawnPoint;

                ++index;
            }
        }
    }

    public void SetNextBlock(BlockProperty block)
    {
        NextBlock = block;
    }

    public BlockProperty GetNextBlock()
    {
        return NextBlock;
    }

    /// <summary>
    /// Passes a point at the collider's own local x offset through the collider's transform into
    /// world space. Returns Vector3.zero until a FloorBlock collider has been found.
    /// </summary>
    public Vector3 GetBlockCenterX()
    {
        if (FloorCollider != null)
            return FloorCollider.transform.TransformPoint(FloorCollider.transform.localPosition.x, 0, 0);
        else
            return Vector3.zero;
    }

    public BoxCollider GetCollider()
    {
        return FloorCollider;
    }

    /// <summary>
    /// Only STRAIGHT and STRAIGHT_OBSTACLE return true; the transition types do not.
    /// </summary>
    public bool NeedsToAdjustCenter()
    {
        if (TheBlockType == BlockType.STRAIGHT || TheBlockType == BlockType.STRAIGHT_OBSTACLE)
            return true;
        else
            return false;
    }

    // helper functions
    public void SetupColliders()
    {
        // Attaches a BlockColliderProperty, pointing back at this block, to every active collider,
        // including ones on this object. Each further call adds another such component per
        // collider.
        Object[] colliders = gameObject.transform.GetComponentsInChildren<Collider>();
        foreach (Collider col in colliders)
        {
            BlockColliderProperty trigger = col.gameObject.AddComponent<BlockColliderProperty>();
            trigger.SetBlockProperty(this);

            if (col.tag == "FloorBlock")
                FloorCollider = (BoxCollider)col;
        }
    }

    /// <summary>
    /// Performs the same floor search without adding components. If several colliders carry the
    /// FloorBlock tag, the last one found wins.
    /// </summary>
    public void SetupFloorCollider()
    {
        Object[] colliders = gameObject.transform.GetComponentsInChildren<Collider>();
        foreach (Collider col in colliders)
        {
            if (col.tag == "FloorBlock")
                FloorCollider = (BoxCollider)col;
        }
    }

    /// <summary>
    /// Restores a block for reuse. TheControls is reset rather than rebuilt because Unity runs
    /// Start only once per component.
    /// </summary>
    public void ObjectReset()
    {
        BlockDone = false;
        BlockID = -1;
        NextBlock = null;
        BlockDistance = 0.0f;
        BlockDistanceCounted = false;
        BlockInputDone = false;
        AdditionalPath = null;
        IsFadingIn = false;
        PathPicked = false;

        // Turn detectors must forget earlier triggers, or a reused block would act as if its turn
        // had already been seen.
        BlockTurnDetection[] triggers = GetComponentsInChildren<BlockTurnDetection>();
        foreach (BlockTurnDetection detector in triggers)
            detector.Triggered = false;

        if (TheControls != null)
            TheControls.ObjectReset();

        // Reset GameObject renderers
        if (TheBlockType == BlockType.STRAIGHT_OBSTACLE)
        {
            // Every renderer of an obstacle block is switched back on so a reused block shows all
            // its pieces.
            Renderer[] rens = gameObject.GetComponentsInChildren<Renderer>();
            foreach (Renderer ren in rens)
                ren.enabled = true;
        }
    }

    // Use this for initialization
    private void Start()
    {
        // Colliders are wired before the controls are chosen.
        SetupColliders();
        BlockDone = false;

        switch (TheBlockType)
        {
            case BlockType.STRAIGHT:
            case BlockType.STRAIGHT_OBSTACLE:
            case BlockType.STRAIGHT_TRANSITION_IN:
            case BlockType.STRAIGHT_TRANSITION_OUT:
                {
                    TheControls = new StraightBlock(CanJump, CanDuck);
                }
                break;

            case BlockType.LEFT:
                {
                    TheControls = new LeftBlock();
                }
                break;

            case BlockType.RIGHT:
                {
                    TheControls = new RightBlock();
                }
                break;

            case BlockType.JUNCTION:
                {
                    TheControls = new JunctionBlock();
                }
                break;
        }
    }

    public void PlayHitSoundEvent()
    {
        // Sound plays only when a name is set and the shared cooldown has run out. Restarting it
        // for 1.5 seconds silences hit sounds from every block until then.
        if (HitSoundEventName != string.Empty && HitAudioTimer.IsItTime() == true)
        {
            HitAudioTimer.Start(1.5f);
            AudioManager.I().PlayGeneralSoundEventOneShot(HitSoundEventName);
        }
    }

    /// <summary>
    /// JustEntered marks the first report of a contact, and several actions run only then. Returns
    /// true when this block consumed the contact: a turn in progress on a turn block, tutorial
    /// mode, or a death or obstacle hit on obstacle and transition blocks. Anything else returns
    /// false.
    /// </summary>
    public bool HandleCollisionAndTriggers(Collider ColliderObject, Collision CollisionObject, bool JustEntered)
    {
        if (ColliderObject != null && ColliderObject.tag == "FadeRoof" && JustEntered == true)
        {
            // BroadcastMessage calls FadeObject on every component of this object and its children
            // that has the method, such as BlockFadeMesh.
            BroadcastMessage("FadeObject", SendMessageOptions.DontRequireReceiver);
        }

        // Only a LAYER_BLOCK_ACTION collider tagged TutorialBlock runs the controls' tutorial
        // step, and only on entry.
        if (JustEntered == true
        && ColliderObject.gameObject.layer == LAYER_BLOCK_ACTION
        && ColliderObject.gameObject.CompareTag("TutorialBlock"))
        {
            TheControls.DoTutorialAction(this);
        }

        // Plain STRAIGHT, NONE and SPECIAL blocks have no case here and fall through to false.
        switch (TheBlockType)
        {
            case BlockType.LEFT:
            case BlockType.RIGHT:
            case BlockType.JUNCTION:
                {
                    // Currently using the ColliderObject because we are getting true always
                    // Eventhough its every first loop
                    // Lets hope PathPicked is not a requirement at all
                    if (JustEntered == true && ColliderObject != null)
                    {
                        // KeepAddPath makes the extra path the level's default, and ClearAddPath
                        // removes it. Either one sets PathPicked so OnDisable leaves the path
                        // alone.
                        if (ColliderObject.tag == "KeepAddPath")
                        {
                            KeepAdditionalPath();
                            PathPicked = true;
                        }
                        else
                            if (ColliderObject.tag == "ClearAddPath")
                            {
                                DestroyAdditionalPath();
                                PathPicked = true;
                            }

                        // NoTurnAction marks the turn as already done and cancels a deferred turn.
                        // The exit handler then reports later turn colliders as passed instead of
                        // forcing a turn.
                        if (ColliderObject.tag == "NoTurnAction")
                        {
                            TheControls.DidTurnActionHappen = true;
                            TheControls.DeferredTurn = false;
                        }
                    }

                    // While the player is turning, turn blocks report every contact as handled.
                    if (PlayerControl.I() != null && PlayerControl.I().IsTurning)
                        return true;
                }
                break;

            case BlockType.STRAIGHT_OBSTACLE:
            case BlockType.STRAIGHT_TRANSITION_IN:
            case BlockType.STRAIGHT_TRANSITION_OUT:
                {
                    // In tutorial mode, obstacle and transition blocks handle every contact
                    // without any death or crash.
                    if (CharacterControls.IsTutorialMode() == true)
                        return true;

                    // Falling deaths count only while the character is grounded, and they do not
                    // require JustEntered.
                    if (CharacterObject.IsGrounded() == true)
                    {
                        // A collider named FloorDeath, or any collider on LAYER_DEATH_FALL, kills
                        // with DeathByFalling set.
                        if (ColliderObject.name == "FloorDeath"
                        || ColliderObject.gameObject.layer == LAYER_DEATH_FALL)
                        {
                            PlayHitSoundEvent();
                            CharacterObject.I().DeathByFalling = true;
                            CharacterObject.I().CharacterNeedsToDie();
                            return true;
                        }
                    }

                    // DuckDeath kills on entry unless the player is ducking. Later reports of the
                    // same contact still return true.
                    if (ColliderObject.name == "DuckDeath")
                    {
                        if (PlayerControl.I().IsDucking() == false && JustEntered == true)
                        {
                            PlayHitSoundEvent();
                            CharacterObject.I().CharacterNeedsToDie();
                        }
                        return true;
                    }
                    else if (ColliderObject.name == "RockCollider")
                    {
                        // RockCollider crashes the player without killing, and only on entry.
                        if (JustEntered == true)
                        {
                            PlayHitSoundEvent();
                            CrashIntoNonTerminalObstacle();
                        }
                        return true;
                    }
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Returns true when a turn collider is left after the turn has already happened. Leaving one
    /// before the turn either calls DontTurn on a side flagged as a junction opening, or crashes
    /// the player and forces the turn.
    /// </summary>
    public bool HandleCollisionAndTriggersExit(Collider ColliderObject, Collision CollisionObject)
    {
        bool DeCollision = false;

        switch (TheBlockType)
        {
            case BlockType.LEFT:
            case BlockType.RIGHT:
            case BlockType.JUNCTION:
                {
                    if (ColliderObject != null)
                    {
                        if (ColliderObject.tag == "TurnLeft")
                        {
                            if (!TheControls.DidTurnActionHappen)
                            {
                                // If JunctionLeft is set, a missed left turn calls DontTurn.
                                // Otherwise the player crashes and is forced left.
                                if (JunctionLeft == true)
                                    TheControls.DontTurn();
                                else
                                    ExitCollider(ExitDirections.ED_LEFT);
                            }
                            else
                                DeCollision = true;
                        }
                        else
                            if (ColliderObject.tag == "TurnRight")
                            {
                                if (!TheControls.DidTurnActionHappen)
                                {
                                    if (JunctionRight == true)
                                        TheControls.DontTurn();
                                    else
                                        ExitCollider(ExitDirections.ED_RIGHT);
                                }
                                else
                                    DeCollision = true;
                            }
                            else
                                if (ColliderObject.tag == "TurnEither")
                                {
                                    if (!TheControls.DidTurnActionHappen)
                                    {
                                        // Random.Range with int arguments excludes the maximum.
                                        // Values 0 to 49 out of 100 pick left, giving a 50/50
                                        // choice.
                                        ExitDirections dir = Random.Range(0, 100) < 50 ?
                                            ExitDirections.ED_LEFT :
                                            ExitDirections.ED_RIGHT;

                                        ExitCollider(dir);
                                    }
                                    else
                                        DeCollision = true;
                                }
                    }
                }
                break;
        }

        // Leaving either side collider of a junction marks the turn as done. A later exit from the
        // other side therefore returns true. This runs after the switch, so the current exit's
        // result uses the earlier state.
        if (TheBlockType == BlockType.JUNCTION)
        {
            if (ColliderObject.tag == "TurnLeft"
            || ColliderObject.tag == "TurnRight")
                TheControls.DidTurnActionHappen = true;
        }

        // Raise bunny tutorial animation notification
        if (ColliderObject.gameObject.layer == LAYER_BLOCK_ACTION
        && ColliderObject.gameObject.CompareTag("TutorialCounter"))
        {
            // SendMessage calls Count on the collider object's components, and a missing receiver
            // is not an error.
            ColliderObject.SendMessage("Count", SendMessageOptions.DontRequireReceiver);
        }

        return DeCollision;
    }

    /// <summary>
    /// Crash effects run first, then the controls force the turn. Exactly one of the two direction
    /// flags is true.
    /// </summary>
    private void ExitCollider(ExitDirections dir)
    {
        CrashIntoNonTerminalObstacle();
        TheControls.ForceControls(dir == ExitDirections.ED_LEFT, dir == ExitDirections.ED_RIGHT);
    }

    /// <summary>
    /// A non-terminal crash disables all power-ups, resets the multiplier and reports a wall hit,
    /// but the player does not die.
    /// </summary>
    private void CrashIntoNonTerminalObstacle()
    {
        PowerUpManager.I().DisableAllPowerUps();
        TheGameBehaviour.I().ResetMultiplier();
        PlayerControl.I().HitWall();
    }

    public void KeepAdditionalPath()
    {
        LevelGenerator.LevelGeneratorInstance.MakeDefaultPath(AdditionalPath);
    }

    public void DestroyAdditionalPath()
    {
        if (AdditionalPath != null)
        {
            LevelGenerator.LevelGeneratorInstance.RemovePath(AdditionalPath);
        }
    }

    public void BlockInput(bool left, bool right, bool up, bool down)
    {
    }

    public void BlockInput_old(bool left, bool right, bool up, bool down)
    {
        // On a junction, the first input settles the extra path once. Right keeps it if the block
        // has a right or T opening, left keeps it for a left opening, and anything else removes
        // it.
        if (TheBlockType == BlockType.JUNCTION
        && BlockInputDone != true)
        {
            if (right == true && (JunctionRight == true || JunctionTea == true))
            {
                KeepAdditionalPath();
                BlockInputDone = true;
            }
            else
                if (left == true && JunctionLeft == true)
                {
                    KeepAdditionalPath();
                    BlockInputDone = true;
                }
                else
                {
                    DestroyAdditionalPath();
                    BlockInputDone = true;
                }
        }
    }

    /// <summary>
    /// Follows NextBlock a number of times equal to no. PeekBlock(0) returns this block, and the
    /// result is null once the chain runs out. For example, with A linked to B and nothing after B,
    /// A.PeekBlock(1) is B and A.PeekBlock(3) is null.
    /// </summary>
    public BlockProperty PeekBlock(int no)
    {
        int count = 0;
        BlockProperty CheckBlock = this;
        for (count = 0; count < no; ++count)
        {
            if (CheckBlock != null)
                CheckBlock = CheckBlock.GetNextBlock();
        }

        return CheckBlock;
    }

    // Use this for initialization
    private void Awake()
    {
        // Turning off useGUILayout skips the OnGUI layout pass for this component.
        useGUILayout = false;
    }

    /// <summary>
    /// Records the camera distance. While IsFadingIn is set and the camera is within 320 units, it
    /// raises the alpha of TransparentSorted materials and swaps them to the Tint shader once they
    /// reach full alpha.
    /// </summary>
    private void UpdateBAH()
    {
        camera_distance = Vector3.Distance(Camera.main.transform.position, transform.position);

        if (IsFadingIn == true && Vector3.Distance(Camera.main.transform.position, transform.position) < 320.0f)
        {
            bool FadingIn = true;

            for (int count = 0; count < ObjectRenderers.Length; ++count)
            {
                // The cast assumes every entry of ObjectRenderers is a Renderer.
                Renderer rend = (Renderer)ObjectRenderers[count];

                if (rend.material.shader.name == "Mobile/Unlit/TransparentSorted"
                && rend.material.color.a >= 1.0f)
                {
                    rend.material.shader = Shader.Find("Mobile/Unlit/Tint");
                    // One renderer reaching full alpha ends the fade for all of them, because
                    // FadingIn is shared by the loop. The step grows with total play time: at
                    // Time.time 100, each call adds 0.08 alpha.
                    FadingIn = false;
                }
                else
                    if (rend.material.shader.name == "Mobile/Unlit/TransparentSorted")
                        rend.material.color = new Color(1,
                        1,
                        1,
                        rend.material.color.a + (0.0008f * Time.time));
            }

            if (FadingIn == false)
                IsFadingIn = false;
        }
    }

    /// <summary>
    /// A block disabled before its extra path was chosen removes that path here.
    /// </summary>
    public void OnDisable()
    {
        if (PathPicked == false)
            DestroyAdditionalPath();
    }

    public void StartObjectFadeIn()
    {
    }
}
