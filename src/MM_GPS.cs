/*
 * While active, subscribes to the turn-slide and new-tile events for the length of a level.
 * LevelEnd saves progress and then unsubscribes through DeRegisterEvents. Both steps run only
 * under IsActive, so an inactive mission neither attaches nor saves.
 */
using UnityEngine;

public class MM_GPS : MiniMissionBase
{
    public MM_GPS( string ID, string title, string description, string world, int level )
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        base.Init();
    }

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
        MiniMissionManager.eTurnSlide += new MiniMissionManager.SlideUpdateEventHandler(HandleMiniMissionManagereTurnSlide);
        MiniMissionManager.eNewTileSpawned += new MiniMissionManager.BlockEventHandler(HandleMiniMissionManagereNewTileSpawned);
        base.RegisterEvents();
    }

    void HandleMiniMissionManagereNewTileSpawned(BlockProperty block)
    {

    }

    void HandleMiniMissionManagereTurnSlide(float f, bool turn_left)
    {

    }

    /// <summary>
    /// Each removal builds a new delegate to the same method. Delegate removal matches by target
    /// and method, so this detaches the handlers added in RegisterEvents.
    /// </summary>
    public override void DeRegisterEvents()
    {
        MiniMissionManager.eTurnSlide -= new MiniMissionManager.SlideUpdateEventHandler(HandleMiniMissionManagereTurnSlide);
        MiniMissionManager.eNewTileSpawned -= new MiniMissionManager.BlockEventHandler(HandleMiniMissionManagereNewTileSpawned);
    }
}
