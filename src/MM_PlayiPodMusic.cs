/*
 * While active, subscribes to the player-start event for a level, then saves and detaches at level
 * end. The player-start handler has an empty body.
 */
using UnityEngine;

public class MM_PlayiPodMusic : MiniMissionBase
{
    public MM_PlayiPodMusic(string ID, string title, string description, string world, int level)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        base.Init();
    }

    /// <summary>
    /// Events are attached only for an active mission, which matches LevelEnd: it saves and
    /// detaches only under the same condition.
    /// </summary>
    public override void LevelStart()
    {
        if (IsActive)
        {
            RegisterEvents();
            base.LevelStart();
        }
    }

    public override void LevelEnd()
    {
        if (IsActive)
        {
            Save();
            DeRegisterEvents();
            base.LevelEnd();
        }
    }
    
    public override void RegisterEvents()
    {
        MiniMissionManager.ePlayerStart += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionPlayerStart);
        base.RegisterEvents();
    }

    public void HandleMiniMissionPlayerStart()
    {
    }

    public override void DeRegisterEvents()
    {
        MiniMissionManager.ePlayerStart -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionPlayerStart);
    }
}
