/*
 * Holds level and high-score data in static fields that outlive scene loads, because Awake marks
 * the object to persist. World data is loaded lazily: the first GetLevelsFromWorld call builds the
 * dictionary from the Data/Worlds resources, keyed by asset name, and later calls reuse it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameData : MonoBehaviour {
	static public string LevelToLoad = "Levels/EasyLevel";
	
	static public LevelData LoadedLevel;
	static public List<HighScoreUser> PlayersHighScore;
	static public Dictionary<string, WorldData> LoadedWorlds;
	
	/// <summary>
	/// The range is half-open: with min 100 and max 200, a distance of 100 is included and 200 is
	/// not. With no list, the result is empty.
	/// </summary>
	static public List<HighScoreUser> GetScorePlayers(float min, float max) {
		List<HighScoreUser> shortlist = new List<HighScoreUser>();
		if(PlayersHighScore != null) {
			foreach(HighScoreUser user in PlayersHighScore) {
				if(user.Distance >= min && user.Distance < max) {
					shortlist.Add(user);
				}
			}
		}
		return shortlist;
	}

	void Awake () {
		PlayersHighScore = new List<HighScoreUser>();
		DontDestroyOnLoad(transform.gameObject);
	}
	
	void Start () {
		if(PlayersHighScore == null)
			PlayersHighScore = new List<HighScoreUser>();
	}
	
	void Update () {
		
	}
	
	static public void LoadWorlds() {
		Object[] objects = Resources.LoadAll("Data/Worlds", typeof(WorldData));
		foreach(Object obj in objects) {
			WorldData t = (WorldData)obj;
			// Add throws on a duplicate asset name, and the call fails on a null dictionary, so
			// LoadedWorlds must be created before LoadWorlds runs.
			LoadedWorlds.Add(t.name, t);
		}
	}
	
	static public LevelData[] GetLevelsFromWorld(string world_name) {
		if(LoadedWorlds == null) {
			LoadedWorlds = new Dictionary<string, WorldData>();
			LoadWorlds();
		}
		
		if(LoadedWorlds.ContainsKey(world_name)) {
			return LoadedWorlds[world_name].Levels.ToArray();
		}
			
		// An unknown world name returns null, not an empty array.
		return null;
	}
}
