/*
 * Runs scripted Forest tutorials for levels 1 to 3 as coroutines. Each one locks player input,
 * hides the HUD, pauses spawning, then unlocks abilities stage by stage as the player uses them.
 * StartTutorial picks the coroutine from the current world and level. The coroutines wait on
 * IntroCameraDone, set by SetIntroCameraDone, and on DuckCount, JumpCount and TurnCount, which
 * other components raise through the Tutorial...Complete methods. Stages queue named blocks in the
 * LevelGenerator default queue so the needed obstacles appear ahead. StopTutorials halts the
 * scripts and, when a gadget was lent, restores power-up slot 2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    private const float INTRO_DELAY = 3f;
    private const float PRE_MESSAGE_DELAY = 1f;
    /// <summary>
    /// Display time passed to the tutorial panel for stage prompts and "Well done!" messages.
    /// </summary>
    private const float STAGE_DELAY = 2f;
    private const float SUCCESS_DELAY = 2f;
    private const float TILT_DELAY = 6f;
    private const float POWERUP_DELAY = 4f;
    private const int MAX_TURNS = 3;
    private const int MAX_DUCKS = 2;
    private const int MAX_JUMPS = 2;
    /// <summary>
    /// These are raised one at a time by the Tutorial...Complete methods. DuckCount and JumpCount
    /// are zeroed when the second tutorial starts, TurnCount when the third starts.
    /// </summary>
    private int DuckCount;
    private int JumpCount;
    private int TurnCount;
    /// <summary>
    /// Each stage sets one of these as the LevelGenerator default path before queuing its named
    /// blocks.
    /// </summary>
    public BlockDataHolder JumpObstacle;
    public BlockDataHolder SlideObstacle;
    public BlockDataHolder StraightObstacle;
    public BlockDataHolder SwipeObstacle;
    public BlockDataHolder TiltObstacle;
    public BlockDataHolder TurnObstacle;
    private bool HasWarnedAboutIndiginousCreatures;
    /// <summary>
    /// StartTutorial clears this, and SetIntroCameraDone sets it. Every coroutine waits for it
    /// before showing its first message.
    /// </summary>
    private bool IntroCameraDone;
    public bool SwipeTutorialTurnDone;
    public bool SwipeTutorialUpDone;
    public bool SwipeTutorialDownDone;
    /// <summary>
    /// True while a script controls play. Each coroutine sets it false once free play resumes.
    /// </summary>
    public bool TutorialMode = true;
    /// <summary>
    /// False during a script, and set true when that script's "Finish the mission" step ends.
    /// </summary>
    public bool PlayerFinishLevelMode;
    /// <summary>
    /// Holds the slot 2 power-up read before the tutorial gadget overwrites that slot.
    /// StopTutorials puts its ItemData back.
    /// </summary>
    public PowerUp CurrentPlayerPowerUp;
    /// <summary>
    /// Each of these becomes the default path after the matching tutorial's scripted part, for the
    /// rest of the level.
    /// </summary>
    public BlockDataHolder TutorialLevel1;
    public BlockDataHolder TutorialLevel2;
    public BlockDataHolder TutorialLevel3;
    public ParticleSystem TextParticle;
    public static TutorialManager Instance;
    /// <summary>
    /// Keys are clip ids that have fired. The stored value is always true, so only whether a key is
    /// present matters.
    /// </summary>
    public Dictionary<int, bool> TutorialClips;
    private bool CompletedBoosting;
    private bool CompletedCatching;
    private bool CompletedDucking;
    private bool CompletedJumping;
    private bool CompletedPowerUpping;
    private bool CompletedTilting;
    private bool CompletedTurning;
    private bool CompletedTutorial;
    private bool CompletedWelcome;
    private bool CompletedWelcome2;
    /// <summary>
    /// Set when the first tutorial puts its gadget in slot 2. StopTutorials checks it before
    /// restoring the slot.
    /// </summary>
    private bool HasBeenGivenMegaNet;
    /// <summary>
    /// Each is set when its coroutine's script ends, and cleared by the matching ResetTutorialN.
    /// </summary>
    private bool CompletedTutorial1;
    private bool CompletedTutorial2;
    private bool CompletedTutorial3;

    /// <summary>
    /// Returns the instance stored in Start, so callers that run before this component's Start get
    /// null.
    /// </summary>
    public static TutorialManager I()
    {
        return Instance;
    }

    /// <summary>
    /// True only in the world named Forest, for level numbers up to 3, as read from WorldManager's
    /// current world and level.
    /// </summary>
    public bool IsTutorialActive()
    {
        if ((WorldManager.CurrentWorld.WorldName == "Forest") && (WorldManager.CurrentLevel.LevelNumber <= 3))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the current level number while IsTutorialActive holds, otherwise -1. StartTutorial
    /// only starts a script for 1, 2 or 3.
    /// </summary>
    public int WhichTutorialToDo()
    {
        int tutorial = -1;
        if (this.IsTutorialActive())
        {
            tutorial = WorldManager.CurrentLevel.LevelNumber;
        }
        return tutorial;
    }

    private void Awake()
    {
        // The capacity of 10 is only an initial size; the dictionary grows past it.
        this.TutorialClips = new Dictionary<int, bool>(10);
    }

    /// <summary>
    /// Queues amount straight blocks, each picked at random from Forest_Straight1 to
    /// Forest_Straight6, because integer Random.Range excludes its upper bound 7. Zero or a
    /// negative amount queues nothing.
    /// </summary>
    private void GenerateStraightPath(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            LevelGenerator.I().AddBlockToDefaultQueue("Forest_Straight" + UnityEngine.Random.Range(1, 7));
        }
    }

    /// <summary>
    /// Each pass queues one side piece and two straights, with i advancing by 3. Amount 8 gives
    /// passes at i = 0, 3 and 6: three passes and nine blocks, with sides alternating _L, _R, _L.
    /// </summary>
    private void GenerateWigglyPath(int amount)
    {
        int pass = 0;
        for (int i = 0; i < amount; i += 3)
        {
            string side = (pass % 2) != 0 ? "_R" : "_L";
            // Random.Range(1, 100) yields 1 to 99, so 59 of 99 values choose a gap piece and the
            // rest a block piece.
            if (UnityEngine.Random.Range(1, 100) < 60)
            {
                LevelGenerator.I().AddBlockToDefaultQueue("Forest_Gap" + side);
            }
            else
            {
                LevelGenerator.I().AddBlockToDefaultQueue("Forest_Block" + side);
            }
            LevelGenerator.I().AddBlockToDefaultQueue("Forest_Straight" + UnityEngine.Random.Range(1, 7));
            LevelGenerator.I().AddBlockToDefaultQueue("Forest_Straight" + UnityEngine.Random.Range(1, 7));
            pass++;
        }
    }

    /// <summary>
    /// Presence check only; the stored value is never read.
    /// </summary>
    public bool HasBeenTriggered(int id)
    {
        if (this.TutorialClips.ContainsKey(id))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException for an id already present, so check HasBeenTriggered
    /// before calling this.
    /// </summary>
    public void SetTriggered(int id)
    {
        this.TutorialClips.Add(id, true);
    }

    private void Start()
    {
        // Instance is set here rather than in Awake, which is why I() is null during other
        // components' Awake.
        Instance = this;
    }

    /// <summary>
    /// Level 1 script: steering, catching, the gadget, then mini-challenges, followed by free play.
    /// </summary>
    private IEnumerator StartFirstTutorialInternal()
    {
        // The flag is cleared just before it is tested, so the scripted block runs every time this
        // coroutine starts.
        this.CompletedTutorial1 = false;
        if (!this.CompletedTutorial1)
        {
            this.PlayerFinishLevelMode = false;
            MM_NoCatch.SuspendNoCatch = true;
            // Every input and every HUD element is switched off, spawning is paused, and only
            // straight tiles are generated. The player can only run forward until each ability is
            // introduced.
            PlayerControl.I().AllowBoost(false);
            PlayerControl.I().AllowPowerup(false);
            PlayerControl.I().AllowSwipeLeft(false);
            PlayerControl.I().AllowSwipeDown(false);
            PlayerControl.I().AllowSwipeRight(false);
            PlayerControl.I().AllowSwipeUp(false);
            PlayerControl.I().AllowTilt(false);
            MainGUIManager.I().WantBoostGUI(false);
            MainGUIManager.I().WantCounterGUI(false);
            MainGUIManager.I().WantMoneyGUI(false);
            MainGUIManager.I().WantPowerupsGUI(false);
            MainGUIManager.I().WantScoreGUI(false);
            MainGUIManager.I().WantStarsGUI(false);
            MainGUIManager.I().WantTimeGUI(false);
            LevelGenerator.I().SetStraightTilesOnlyMode(true);
            SpawnControl.PauseSpawning = true;
            this.TutorialMode = true;
            CharacterControls.SetTutorialMode(true);
            TheGame.I().DoTutorialScoring = true;
            // Nothing is shown until SetIntroCameraDone releases this loop.
            while (!this.IntroCameraDone)
            {
                yield return null;
            }
            // Aliens run away at 60 for one second, then are set to the player's default start-up
            // speed.
            AlienManager.I().SetAliensRunAway(60f);
            yield return new WaitForSeconds(1f);
            AlienManager.I().SetAliensRunAway(PlayerControl.I().DefaultSpeedOnStartup);

            TextManager.PlayVO("SHIP_NEW_TUTORIAL_10");
            TutorialPanel.I().ShowTutorialMessage("Welcome", 0f, true, 160f, true);
            yield return new WaitForSeconds(3f);
            TutorialPanel.I().HideTutorialMessage();
            yield return new WaitForSeconds(0.5f);
            TutorialPanel.I().ShowTutorialMessage("STEER & CATCH\nTUTORIAL", 0f, true, 120f, true);
            // Holds the title on screen until the voice-over started above ends.
            while (ManualSingleton<VOUI>.instance.IsPlaying())
            {
                yield return null;
            }
            TutorialPanel.I().HideTutorialMessage();
            // Tutorial straight-only mode is off while the queue is cleared and refilled, then
            // turned back on. The queue gets 4 straights, the nine-block wiggly section, then 10
            // straights: 23 blocks.
            LevelGenerator.I().SetStraightTilesOnlyModeForTutorial(false);
            LevelGenerator.I().SetBlockDataDefaultPath(this.TiltObstacle);
            LevelGenerator.I().ClearDefaultPathQueue();
            this.GenerateStraightPath(4);
            this.GenerateWigglyPath(8);
            this.GenerateStraightPath(10);
            LevelGenerator.I().SetStraightTilesOnlyModeForTutorial(true);
            yield return new WaitForSeconds(1f);
            // Steering is not checked. Tilt is enabled, and the script waits a fixed 6 + 1 seconds
            // before praising.
            PlayerControl.I().AllowTilt(true);
            TutorialPanel.I().ShowTutorialMessage("To Steer\nUse Left Stick", STAGE_DELAY, true, 100f, false);
            TutorialPanel.I().DoTiltingDevice(STAGE_DELAY);
            yield return new WaitForSeconds(6f);
            yield return new WaitForSeconds(1f);
            TutorialPanel.I().ShowTutorialMessage("Well done!", STAGE_DELAY, true, 100f, true);
            while (!TutorialPanel.I().HasTutorialMessageFinished())
            {
                yield return null;
            }
            LevelGenerator.I().SetStraightTilesOnlyModeForTutorial(true);
            yield return new WaitForSeconds(1f);
            MainGUIManager.I().WantCounterGUI(true);
            TextManager.PlayVO("SHIP_NEW_TUTORIAL_20");
            while (ManualSingleton<VOUI>.instance.IsPlaying())
            {
                yield return null;
            }
            // To let a real catch happen, aliens run at 80, spawning resumes, and all three
            // tutorial modes are switched off.
            AlienManager.I().SetAliensRunAway(80f);
            SpawnControl.PauseSpawning = false;
            TutorialPanel.I().ShowTutorialMessage("To Catch Aliens\nRun up\nbehind them", STAGE_DELAY, true, 100f, false);
            yield return new WaitForSeconds(2f);
            this.TutorialMode = false;
            TheGame.I().DoTutorialScoring = false;
            CharacterControls.SetTutorialMode(false);

            // Blocks until the game's alien count reaches 1. There is no timeout, so the script
            // waits on the first catch.
            while (TheGame.GetInstance().Aliens < 1)
            {
                yield return null;
            }

            TextManager.PlayVO("TUTORIAL_SHIP_70");
            TheGame.I().DoTutorialScoring = true;
            TutorialPanel.I().ShowTutorialMessage("Well done!", STAGE_DELAY, true, 100f, true);
            while (!TutorialPanel.I().HasTutorialMessageFinished())
            {
                yield return null;
            }
            while (ManualSingleton<VOUI>.instance.IsPlaying())
            {
                yield return null;
            }
            yield return new WaitForSeconds(1f);
            yield return new WaitForSeconds(1f);
            TutorialPanel.I().ShowTutorialMessage("GADGETS", 0f, true, 160f, true);
            yield return new WaitForSeconds(2f);
            TextManager.PlayVO("TUTORIAL_SHIP_120");
            TheGame.I().DoTutorialScoring = true;
            MainGUIManager.I().WantPowerupsGUI(true);
            yield return new WaitForSeconds(1f);
            TutorialPanel.I().HideTutorialMessage();
            while (ManualSingleton<VOUI>.instance.IsPlaying())
            {
                yield return null;
            }
            yield return new WaitForSeconds(1f);
            TutorialPanel.I().HideTutorialMessage();
            // Slot 2's current power-up is saved and HasBeenGivenMegaNet is set before the slot is
            // overwritten, so StopTutorials can restore it.
            this.CurrentPlayerPowerUp = PowerUpManager.I().GetPowerUpObject(2);
            this.HasBeenGivenMegaNet = true;
            // The item is looked up by its hash key. The slot 2 object is then cast to
            // PowerUpBigSwipeNet, so that item must produce that type or the cast throws
            // InvalidCastException.
            PowerUpManager.I().SetPowerUpForSlot(ItemBaseManager.GetItemFromHash("E6D26CF5CEC857E0099E8A6CD7BB60FD6FF718CA"), 2);
            ((PowerUpBigSwipeNet)PowerUpManager.I().GetPowerUpObject(2)).StartUsages = 2f;
            ((PowerUpBigSwipeNet)PowerUpManager.I().GetPowerUpObject(2)).Usages = 2;
            // string.Empty + 2 gives "2", which matches the two usages just set.
            PowerUpManager.I().PowerUp2Usage.text = string.Empty + 2;
            TutorialPanel.I().ShowTutorialMessage("To Activate Gadget\nPress Right Trigger", 0f, true, 100f, false);
            TutorialPanel.I().DoShoulderRight(3f);
            PlayerControl.I().AllowPowerup(true);
            // Waits until the player fires the gadget. AllowPowerup(true) just above is what lets
            // this loop end.
            while (!PlayerControl.I().IsPowerUpping())
            {
                yield return null;
            }
            TutorialPanel.I().HideTutorialMessage();
            yield return new WaitForSeconds(2f);
            TextManager.PlayVO("TUTORIAL_SHIP_130");
            yield return new WaitForSeconds(1f);
            TutorialPanel.I().ShowTutorialMessage("Well done!", STAGE_DELAY, true, 100f, true);
            while (!TutorialPanel.I().HasTutorialMessageFinished())
            {
                yield return null;
            }
            while (ManualSingleton<VOUI>.instance.IsPlaying())
            {
                yield return null;
            }
            yield return new WaitForSeconds(2f);
            TutorialPanel.I().ShowTutorialMessage("Mini-Challenges", 4f, true, 100f, true);
            TextManager.PlayVO("TUTORIAL_SHIP_40");
            yield return new WaitForSeconds(1f);
            MainGUIManager.I().WantStarsGUI(true);
            // SuspendNoCatch, set at the start of the script, is cleared here as mini-challenges
            // are introduced.
            MM_NoCatch.SuspendNoCatch = false;
            while (ManualSingleton<VOUI>.instance.IsPlaying())
            {
                yield return null;
            }
            yield return new WaitForSeconds(2f);
            MainGUIManager.I().WantMoneyGUI(true);
            MainGUIManager.I().WantStarsGUI(true);
            MainGUIManager.I().WantTimeGUI(true);
            MainGUIManager.I().WantScoreGUI(true);
            PlayerControl.I().AllowPowerup(true);
            TextManager.PlayVO("SHIP_NEW_TUTORIAL_30");
            TutorialPanel.I().ShowTutorialMessage("Finish\nthe\nmission!", 4f, true, 100f, true);
            yield return new WaitForSeconds(4f);
            TutorialPanel.I().HideTutorialMessage();
            while (ManualSingleton<VOUI>.instance.IsPlaying())
            {
                yield return null;
            }
            // End of the script: tutorial scoring goes off, and both flags record that the script
            // has finished.
            TheGame.I().DoTutorialScoring = false;
            CompletedTutorial1 = true;
            PlayerFinishLevelMode = true;
        }
        // Outside the scripted block, so it runs whenever the coroutine reaches its end.
        LevelGenerator.I().SetBlockDataDefaultPath(TutorialLevel1);
        yield return new WaitForSeconds(0.5f);
    }

    private IEnumerator StartFourthTutorialInternal()
    {
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Level 2 script: duck twice, jump twice, then free play. As in level 1, the flag is cleared
    /// before its own test.
    /// </summary>
    private IEnumerator StartSecondTutorialInternal()
    {
        this.CompletedTutorial2 = false;
        if (!CompletedTutorial2)
        {
            this.PlayerFinishLevelMode = false;
            MM_NoCatch.SuspendNoCatch = true;
            PlayerControl.I().AllowBoost(false);
            PlayerControl.I().AllowPowerup(false);
            PlayerControl.I().AllowSwipeLeft(false);
            PlayerControl.I().AllowSwipeDown(false);
            PlayerControl.I().AllowSwipeRight(false);
            PlayerControl.I().AllowSwipeUp(false);
            MainGUIManager.I().WantBoostGUI(false);
            MainGUIManager.I().WantCounterGUI(false);
            MainGUIManager.I().WantMoneyGUI(false);
            MainGUIManager.I().WantScoreGUI(false);
            MainGUIManager.I().WantStarsGUI(false);
            MainGUIManager.I().WantTimeGUI(false);
            MainGUIManager.I().WantPowerupsGUI(false);
            // Counters are zeroed before the obstacles are queued, so only ducks and jumps from
            // this run count.
            this.DuckCount = 0;
            this.JumpCount = 0;
            LevelGenerator.I().SetStraightTilesOnlyMode(true);
            SpawnControl.PauseSpawning = true;
            this.TutorialMode = true;
            CharacterControls.SetTutorialMode(true);
            TheGame.I().DoTutorialScoring = true;

            while (!this.IntroCameraDone)
            {
                yield return null;
            }
            LevelGenerator.I().SetStraightTilesOnlyModeForTutorial(false);
            // Duck section: 6 straights, a duck block, 6 straights, another duck block, then 5
            // straights. The two obstacles match the wait for DuckCount to reach 2.
            LevelGenerator.I().SetBlockDataDefaultPath(this.SlideObstacle);
            LevelGenerator.I().ClearDefaultPathQueue();
            this.GenerateStraightPath(6);
            LevelGenerator.I().AddBlockToDefaultQueue("Forest_Duck4_Tutorial");
            this.GenerateStraightPath(6);
            LevelGenerator.I().AddBlockToDefaultQueue("Forest_Duck4_Tutorial");
            this.GenerateStraightPath(5);
            LevelGenerator.I().SetStraightTilesOnlyModeForTutorial(true);

            AlienManager.I().SetAliensRunAway(80f);
            yield return new WaitForSeconds(1f);
            AlienManager.I().SetAliensRunAway(PlayerControl.I().DefaultSpeedOnStartup);
            TutorialPanel.I().ShowTutorialMessage("DUCK & JUMP\nTUTORIAL", 0f, true, 120f, true);
            yield return new WaitForSeconds(2f);
            TutorialPanel.I().HideTutorialMessage();
            yield return new WaitForSeconds(1f);
            PlayerControl.I().AllowSwipeDown(true);
            TutorialPanel.I().DoButtonA();
            TutorialPanel.I().ShowTutorialMessage("To Duck\nPush Right Stick Down\nOr Press A", STAGE_DELAY, true, 100f, false);
            TutorialPanel.I().DoArrowDown(STAGE_DELAY);
            TutorialPanel.I().DoRightStick(STAGE_DELAY);
            // While the duck prompt shows, the right-stick hint is moved to a fixed local y. Its
            // saved position is restored once the message finishes.
            Transform local_trans_right_stick = TutorialPanel.I().GetRightStickTransform();
            Vector3 local_right_stick_pos = local_trans_right_stick.localPosition;
            Vector3 new_right_stick_pos = local_right_stick_pos;
            new_right_stick_pos.y = -443.7129f;
            local_trans_right_stick.localPosition = new_right_stick_pos;

            while (!TutorialPanel.I().HasTutorialMessageFinished())
            {
                yield return null;
            }
            local_trans_right_stick.localPosition = local_right_stick_pos;
            // DuckCount rises through TutorialDuckCounter.Count calling TutorialDuckComplete.
            while (DuckCount < 2)
            {
                yield return null;
            }
            TutorialPanel.I().ShowTutorialMessage("Well done!", STAGE_DELAY, true, 100f, true);
            while (!TutorialPanel.I().HasTutorialMessageFinished())
            {
                yield return null;
            }
            LevelGenerator.I().SetStraightTilesOnlyModeForTutorial(false);
            // Jump section: 5 straights, a spiderweb block, 6 straights, another spiderweb block,
            // then 4 straights. The two obstacles match the wait for JumpCount to reach 2.
            LevelGenerator.I().SetBlockDataDefaultPath(this.JumpObstacle);
            LevelGenerator.I().ClearDefaultPathQueue();
            this.GenerateStraightPath(5);
            LevelGenerator.I().AddBlockToDefaultQueue("Forest_Spiderweb_Tutorial");
            this.GenerateStraightPath(6);
            LevelGenerator.I().AddBlockToDefaultQueue("Forest_Spiderweb_Tutorial");
            this.GenerateStraightPath(4);
            LevelGenerator.I().SetStraightTilesOnlyModeForTutorial(true);

            yield return new WaitForSeconds(1f);
            PlayerControl.I().AllowSwipeUp(true);
            TutorialPanel.I().ShowTutorialMessage("To Jump\nPush Right Stick Up\nOr Press Y", STAGE_DELAY, true, 100f, false);
            TutorialPanel.I().DoArrowUp(STAGE_DELAY);
            TutorialPanel.I().DoRightStick(STAGE_DELAY);
            while (!TutorialPanel.I().HasTutorialMessageFinished())
            {
                yield return null;
            }
            while (JumpCount < 2)
            {
                yield return null;
            }

            TutorialPanel.I().ShowTutorialMessage("Well done!", STAGE_DELAY, true, 100f, true);
            while (!TutorialPanel.I().HasTutorialMessageFinished())
            {
                yield return null;
            }
            // Returns to normal play. Boost and left/right swipes stay locked as set at the start,
            // and the boost GUI stays hidden.
            AlienManager.I().SetAliensRunAway(80f);
            SpawnControl.PauseSpawning = false;
            this.TutorialMode = false;
            TheGame.I().DoTutorialScoring = false;
            CharacterControls.SetTutorialMode(false);
            MM_NoCatch.SuspendNoCatch = false;
            MainGUIManager.I().WantCounterGUI(true);
            MainGUIManager.I().WantMoneyGUI(true);
            MainGUIManager.I().WantScoreGUI(true);
            MainGUIManager.I().WantStarsGUI(true);
            MainGUIManager.I().WantTimeGUI(true);
            MainGUIManager.I().WantPowerupsGUI(true);
            PlayerControl.I().AllowPowerup(true);
            TutorialPanel.I().ShowTutorialMessage("Finish\nthe\nmission!", 4f, true, 100f, true);
            yield return new WaitForSeconds(4f);
            TutorialPanel.I().HideTutorialMessage();

            CompletedTutorial2 = true;
            PlayerFinishLevelMode = true;
        }

        LevelGenerator.I().SetBlockDataDefaultPath(TutorialLevel2);
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Level 3 script: three turns, then boosting. CompletedTutorial3 is not cleared here, so the
    /// block is skipped while it is set; only ResetTutorial3 clears it.
    /// </summary>
    private IEnumerator StartThirdTutorialInternal()
    {
        if (!CompletedTutorial3)
        {
            this.PlayerFinishLevelMode = false;
            MM_NoCatch.SuspendNoCatch = true;
            PlayerControl.I().AllowBoost(false);
            PlayerControl.I().AllowPowerup(false);
            PlayerControl.I().AllowSwipeLeft(false);
            PlayerControl.I().AllowSwipeRight(false);
            MainGUIManager.I().WantBoostGUI(false);
            MainGUIManager.I().WantCounterGUI(false);
            MainGUIManager.I().WantMoneyGUI(false);
            MainGUIManager.I().WantPowerupsGUI(false);
            MainGUIManager.I().WantScoreGUI(false);
            MainGUIManager.I().WantStarsGUI(false);
            MainGUIManager.I().WantTimeGUI(false);
            this.TurnCount = 0;

            LevelGenerator.I().SetStraightTilesOnlyMode(true);
            SpawnControl.PauseSpawning = true;
            this.TutorialMode = true;
            CharacterControls.SetTutorialMode(true);
            TheGame.I().DoTutorialScoring = true;

            // Unlike the other scripts, blocks are queued before the intro camera finishes. After
            // 20 straights come four turning blocks (left, right, left junction, right), each
            // followed by 6 straights.
            LevelGenerator.I().SetBlockDataDefaultPath(this.TurnObstacle);
            LevelGenerator.I().ClearDefaultPathQueue();
            LevelGenerator.I().RemoveLast5Objects();
            this.GenerateStraightPath(20);
            LevelGenerator.I().AddBlockToDefaultQueue("Forest_Left_Tutorial");
            this.GenerateStraightPath(6);
            LevelGenerator.I().AddBlockToDefaultQueue("Forest_Right_Tutorial");
            this.GenerateStraightPath(6);
            LevelGenerator.I().AddBlockToDefaultQueue("Forest_Junction_L_Tutorial");
            this.GenerateStraightPath(6);
            LevelGenerator.I().AddBlockToDefaultQueue("Forest_Right_Tutorial");
            this.GenerateStraightPath(6);
            LevelGenerator.I().SetStraightTilesOnlyModeForTutorial(true);
            while (!this.IntroCameraDone)
            {
                yield return null;
            }
            AlienManager.I().SetAliensRunAway(80f);
            yield return new WaitForSeconds(1f);
            AlienManager.I().SetAliensRunAway(PlayerControl.I().DefaultSpeedOnStartup);
            TutorialPanel.I().ShowTutorialMessage("TURNS\n&\nJUNCTIONS\nTUTORIAL", 0f, true, 120f, true);
            yield return new WaitForSeconds(4f);
            TutorialPanel.I().HideTutorialMessage();
            yield return new WaitForSeconds(1f);
            TutorialPanel.I().DoRightStickAlternative();
            TutorialPanel.I().ShowTutorialMessage("To Turn\nPush Right Stick to Left/Right", 3f, true, 100f, false);
            TutorialPanel.I().DoArrowLeft(3f);
            TutorialPanel.I().DoArrowRight(3f);
            TutorialPanel.I().DoRightStick(3f);
            while (!TutorialPanel.I().HasTutorialMessageFinished())
            {
                yield return null;
            }
            // The first time the generator reports more than one path generator, generator 1 is
            // put in straight-only mode. set_path_straight makes this happen only once.
            bool set_path_straight = false;
            while (TurnCount < 3)
            {
                if (LevelGenerator.I().GetNoPathGenerators() > 1 && set_path_straight == false)
                {
                    LevelGenerator.I().SetStraightTilesOnlyMode(1, true);
                    set_path_straight = true;
                }
                yield return null;
            }
            // After three turns, straight-only tutorial mode is lifted and StraightObstacle
            // becomes the default path.
            LevelGenerator.I().SetStraightTilesOnlyModeForTutorial(false);
            LevelGenerator.I().SetBlockDataDefaultPath(this.StraightObstacle);
            yield return new WaitForSeconds(1f);
            TutorialPanel.I().ShowTutorialMessage("Well done!", STAGE_DELAY, true, 100f, true);
            while (!TutorialPanel.I().HasTutorialMessageFinished())
            {
                yield return null;
            }
            // Character tutorial mode ends here, but TutorialMode stays true until the boost stage
            // ends.
            AlienManager.I().SetAliensRunAway(105f);
            CharacterControls.SetTutorialMode(false);

            // Boost is recharged and its GUI shown before AllowBoost, then the script waits for
            // IsBoosting.
            PowerUpManager.I().RechargeBoost();
            MainGUIManager.I().WantBoostGUI(true);
            yield return new WaitForSeconds(1f);
            TutorialPanel.I().ShowTutorialMessage("To Boost\nPress Left Trigger", 0f, true, 100f, false);
            TutorialPanel.I().DoShoulderLeft(STAGE_DELAY);
            TutorialPanel.I().DoBoost(1f);

            PlayerControl.I().AllowBoost(true);
            while (!PlayerControl.I().IsBoosting())
            {
                yield return null;
            }
            TutorialPanel.I().HideTutorialMessage();
            // Tutorial scoring switches off as soon as boosting starts.
            TheGame.I().DoTutorialScoring = false;
            yield return new WaitForSeconds(0.5f);
            TutorialPanel.I().ShowTutorialMessage("You are invincible\nwhilst boosting", 0f, true, 100f, false);
            yield return new WaitForSeconds(2f);
            TutorialPanel.I().HideTutorialMessage();

            // Waits for the boost to finish before praising.
            while (PlayerControl.I().IsBoosting())
            {
                yield return null;
            }
            yield return new WaitForSeconds(1f);
            TutorialPanel.I().ShowTutorialMessage("Well done!", STAGE_DELAY, true, 100f, true);
            while (!TutorialPanel.I().HasTutorialMessageFinished())
            {
                yield return null;
            }
            // Returns to normal play, with left/right swipes still locked as set at the start.
            SpawnControl.PauseSpawning = false;
            this.TutorialMode = false;
            TheGame.I().DoTutorialScoring = false;
            MM_NoCatch.SuspendNoCatch = false;
            MainGUIManager.I().WantCounterGUI(true);
            MainGUIManager.I().WantMoneyGUI(true);
            MainGUIManager.I().WantScoreGUI(true);
            MainGUIManager.I().WantStarsGUI(true);
            MainGUIManager.I().WantTimeGUI(true);
            MainGUIManager.I().WantPowerupsGUI(true);
            PlayerControl.I().AllowPowerup(true);
            TextManager.PlayVO("SHIP_NEW_TUTORIAL_50");

            TutorialPanel.I().ShowTutorialMessage("Finish\nthe\nmission!", 4f, true, 100f, true);
            yield return new WaitForSeconds(4f);
            TutorialPanel.I().HideTutorialMessage();

            CompletedTutorial2 = true;
            PlayerFinishLevelMode = true;
        }

        // Outside the scripted block, so the level's block data becomes the default path even when
        // the script was skipped.
        LevelGenerator.I().SetBlockDataDefaultPath(TutorialLevel3);
        yield return new WaitForSeconds(0.5f);
    }

    private void Update()
    {
    }

    /// <summary>
    /// Plays the warning voice-over and returns true only on the first call. Later calls return
    /// false, and ResetTutorial does not clear this flag.
    /// </summary>
    public bool CaughtIndiginous()
    {
        if (!this.HasWarnedAboutIndiginousCreatures)
        {
            this.HasWarnedAboutIndiginousCreatures = true;
            TextManager.PlayVO("TUTORIAL_SHIP_80");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clears the per-step flags and HasBeenGivenMegaNet. CompletedTutorial1–3, the counters and
    /// TutorialClips keep their values. After this call, StopTutorials no longer restores slot 2.
    /// </summary>
    public void ResetTutorial()
    {
        this.CompletedBoosting = false;
        this.CompletedCatching = false;
        this.CompletedDucking = false;
        this.CompletedJumping = false;
        this.CompletedPowerUpping = false;
        this.CompletedTilting = false;
        this.CompletedTurning = false;
        this.CompletedTutorial = false;
        this.CompletedWelcome = false;
        this.CompletedWelcome2 = false;
        this.HasBeenGivenMegaNet = false;
    }

    public void ResetTutorial1()
    {
        this.CompletedTutorial1 = false;
    }

    public void ResetTutorial2()
    {
        this.CompletedTutorial2 = false;
    }

    public void ResetTutorial3()
    {
        this.CompletedTutorial3 = false;
    }
    
    /// <summary>
    /// Stops any running script before choosing the next, so only one tutorial coroutine runs at a
    /// time. Outside Forest levels 1–3, nothing starts and WantAllGUI leaves the full HUD on.
    /// </summary>
    public void StartTutorial()
    {
        // The chosen script stalls at its first wait until SetIntroCameraDone runs after this
        // point.
        this.IntroCameraDone = false;
        TheGame.I().DoTutorialScoring = false;
        CharacterControls.SetTutorialMode(false);
        base.StopAllCoroutines();
        TutorialPanel.I().CleanupPanel();
        MainGUIManager.I().WantAllGUI();
        switch (this.WhichTutorialToDo())
        {
            case 1:
                // Coroutines are started by name, so these strings must match the method names
                // exactly.
                base.StartCoroutine("StartFirstTutorialInternal");
                return;

            case 2:
                base.StartCoroutine("StartSecondTutorialInternal");
                return;

            case 3:
                base.StartCoroutine("StartThirdTutorialInternal");
                return;
        }
    }

    /// <summary>
    /// Stops the scripts, clears the panel and cancels voice-over. If the gadget was lent, slot 2
    /// is emptied and the saved power-up is put back when it has ItemData. HasBeenGivenMegaNet
    /// stays set, so a later call does this again.
    /// </summary>
    public void StopTutorials()
    {
        base.StopAllCoroutines();
        TutorialPanel.I().CleanupPanel();
        ManualSingleton<VOUI>.instance.CancelVO();
        if (this.HasBeenGivenMegaNet)
        {
            PowerUpManager.I().RemovePowerUp(2);
            if (CurrentPlayerPowerUp != null && CurrentPlayerPowerUp.ItemData != null)
            {
                PowerUpManager.I().SetPowerUpForSlot(CurrentPlayerPowerUp.ItemData, 2);
            }
        }
    }

    /// <summary>
    /// StartTutorial clears this flag, so calling this before StartTutorial has no lasting effect.
    /// </summary>
    public void SetIntroCameraDone()
    {
        this.IntroCameraDone = true;
    }

    /// <summary>
    /// Each call adds one with no cap. The scripts only check that a count reaches its target: 2
    /// ducks, 2 jumps or 3 turns.
    /// </summary>
    public void TutorialDuckComplete()
    {
        this.DuckCount++;
    }

    public void TutorialJumpComplete()
    {
        this.JumpCount++;
    }

    public void TutorialTurnComplete()
    {
        this.TurnCount++;
    }
}
