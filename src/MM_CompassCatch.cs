/*
 * Completes after the player has caught aliens while the device faces each of the four compass
 * directions. At the moment of a catch, the catch handler samples the magnetic heading and sets
 * the flag for whichever 20-degree window the heading falls in. During play, the frame handler
 * shows the current direction with the four flags and checks for completion. The label is looked
 * up by the player-start handler, and the catch handler uses it without a null check. The compass
 * is switched on only for an active mission at level start and is switched off at every level end.
 */
using UnityEngine;

public class MM_CompassCatch : MiniMissionBase
{
    private bool CatchNorth;
    private bool CatchEast;
    private bool CatchSouth;
    private bool CatchWest;
    UILabel MiniMissionLabel;

    public MM_CompassCatch(string ID, string title, string description, string world, int level)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        Init();
    }

    public override void LevelStart()
    {
        // The flags reset at each level start, so all four directions must be caught within a
        // single level.
        CatchNorth = false;
        CatchEast = false;
        CatchSouth = false;
        CatchWest = false;
        if (IsActive)
        {
            Input.compass.enabled = true;
            RegisterEvents();
            base.LevelStart();
        }
    }

    public override void LevelEnd()
    {
        if (MiniMissionLabel != null)
        {
            MiniMissionLabel.text = string.Empty;
        }
        Input.compass.enabled = false;
        if (IsActive == true)
        {
            Save();
            DeRegisterEvents();
            base.LevelEnd();
        }
    }

    public override void RegisterEvents()
    {
        MiniMissionManager.eFrameUpdate += HandleMiniMissionFrameUpdate;
        MiniMissionManager.eEnemyCaught += HandleMiniMissionEnemyCaught;
        MiniMissionManager.ePlayerStart += HandlePlayerStart;
        base.RegisterEvents();
    }

    void HandlePlayerStart()
    {
        if (MiniMissionLabel == null)
        {
            GameObject label = GameObject.Find("MiniMissionGUILabel");
            MiniMissionLabel = label.GetComponent<UILabel>();
        }

        MiniMissionLabel.text = string.Empty;
    }

    private int HandleMiniMissionEnemyCaught(AlienObject AlienCaught, float TimeCaught)
    {
        if (IsCompleted == false)
        {
            // North spans both ends of the scale, 0 to 10 and 350 to 360 degrees. The other
            // windows are 80 to 100 for east, 170 to 190 for south and 260 to 280 for west. A
            // catch at 45 degrees falls in none of them and changes nothing.
            if ((Input.compass.magneticHeading >= 0 && Input.compass.magneticHeading <= 10)
             || (Input.compass.magneticHeading <= 360 && Input.compass.magneticHeading >= 350))
            {
                // The label is written before the flag is set, so it shows the flags as they were
                // before this catch. The bools print as True or False in the order north, south,
                // east, west.
                MiniMissionLabel.text = "THE NORTH " + CatchNorth + " " +  CatchSouth + " " + CatchEast + " " + CatchWest ;
                CatchNorth = true;
            }
            if (Input.compass.magneticHeading >= 260 && Input.compass.magneticHeading <= 280)
            {
                MiniMissionLabel.text = "THE WEST " + CatchNorth + " " +  CatchSouth + " " + CatchEast + " " + CatchWest;
                CatchWest = true;
            }
            if (Input.compass.magneticHeading >= 80 && Input.compass.magneticHeading <= 100)
            {
                MiniMissionLabel.text = "THE EAST " + CatchNorth + " " + CatchSouth + " " + CatchEast + " " + CatchWest;
                CatchEast = true;
            }
            if (Input.compass.magneticHeading >= 170 && Input.compass.magneticHeading <= 190)
            {
                MiniMissionLabel.text = "THE SOUTH " + CatchNorth + " " +  CatchSouth + " " + CatchEast + " " + CatchWest;
                CatchSouth = true;
            }
        }

        return 0;
    }

    void HandleMiniMissionFrameUpdate()
    {
        // Completion is checked only here, so it waits for a frame in the play state that comes
        // after the label has been found.
        if (TheGame.GameState == TheGame.eGameState.STATE_PLAY)
        {
            if (MiniMissionLabel != null)
            {
	            if ((Input.compass.magneticHeading >= 0 && Input.compass.magneticHeading <= 10)
	              || (Input.compass.magneticHeading <= 360 && Input.compass.magneticHeading >= 350))
	            {
	                MiniMissionLabel.text = "THE NORTH " + CatchNorth + " " +  CatchSouth + " " + CatchEast + " " + CatchWest;
	            }
	            if (Input.compass.magneticHeading >= 260 && Input.compass.magneticHeading <= 280)
	            {
	                MiniMissionLabel.text = "THE WEST " + CatchNorth + " " +  CatchSouth + " " + CatchEast + " " + CatchWest;
	            }
	            if (Input.compass.magneticHeading >= 80 && Input.compass.magneticHeading <= 100)
	            {
	                MiniMissionLabel.text = "THE EAST " + CatchNorth + " " + CatchSouth + " " + CatchEast + " " + CatchWest;
	            }
	            if (Input.compass.magneticHeading >= 170 && Input.compass.magneticHeading <= 190)
	            {
	                MiniMissionLabel.text = "THE SOUTH " + CatchNorth + " " +  CatchSouth + " " + CatchEast + " " + CatchWest;
	            }
               
	            // Example: catches at 5, 90, 180 and 270 degrees set all four flags, and the next
	            // qualifying frame completes the mission.
	            if (CatchEast == true && CatchWest == true && CatchNorth == true && CatchSouth == true)
	            {
	                MiniMissionLabel.text = string.Empty;
	                IsCompleted = true;
	                IsActive = false;
	
	                Save();
	
	                DeRegisterEvents();
	                MiniMissionManager.MissionCompleted(this);
	            }
          }
        }
    }

    public override void DeRegisterEvents()
    {
        MiniMissionManager.eFrameUpdate -= HandleMiniMissionFrameUpdate;
        MiniMissionManager.eEnemyCaught -= HandleMiniMissionEnemyCaught;
        MiniMissionManager.ePlayerStart -= HandlePlayerStart;
    }
}
