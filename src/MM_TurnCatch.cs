/*
 * Completes after TurnsRequired turn slides, each reached with exactly CatchPerTurn hostile
 * catches since the previous slide. Catches raise a counter that each slide checks, records and
 * resets, updating the shown progress. The frame update tests for the required number of turns.
 * Both counters reset at LevelStart.
 */
using UnityEngine;

public class MM_TurnCatch : MiniMissionBase
{
	public MM_TurnCatch(string ID, string title, string description, string world, int level, int catch_per_turn, int turns_required)
	{
		MiniMissionID = ID.ToUpper();
		MiniMissionTitle = title;
		MiniMissionDescription = description;
		MiniMissionAssignedWorldLevel = level;
		MiniMissionAssignedWorldName = world;
		IsCompleted = false;
		CatchPerTurn = catch_per_turn;
		TurnsRequired = turns_required;
		Init();
		UpdateStatus(0,TurnsRequired);
	}
	
	int AlienCaught = 0;
	int TurnCaught = 0;
	int CatchPerTurn = 0;
	int TurnsRequired = 0;
	
	public override void LevelStart()
	{
		AlienCaught = 0;
		TurnCaught = 0;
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
		MiniMissionManager.eTurnSlide += HandleMiniMissionManagereTurnSlide;
		MiniMissionManager.eEnemyCaught += HandleMiniMissionManagereEnemyCaught;
		MiniMissionManager.eFrameUpdate += HandleMiniMissionManagerFrameUpdate;
		base.RegisterEvents();
	}
	
	int HandleMiniMissionManagereEnemyCaught (AlienObject Alien, float TimeCaught)
	{
		if (!Alien.IsFriendly)
		{
			AlienCaught += 1;
		}
		return 0;
	}
	
	void HandleMiniMissionManagereTurnSlide (float f, bool IsLeftTurn)
	{
		// Equality means catching more than CatchPerTurn does not count. With CatchPerTurn 2 and
		// TurnsRequired 3, slides after 2, 3, 2 and 2 catches give 1, 1, 2 and 3 counted turns.
		if (AlienCaught == CatchPerTurn)
		{
			TurnCaught += 1;
		}		
		UpdateStatus(TurnCaught,TurnsRequired);
		// Catches made before the first slide of a level count toward that slide.
		AlienCaught = 0;
	}
	
	void HandleMiniMissionManagerFrameUpdate ()
	{
		// A TurnsRequired of 0 completes on the first frame after registration.
		if (TurnCaught == TurnsRequired)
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
		MiniMissionManager.eTurnSlide -= HandleMiniMissionManagereTurnSlide;
		MiniMissionManager.eEnemyCaught -= HandleMiniMissionManagereEnemyCaught;
		MiniMissionManager.eFrameUpdate -= HandleMiniMissionManagerFrameUpdate;
	}
}
