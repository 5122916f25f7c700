/*
 * Completes once the player goes NoItemTime seconds without picking up any item. Timer holds the
 * time of the last reset. The player-start event and every pickup set it to the current time, and
 * a per-frame check compares the time elapsed since then with NoItemTime. Any item resets the
 * clock, whatever it is.
 */
using UnityEngine;

public class MM_DontCollectItems : MiniMissionBase
{
    /// <summary>
    /// Set to 0 only in the constructor; until a player start or pickup sets it, the frame check
    /// measures from that stored value.
    /// </summary>
    private float Timer;
    private float NoItemTime;

    public MM_DontCollectItems(string ID, string title, string description, string world, int level, float no_item_time)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        NoItemTime = no_item_time;
        Timer = 0;
        Init();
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
        MiniMissionManager.ePlayerStart += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionPlayerStart);
        MiniMissionManager.eFrameUpdate += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionFrameUpdate);
        MiniMissionManager.ePlayerItemPickupHandler += new MiniMissionManager.ItemPickupHandler(HandleMiniMissionManagerePlayerItemPickupHandler);
        base.RegisterEvents();
    }

    void HandleMiniMissionManagerePlayerItemPickupHandler(ItemBase picked_up_item)
    {
        Timer = Time.time;
    }

    void HandleMiniMissionPlayerStart()
    {
        Timer = Time.time;
    }

    void HandleMiniMissionFrameUpdate()
    {
        // Example: NoItemTime 10 and the last pickup at 25s; the mission completes on the first
        // frame at or after 35s unless another pickup comes first.
        if (!IsCompleted && Time.time - Timer >= NoItemTime)
        {
            IsCompleted = true;
            IsActive = false;
            Save();
            DeRegisterEvents();
            MiniMissionManager.MissionCompleted(this);
        }
    }

    public override void DeRegisterEvents()
    {
        MiniMissionManager.eFrameUpdate -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionFrameUpdate);
        MiniMissionManager.ePlayerStart -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionPlayerStart);
        MiniMissionManager.ePlayerItemPickupHandler -= new MiniMissionManager.ItemPickupHandler(HandleMiniMissionManagerePlayerItemPickupHandler);
    }

}
