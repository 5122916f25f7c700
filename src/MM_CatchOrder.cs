/*
 * Requires the player to catch aliens in a fixed sequence taken from a two-column table. The first
 * column is matched against the caught alien's name, and the second is shown on the mission label.
 * CurrentCatchAlienEntry is the row being waited for: a match advances it and announces the next
 * row, and a miss sends it back to the first row. The player-start handler finds the label and
 * announces the current row, so it has to run before the catch handler, which writes to the label
 * without a null check.
 */
using UnityEngine;

public class MM_CatchOrder : MiniMissionBase
{
    private int CurrentCatchAlienEntry;
    /// <summary>
    /// Rows of name fragment and label text. Length / 2 is the row count, so with three rows Length
    /// is 6 and the mission needs three correct catches in a row.
    /// </summary>
    private string[,] Aliens;
    UILabel MiniMissionLabel;

    public MM_CatchOrder(string ID, string title, string description, string world, int level, string[,]aliens)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        Aliens = aliens;
        CurrentCatchAlienEntry = 0;
        Init();
    }

    public void PlayCatchVO(string alien_color)
    {
        // PINK is renamed to WHITE before the checks, so it shares the WHITE key and the default
        // value 3. BLUE passes 2, GREEN and YELLOW pass 4, and RED and PURPLE pass 6.
        string color_to_check = alien_color.ToUpper();
        int rand = 3;

        if (color_to_check == "PINK")
        {
            color_to_check = "WHITE";
        }
        if (color_to_check == "BLUE")
        {
            rand = 2;
        }
        if (color_to_check == "GREEN" || color_to_check == "YELLOW")
        {
            rand = 4;
        }
        if (color_to_check == "RED" || color_to_check == "PURPLE")
        {
            rand = 6;
        }
        TextManager.PlayVORandNoSub("CHALLENGE_CATCH_" + color_to_check, rand);

    }
  
    public override void LevelStart()
    {
        CurrentCatchAlienEntry = 0;

        if(IsActive)
        {
            RegisterEvents();
            base.LevelStart();
            TextManager.PlayVO("CHALLENGE_CATCH_SPECIFIC_INTRO");
        }
    }

    public override void LevelEnd()
    {
        if (MiniMissionLabel != null)
        {
            MiniMissionLabel.text = string.Empty;
        }

        if (IsActive == true)
        {
            Save();
            DeRegisterEvents();
            base.LevelEnd();
        }
    }

    public override void RegisterEvents()
    {
        MiniMissionManager.eEnemyCaught += HandleMiniMissionManagereEnemyCaught;
        MiniMissionManager.ePlayerStart += HandleMiniMissionManagerPlayerStart;
        base.RegisterEvents();
    }

    public void HandleMiniMissionManagerPlayerStart()
    {
        if( MiniMissionLabel == null)
        {
            GameObject label = GameObject.Find("MiniMissionGUILabel");
            MiniMissionLabel = label.GetComponent<UILabel>();
        }

        // Shows the label text of the row currently expected and plays its voice line.
        MiniMissionLabel.text = Aliens[CurrentCatchAlienEntry, 1].ToUpper();

        PlayCatchVO(Aliens[CurrentCatchAlienEntry, 0]);
    }

    private int HandleMiniMissionManagereEnemyCaught(AlienObject AlienCaught, float TimeCaught)
    {
   
        // The bound test comes first, so the row lookup is never made past the end of the table.
        // The match is a case-insensitive substring test on the alien's name.
        if (CurrentCatchAlienEntry < Aliens.Length / 2 &&  AlienCaught.name.ToLower().Contains(Aliens[CurrentCatchAlienEntry, 0].ToLower()))
        {
            CurrentCatchAlienEntry++;
            // Reads the next row only while one exists. After the last match, the index equals the
            // row count and the completion check below takes over.
            if (CurrentCatchAlienEntry < Aliens.Length / 2)
            {
                MiniMissionLabel.text = Aliens[CurrentCatchAlienEntry, 1].ToUpper();
                PlayCatchVO(Aliens[CurrentCatchAlienEntry, 0]);
            }
        }
        else
        {
            // Any wrong catch restarts the sequence from the first row, not just the current step.
            CurrentCatchAlienEntry = 0;
            MiniMissionLabel.text = Aliens[CurrentCatchAlienEntry, 1].ToUpper();
            TextManager.PlayVORand("CHALLENGE_CATCH_WRONG", 4);
        }
       
      

        if (CurrentCatchAlienEntry >= Aliens.Length/2)
        {
            IsCompleted = true;
            IsActive = false;

            Save();

            DeRegisterEvents();
            MiniMissionLabel.text = string.Empty;
            MiniMissionManager.MissionCompleted(this);
        }

        return 0;
    }

    public override void DeRegisterEvents()
    {
        MiniMissionManager.eEnemyCaught -= HandleMiniMissionManagereEnemyCaught;
        MiniMissionManager.ePlayerStart -= HandleMiniMissionManagerPlayerStart;
    }
}
