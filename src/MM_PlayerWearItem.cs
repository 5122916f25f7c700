/*
 * Completes when the player starts a level with a given name equipped in one customisation slot of
 * the character. On each player-start event it reads the current value for slot Custom from
 * PlayerProfile and compares it with ItemWearName. Handlers are attached only while active, and
 * success saves and detaches immediately.
 */
using UnityEngine;

public class MM_PlayerWearItem : MiniMissionBase
{
    private string ItemWearName;
    private ItemBase.eCustomisable Custom;

    public MM_PlayerWearItem(string ID, string title, string description, string world, int level, string wear_name, ItemBase.eCustomisable customise)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        ItemWearName = wear_name;
        Custom = customise;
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
        MiniMissionManager.ePlayerStart += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerPlayerStart);
        base.RegisterEvents();
    }

    void HandleMiniMissionManagerPlayerStart()
    {
        // String == is ordinal and case-sensitive, so the name has to match exactly.
        if (PlayerProfile.I().GetCharacterCustomisable(Custom) == ItemWearName)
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
        MiniMissionManager.ePlayerStart -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerPlayerStart);
        base.DeRegisterEvents();
    }
}
