/*
 * Counts a streak of friendly alien catches within one level and completes the mission once the
 * streak reaches AlienCatchTotal. The catch handler advances or resets the streak and reports
 * progress, while the score handler decides what score each caught alien hands back to
 * MiniMissionManager. Both handlers are attached only when an active mission's level starts, and
 * they are detached on completion or at level end.
 */
using UnityEngine;

public class MM_CatchFriendly : MiniMissionBase
{
    private int AlienCatchTotal;
    private int CurrentAlienCatchAmount;
    private string Alien = string.Empty;

    public MM_CatchFriendly(string ID, string title, string description, string world, int level, int catch_amount)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        AlienCatchTotal = catch_amount;
        CurrentAlienCatchAmount = 0;
        Init();

        // Reports a starting progress of 0 out of AlienCatchTotal.
        UpdateStatus(0, AlienCatchTotal);
    }
    public override void LevelStart()
    {
        // The streak restarts at zero each level, whether or not the mission is active.
        CurrentAlienCatchAmount = 0;

        if (IsActive)
        {
            RegisterEvents();
            base.LevelStart();
        }
    }

    public override void LevelEnd()
    {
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
        MiniMissionManager.eEnemyScore += HandleMiniMissionManagereEnemyScore;
        base.RegisterEvents();
    }

    private int HandleMiniMissionManagereEnemyScore(AlienObject AlienCaught, out bool is_friendly)
    {
       
        // Friendly aliens score nothing while the streak is short of the target. Once it is
        // reached, they return six times their ScoreValue, negated.
        if (AlienCaught.IsFriendly)
        {
            is_friendly = false;
            if (CurrentAlienCatchAmount >= AlienCatchTotal)
            {
                return (int)(AlienCaught.ScoreValue * -6);
            }
            else
            {
                return 0;
            }
        }
        else
        {
            // IsFriendly is false in this branch, so the out flag is false in both branches. The
            // alien's own ScoreValue is returned unchanged.
            is_friendly = AlienCaught.IsFriendly;
            return (int)(AlienCaught.ScoreValue);
        }
    }

    private int HandleMiniMissionManagereEnemyCaught(AlienObject AlienCaught, float TimeCaught)
    {       
            if (AlienCaught.IsFriendly == true)
            {              
                   CurrentAlienCatchAmount++;
             }
            else
            {
                // The streak must be unbroken. With a total of 3, catching friendly, friendly,
                // then hostile leaves the count at 0, and three more friendly catches in a row are
                // needed.
                CurrentAlienCatchAmount = 0;
            }

        UpdateStatus(CurrentAlienCatchAmount, AlienCatchTotal);

        if (CurrentAlienCatchAmount >= AlienCatchTotal)
        {
            IsCompleted = true;
            IsActive = false;

            Save();

            DeRegisterEvents();
            MiniMissionManager.MissionCompleted(this);
        }

        return 0;
    }

    public override void DeRegisterEvents()
    {
        MiniMissionManager.eEnemyCaught -= HandleMiniMissionManagereEnemyCaught;
        MiniMissionManager.eEnemyScore -= HandleMiniMissionManagereEnemyScore;
    }
}
