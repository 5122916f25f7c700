/// <summary>
/// Holds the state and lifecycle of one mini-mission. Init uppercases the ID, looks up the title
/// and description text keyed on it, keeps an untouched copy of the description, restores saved
/// progress through Load, then registers with MiniMissionManager under the assigned world name and
/// level. MiniMissionID and the world fields need to be set before Init, since the text lookup and
/// registration read them. Progress is stored in PlayerProfile under the ID as a completed flag, an
/// active flag and a string array of states.
/// </summary>
public class MiniMissionBase
{
    protected string MiniMissionID = string.Empty;

    protected string MiniMissionTitle = string.Empty;

    protected string MiniMissionDescription = string.Empty;

    protected string MiniMissionGroup = string.Empty;

    protected string MiniMissionDescriptionOriginal = string.Empty;

    protected string MiniMissionStatus = string.Empty;

    protected string MiniMissionAssignedWorldName = string.Empty;

    protected int MiniMissionPoints = 0;

    protected string[] MiniMissionStates;

    protected int MiniMissionLevel = 0;

    protected int MiniMissionAssignedWorldLevel = 0;

    protected bool IsCompleted = false;

    protected bool IsActive = false;

    public MiniMissionBase()
    {
    }

    public virtual void Init()
    {
        // Uppercasing comes first, so the text keys and the save key share one form: an ID of
        // "abc" looks up "ABC_TITLE".
        MiniMissionID = MiniMissionID.ToUpper();
        MiniMissionTitle = TextManager.GetText(MiniMissionID + "_TITLE");
        MiniMissionDescription = TextManager.GetText(MiniMissionID + "_DESC");
        // The unchanged copy lets UpdateStatus, LevelStart and LevelEnd rebuild the description
        // instead of appending to it again.
        MiniMissionDescriptionOriginal = MiniMissionDescription;
        Load();
        MiniMissionManager.Register(this, MiniMissionAssignedWorldName, MiniMissionAssignedWorldLevel);
    }

    public virtual void Load()
    {
        string[] array = PlayerProfile.I().LoadMiniMission(MiniMissionID, out IsCompleted, out IsActive);
        // The saved active flag is overwritten here, so a loaded mission always starts inactive
        // until Activate is called.
        IsActive = false;
        // A null or empty saved array leaves MiniMissionStates as it was, which may be null.
        if (array != null && array.Length > 0)
        {
            MiniMissionStates = array;
        }
    }

    public virtual void UpdateStatus(int have, int must)
    {
        if (!IsCompleted)
        {
            // With have 3 and must 5 this gives the original text followed by " (3/5)", replacing
            // any earlier counter.
            MiniMissionDescription = MiniMissionDescriptionOriginal + " (" + have + "/" + must + ")";
        }
    }

    public virtual void Save()
    {
        PlayerProfile.I().SaveMiniMission(MiniMissionID, IsCompleted, IsActive, MiniMissionStates);
    }

    public virtual bool CanBeActivated()
    {
        return !IsCompleted;
    }

    public virtual void LevelStart()
    {
        MiniMissionStatus = string.Empty;
        MiniMissionDescription = MiniMissionDescriptionOriginal;
    }

    public virtual void LevelEnd()
    {
        MiniMissionStatus = string.Empty;
        MiniMissionDescription = MiniMissionDescriptionOriginal;
    }

    public virtual void RegisterEvents()
    {
    }

    public virtual void DeRegisterEvents()
    {
    }

    public virtual void Activate()
    {
        IsActive = true;
    }

    public virtual void DeActivate()
    {
        IsActive = false;
    }

    public void DebugUnSave()
    {
        // MarkAsIncomplete saves first, so ResetMiniMission is the last write to the profile.
        MarkAsIncomplete();
        PlayerProfile.I().ResetMiniMission(MiniMissionID);
    }

    public void DebugSetCompleted()
    {
        IsCompleted = true;
        Save();
    }

    public virtual void MarkAsIncomplete()
    {
        IsCompleted = false;
        if (MiniMissionStates != null && MiniMissionStates.Length > 0)
        {
            // Only the first state entry is cleared; the other entries are saved unchanged.
            MiniMissionStates[0] = string.Empty;
        }
        Save();
    }

    public string Title
    {
        get
        {
            return MiniMissionTitle;
        }
    }

    public string Description
    {
        get
        {
            return MiniMissionDescription;
        }
    }

    public int Points
    {
        get
        {
            return MiniMissionPoints;
        }
    }

    public string ID
    {
        get
        {
            return MiniMissionID;
        }
    }

    public bool Active
    {
        get
        {
            return IsActive;
        }
    }

    public int Level
    {
        get
        {
            return MiniMissionLevel;
        }
    }

    public int WorldLevel
    {
        get
        {
            return MiniMissionAssignedWorldLevel;
        }
    }

    public string WorldName
    {
        get
        {
            return MiniMissionAssignedWorldName;
        }
    }

    public string Group
    {
        get
        {
            return MiniMissionGroup;
        }
    }

    public bool Completed
    {
        get
        {
            return IsCompleted;
        }
    }
}
