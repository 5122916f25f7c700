/*
 * Keeps the in-game HUD in step with game state: each frame Update polls the level timer,
 * caught-alien count, credits and score and rewrites a label only when its cached value has
 * changed, then works through the queue of completed mini-mission banners and fades the timed
 * level message. Other code reaches it through the static instance returned by I(), which is
 * assigned in Start, so it is null until this component has started. RequestMiniMissionLabel
 * queues a banner and lights stars. Update later hands a due entry to ShowMiniMissionLabel, whose
 * coroutine clears IsShowingMiniMissionCompleted so the next banner can start. It also switches
 * the pause, clone-gel and repeated-death panels and drives the two power-up bars.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/* --------------------------------------------------------------
 * Name: GUIScript 
 * Desc: This is the main GUI script. It Contains a reference to
         all the gui labels and updates them where neccessary.
   -------------------------------------------------------------- */
public class GUIScript : MonoBehaviour
{
    /// <summary>
    /// Static handle returned by I(); it is assigned in Start rather than Awake, so code running in
    /// another component's Awake still sees null here.
    /// </summary>
    public static GUIScript GUIInstance = null;

    // ---------------------------------------------------
    // Name: Public Variable
    // Desc: Reference to various Gui labels and Sprites.
    // ---------------------------------------------------
    public UILabel TimeLabel;
    public UILabel AliensCaught;
    public UILabel ScoreLabel;
    
    public UILabel DebugText;
    public string DebugTextValue;
    
    public UILabel AlienScoreDisplay;

    public UILabel Multiplier;
    
    public UIFilledSprite MP_Progress;
    
    public GameObject MiniMissionLabel;
    public UILabel MiniMissionTitle;
    public UILabel MiniMissionDesc;
    
    public UILabel LevelMessage;
    /// <summary>
    /// When false, the level message is cleared at once when its deadline passes instead of fading
    /// out; set through SetLevelMessageFade.
    /// </summary>
    private bool LevelMessageFade = true;
    /// <summary>
    /// Set true once a timed level message has been cleared and reset by ShowLevelMessage; polled
    /// through HasLevelMessageFinished. A message shown with zero seconds never sets it.
    /// </summary>
    private bool LevelMessageFinished;

    public GameObject PausePanel;
    public GameObject IngameGUIPanel;
    public GameObject CloneGelPanel;
    public UILabel CloneGelAmount;
    public UILabel CloneRegenStandard;
    public UILabel CloneRegenAdvanced;
    public UILabel CloneRegenElite;

    public UILabel MoneyLabel;

    public UISprite Star1SpriteDone;
    public UISprite Star2SpriteDone;
    public UISprite Star3SpriteDone;
    
    public ParticleSystem PS_MP;
    public ParticleSystem PS_Star1;
    public ParticleSystem PS_Star2;
    public ParticleSystem PS_Star3;

    public Camera NGUI_Camera;    
    
    public UIFilledSprite PowerUpBarIndicator;
    public UISprite PowerUpBackgroundSprite;

    public UIFilledSprite PowerUpBoostBarIndicator;    
    
    public GameObject TheDeathRepeatedPanel;

    // -----------------------------------------------
    // Name: Private variables
    // Desc: Internal "cache" variables for GUI stuff.
    // -----------------------------------------------
    List<GUIMissionLabel> DisplayCompletedMissions;
    List<MiniMissionBase> RemoveCompletedMissions;
    /// <summary>
    /// Gate for the banner queue: true from the moment Update starts a banner until
    /// ShowMiniMissionCoroutine has slid it back out.
    /// </summary>
    bool IsShowingMiniMissionCompleted;
    /// <summary>
    /// Last values written to the labels; Update compares against these so a label's text is only
    /// rebuilt when the number behind it changes.
    /// </summary>
    int GameScore;
    int Caught;
    float TimerStart;
    int CurrentStars;
    int MoneyLevelAmount;
    /// <summary>
    /// Lerp parameter for the fade, starting at 0 at the deadline and rising by 4 per second;
    /// Color.Lerp clamps it at 1.
    /// </summary>
    private float LevelMessageFadeStep;
    /// <summary>
    /// Start and end colours of the fade; SetLevelMessageColour keeps them identical except that
    /// the end colour's alpha is 0, so the fade only changes transparency.
    /// </summary>
    private Color LevelMessageTextColour;
    private Color LevelMessageFadeColour;
    /// <summary>
    /// Time.time at which the message starts to fade; 0 means no deadline, so the message stays
    /// until it is replaced.
    /// </summary>
    private float LevelMessageDisplayUntil;
    
    /// <summary>
    /// Sprite names captured in Awake so that PowerBarReset can undo whatever
    /// SetPowerUPFillBarSprite swapped in.
    /// </summary>
    private string PowerUpIconBackgroundSpriteBackup = string.Empty;
    private string PowerUpIndictorSpriteBackup = string.Empty;

    public MiniMissionBase CurrentActiveMiniMission;
    /// <summary>
    /// Target local position that ShowMiniMissionCoroutine slides the banner to before returning it
    /// to where it started.
    /// </summary>
    public Vector3 MiniMissionLabelPosition;
    
    // ------------------------
    // Name: Awake
    // Desc: called on startup
    // ------------------------
    void Awake()
    {
        // Captured in Awake, before any caller can swap the sprites, so the backups hold the names
        // assigned in the scene.
        PowerUpIndictorSpriteBackup = PowerUpBarIndicator.spriteName;
        PowerUpIconBackgroundSpriteBackup = PowerUpBackgroundSprite.spriteName;
    }

    // --------------------------
    // Name: Start
    // Desc: Called on first tick
    // --------------------------
    void Start()
    {
        // Setting useGUILayout to false skips Unity's OnGUI layout pass for this behaviour.
        useGUILayout = false;
        
        // Written once here because Update only rewrites this label when the alien count differs
        // from Caught, which starts at 0.
        AliensCaught.text = "" + TheGame.GetInstance().Aliens + "/" + WorldManager.CurrentLevel.MinAliens;
        MP_Progress.fillAmount = 0.0f;
        GUIInstance = this;

        // Queue of banners waiting for their ShowTimer; the capacity of 5 is only an initial size
        // and the list grows as needed.
        DisplayCompletedMissions = new List<GUIMissionLabel>(5);
        RemoveCompletedMissions = new List<MiniMissionBase>(5);

        IsShowingMiniMissionCompleted = false;
        MoneyLevelAmount = 0;

        ResetLevel();
        
        // Seeds both fade colours, so a message shown before any other colour is set fades from
        // opaque white to transparent white.
        SetLevelMessageColour(Color.white);
    }



    /// <summary>
    /// Counts stars out of a fixed total of 3: each mission no longer in the active list counts as
    /// done, plus each active one marked Completed. For example, 2 active missions with one
    /// completed give 3 - 2 + 1 = 2.
    /// </summary>
    private int GetCompletedMiniMissionCount()
    {
        int total = (3 - MiniMissionManager.ActiveMiniMissions.Count);
        for (int i = 0; i < MiniMissionManager.ActiveMiniMissions.Count; ++i)
        {
            if (MiniMissionManager.ActiveMiniMissions[i].Completed)
            {
                total++;
            }
        }
        return total;
    }

    public Camera GetGUICamera()
    {
        // Looked up lazily from the layer of AlienScoreDisplay and then cached, so later calls
        // reuse the field.
        if (NGUI_Camera == null)
        {
            NGUI_Camera = NGUITools.FindCameraForLayer(AlienScoreDisplay.gameObject.layer);
        }
        return NGUI_Camera;
    }


    /// <summary>
    /// Returns GUIInstance, which is null before Start has run or when no GUIScript exists.
    /// </summary>
    public static GUIScript I()
    {
        return GUIInstance;
    }
	// -------------------------------------------------------------
	// Name: Update
	// Desc: Checks if it is necessary to update any gui elements.
	// -------------------------------------------------------------
	void Update ()
    {
        // The clock is only redrawn during play, so the displayed time freezes while the game is
        // in any other state.
        if (TheGame.GameState == TheGame.eGameState.STATE_PLAY)
        {
            float s = TheGame.I().LevelTimer.Difference();
            System.TimeSpan t = System.TimeSpan.FromSeconds(s);         
            // Minutes and Seconds are TimeSpan components: 125.7 seconds shows as 02:05, and
            // minutes wrap after an hour, so 3725 seconds also shows 02:05.
            TimeLabel.text = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
        }

        if (Caught != TheGame.GetInstance().Aliens)
        {
            AliensCaught.text = "" + TheGame.GetInstance().Aliens + "/" + WorldManager.CurrentLevel.MinAliens;
            Caught = TheGame.GetInstance().Aliens;
        }

        if (DebugTextValue != null && DebugTextValue != DebugText.text)
        {
        }

        // update the money amount
        if (MoneyLevelAmount != TheGame.I().CreditLevelScore)
        {
            MoneyLevelAmount = TheGame.I().CreditLevelScore;
            MoneyLabel.text = "" + MoneyLevelAmount;
        }

        // update the score
        if (ScoreLabel != null)
        {
            // The comparison uses the int value, so the label changes only when that whole number
            // changes.
            if (GameScore != (int)TheGame.I().Score)
            {
                GameScore = (int)TheGame.I().Score;
                ScoreLabel.text = "" + GameScore;
            }
        }

        // ----------------------------------
        // Completed MiniMissions.
        // ----------------------------------
        if (DisplayCompletedMissions.Count > 0 && !IsShowingMiniMissionCompleted)
        {
            // An entry becomes due once Time.time reaches its ShowTimer, which
            // RequestMiniMissionLabel set to request time plus delay. Setting the flag stops later
            // frames from starting another banner until ShowMiniMissionCoroutine resets it.
            for (int i = 0; i < DisplayCompletedMissions.Count; ++i)
            {
                if (Time.time >= DisplayCompletedMissions[i].ShowTimer)
                {
                    IsShowingMiniMissionCompleted = true;
                    ShowMiniMissionLabel(DisplayCompletedMissions[i].MiniMission.Title, DisplayCompletedMissions[i].MiniMission.Description);
                    DisplayCompletedMissions.Remove(DisplayCompletedMissions[i]);
                }
            }
        }

        // update the Level Message
        if (LevelMessageDisplayUntil != 0.0f && Time.time >= LevelMessageDisplayUntil)
        {
            // With fading on, done stays false while the interpolated alpha is above 0.01; for an
            // opaque message alpha falls by 4 × deltaTime per frame, so it clears about a quarter
            // of a second after the deadline. With fading off, the message is cleared on the first
            // frame past the deadline.
            bool done = true;
            if (LevelMessageFade)
            {
                Color newcol = Color.Lerp(LevelMessageTextColour, LevelMessageFadeColour, LevelMessageFadeStep);
                if (newcol.a > 0.01f)
                {
                    done = false;
                }
                LevelMessage.color = newcol;
                LevelMessageFadeStep += 4.0f * Time.deltaTime;
            }
            if (done)
            {
                LevelMessage.text = string.Empty;
                // Zeroing the deadline stops this block from running again until ShowLevelMessage
                // sets a new one.
                LevelMessageDisplayUntil = 0.0f;
                LevelMessageFinished = true;
            }
        }
    }

    public void UpdateMultiplier()
    {
        // The label is updated and the same text is spawned as a floating message at the label's
        // position and rotation.
        string new_string = "X" + TheGame.I().GetCurrentMultiplier();
        Multiplier.text = new_string;

        UIFloatingMessageManager.I().DisplayFloatingMessage(
                        new_string, Multiplier.cachedTransform.position,
                        Multiplier.cachedTransform.rotation,
                        new Vector3(1.0f, 1.0f, 0.0f),
                        new Color(1.0f, 0.8235294f, 0.0f),
                        UIWidget.Pivot.Left);

        // Play is skipped while the particle object is inactive.
        if (PS_MP.gameObject.active)
        {
            PS_MP.Play();
        }
    }

    public void ResetLevel()
    {
        Multiplier.text = "X" + TheGame.I().GetCurrentMultiplier();
        TimeLabel.text = "00:00";
        // Zeroed here and then immediately overwritten by UpdateMultiplierProgress with the game's
        // current status.
        MP_Progress.fillAmount = 0.0f;
        UpdateMultiplierProgress();

        IsShowingMiniMissionCompleted = false;

        // All stars are hidden first and then re-lit from the completed count. The checks cascade,
        // so 2 completed lights stars 1 and 2 but not star 3.
        Star1SpriteDone.enabled = false;
        Star2SpriteDone.enabled = false;
        Star3SpriteDone.enabled = false;
        CurrentActiveMiniMission = null;

        CurrentStars = GetCompletedMiniMissionCount();

        if (CurrentStars >= 3)
        {
            Star3SpriteDone.enabled = true;
        }
        if (CurrentStars >= 2)
        {
            Star2SpriteDone.enabled = true;
        }
        if (CurrentStars >= 1)
        {
            Star1SpriteDone.enabled = true;
        }

        // Leaves the standard power-up bar full; the boost bar is not touched here.
        PowerUpBarIndicator.fillAmount = 1.0f;
        MiniMissionTitle.text = string.Empty;
    }

    // ---------------------
    // Name: ResetMultiplier
    // Desc: reset multiplier
    // ---------------------
    public void ResetMultiplier()
    {
        // Floats the old multiplier text in white before the label is overwritten below, so the
        // drifting message shows the value being lost.
        UIFloatingMessageManager.I().DisplayFloatingMessage(Multiplier.text, 0.5f, 2.0f,
            Multiplier.cachedTransform.position, new Vector3(0.0f, -0.8f, 0.0f), Multiplier.cachedTransform.rotation,
            new Vector3(0.0f, 0.0f, 0.0f), Color.white, UIWidget.Pivot.Left);
        UpdateMultiplierProgress();
        
        string new_string = "X" + TheGame.I().GetCurrentMultiplier();
        Multiplier.text = new_string;
    }

    public void UpdateMultiplierProgress()
    {
        // The progress sprite's fill is taken directly from GetCurrentMPStatus.
        MP_Progress.fillAmount = TheGame.I().GetCurrentMPStatus();
    }

    public void PowerBarReset()
    {
        PowerUpBarIndicator.spriteName = PowerUpIndictorSpriteBackup;
        PowerUpBackgroundSprite.spriteName = PowerUpIconBackgroundSpriteBackup;
    }

    public void SetPowerUPFillBarSprite(string sprite_name, string sprite_name_off)
    {
        PowerUpBarIndicator.spriteName = sprite_name;
        PowerUpBackgroundSprite.spriteName = sprite_name_off;
    }

    public void SetPowerUpFillBarLoading(bool is_loading_effect, bool uses_boost_bar)
    {
        // Only the boost bar has a loading tint, so with uses_boost_bar false this call does
        // nothing. The bar is darkened while loading and set to plain white otherwise.
        if (uses_boost_bar)
        {
            if (is_loading_effect)
            {
                PowerUpBoostBarIndicator.color = new Color(173.0f / 255.0f, 110.0f / 255.0f, 110.0f / 255.0f);
            }
            else
            {
                PowerUpBoostBarIndicator.color = new Color(1.0f, 1.0f, 1.0f);
            }
        }
    }

    public void SetPowerUpFillBar(float fill_amount, bool uses_boost_bar)
    {
        if (uses_boost_bar)
        {
            // Reaching full clears the loading tint automatically, so callers only need to switch
            // it on.
            if (fill_amount >= 1.0f)
            {
                SetPowerUpFillBarLoading(false, uses_boost_bar);
            }

            PowerUpBoostBarIndicator.fillAmount = fill_amount;
        }
        else
        {
            // The standard bar's tint is never changed here; its sprites are swapped through
            // SetPowerUPFillBarSprite instead.
            PowerUpBarIndicator.fillAmount = fill_amount;
        }
    }

    public void RequestMiniMissionLabel(MiniMissionBase mission, float delay)
    {
        // Queued rather than shown now. For example, a request at 12.0 s with a delay of 1.5 is
        // shown by Update on the first frame at or after 13.5 s.
        GUIMissionLabel m = new GUIMissionLabel();
        m.MiniMission = mission;
        m.ShowTimer = Time.time + delay;

        DisplayCompletedMissions.Add(m);

        CurrentActiveMiniMission = null;
        // Stars are recounted on every request, and every threshold at or below the count fires.
        // With 3 stars, the effects and sounds for stars 3, 2 and 1 all play, in that order, even
        // if stars 1 and 2 were already lit.
        CurrentStars = GetCompletedMiniMissionCount();

        if (CurrentStars >= 3)
        {
            Star3SpriteDone.enabled = true;
            if (PS_Star3.gameObject.active)
            { 
                PS_Star3.Play();
            }
            AudioManager.I().PlayGeneralSoundEvent("STAR_3;CHALLENGE_STARS");
        }
        if (CurrentStars >= 2)
        {
            Star2SpriteDone.enabled = true;
            if (PS_Star2.gameObject.active)
            { 
                PS_Star2.Play();
            }
            AudioManager.I().PlayGeneralSoundEvent("STAR_2;CHALLENGE_STARS");
        }
        if (CurrentStars >= 1)
        {
            Star1SpriteDone.enabled = true;
            if (PS_Star1.gameObject.active)
            { 
                PS_Star1.Play();
            }
            AudioManager.I().PlayGeneralSoundEvent("STAR_1;CHALLENGE_STARS");
        }
    }
    
    void ShowMiniMissionLabel(string title, string descr)
    {
        // The coroutine is started by string name, which lets StopCoroutine halt it by the same
        // name; if halted, IsShowingMiniMissionCompleted would stay true and no later banner would
        // start.
        MiniMissionTitle.text = title;
        // do the minimission completed effect
        StartCoroutine("ShowMiniMissionCoroutine");
    }

    IEnumerator ShowMiniMissionCoroutine_OLD()
    {
        Transform label_tran = MiniMissionLabel.transform;
        while(label_tran.localPosition.y < -690)
        {
            label_tran.localPosition = new Vector3(label_tran.localPosition.x, label_tran.localPosition.y + 10, label_tran.localPosition.z);
            yield return null;
        }

        yield return new WaitForSeconds(3);

        while(label_tran.localPosition.y > -839)
        {
            label_tran.localPosition = new Vector3(label_tran.localPosition.x, label_tran.localPosition.y - 10, label_tran.localPosition.z);
            yield return null;
        }

        IsShowingMiniMissionCompleted = false;        
    }

    /// <summary>
    /// Slides the banner from wherever it sits to MiniMissionLabelPosition over 0.5 s, holds it for
    /// 3 s, then slides it back over 0.5 s. IsShowingMiniMissionCompleted is only cleared at the
    /// very end, which is what lets Update start the next queued banner.
    /// </summary>
    IEnumerator ShowMiniMissionCoroutine()
    {
        float elapsedTime = 0.0f;

        Transform label_tran = MiniMissionLabel.transform;

        Vector3 startingPos = label_tran.localPosition;
        Vector3 newPosition = MiniMissionLabelPosition;
        float time = 0.5f;

        while (elapsedTime < time)
        {
            // The lerp parameter is elapsed / 0.5, so the banner is halfway after 0.25 s.
            label_tran.localPosition  = Vector3.Lerp(startingPos, newPosition, (elapsedTime / time));
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        
        yield return new WaitForSeconds(3);
        
        elapsedTime = 0.0f;
        // Swapping the ends makes the return leg run from where the banner now is back to its
        // original position.
        newPosition = startingPos;
        startingPos = label_tran.localPosition;

        while (elapsedTime < time)
        {
            label_tran.localPosition = Vector3.Lerp(startingPos, newPosition, (elapsedTime / time));
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        IsShowingMiniMissionCompleted = false;
    }


    public void ShowInGamePanel(bool show_it)
    {
        if (show_it)
        {
            IngameGUIPanel.SetActiveRecursively(true);
        }
        else
        {
            IngameGUIPanel.SetActiveRecursively(false);
        }        
    }

    public void ShowPauseMenu(bool show_it)
    {
        if (show_it)
        {
            // The pause and in-game panels are always toggled in opposite directions.
            IngameGUIPanel.SetActiveRecursively(false);
            PausePanel.SetActiveRecursively(true);
        }
        else
        {
            IngameGUIPanel.SetActiveRecursively(true);
            PausePanel.SetActiveRecursively(false);
        }
    }

    public void SetLevelMessageColour(Color c)
    {
        LevelMessageTextColour = c;
        // The fade end colour copies the text colour with alpha set to 0.
        LevelMessageFadeColour = LevelMessageTextColour;
        LevelMessageFadeColour.a = 0.0f;
    }

    public void SetLevelMessageFade(bool f)
    {
        LevelMessageFade = f;
    }

    public void ShowLevelMessage(string level_message, float seconds, float size = 80.0f)
    {
        // Resetting the finish flag and fade step and restoring the full text colour means a
        // message shown mid-fade starts opaque again.
        LevelMessageFinished = false;
        LevelMessageFadeStep = 0.0f;
        LevelMessage.color = LevelMessageTextColour;
        LevelMessage.text = level_message;
        // size sets both the x and y scale directly; the default is 80.
        LevelMessage.cachedTransform.localScale = new Vector3(size, size, 1.0f);
       
        // A value of 0 seconds means no deadline: the message stays until another call replaces
        // it, and HasLevelMessageFinished stays false.
        if (seconds == 0.0f)
        {
            LevelMessageDisplayUntil = 0.0f;
        }
        else
        {
            LevelMessageDisplayUntil = Time.time + seconds;
        }
    }

    public void ShowCloneGelPanel(bool show_panel, int amount_stan = 0, int amount_adv = 0, int amount_elite = 0)
    {
        if (show_panel)
        {
            // The counts passed in are shown as given; UpdateGelPanel later replaces them with
            // inventory counts while the panel is active.
            TheGameBehaviour.I().SetIngamePauseMode(true);
            CloneGelPanel.SetActive(true);
            CloneRegenStandard.text = "" + amount_stan;
            CloneRegenAdvanced.text = "" + amount_adv;
            CloneRegenElite.text = "" + amount_elite;
        }
        else
        {
            CloneGelPanel.SetActive(false);
            TheGameBehaviour.I().SetIngamePauseMode(false);
        }
    }    

    public void ShowRepeatedDeathPanel()
    {
        TheGameBehaviour.I().SetIngamePauseMode(true);
        TheDeathRepeatedPanel.SetActiveRecursively(true);
    }

    public void UpdateGelPanel()
    {
        // Runs only while the panel is active. Each count is read from the inventory item for that
        // gel type, and a missing item shows as 0.
        if (CloneGelPanel != null)
        {
            if (CloneGelPanel.active)
            {
                ItemBase gel_std = ItemBaseManager.GetItemFromHash("52F5FF0D466DBDD77A323B3ED09A6E0FA4854680");
                ItemBase gel_adv = ItemBaseManager.GetItemFromHash("06503ABCAA019CE6309F57A679074F4682877C59");
                ItemBase gel_elite = ItemBaseManager.GetItemFromHash("AEC938027878612D34226C17C492399DA8293B06");
                
                int amount_std   = (gel_std != null ? gel_std.GetItemCount() : 0);
                int amount_adv   = (gel_adv != null ? gel_adv.GetItemCount() : 0);
                int amount_elite = (gel_elite != null ? gel_elite.GetItemCount() : 0);

                CloneRegenStandard.text = "" + amount_std;
                CloneRegenAdvanced.text = "" + amount_adv;
                CloneRegenElite.text = "" + amount_elite;
            }
        }

        // The repeated-death panel refreshes its money display through its own DeathRepeatedPanel
        // component.
        if (TheDeathRepeatedPanel.active)
        {
            TheDeathRepeatedPanel.GetComponent<DeathRepeatedPanel>().UpdateMoney();
        }
    }

    public bool HasLevelMessageFinished()
    {
        return LevelMessageFinished;
    }

    /// <summary>
    /// These are static, so the debug mode and sensitivity persist across scene loads and across
    /// GUIScript instances.
    /// </summary>
    private static bool IXTADOR_SENSE_DEBUG_MODE = false;
    private static float IXTADOR_SENSE_FLOAT = 0.0f;

    public void DebugUpdate()
    {
        // Button Y toggles sense mode. Entering it loads the stored value and calls
        // SetGodMode(false); leaving it clears the debug text and calls SetGodMode(true).
        if (IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_Y))
        {
            if (IXTADOR_SENSE_DEBUG_MODE)
            {
                PlayerControl.I().SetGodMode(true);
                DebugText.text = string.Empty;
                IXTADOR_SENSE_DEBUG_MODE = false;
            }
            else
            {
                // Reads the value under "TILT" but saves under "IXTADOR_SENSE_FLOAT", so the two keys
                // can differ.
                IXTADOR_SENSE_FLOAT = CloudPrefs.getFloat("TILT");
                PlayerControl.I().SetGodMode(false);
                IXTADOR_SENSE_DEBUG_MODE = true;
            }
        }

        if (IXTADOR_SENSE_DEBUG_MODE)
        {
            DebugText.text = "SENSE: " + IXTADOR_SENSE_FLOAT;

            // Each A press lowers and each B press raises the sensitivity by 0.005, so 0.1 becomes
            // 0.095 after one A press. The new value is applied to the tilt factor and stored at
            // once.
            if (IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_A))
            {
                IXTADOR_SENSE_FLOAT -= 0.005f;
                AccelerationControl.SetTiltFactor(IXTADOR_SENSE_FLOAT);
                CloudPrefs.setFloat("IXTADOR_SENSE_FLOAT", IXTADOR_SENSE_FLOAT);
            }

            if (IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_B))
            {
                IXTADOR_SENSE_FLOAT += 0.005f;
                AccelerationControl.SetTiltFactor(IXTADOR_SENSE_FLOAT);
                CloudPrefs.setFloat("IXTADOR_SENSE_FLOAT", IXTADOR_SENSE_FLOAT);
            }
        }
    }
}
