/*
 * Completes a mission after a run of consecutive correct turns at junctions. The turn/slide event
 * reports a direction, and it only counts when the block identified under the player is a
 * JUNCTION. There, a turn matching LeftTurn extends the run and any other direction resets it to
 * zero, while turns elsewhere are ignored. A per-frame handler completes the mission once the run
 * reaches MaxTurnsNeeded, and LevelStart restarts the run.
 */
using UnityEngine;

public class MM_Turns : MiniMissionBase {
	
    private int CorrectTurnsInRow;
    private int MaxTurnsNeeded = 10;
    /// <summary>
    /// True when the mission asks for left turns, and compared with the event's IsLeftTurn flag.
    /// </summary>
    private bool LeftTurn;
	
    public MM_Turns(string ID, string title, string description, string world, int level, int correct_turns_required, bool left_turn)
    {
        this.MiniMissionID = ID.ToUpper();
        this.MiniMissionTitle = title;
        this.MiniMissionDescription = description;
        this.MiniMissionAssignedWorldLevel = level;
        this.MiniMissionAssignedWorldName = world;
        this.IsCompleted = false;
		this.MaxTurnsNeeded = correct_turns_required;
		this.LeftTurn = left_turn;
		this.Init ();
		this.UpdateStatus(0,this.MaxTurnsNeeded);
    }
	
    public override void LevelStart()
    {
		
		this.CorrectTurnsInRow = 0;
			
        if (IsActive)
        {			
            this.RegisterEvents();
            base.LevelStart();
        }
    }
	
    public override void LevelEnd()
    {
        if (IsActive)
        {
			this.Save();
            this.DeRegisterEvents();
            base.LevelEnd();
        }
    }
	
    public override void RegisterEvents()
    {
        MiniMissionManager.eTurnSlide += new MiniMissionManager.SlideUpdateEventHandler(HandleMiniMissionManagereTurnSlide);
		MiniMissionManager.eFrameUpdate += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagereFrameUpdate);
		
        base.RegisterEvents();
    }
	
	private void HandleMiniMissionManagereFrameUpdate()
	{
		if(this.CorrectTurnsInRow >= this.MaxTurnsNeeded)
		{
		    IsCompleted = true;
		    IsActive = false;
		    this.Save();
			this.DeRegisterEvents();
		    MiniMissionManager.MissionCompleted(this);
		}
	}
	
	private void HandleMiniMissionManagereTurnSlide (float f, bool IsLeftTurn)
	{

		// Example with MaxTurnsNeeded 3 and LeftTurn true: left, left, right at junctions gives 1,
		// 2, 0. Three lefts in a row then complete the mission on the next frame, and slides away
		// from a junction leave the run untouched.
		if(BlockIdentifier.CurrentBlockProperty != null && BlockIdentifier.CurrentBlockProperty.TheBlockType == BlockProperty.BlockType.JUNCTION)
		{
			if(IsLeftTurn == this.LeftTurn)
			{
				this.CorrectTurnsInRow++;
			}
			else
			{
				if(BlockIdentifier.CurrentBlockProperty != null && BlockIdentifier.CurrentBlockProperty.TheBlockType == BlockProperty.BlockType.JUNCTION)
				{
					// Player has not made the turn he was suppoed to make, kick him back to 0
			        this.CorrectTurnsInRow = 0;
				}
			}
			
			this.UpdateStatus(this.CorrectTurnsInRow,this.MaxTurnsNeeded);
		}
	}
	
    public override void DeRegisterEvents()
    {
        MiniMissionManager.eTurnSlide -= new MiniMissionManager.SlideUpdateEventHandler(HandleMiniMissionManagereTurnSlide);
		MiniMissionManager.eFrameUpdate -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagereFrameUpdate);
    }
	
	
}
