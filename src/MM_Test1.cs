using UnityEngine;

/// <summary>
/// Side mission that completes once enough aliens whose name contains AlienName have been caught;
/// with GlobalState the count carries over between runs.
/// </summary>
public class MM_Test1 : MiniMissionBase {


	//state variable
	private int AliensCaught;
	private int AlienTarget;
	
	private string AlienName = string.Empty;
	/// <summary>
	/// When true the catch count is saved to and loaded from MiniMissionStates[0]; when false it
	/// restarts at zero each level.
	/// </summary>
	private bool GlobalState;
	
	//class constructor..
	public  MM_Test1(string id, string title, string desc, int points, int level, int caught_number, string alien_name, bool global_game)
	{
		
		//there will be a few properties for you to pass in
		//usually thats the mini mission id, the name of the minimission
		//its brief description, points it will offer
		MiniMissionID = id.ToUpper();
		MiniMissionTitle = title;
		MiniMissionDescription = desc;
		MiniMissionPoints = points;
		MiniMissionLevel = level;
		AlienName = alien_name;
		AlienTarget = caught_number;
		GlobalState = global_game;
		
		//initialize the mission states variable
		//if mission has not states it usually has 1 (just set to string.empty)
		//if it has states you create an array of states and
		//use them to update your mision.
		//each mini mission points to a GUI via sprites
		MiniMissionStates = new string[1];
		// One state slot holds the catch count as text, so Load and Save both rely on index 0
		// existing.
		MiniMissionStates[0] = string.Empty;
		
		//do your own initialization along with state initialization
		Init();
	}
	
	public override void Init()
	{
		base.Init();
		//do all your initialisation here..
		
	}
	
	public override void Load()
	{
		base.Load();
		// A state that does not parse as an integer leaves AliensCaught unchanged, so an empty
		// slot means a count of zero.
		if (GlobalState && MiniMissionStates != null && MiniMissionStates.Length > 0)
		{
	 		int AliensCaught_tock = 0;
			if (int.TryParse(MiniMissionStates[0], out AliensCaught_tock))
			{
				AliensCaught = AliensCaught_tock;
			}
		}
	}
	
	public override void Save()
	{
		// The count is written into the state slot before the base Save runs.
		if (GlobalState)
		{
			//save the state of the mini mission in the list..
			MiniMissionStates[0] = string.Empty + AliensCaught;
		}
		base.Save();
	}
	
	public override bool CanBeActivated()
	{
		// Activation is decided by the base rule, and the result is stored in IsActive, which
		// LevelStart and LevelEnd both check.
		base.IsActive = base.CanBeActivated();
		
		return (IsActive);
	}
	
	public override void LevelStart()
	{
		if (IsActive)
		{
			if (!GlobalState) AliensCaught = 0;
			RegisterEvents();
			base.LevelStart();
		}
	}
	
	public override void LevelEnd()
	{
		if (IsActive)
		{
			// Saving before deregistering keeps the last catches of the level in the stored state.
			Save();
			DeRegisterEvents();
			base.LevelEnd();
		}
	}
	
	public override void RegisterEvents()
	{
		MiniMissionManager.eEnemyCaught += HandleMiniMissionManagereEnemyCaught;
		MiniMissionManager.eTurnSlide += HandleMiniMissionManagereTurnSlide;
		MiniMissionManager.eAlienBehindPlayer += HandleMiniMissionManagereAlienBehindPlayer;
		MiniMissionManager.eScoreUpdate += HandleMiniMissionManagereScoreUpdate;
		MiniMissionManager.ePlayerStart += HandleMiniMissionManagerePlayerStart;
		MiniMissionManager.ePlayerNewTileEntered += HandleMiniMissionManagerePlayerNewTileEntered;
		MiniMissionManager.eNewTileSpawned += HandleMiniMissionManagereNewTileSpawned;
		base.RegisterEvents();
	}
	
	void HandleMiniMissionManagereNewTileSpawned (BlockProperty block)
	{
	}
	
	void HandleMiniMissionManagerePlayerNewTileEntered (BlockProperty block)
	{
	}
	
	void HandleMiniMissionManagerePlayerStart ()
	{
	}
	
	int HandleMiniMissionManagereScoreUpdate (int i)
	{
		return (i);
	}
	
	int HandleMiniMissionManagereAlienBehindPlayer (AlienObject AlienCaught, float TimeCaught)
	{
		//do nothing..
		return (0);
	}
	
	void HandleMiniMissionManagereTurnSlide (float slide_time, bool leftturn)
	{
		//do nothing..
	}
	
	public override void DeRegisterEvents()
	{
		MiniMissionManager.eEnemyCaught -= HandleMiniMissionManagereEnemyCaught;
		MiniMissionManager.eTurnSlide -= HandleMiniMissionManagereTurnSlide;
		MiniMissionManager.eAlienBehindPlayer -= HandleMiniMissionManagereAlienBehindPlayer;
		MiniMissionManager.eScoreUpdate -= HandleMiniMissionManagereScoreUpdate;
		MiniMissionManager.ePlayerStart -= HandleMiniMissionManagerePlayerStart;
		MiniMissionManager.ePlayerNewTileEntered -= HandleMiniMissionManagerePlayerNewTileEntered;
		MiniMissionManager.eNewTileSpawned -= HandleMiniMissionManagereNewTileSpawned;
		base.DeRegisterEvents();
	}
	
	/// <summary>
	/// The match is a substring test, so an AlienName of "Blob" also counts an alien named
	/// "BlobKing_2".
	/// </summary>
	int HandleMiniMissionManagereEnemyCaught (AlienObject AlienCaught, float TimeCaught)
	{
		if (AlienCaught.name.Contains(AlienName))
		{
			AliensCaught ++;
		}
		
		// At least the target, so a target of 5 completes on the fifth matching catch.
		if (AliensCaught >= AlienTarget)
		{
			IsCompleted = true;
			IsActive = false;
			Save();
			// Handlers are removed right away so later catches in the same run do not report
			// completion again.
			DeRegisterEvents();
			MiniMissionManager.MissionCompleted(this);
		}
		
		return (0);
	}
	
	
}
