/*
 * Completes once the game's alien count reaches twice the current level's MinAliens. The check
 * runs on every frame update while the mission is active. Subscription happens at LevelStart only
 * if active; completion or LevelEnd saves and unsubscribes.
 */
using UnityEngine;

public class MM_CatchDoubleReq : MiniMissionBase
{
	public MM_CatchDoubleReq(string ID, string title, string description, string world, int level)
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
		MiniMissionManager.eFrameUpdate += HandleMiniMissionManagereFrameUpdate;
		base.RegisterEvents();
	}
	
	void HandleMiniMissionManagereFrameUpdate ()
	{
		// With MinAliens 15, TheGame.I().Aliens must reach 30.
		if (TheGame.I().Aliens >= (WorldManager.CurrentLevel.MinAliens * 2))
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
		 MiniMissionManager.eFrameUpdate -= HandleMiniMissionManagereFrameUpdate;
	}
}
