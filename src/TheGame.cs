/*
 * Holds game-wide state in static fields and per-level scoring in a lazily created single
 * instance, returned identically by GetInstance and I(). Reset starts a level by clearing score,
 * multiplier and alien counters, restarting the level timer and stamping LevelTimeStart.
 * AlienCollected then advances the multiplier, credits score and records each catch's time since
 * that stamp. Those times and the current level's missions feed the star rating, while the static
 * helpers handle slow motion and platform alerts.
 */
using UnityEngine;
using System.Collections.Generic;

public class TheGame {
	public bool DoTutorialScoring;
	
	// game states. 
	public enum eGameState {
		STATE_NONE,
		STATE_MENU,       // player has to select if want to play
		STATE_PREROLL,    // count down timer before anything really happens, like to get them focused
		STATE_PLAY,       // level being played
		STATE_PAUSED,     // active level but paused, may or may not need a pause state
		STATE_DEATH,      // player is dead, show score
	}
	
	private const int TUTORIAL_MAX_EARN_ZHILLINGS = 250;
	private static TheGame TheGameInstance;
	
	// STARTUP MSGBOX INFORMATION
	public static string APP_RATE_TITLE = "Rate Catcha Catcha Aliens!";
	public static string APP_RATE_MESSAGE = "If you enjoy \"Catcha Catcha Aliens!\", please take a moment to rate it. Thank you!";
	public static string APP_UPDATE_INFO = "New Easter Bunny in-game outfit available in the outfit section of the shop! Be quick as it's free for a limited time only!";
	public static string GoToPlanetMenu = string.Empty;

	
	public static eGameState GameState;
	public static bool AskForReviewCheckDone;
	public static bool HasOneTimeGameInitAlreadyHappened;
	
	public float ScoreFactor = 1.0f;
	public int Multiplier = 1;
	public float Score;
	public int CreditLevelScore;
	public int TotalGameScore;
	public int Batteries;
	public float AlienCaughtSinceMultiplier;
	public int Aliens;
	public float LevelTimeStart;
	public float LevelPlayTime;
	public List<float> AlienScoreEntries;
	public QuickTimer LevelTimer;
	public bool NextLevelUnlocked;
	
	public TheGame() {
		LevelTimer = new QuickTimer();
	}
	
	public static TheGame GetInstance() {
		if(TheGameInstance == null)
			TheGameInstance = new TheGame();
		return TheGameInstance;
	}
	
	public static TheGame I()
	{
		if(TheGameInstance == null)
			TheGameInstance = new TheGame();
		return TheGameInstance;
	}

	public static void AskForGameReviewIfConditionsApply() {
		// The flag is static and is not saved, so the request is made at most once per run.
		if(AskForReviewCheckDone == false) {
			EtceteraAndroid.askForReview(5, 2, 48, APP_RATE_TITLE, APP_RATE_MESSAGE, false);
			AskForReviewCheckDone = true;
		}
	}
	
	public static bool IsInBulletTime() {
		// Any scale other than 1 counts, including 0.
		return Time.timeScale != 1.0f;
	}
	
	/// <summary>
	/// fixedDeltaTime is measured in scaled time, so 0.02 times 0.3 gives 0.006. That still equals
	/// 0.02 real seconds per physics step, which keeps slowed motion smooth.
	/// </summary>
	public static void BulletTime(bool activate_bullet) {
		if(activate_bullet) {
			Time.timeScale = 0.3f;
		} else {
			Time.timeScale = 1.0f;
		}
		// set fixed time scale to make it work all the time
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}
	
	/// <summary>
	/// CreditLevelScore and DoTutorialScoring keep their values.
	/// </summary>
	public void Reset() {
		Score = 0;
		ScoreFactor = 1.0f;
		Batteries = 0;
		Multiplier = 1;
		Aliens = 0;
		AlienCaughtSinceMultiplier = 0;
		LevelTimeStart = Time.time;
		LevelTimer.Stop();
		LevelTimer.Reset();
		NextLevelUnlocked = false;
		
		// The list is emptied but kept, so after Reset GetAlienScoreEntries returns an empty array
		// rather than null.
		if(AlienScoreEntries != null)
			AlienScoreEntries.Clear();
		
		TotalGameScore = 0;
	}
	
	public int GetLevelScore() {
		// RoundToInt rounds halves to the nearest even number, so 2.5 gives 2.
		return Mathf.RoundToInt(Score);
	}
	
	public int GetTotalGameScore() {
		return TotalGameScore;
	}
	
	public int GetCurrentMultiplier() {
		return Multiplier;
	}
	
	public float GetCurrentMPStatus() {
		if (Multiplier == 1 && AlienCaughtSinceMultiplier == 0) {
			return 0;
		} else {
			// Gives the share of catches made toward the next multiplier: 3 catches at multiplier
			// 1 give 3/5 = 0.6. The counter is a float, so fractions are kept, and the value stays
			// between 0 and 1 because the counter resets once it passes Multiplier*5.
			float level_finish_in = AlienCaughtSinceMultiplier/(Multiplier*5);
			return level_finish_in;
		}
	}
	
	public bool AlienCollected(int alien_score, out int new_score) {
		// tuturial credits stuff
		if(DoTutorialScoring) {
			// Tutorial scoring only credits the score: no catch, multiplier change or time is
			// recorded, and the result is always false.
			CreditLevelScore += alien_score;
			new_score = alien_score;
			return false;
		} 
		
		
		Aliens++;
		AlienCaughtSinceMultiplier++;
		bool needed_multiplier = false;
		
		// The multiplier rises on the catch after Multiplier*5. At multiplier 1 the sixth catch
		// makes it 2, and eleven more catches then make it 3.
		if(AlienCaughtSinceMultiplier > Multiplier*5) {
			Multiplier++;
			AlienCaughtSinceMultiplier = 0;
			needed_multiplier = true;
			
			MiniMissionManager.EventMultiplierUpdate();
		}
		
		if(WorldManager.IsTutorialLevel() > 0) {
			CreditLevelScore += alien_score;
			new_score = alien_score;
			// Tutorial levels credit the raw score and cap the total, so 240 plus 20 stays at 250.
			if(CreditLevelScore >= TUTORIAL_MAX_EARN_ZHILLINGS) {
				CreditLevelScore = TUTORIAL_MAX_EARN_ZHILLINGS;
			}
		} else {
			// Outside tutorials the mini-mission manager may change the score, and the changed
			// value is both credited and returned through new_score.
			alien_score = MiniMissionManager.EventScoreUpdate(alien_score);
			CreditLevelScore += alien_score;
		}
		if(AlienScoreEntries == null)
			AlienScoreEntries = new List<float>();
		// Each catch records the seconds since LevelTimeStart, stored in catch order for
		// ScoreGetStars_old.
		AlienScoreEntries.Add(Time.time - LevelTimeStart);
		new_score = alien_score;
		
		return needed_multiplier;
	}
	
	/// <summary>
	/// Counts completed missions for the current world and level; a null array or a null entry adds
	/// nothing.
	/// </summary>
	public int ScoreGetStars() {
		MiniMissionBase[] missions = MiniMissionManager.GetMissionsForLevel(WorldManager.CurrentWorld.WorldName, WorldManager.CurrentLevel.LevelNumber);
		int stars = 0;
		if(missions != null) {
			for(int i = 0; i < missions.Length; i++) {
				if(missions[i] != null && missions[i].Completed)
					stars++;
			}
		}
		return stars;
	}
	
	// this is old version
	public int ScoreGetStars_old() {
		bool star1 = false;
		bool star2 = false;
		bool star3 = false;
		// level is the 1-based number of the catch being checked. A star is earned when any catch
		// numbered at or above the star's alien count falls within that star's time limit.
		int level = 1;
		LevelData ld = WorldManager.CurrentLevel;
		
		for(int i = 0; AlienScoreEntries != null && i < AlienScoreEntries.Count; i++) {
			if(level >= ld.CaughtAliensForStar1 && AlienScoreEntries[i] <= ld.TimeToFinishByForStar1) {
				star1 = true;
			}
			if(level >= ld.CaughtAliensForStar2 && AlienScoreEntries[i] <= ld.TimeToFinishByForStar2) {
				star2 = true;
			}
			if(level >= ld.CaughtAliensForStar3 && AlienScoreEntries[i] <= ld.TimeToFinishByForStar3) {
				star3 = true;
			}
			
			level++;
		}
		
		// Stars count only in order: star 2 without star 1 yields 0, and star 3 needs both lower
		// stars.
		if(star3 == true && star2 == true && star1 == true) {
			return 3;
		} else if(star2 == true && star1 == true) {
			return 2;
		} else if(star1 == true) {
			return 1;
		}
		return 0;
	}
	
	public float[] GetAlienScoreEntries() {
		// Null until the first non-tutorial catch creates the list.
		if(AlienScoreEntries == null)
			return null;		
		return AlienScoreEntries.ToArray();
	}
	
	public static bool HasGameGenuine() {
		// Defaults to true where the platform has no genuine check.
		bool genuine_check = true;
		if (Application.genuineCheckAvailable) {
			genuine_check = Application.genuine;
		}
		return genuine_check;
	}

	public static void ShowUpdateInformation() {
		int has_update = CloudPrefs.getInt("UPINFO_" + PlayerProfile.I().GetCurrentVersionKey());
		// A stored 0 shows the notice, then 1 is stored, so the notice appears once for each
		// version key.
		if(has_update == 0) {
			EtceteraAndroid.showAlert("What's new?", APP_UPDATE_INFO, "Cool!");
			CloudPrefs.setInt("UPINFO_" + PlayerProfile.I().GetCurrentVersionKey(), 1);
		}
	}
	
	public static void ShowMessageBox(string title, string message, string message_button)
	{
		EtceteraAndroid.showAlert(title, message, message_button);
	}
}
